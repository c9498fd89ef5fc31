/*
 * Routes the game's ad moments: an interstitial after a game ends, gated by a configured
 * expression; an interstitial when a roulette reward is declined; and rewarded videos requested
 * from the Android activity. Each rewarded request logs an analytics click event, stores a success
 * and a failure callback in its own field pair, and calls the activity's showVideo with a tag
 * naming the request. The outcome arrives later through the matching public Success or Failure
 * method, which runs the stored callback. A newer request of the same kind replaces the pending
 * pair, and callbacks stay stored after they run.
 */
using System;
using System.Collections.Generic;
using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.User;
using BeltaRix;
using BeltaRix.ad;
using BeltaRix.eval;
using BeltaRix.i18n;
using UnityEngine;

public class AdController : SingletonMonoBehaviour<AdController>
{
    /// <summary>
    /// When true, the roulette-cancel path runs its action without showing an interstitial.
    /// </summary>
    private bool ShowReward = false;
    /// <summary>
    /// One success/failure pair per rewarded request kind, filled when the request is made and read
    /// when its outcome is reported.
    /// </summary>
    private Action _showRewardWhenGetExtendLifeSuccess;
    private Action _showRewardWhenGetExtendLifefailure;
    private Action _showRewardBeforeSpineRouletteSuccess;
    private Action _showRewardBeforeSpineRoulettefailure;
    private Action _showRewardWhenDoubleExpSuccess;
    private Action _showRewardWhenDoubleExpfailure;
    private Action _showRewardADsuccess;
    private Action _showRewardADfailure;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// The action runs before the ad is requested, so the end-of-game flow never waits on the
    /// interstitial.
    /// </summary>
    public void ShowIntersticialWhenGameEnd(Action action)
    {
        Debug.Log("游戏结束调用插屏========");

        
        var userStatus = SettingsObject<UserDataManager>.Instance;
        // Without a config the interstitial is allowed. With a config, the configured condition is
        // evaluated against the variables below.
        var showInter = true;
        if (ConfigManager.Instance.GetConfig() != null)
        {
            var condition = ConfigManager.Instance.GetConfig().interstitialCondition;
            Dictionary<string,object> evalMap = new Dictionary<string,object>();
            evalMap["totalGames"] = userStatus.GetTotalGames();
            evalMap["totalWin"] = userStatus.GetTotalWin();
            // Milliseconds since the last interstitial divided by 1000 give seconds for the
            // condition, so 90000 ms apart gives 90.
            evalMap["lastShowElapsed"] =
                (BeltaRix.Utils.CurrentTimeMillis() - userStatus.GetLastShowInterstitialTime()) / 1000;
            // True only when the player finished first.
            evalMap["win"] = ScoreManager.Instance.playerOrder == 1;

            showInter = EvalUtils.EvalExpression(condition,evalMap);

        }

        action.Invoke();

        if (showInter)
        {
            // Both the close and the dismiss listener notify the ad manager, and preloading right
            // after the show request prepares the next interstitial.
            if(SettingsObject<AdManager>.Instance.canShowFullScreenAd()){
                SettingsObject<AdManager>.Instance.ShowInterstitialWithKey(new AdShowListener() {
                    onCloseListener = (codeId) =>
                    {
                        SettingsObject<AdManager>.Instance.OnInterstitialDismissed();
                    },

                    onDissmissListener = (codeId) =>
                    {
                        SettingsObject<AdManager>.Instance.OnInterstitialDismissed();
                    },
                }, "Roulette");

                SettingsObject<AdManager>.Instance.preloadInterstitialAd();

            }
        }
    }

    /// <summary>
    /// Defers the action until the interstitial reports an error, close or dismiss. The action runs
    /// at once when ShowReward is set or when the ad manager cannot show a full-screen ad.
    /// </summary>
    public void ShowInterstisialWhenCancelRewardInRoulette(Action action)
    {
        Debug.Log("AdController_ShowInterstisialWhenCancelRewardInRoulette=================");
        
        if (this.ShowReward)
        {
            action.Invoke();
            return;
        }

        this.ShowReward = false;
        if (SettingsObject<AdManager>.Instance.canShowFullScreenAd()) {
            SettingsObject<AdManager>.Instance.ShowInterstitialWithKey(new AdShowListener()
            {
                onErrorListener = (codeId, message) =>
                {
                    action.Invoke();
                },

                onCloseListener = (codeId) =>
                {
                    action.Invoke();
                    SettingsObject<AdManager>.Instance.OnInterstitialDismissed();
                },
                onDissmissListener = (codeId) =>
                {
                    action.Invoke();
                    SettingsObject<AdManager>.Instance.OnInterstitialDismissed();
                },
            },"CancelRewardInRoulette");

            SettingsObject<AdManager>.Instance.preloadInterstitialAd();
        }else{
            action.Invoke();
        }
    }

