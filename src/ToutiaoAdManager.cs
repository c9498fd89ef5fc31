/*
 * Wraps a native Java ad manager behind the game's IAdManager interface. Init creates a single
 * hidden GameObject holding this component and stores it in Instance. init then fetches the Unity
 * activity and the Java singleton and initialises that singleton. It must run before any other
 * call, because every later method uses those Java objects and the stored AdConfig. Preload, show
 * and banner calls look up a code ID in the config and post the Java call to the Android UI
 * thread. Callback proxies push actions into a locked queue, and Update drains that queue each
 * frame on Unity's main thread.
 */
using System;
using System.Collections.Generic;
using BeltaRix.ad;
using BeltaRix.config;
using UnityEngine;

public class ToutiaoAdManager : MonoBehaviour,IAdManager
{
    /// <summary>
    /// Set only by init; every ad method reads its code ID from here, so init must come first.
    /// </summary>
    private AdConfig config;

    public AdConfig getConfig()
    {
        Debug.Log("ToutiaoAdManager_getConfig==============");
        return this.config;
    }

	public static ToutiaoAdManager Instance
    {
        get;
        set;
    }

    private AndroidJavaObject toutiaoAdManager;
    private AndroidJavaObject unityActivity;
    public string appID = "";

    /// <summary>
    /// Shared between the Java callback threads that enqueue and the main thread that drains, so
    /// every access holds its lock.
    /// </summary>
    private Queue<Action> actionQueue = new Queue<Action>();

    private string lastShowRewardAdPosition = "";
    private string lastShowFullscreenAdPosition = "";

    private ToutiaoAdManager()
    {
        
    }

    void Start()
    {
    }

    void Update()
    {
        lock (actionQueue)
        {
            // Actions run while the lock is held. Java threads calling RunOnMainThread wait until
            // the drain ends. An action that enqueues another on the main thread re-enters the
            // lock, so the new action runs in this same frame.
            while (actionQueue.Count > 0)
            {
	            Action action = actionQueue.Dequeue();
	            action();
            }
        }
    }

    /// <summary>
    /// Callable from any thread; the action runs during the next Update of the Instance object.
    /// </summary>
    public void RunOnMainThread(Action action)
    {
	    Debug.Log("ToutiaoAdManager_RunOnMainThread==============");
        lock (actionQueue)
        {
            actionQueue.Enqueue(action);
        }
    }

    public static void Init(string appID)
    {
	    Debug.Log("ToutiaoAdManager_Init==============");
        // Repeat calls return early, so only the first call creates the GameObject and sets
        // Instance.
        if (Instance != null)
            return;

        GameObject toutiaoAdObject = new GameObject();
        Instance = toutiaoAdObject.AddComponent<ToutiaoAdManager>();
        toutiaoAdObject.name = "__toutiaoAdObject__";
    }
    
