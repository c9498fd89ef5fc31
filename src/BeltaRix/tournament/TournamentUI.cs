/*
 * Runs the tournament ladder screen. It shows and hides itself with the tournament state, advances
 * or resets the saved ladder after each tournament result, and gates match starts behind a
 * cooldown that a rewarded ad can clear. All progress lives in UserDataManager's data
 * (currentTournamentLevel, lastTournamentLevelSuccessTime, tournamentResetCDTime), and every
 * change is followed by a save. Update redraws the buttons, the header and every TournamentLevelUI
 * each frame, so the screen follows the data without explicit refresh calls. getBonus grants the
 * final reward and restarts the ladder under cooldown.
 */
using System;
using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.User;
using BeltaRix.i18n;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BeltaRix.tournament
{
    public class TournamentUI : SingletonMonoBehaviour<TournamentUI>
    {
        public TournamentLevelUI[] levels;

        public Transform leftCDTimeContainer;
        public Text leftCDTimeText;
        public Button startButton;
        public Button adStartButton;

        public Transform statusText;

        public string[] levelHeaderTexts;

        void Start()
        {
            // Rung indices come from array order, so the inspector order of levels defines the
            // ladder order.
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i].levelIndex = i;
            }
            
            // The screen starts hidden and becomes visible only when the Tournament state begins.
            gameObject.SetActive(false);
            StateManager.Tournament.OnStart.Subscribe(_ =>
            {
                gameObject.SetActive(true);
                
            });

            StateManager.Tournament.OnEnd.Subscribe(unit =>
            {
                gameObject.SetActive(false);
                
            });

            // Only results from tournament matches matter here. A first place advances the ladder
            // and stamps the win time that starts each rung's hour window; any other placing
            // resets the ladder with a cooldown.
            StateManager.Result.OnStart.Subscribe(unit =>
            {
                if (GameRuleController.Instance.isTournament)
                {
                    if (ScoreManager.Instance.playerOrder == 1)
                    {
                        UserDataManager.UserData data = getData();
                        data.currentTournamentLevel += 1;
                        data.lastTournamentLevelSuccessTime = Utils.CurrentTimeMillis();
                        SaveData();
                    }
                    else
                    {
                        resetLevel();
                    }
                }

            });
        }

        public UserDataManager.UserData getData()
        {
            return UserDataManager.Instance.Data;
        }

        public void SaveData()
        {
            UserDataManager.Instance.SaveData();
        }

        public void OnBackClick()
        {
            GameRuleController.Instance.isTournament = false;
            StateManager.Instance.ShiftTo(StateManager.Title);
        }

        public void StartGame()
        {
            // During the cooldown, starting requires a rewarded ad. Its first callback resets the
            // ladder to 0, clears the cooldown and then enters matching.
            if (isChallengeCD())
            {
                AdController.Instance.ShowRewardAd(delegate ()
                {
                    UserDataManager.UserData data = getData();
                    data.currentTournamentLevel = 0;

                    data.tournamentResetCDTime = 0;
                    SaveData();
                    // The tracked level is always 0 on this path, because it was just reset.
                    TalkingDataManager.Instance.trackEvent("TournamentStartGame_" + data.currentTournamentLevel, null);
                    GameRuleController.Instance.isTournament = true;
                    StateManager.Instance.ShiftTo(StateManager.Matching);
                },
                () =>
                {

                }, "TournamentClearCD");
            }
            else
            {
                UserDataManager.UserData data = getData();

                TalkingDataManager.Instance.trackEvent("TournamentStartGame_" + data.currentTournamentLevel, null);
                GameRuleController.Instance.isTournament = true;
                StateManager.Instance.ShiftTo(StateManager.Matching);
            }

            
        }

        public void checkChallengeLeftTime()
        {
            UserDataManager.UserData data = UserDataManager.Instance.Data;
            if (data.currentTournamentLevel == 0)
            {
                //第一关不做反应
                return;
            }
        }

        private void refreshUI()
        {
            if (isChallengeCD())
            {
                leftCDTimeContainer.gameObject.SetActive(true);
                adStartButton.gameObject.SetActive(true);
                startButton.gameObject.SetActive(false);

                long leftTime = getTournamentCDLeftTime();
                leftCDTimeText.text = Utils.formatLeftTime(leftTime);
            }
            else
            {
                leftCDTimeContainer.gameObject.SetActive(false);
                adStartButton.gameObject.SetActive(false);
                startButton.gameObject.SetActive(true);
            }

            // This indexes levelHeaderTexts by the current level before the end-of-ladder check
            // below runs. The array therefore needs an entry for every reachable level, including
            // levels.Length.
            statusText.GetComponentInChildren<Text>().text = Lang.Instance.translate(levelHeaderTexts[getData().currentTournamentLevel]);

            foreach (TournamentLevelUI level in levels)
            {
                level.refreshLevel();
            }

            // Once the ladder is complete, both start buttons are hidden, so only the reward
            // rung's claim button stays active.
            if (getData().currentTournamentLevel >= levels.Length)
            {
                adStartButton.gameObject.SetActive(false);
                startButton.gameObject.SetActive(false);
            }
        }

        public long getTournamentCDLeftTime()
        {
            // The cooldown ends one DAY_IN_MILLIS after Utils.getTodayZeroTime of the reset
            // moment, not 24 hours after the reset itself. The result is negative once that point
            // has passed.
            return (Utils.getTodayZeroTime(UserDataManager.Instance.Data.tournamentResetCDTime) + Utils.DAY_IN_MILLIS) - Utils.CurrentTimeMillis();
        }

        public bool isChallengeCD()
        {
            // A stored reset time of 0 means no cooldown, whatever the time arithmetic would give.
            return UserDataManager.Instance.Data.tournamentResetCDTime != 0 && getTournamentCDLeftTime() > 0;
        }

        /// <summary>
        /// Always returns the ladder to 0. withCD either stamps the current time to start the
        /// cooldown or stores 0 to clear it.
        /// </summary>
        public void resetLevel(bool withCD = true)
        {
            UserDataManager.UserData data = getData();
            data.currentTournamentLevel = 0;
            if (withCD)
            {
                data.tournamentResetCDTime = Utils.CurrentTimeMillis();
            }
            else
            {
                data.tournamentResetCDTime = 0;
            }
            
            SaveData();
        }

        private void Update()
        {
            refreshUI();
        }

        public void getBonus()
        {
            Debug.Log("TournamentUI_getBonus=================");
            UserDataManager.UserData data = getData();

            // The play count is incremented and bonus listeners are notified before the reward
            // kind is chosen.
            UserDataManager.Instance.IncrementTournamentPlayCount(1);
            TournamentManager.Instance.OnReceiveBonus();

            // When tournamentTimes is above 1, the reward is 2000 experience plus a stored start
            // time for double experience. Otherwise the tournament skin is instantiated, applied
            // and selected with white as the colour.
            if (data.tournamentTimes > 1)
            {
                ScoreManager.Instance.AddExp(2000);
                ScoreManager.Instance.SaveScore();
                data.tournamentDoubleExpStartTime = Utils.CurrentTimeMillis();
                MessagePopup.Instance.ShowMessage(Lang.Instance.translate("获得经验2000以及24小时战斗双倍经验"));

            }
            else
            {
                Skin skin = HyperCasual.User.SkinManager.Instance.GetTournamentSkin();
                Model model = Instantiate((skin.Obj as SkinData).SkinPrefab);
                SkinManager.Instance.ChangeSkin(model, Color.white);

                SkinManager.Instance.SelectSkin(skin, Color.white);
            }

            // After any reward, the ladder restarts at 0 under a new cooldown.
            resetLevel();
            SaveData();
        }
    }
}
