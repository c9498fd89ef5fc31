/*
 * Drives the title screen. Start restores the saved player name, applies language-specific UI and
 * subscribes to state entry events: the title pieces appear on Title and hide on Matching,
 * CountDown, SkinUI or Tournament. The start button opens a confirm panel when the player is out
 * of lives after repeated failures and has not muted the prompt today; otherwise it calls
 * startGame. The parameterless startGame opens the tutorial, and only startGame(true) shifts to
 * Matching. todayNotPromptClick toggles the mute timestamp that the start button checks.
 */
using BeltaRix;
using BeltaRix.config;
using BeltaRix.tournament;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using System;
using HyperCasual.User;
using HyperCasual.Storages;
using DG.Tweening;
using HyperCasual;
using BeltaRix.ui;

public class TitleUI : SingletonMonoBehaviour<TitleUI>
{
    [SerializeField] BallHolderController Player;
    [SerializeField] InputField PlayerNameField;
    [SerializeField] Image Blind;
    [SerializeField] GameObject TitleScene;
    [SerializeField] GameObject hasNewSkinIcon;
    [SerializeField] Button OpenSettingButton;
    [SerializeField] Button PreviousRewardButton;
    [SerializeField] GameObject ExtendLifeViewer;
    [SerializeField] GameObject confirmPanel;
    [SerializeField] GameObject todayNotPromptCheck;
    [SerializeField] Image logoImage;
    [SerializeField] Button tournamentButton;

    private KeyValueStore dataStore;
    [SerializeField] GameObject tournamentRedPoint;
    [SerializeField] TryNewSkinButton _tryNewSkinButton;
    [SerializeField] NewSkinPopup newSkinPopup;

    void Start()
    {
        Debug.Log("TitleUI_Start===========");
        // The blind covers the title while it is set up; the Title state's start handler hides it.
        Blind.gameObject.SetActive(true);
        TitleScene.SetActive(true);
        
        dataStore = KeyValueStore.Get("DefaultKVS");
        // The name is read from DefaultKVS under PlayerName, the same key OnChangedName writes.
        Player.PlayerName = dataStore.Get<string>("PlayerName");
        PlayerNameField.text = Player.PlayerName;
        
        // The button stays hidden until UpdateTournamentButton finds tournamentOn in the config.
        tournamentButton.gameObject.SetActive(false);
        if ("en".Equals(AppConfig.Instance.lang))
        {
            tournamentButton.GetComponentInChildren<Text>().resizeTextForBestFit = true;
        }
        logoImage.sprite = Resources.Load<Sprite>("Lang/logo/" + AppConfig.Instance.logo);
      
        StateManager.Title.OnStart.Subscribe(_ =>
        {
            confirmPanel.SetActive(false);
            TitleScene.SetActive(true);
            Blind.gameObject.SetActive(false);
            gameObject.SetActive(true);

            hasNewSkinIcon.SetActive(SkinUI.Instance.HasUnusedSkin);

            // Remaining lives decide which control shows: the life viewer when lives remain, and
            // the previous-reward button when none remain and the setting allows it.
            var shouldKeepUsing = Player.LifeCount > 0;
            PreviousRewardButton.gameObject.SetActive(!shouldKeepUsing && SettingManager.Instance.EnablePrevLifeSaverReward);
            
            ExtendLifeViewer.SetActive(shouldKeepUsing);
            if (shouldKeepUsing)
            {
                // The position is captured before the one-unit lift, so the elastic tween drops
                // the viewer back to its original height over 1.2 seconds.
                var position = ExtendLifeViewer.transform.position;
                ExtendLifeViewer.transform.position = position + Vector3.up * 1;
                ExtendLifeViewer.transform.DOMoveY(position.y, 1.2f).SetEase(Ease.OutElastic);
            }
            
            _tryNewSkinButton.gameObject.SetActive(true);
            _tryNewSkinButton.startAnimation();

            // If the tournament flag is still set on return to Title, the state machine moves
            // straight on to Tournament; startGame(true) clears the flag.
            if(GameRuleController.Instance.isTournament){
            StateManager.Instance.ShiftTo(StateManager.Tournament);
            }
        });

        StateManager.Matching.OnStart.Subscribe(_ =>
        {
            gameObject.SetActive(false);
        });
        
        StateManager.Tournament.OnStart.Subscribe(_ =>
        {
            
        });

        StateManager.CountDown.OnStart.Subscribe(_ =>
        {
            TitleScene.SetActive(false);
        });

        OpenSettingButton.onClick.AddListener(() =>
        {
            StateManager.Instance.ShiftTo(StateManager.SettingUI);
        });

        PreviousRewardButton.onClick.AddListener(() =>
        {
            Debug.Log("Abc");
            AdController.Instance.ShowRewardWhenGetExtendLife(
                () =>
                {
                    // The reward callback re-checks lives, so a life is granted only if the player
                    // still has none when the ad finishes.
                    if (Player.LifeCount != 0) return;

                    var position = ExtendLifeViewer.transform.position;
                    ExtendLifeViewer.transform.position = position + Vector3.up * 1;
                    ExtendLifeViewer.SetActive(true);
                    ExtendLifeViewer.transform.DOMoveY(position.y, 1.2f).SetEase(Ease.OutElastic);
                    Player.LifeCount += 1;
                    PreviousRewardButton.gameObject.SetActive(false);
                },
                () => { });
        });
        
        StateManager.SkinUI.OnStart.Subscribe(unit =>
        {
            _tryNewSkinButton.stopAnimation();
            _tryNewSkinButton.gameObject.SetActive(false);
            
        });

        
        StateManager.Tournament.OnStart.Subscribe(unit =>
        {
            _tryNewSkinButton.stopAnimation();
            _tryNewSkinButton.gameObject.SetActive(false);
        });

        StateManager.Back.OnStart.Subscribe(unit =>
        {
            SkinManager.Instance.ResetSkin();
        });
    }

    
    public void OnClickStartButton(){
      Debug.Log("TitleUI_OnClickStartButton===========");
      // Each call fetches the current Android activity from UnityPlayer and invokes a named method
      // on it before the start decision below.
      AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
      currentActivity.Call("GameIntersTrain",1);
      AndroidJavaObject currentActivity1 = up.GetStatic<AndroidJavaObject>("currentActivity");
      currentActivity1.Call("GameADprestrain",1);
      AndroidJavaObject currentActivity2 = up.GetStatic<AndroidJavaObject>("currentActivity");
      currentActivity2.Call("ShowBanner");
        var data  = SettingsObject<UserDataManager>.Instance;
        // Example: 0 lives, 2 consecutive failures and a mute timestamp of 0 or from an earlier
        // day open the confirm panel; a timestamp from today goes straight to startGame.
        if(Player.LifeCount<=0&&ScoreManager.Instance.continuousFailTimes>=2&&!Utils.isSameDay(data.Data.startGameNotPromptTime)){
           _tryNewSkinButton.stopAnimation();
            // The mute tick always starts cleared when the panel opens.
            todayNotPromptCheck.SetActive(false);
            confirmPanel.SetActive(true);
        }else{
            startGame();
        }
    }

