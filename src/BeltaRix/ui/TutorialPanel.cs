/*
 * Shows a tutorial panel before play for the player's first few games, then starts the game
 * through TitleUI. Show either opens the panel or calls ClickOk directly. ClickOk hides the panel
 * and starts the game whether it came from a button press or from Show.
 */
using DG.Tweening;
using HyperCasual;
using HyperCasual.User;
using UnityEngine;

namespace BeltaRix.ui
{
    public class TutorialPanel : SingletonMonoBehaviour<TutorialPanel>
    {
        void Start()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            // Without a config the threshold stays 0, so any non-negative total skips straight to
            // ClickOk.
            int tutorialsGameCount = 0;
            if (ConfigManager.Instance.GetConfig() != null)
            {
                tutorialsGameCount = ConfigManager.Instance.GetConfig().tutorialsGameCount;
            }
            

            // With tutorialsGameCount = 3, totals 0, 1 and 2 show the panel, and a total of 3 or
            // more starts the game at once.
            if (UserDataManager.Instance.GetTotalGames() < tutorialsGameCount)
            {
                gameObject.SetActive(true);
            }
            else
            {
                ClickOk();
            }
        }


        public void ClickOk()
        {
            Debug.Log("TutorialPanel_ClickOk==============");
            gameObject.SetActive(false);
            TitleUI.Instance.startGame(true);
        }
    }
}
