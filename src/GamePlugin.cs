/*
 * Tracks each reported comment action as an event named commentClick_ followed by the action.
 */
using UnityEngine;

public class GamePlugin : MonoBehaviour
{
    public void reportComment(string action)
    {
        TalkingDataManager.Instance.trackEvent("commentClick_" + action, null);
    }
}