    public void startGame(){
        Debug.Log("TitleUI_startGame001===========");
        // Passing false routes every plain start through the tutorial panel.
        startGame(false);
    }
    //skipTutorial=true->不走新手教程
    public void startGame(bool skipTutorial)
    {
        Debug.Log("TitleUI_startGame===========");
        if(!skipTutorial){
            TutorialPanel.Instance.Show();
            return;
        }
        Debug.Log("TitleUI_startGame0001===========");
        confirmPanel.SetActive(false);

        Debug.Log("TitleUI_startGame0002===========");
        // Clearing the flag keeps the Title handler from jumping to Tournament on the next return.
        GameRuleController.Instance.isTournament = false;
         Debug.Log("TitleUI_startGame0003===========");
        StateManager.Instance.ShiftTo(StateManager.Matching);
         Debug.Log("TitleUI_startGame0004===========");
    }
    public void adStart()
    {
        Debug.Log("TitleUI_adStart===========");
        // On a completed reward, the player gets one life and the normal start path runs, which
        // opens the tutorial; the failure callback does nothing.
        AdController.Instance.ShowRewardAd(()=>{
            Player.LifeCount+=1;
            startGame();
        },()=>{},PromptReason.HomePromptLife);
    }

    public void todayNotPromptClick()
    {
         Debug.Log("TitleUI_todayNotPromptClick===========");
         var dataManager  = SettingsObject<UserDataManager>.Instance;
        // This acts as a toggle: a timestamp from today is cleared to 0 and unticked, and anything
        // else is replaced by the current time and ticked; every click is saved.
        if(Utils.isSameDay(dataManager.Data.startGameNotPromptTime)){
            todayNotPromptCheck.SetActive(false);
            dataManager.Data.startGameNotPromptTime = 0;
        }else{
            todayNotPromptCheck.SetActive(true);
            dataManager.Data.startGameNotPromptTime = Utils.CurrentTimeMillis();
        }
        dataManager.SaveData();
    }

    public void OnChangedName()
    {
        Debug.Log("TitleUI_OnChangedName===========");
        Player.PlayerName = PlayerNameField.text;
        dataStore.Set("PlayerName", Player.PlayerName);
    }

    public void OnClickSkinButton()
    {
        Debug.Log("TitleUI_OnClickSkinButton===========");
        StateManager.Instance.ShiftTo(StateManager.SkinUI);
    }
    
    public void OnClickTournamentButton()
    {
        Debug.Log("TitleUI_OnClickTournamentButton===========");
        StateManager.Instance.ShiftTo(StateManager.Tournament);
    }

    private void Update()
    {
        // Recomputed every frame, the red point shows whenever the tournament challenge is off
        // cooldown.
        tournamentRedPoint.SetActive(!TournamentUI.Instance.isChallengeCD());
    }

    public void UpdateTournamentButton()
    {
        Debug.Log("TitleUI_UpdateTournamentButton===========");
        // A null config keeps the button hidden.
        if(ConfigManager.Instance.GetConfig() != null && ConfigManager.Instance.GetConfig().tournamentOn){
            tournamentButton.gameObject.SetActive(true);
        } else {
            tournamentButton.gameObject.SetActive(false);
        }
    }
}
