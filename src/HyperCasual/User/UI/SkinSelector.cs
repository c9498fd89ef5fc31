/*
 * The skin selector object, shown and hidden by activating it.
 */
using UnityEngine;

namespace HyperCasual.User.UI
{
    public class SkinSelector : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
