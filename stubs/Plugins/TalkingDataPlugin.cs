// Stands in for the TalkingData analytics plugin: logs the calls the game makes.
using UnityEngine;

public class TalkingDataPlugin
{
    public static void SessionStoped()
    {
        Debug.Log("TalkingDataPlugin.SessionStoped");
    }
}
