/*
 * Wraps a CompositeAdManager behind a settings singleton. InitAd creates it, shows a banner and
 * starts two coroutines that keep requesting interstitial and rewarded preloads. The show methods
 * forward to it after an ads-on check from ConfigManager. Dismissal and reward callbacks stamp
 * timing records that callers read back as TimeSpans and game counts. adManagerInstance is only
 * created in InitAd, so InitAd must run before any banner, preload or show call.
 */
using System;
using HyperCasual.User;
using BeltaRix.ad;
using BeltaRix.CompositeAd;
using BeltaRix;
using UnityEngine;
using System.Collections;

namespace HyperCasual.Ads
{
	public class AdManager : SettingsObject<AdManager>, IInitializable
	{
		public static string APP_ID = "";

		public static string REWARD_AD_ID = "";

		public static string FULLSCREEN_AD_ID = "";

		public static string BANNER_AD_ID = "";

		/// <summary>
		/// Starts at DateTime.MinValue, so before any interstitial the elapsed span covers the
		/// whole range up to now and any minimum-gap check passes. NonSerialized keeps it in memory
		/// only.
		/// </summary>
		[NonSerialized]
		private DateTime datetimeOnLastInterstitial = DateTime.MinValue;

		[NonSerialized]
		private int totalGamesOnLastInterstitial;

		[NonSerialized]
		private DateTime datetimeOnLastRewardSuccess = DateTime.MinValue;

		private IAdManager adManagerInstance;

        public TimeSpan GetTimeSpanFromLastInterstitial()
        {
            return DateTime.Now - datetimeOnLastInterstitial;
        }

        public int GetTotalGamesOnLastInterstitial()
        {
            return totalGamesOnLastInterstitial;
        }

        public TimeSpan GetTimeSpanFromLastRewardSuccess()
        {
            return DateTime.Now - datetimeOnLastRewardSuccess;
        }

        public void OnInterstitialDismissed()
        {
            // The three records are written together inside an action queued on
            // MainThreadActionContainer, so they are applied on a later update pass rather than in
            // the caller's context.
            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                datetimeOnLastInterstitial = DateTime.Now;
                totalGamesOnLastInterstitial = UserDataManager.Instance.GetTotalGames();
                // Also persists the time through UserDataManager, unlike the in-memory DateTime
                // above.
                UserDataManager.Instance.SetLastShowInterstitialTime(Utils.CurrentTimeMillis());
            });
        }

        public void OnRewardedVideoReceivedRewad()
        {
            datetimeOnLastRewardSuccess = DateTime.Now;
        }

        public void Init()
        {
        }

        public void InitAd()
        {			
            adManagerInstance = new CompositeAdManager();
            adManagerInstance.init(null, null, null);
            showBannerAd();
            preloadAd();
        }

        public void hideBannerAd()
        {
            adManagerInstance.hideBanner();
        }

        public void showBannerAd()
        {
            // The banner is half the screen wide with a 640:100 aspect. For a 1080-pixel screen
            // the width is 540 and the height is 100*540/640 = 84.375, truncated to 84.
            int width = (int)(Screen.width * 0.5);
            int height = (int)(100 * width / 640f);
            adManagerInstance.showBannerAd(width, height, false, new AdShowListener());
        }

        public void preloadAd()
        {
            preloadInterstitialAd();
            preloadRewardAd();
        }

        public void preloadInterstitialAd()
        {
            if (!ConfigManager.Instance.isAdOn())
            {
                return;
            }
            ConfigManager.Instance.StartCoroutine(_preloadFullScreenAd());
        }

        public void preloadRewardAd()
        {
            if (!ConfigManager.Instance.isAdOn())
            {
                return;
            }
            ConfigManager.Instance.StartCoroutine(_preloadRewardVideoAd());
        }

        private IEnumerator _preloadFullScreenAd(bool delay = false)
        {
            if (delay)
            {
                yield return new WaitForSeconds(10);
            }
            adManagerInstance.preloadFullScreenAd(1080, 1920, true, new AdLoadListener());
            // Each pass requests a 1080x1920 interstitial, waits ten seconds and then runs itself
            // again with the same delay flag. Requests therefore repeat every ten seconds for as
            // long as the coroutine on ConfigManager is alive.
            yield return new WaitForSeconds(10);
            yield return _preloadFullScreenAd(delay);
        }

        private IEnumerator _preloadRewardVideoAd(bool delay = false)
        {
            if (delay)
            {
                yield return new WaitForSeconds(10);
            }
            Debug.Log("preload reward video!");
            adManagerInstance.preloadRewardVideoAd(true, new AdLoadListener());
            // Same ten-second repeating pattern as the interstitial loop, for rewarded video.
            yield return new WaitForSeconds(10);
            yield return _preloadRewardVideoAd(delay);
        }

        public void ShowInterstitialWithKey(AdShowListener listener, String position)
        {
            // With ads off the call returns before the listener is handed over, so the listener
            // receives no callback.
            if (!ConfigManager.Instance.isAdOn())
            {
                return;
            }
            TalkingDataManager.Instance.trackEvent("Interstitial_ReqeustShow", null);
            adManagerInstance.showFullScreenAd(listener, position);
        }

        public void ShowRewardBasedVideoWithKey(AdShowListener listener, String position)
        {
            if (!ConfigManager.Instance.isAdOn())
            {
                return;
            }
            TalkingDataManager.Instance.trackEvent("RewardVideo_ReqeustShow", null);
            adManagerInstance.showRewardVideo(listener, position);
        }

		public bool canShowRewardAd()
		{
			if (!ConfigManager.Instance.isAdOn()) {
				return false;
			}
			// Null until InitAd has run, in which case no ad can be shown.
			if (adManagerInstance == null) {
				return false;
			}
			return adManagerInstance.canShowRewardAd();
		}

		public bool canShowFullScreenAd()
		{
			if (!ConfigManager.Instance.isAdOn()) {
				return false;
			}
			if (adManagerInstance == null) {
				return false;
			}
			return adManagerInstance.canShowFullScreenAd();
		}
	}
}
