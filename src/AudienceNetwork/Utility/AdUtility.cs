using System;
using UnityEngine;

namespace AudienceNetwork.Utility
{
    public static class AdUtility
    {
        /// <summary>
        /// Gets device screen width in screen coordinate.
        /// </summary>
        /// <returns>The width of device screen</returns>
        static internal double Width()
        {
            return AdUtilityBridge.Instance.Width();
        }

        /// <summary>
        /// Gets device screen height in screen coordinate.
        /// </summary>
        /// <returns>The height of device screen</returns>
        static internal double Height()
        {
            return AdUtilityBridge.Instance.Height();
        }

        /// <summary>
        /// Converts screen coordinate value into view coordinate's value
        /// </summary>
        /// <param name="deviceSize">Device Screen Size coordinate's value.</param>
        /// <returns>The result of converting to view coordinate value.</returns>
        static internal double Convert(double deviceSize)
        {
            return AdUtilityBridge.Instance.Convert(deviceSize);
        }

        /// <summary>
        /// Prepares the utility. This method needs to be called before 
        /// other utility methods.
        /// </summary>
        static internal void Prepare()
        {
            AdUtilityBridge.Instance.Prepare();
        }

        // Gets a value indicating if the screen is landscape
        static internal bool IsLandscape()
        {
            return (Screen.orientation == ScreenOrientation.Landscape ||
                Screen.orientation == ScreenOrientation.LandscapeLeft ||
                Screen.orientation == ScreenOrientation.LandscapeRight);
        }

        /// <summary>
        /// Initialize the application context in cases where the manifest placement fails.
        /// The method is currently only compatible with Android native integrations.
        /// </summary>
        static internal void Initialize()
        {
#if UNITY_ANDROID
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
		AndroidJavaClass audienceNetworkAds = new AndroidJavaClass("com.facebook.ads.AudienceNetworkAds");
		audienceNetworkAds.CallStatic("initialize", context);
#endif //UNITY_ANDROID
        }
    }
}
