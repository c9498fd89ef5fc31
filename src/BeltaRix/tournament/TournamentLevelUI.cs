/*
 * Draws one rung of the tournament ladder against the saved currentTournamentLevel. Rungs below
 * the current level get the passed colours and a success label, and the rest keep their name. The
 * current rung (except rung 0) counts down a HOUR_IN_MILLIS window from the last win, and when the
 * window expires it asks TournamentUI to reset the ladder. A rung with a modelHolder is the reward
 * rung: it shows either the tournament skin model or an experience bonus, and enables its claim
 * button once the player has beaten it. TournamentUI sets levelIndex in its Start and calls
 * refreshLevel every frame.
 */
using System;
using DG.Tweening;
using HyperCasual;
using HyperCasual.User;
using BeltaRix.i18n;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BeltaRix.tournament
{
    public class TournamentLevelUI : MonoBehaviour
    {
        public string levelName;
        /// <summary>
        /// The default of -1 is overwritten by TournamentUI with the rung's array position.
        /// </summary>
        public int levelIndex = -1;
        public Image top;
        public Image main;
        public Text text;
        public Image flag;

        public Transform modelHolder;

        public Transform countdownContainer;
        public Text countdownText;

        public Button getBonusButton;

        public Transform expBonusContainer;
        public Text bonusTitleText;

        /// <summary>
        /// Blue main and top colours mark pending rungs, and orange/yellow colours mark passed
        /// ones.
        /// </summary>
        private Color normalColor = new Color(0, 0.6156863f, 0.87058824f);
        private Color normalTopColor = new Color(0.2627451f, 0.78431374f, 1);
        private Color passColor = new Color(0.9411765f, 0.6627451f, 0.003921569f);
        private Color passTopColor = new Color(0.99607843f, 0.8392157f, 0.3254902f);
        void Start()
        {
            // Translated once here, so refreshLevel can reuse the translated text every frame.
            levelName = Lang.Instance.translate(levelName);
            if (modelHolder != null)
            {
                // Removes the first child of modelHolder before adding the real model, so the
                // holder must contain at least one child.
                Destroy(modelHolder.GetChild(0).gameObject);
                Component model = Instantiate((SettingsObject<HyperCasual.User.SkinManager>.Instance.GetTournamentSkin().Obj as SkinData).SkinPrefab, modelHolder);
                model.gameObject.AddComponent<ModelViewer>();
                model.transform.localScale = Vector3.one * 80;
            }

            refreshLevel();
        }

        public void refreshLevel()
        {
            UserDataManager.UserData data = UserDataManager.Instance.Data;

            

            // With currentTournamentLevel = 2, rungs 0 and 1 show as passed, and rungs 2 and up
            // show their names.
            if (levelIndex >= data.currentTournamentLevel)
            {
                top.color = normalTopColor;
                main.color = normalColor;
                text.text = levelName;
            }
            else
            {
                top.color = passTopColor;
                main.color = passColor;
                text.text = Lang.Instance.translate("挑战成功");
            }
            flag.gameObject.SetActive(data.currentTournamentLevel == levelIndex);

            countdownContainer.gameObject.SetActive(false);
            // Rung 0 never shows a countdown, so a fresh ladder has no time limit.
            if (levelIndex != 0 && levelIndex == data.currentTournamentLevel)
            {
                countdownContainer.gameObject.SetActive(true);

                
                // leftTime is the win time plus HOUR_IN_MILLIS minus now. For example, if 20
                // minutes of a one-hour window have passed, 40 minutes remain.
                long leftTime = data.lastTournamentLevelSuccessTime + Utils.HOUR_IN_MILLIS - Utils.CurrentTimeMillis();
                if (leftTime > 0)
                {
                    countdownText.text = Utils.formatLeftTime(leftTime);
                }
                else
                {
                    // This uses resetLevel's default withCD = true, so an expired window sends the
                    // ladder back to 0 and also starts the daily start cooldown.
                    TournamentUI.Instance.resetLevel();
                }
            }


            if (modelHolder != null)
            {
                // The reward rung never shows the current-level flag, even when it is the current
                // rung.
                flag.gameObject.SetActive(false);
                // The claim button appears only once currentTournamentLevel is greater than this
                // rung's index, that is, after the rung has been won.
                getBonusButton.gameObject.SetActive(data.currentTournamentLevel > levelIndex);

                // A positive tournamentTimes swaps the skin model for the experience bonus and
                // moves the title from y 458 to y 320.
                if (data.tournamentTimes > 0)
                {
                    modelHolder.gameObject.SetActive(false);
                    expBonusContainer.gameObject.SetActive(true);
                    bonusTitleText.rectTransform.anchoredPosition = new Vector2(0, 320);
                }
                else
                {
                    modelHolder.gameObject.SetActive(true);
                    expBonusContainer.gameObject.SetActive(false);
                    bonusTitleText.rectTransform.anchoredPosition = new Vector2(0, 458);
                }
            }
        }
    }
}