    public void ShowRewardWhenGetExtendLife(Action success, Action failure)
    {
        Debug.Log("AdController_ShowRewardWhenGetExtendLife=================");

        Debug.Log("Abc1");

        var eventName = "ClickReward_HomeLife";
        TalkingDataManager.Instance.trackEvent(eventName, null);

        _showRewardWhenGetExtendLifeSuccess = success;
        _showRewardWhenGetExtendLifefailure = failure;
        // Calls showVideo on the current Android activity through Unity's JNI wrappers, which work
        // only when running on Android. The string tag tells the native side which request this
        // is.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showVideo", "ShowRewardWhenGetExtendLife");
    }


    public void ShowRewardBeforeSpineRoulette(Action success, Action failure)
    {
        Debug.Log("AdController_ShowRewardBeforeSpineRoulette=================");
        var eventName = "ClickReward_ResultReward";
        TalkingDataManager.Instance.trackEvent(eventName, null);

        _showRewardBeforeSpineRouletteSuccess = success;
        _showRewardBeforeSpineRoulettefailure = failure;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showVideo", "ShowRewardBeforeSpineRoulette");
    }

    public void ShowRewardWhenDoubleExp(Action success, Action failure)
    {
        Debug.Log("AdController_ShowRewardWhenDoubleExp=================");

        var eventName = "ClickReward_DoubleExp";
        TalkingDataManager.Instance.trackEvent(eventName, null);

        _showRewardWhenDoubleExpSuccess = success;
        _showRewardWhenDoubleExpfailure = failure;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showVideo", "ShowRewardWhenDoubleExp");
    }

    public void ShowRewardAd(Action success, Action failure,string from)
    {
        Debug.Log("AdController_ShowRewardAd=================");
        Debug.Log(gameObject.name + "=============================----------------========================");

        // The event name carries the caller's source, so a source of "Shop" gives
        // ClickReward_Shop. The native tag stays ShowRewardAd for every source, so all sources
        // share one callback pair.
        var eventName = "ClickReward_"+from;
        TalkingDataManager.Instance.trackEvent(eventName, null);

        _showRewardADsuccess = success;
        _showRewardADfailure = failure;

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showVideo", "ShowRewardAd");
    }

    /// <summary>
    /// Reports an unavailable video to analytics and shows the player a translated notice.
    /// </summary>
    public void ShowVideoNotLoadMessage()
    {
        Debug.Log("AdController_ShowVideoNotLoadMessage=================");
        
        TalkingDataManager.Instance.trackEvent("ClickReward_NotAvailable", null);
        MessagePopup.Instance.ShowMessage(Lang.Instance.translate("视频加载中，请稍后再试哦!"));
    }

    /// <summary>
    /// Runs when the extend-life video outcome is reported. If no such request has been made, the
    /// field is null and the call throws a NullReferenceException.
    /// </summary>
    public void ShowRewardWhenGetExtendLifeSuccess()
    {
        _showRewardWhenGetExtendLifeSuccess();
    }

    public void ShowRewardWhenGetExtendLifeFailure()
    {
        _showRewardWhenGetExtendLifefailure();
    }

    /// <summary>
    /// Outcome pair for ShowRewardAd. Callbacks are not cleared, so a repeated report runs the same
    /// callback again.
    /// </summary>
    public void ShowRewardAdSuccess()
    {
        _showRewardADsuccess();
    }

    public void ShowRewardAdFailure()
    {
        _showRewardADfailure();
    }

    /// <summary>
    /// Outcome pair for the double-experience video, matched by the ShowRewardWhenDoubleExp tag.
    /// </summary>
    public void ShowRewardWhenDoubleExpSuccess()
    {
        _showRewardWhenDoubleExpSuccess();
    }

    public void ShowRewardWhenDoubleExpFailure()
    {
        _showRewardWhenDoubleExpfailure();
    }

    /// <summary>
    /// Outcome pair for the pre-roulette video, matched by the ShowRewardBeforeSpineRoulette tag.
    /// </summary>
    public void ShowRewardBeforeSpineRouletteSuccess()
    {
        _showRewardBeforeSpineRouletteSuccess();
    }

    public void ShowRewardBeforeSpineRouletteFailure()
    {
        _showRewardBeforeSpineRoulettefailure();
    }
}
