// Stands in for the Mintegral ad SDK plugin's static API: logs each call and answers through
// MintegralManager's events on later frames.
using UnityEngine;

public class Mintegral
{
    static void Log(string call, string arg)
    {
        Debug.Log("Mintegral." + call + "(" + arg + ")");
    }

    /// <summary>
    /// Here this only logs. The real plugin sets up the SDK in this call, but this stub needs no
    /// setup before ads are requested.
    /// </summary>
    public static void initMTGSDK(string appId, string appKey)
    {
        Log("initMTGSDK", appId + ", " + appKey);
    }

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        Log("loadRewardedVideoPluginsForAdUnits", string.Join(", ", adUnitIds));
    }

    public static void requestRewardedVideo(string adUnitId)
    {
        Log("requestRewardedVideo", adUnitId);
        MintegralManager.RequestRewardedVideo(adUnitId);
    }

    public static bool isVideoReadyToPlay(string adUnitId)
    {
        Log("isVideoReadyToPlay", adUnitId);
        return MintegralManager.IsReady(adUnitId);
    }

    public static void showRewardedVideo(string adUnitId, string rewardId, string userId)
    {
        Log("showRewardedVideo", adUnitId + ", " + rewardId + ", " + userId);
        MintegralManager.ShowRewardedVideo(adUnitId);
    }

    public static void loadInterstitialVideoPluginsForAdUnits(MTGInterstitialVideoInfo[] infos)
    {
        Log("loadInterstitialVideoPluginsForAdUnits", infos[0].adUnitId);
    }

    public static void requestInterstitialVideoAd(string adUnitId)
    {
        Log("requestInterstitialVideoAd", adUnitId);
        MintegralManager.RequestInterstitialVideo(adUnitId);
    }

    public static void showInterstitialVideoAd(string adUnitId)
    {
        Log("showInterstitialVideoAd", adUnitId);
        MintegralManager.ShowInterstitialVideo(adUnitId);
    }

    public static void loadInterstitialPluginsForAdUnits(MTGInterstitialInfo[] infos)
    {
        Log("loadInterstitialPluginsForAdUnits", infos[0].adUnitId);
    }

    public static void requestInterstitialAd(string adUnitId)
    {
        Log("requestInterstitialAd", adUnitId);
        MintegralManager.RequestInterstitial(adUnitId);
    }

    public static void showInterstitialAd(string adUnitId)
    {
        Log("showInterstitialAd", adUnitId);
        MintegralManager.ShowInterstitial(adUnitId);
    }
}