    public void init(string appID,string appKey,AdConfig config)
    {
	    Debug.Log("ToutiaoAdManager_init==============");
	    this.config = config;
        this.appID = appID;
        AndroidJavaClass toutiaoAdManagerClass = new AndroidJavaClass("cn.jalrorio.toutiao.ToutiaoAdManager");
        toutiaoAdManager = toutiaoAdManagerClass.CallStatic<AndroidJavaObject>("getInstance");
        AndroidJavaClass unityPayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        unityActivity = unityPayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        // The Java init receives the Unity activity, the app ID, a fixed app-name string and false
        // as its final flag.
        toutiaoAdManager.Call(
            "init",
            unityActivity,
            appID,
            "雪球大作战",
            false);
    }
    public void preloadInteractionAd(int width ,int height, AdLoadListener listener)
    {
	    Debug.Log("ToutiaoAdManager_preloadInteractionAd==============");
	    string codeID = getConfig().interstitialID;
	    
	    // The Java call is wrapped in a runnable and posted with runOnUiThread, so it runs on the
	    // Android UI thread after this method returns; the same pattern repeats in the methods
	    // below.
	    AndroidJavaRunnable showRunnable = delegate
        {
            toutiaoAdManager.Call(
                "preloadInteractionAd",
                codeID,
                width,
                height,
                new TTAdLoadListener(listener, ToutiaoAdType.AD_TYPE_INTERACTION));
        };
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(showRunnable));
    }
    public void showInteractionAd(AdShowListener listener)
    {
	    Debug.Log("ToutiaoAdManager_showInteractionAd==============");
	    string codeID = getConfig().interstitialID;

	    
	    AndroidJavaRunnable showRunnable = delegate
        {
            toutiaoAdManager.Call(
                "showInteractionAd",
                codeID,
                new TTAdShowListener(listener, ToutiaoAdType.AD_TYPE_INTERACTION, ""));
        };
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(showRunnable));
    }
    public void preloadFullScreenAd(int width, int height,bool vertical,AdLoadListener listener)
    {
	    Debug.Log("ToutiaoAdManager_preloadFullScreenAd==============");
	    // Interaction and fullscreen preload, show and the readiness check all use interstitialID
	    // from the config.
	    string codeID = getConfig().interstitialID;
	    
	    AndroidJavaRunnable showRunnable = delegate
        {
            toutiaoAdManager.Call(
                "preloadFullScreenAd",
                codeID,
                width,
                height,
                vertical, 
                new TTAdLoadListener(listener, ToutiaoAdType.AD_TYPE_FULLSCREEN));
        };
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(showRunnable));
    }
    public void showFullScreenAd(AdShowListener listener, string position)
    {
	    Debug.Log("ToutiaoAdManager_showFullScreenAd==============");
        // Stored before the post; the same position also goes to the show listener for the
        // TalkingData event.
        lastShowFullscreenAdPosition = position;
	    string codeID = getConfig().interstitialID;
	    
        AndroidJavaRunnable showRunnable = delegate
        {
            toutiaoAdManager.Call(
                "showFullScreenAd", 
                codeID, 
                new TTAdShowListener(listener, ToutiaoAdType.AD_TYPE_FULLSCREEN, position));
        };
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(showRunnable));
    }
    public void preloadRewardVideoAd(bool vertical, AdLoadListener listener)
    {
	    Debug.Log("ToutiaoAdManager_preloadRewardVideoAd==============");
	    // Reward preload, show and canShowRewardAd all key on rewardID.
	    string codeID = getConfig().rewardID;
	    
	    AndroidJavaRunnable showRunnable = delegate
        {
            toutiaoAdManager.Call(
                "preloadRewardVideoAd",
                codeID,
                vertical,
                new TTAdLoadListener(listener, ToutiaoAdType.AD_TYPE_REWARD));
        };
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(showRunnable));
    }
    public void showRewardVideo(AdShowListener listener, string position)
    {
	    Debug.Log("ToutiaoAdManager_showRewardVideo==============");
        lastShowRewardAdPosition = position;
	    string codeID = getConfig().rewardID;
	    
        AndroidJavaRunnable showRunnable = delegate
        {
            toutiaoAdManager.Call(
                "showRewardVideo", 
                codeID, 
                new TTAdShowListener(listener, ToutiaoAdType.AD_TYPE_REWARD, position));
        };
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(showRunnable));
    }

    public void showBannerAd(int width , int height, bool showAtTop, AdShowListener listener)
    {
	    Debug.Log("ToutiaoAdManager_showBannerAd==============");
	    
		// showBannerAd and hideBanner both pass bannerID, so hiding targets the banner shown under
		// the same config.
		string codeId = getConfig().bannerID;
	    AndroidJavaRunnable showRunnable = delegate
        {
            toutiaoAdManager.Call("showBannerAd",
                codeId,
                width,
                height,
                showAtTop,
                new TTAdShowListener(listener, ToutiaoAdType.AD_TYPE_BANNER, "")
                );
        };
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(showRunnable));
    }
    public void hideBanner()
    {
	    Debug.Log("ToutiaoAdManager_hideBanner==============");
	    
		string codeId = getConfig().bannerID;
	    AndroidJavaRunnable showRunnable = delegate
        {
            toutiaoAdManager.Call("hideBanner", codeId);
        };
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(showRunnable));
    }

    public bool canShowAd(string codeId)
    {
	    Debug.Log("ToutiaoAdManager_canShowAd==============");
        // Unlike the other calls, this runs synchronously on the calling thread and returns the
        // Java boolean; the second argument is passed as null.
        return toutiaoAdManager.Call<bool>("canShowAd", codeId, null);
    }
    public bool canShowRewardAd()
    {
	    Debug.Log("ToutiaoAdManager_canShowRewardAd==============");
	    return canShowAd(getConfig().rewardID);
    }
    public bool canShowFullScreenAd()
    {
	    Debug.Log("ToutiaoAdManager_canShowFullScreenAd==============");
	    return canShowAd(getConfig().interstitialID);
    }
}
