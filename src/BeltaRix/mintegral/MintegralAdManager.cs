/*
 * Adapts the Mintegral SDK to IAdManager for one reward-video unit and one interstitial unit taken
 * from AdConfig. init must run before any other call, because it stores the config, starts the SDK
 * and subscribes to its events. Each ad kind keeps one wrapper. The wrapper is created by a
 * preload, which also requests the ad, and is marked loaded by the SDK's loaded event. A show call
 * gives it a show listener, and a close, dismiss or failure event clears it, which lets the next
 * preload request again. Show and click events are tracked in TalkingData with the position passed
 * to the latest show call.
 */
using System.Collections.Generic;
using BeltaRix.ad;
using BeltaRix.config;
using UnityEngine;

namespace BeltaRix.mintegral
{
    public class MintegralAdManager : IAdManager
    {
        /// <summary>
        /// The position from the latest showRewardVideo call, attached to reward show and click
        /// tracking. It is empty before the first show.
        /// </summary>
        string lastShowRewardAdPosition = "";

        string lastShowFullscreenAdPosition = "";
        /// <summary>
        /// Non-null from preloadRewardVideoAd until the SDK reports close or failure. Preload only
        /// requests when it is null, so at most one reward request is outstanding.
        /// </summary>
        private MintegralAdWrapper _rewardAdWrapper;
        private MintegralAdWrapper _interstitialVideoWrapper;

        private AdConfig config;

        public void init(string appID, string appKey, AdConfig config)
        {
            Debug.Log("MintegralAdManager_init---------99999999999");
            this.config = config;
            Mintegral.initMTGSDK(appID, appKey);

            MintegralManager.onInterstitialVideoShownEvent += onInterstitialVideoShown;
            MintegralManager.onInterstitialShownEvent += onInterstitialShown;
            MintegralManager.onInterstitialVideoFailedEvent += onInterstitialVideoFailed;
            // Both interstitial formats share one failure handler, because a single wrapper serves
            // whichever format the config selects.
            MintegralManager.onInterstitialFailedEvent += onInterstitialVideoFailed;
            MintegralManager.onInterstitialVideoLoadedEvent += onInterstitialVideoLoaded;
            MintegralManager.onInterstitialLoadedEvent += onInterstitialLoaded;
            MintegralManager.onInterstitialVideoClickedEvent += onInterstitialVideoClicked;
            MintegralManager.onInterstitialClickedEvent += onInterstitialClicked;
            MintegralManager.onInterstitialVideoDismissedEvent += onInterstitialVideoDismissed;
            MintegralManager.onInterstitialDismissedEvent += onInterstitialDismissed;

            MintegralManager.onRewardedVideoShownEvent += () =>
            {
                TalkingDataManager.Instance.trackEvent("MTG_RewardedVideo_Show",
                    new Dictionary<string, string>()
                    {
                        {"position", lastShowRewardAdPosition}
                    });
                Debug.Log("Mintegral onRewardedVideoShownEvent ");
            };
            // data.converted chooses between the show listener's onCloseListener and
            // onDissmissListener. Both receive the unit's codeID.
            MintegralManager.onRewardedVideoClosedEvent += (MintegralManager.MTGRewardData data) =>
            {
                Debug.Log("Mintegral onRewardedVideoClosedEvent _rewardAdWrapper == null " + (_rewardAdWrapper == null) + ", _rewardAdWrapper.showListener == null " + (_rewardAdWrapper == null || _rewardAdWrapper.showListener == null));
                if (_rewardAdWrapper != null && _rewardAdWrapper.showListener != null)
                {
                    Debug.Log("Mintegral onRewardedVideoClosedEvent data.converted:" + data.converted);
                    if (data.converted)
                    {
                        _rewardAdWrapper.showListener.onCloseListener(_rewardAdWrapper.codeID);
                    }
                    else
                    {
                        _rewardAdWrapper.showListener.onDissmissListener(_rewardAdWrapper.codeID);
                    }
                }
                
                // The wrapper is cleared on every close, so a later preload builds a fresh one and
                // issues a new request.
                _rewardAdWrapper = null;
            };
            MintegralManager.onRewardedVideoFailedEvent += (string s) =>
            {
                Debug.Log("Mintegral onRewardedVideoFailedEvent " + s);
                // A failure only drops the wrapper, and no listener is called on this path.
                _rewardAdWrapper = null;
            };

            MintegralManager.onRewardedVideoLoadedEvent += (string s) =>
            {
                Debug.Log("Mintegral onRewardedVideoLoadedEvent ");
                // A loaded event that arrives with no wrapper is ignored. Otherwise the load
                // listener is dropped and the wrapper is marked loaded.
                if (_rewardAdWrapper != null)
                {
                    _rewardAdWrapper.loadListener = null;
                    _rewardAdWrapper.loaded = true;
                }
            };
            MintegralManager.onRewardedVideoClickedEvent += (string s) =>
            {
                TalkingDataManager.Instance.trackEvent("MTG_RewardedVideo_Click",
                    new Dictionary<string, string>()
                    {
                        {"position", lastShowRewardAdPosition}
                    });
                Debug.Log("Mintegral onRewardedVideoClickedEvent ");
            };
        }

        public void onInterstitialVideoShown(string param)
        {
            Debug.Log("MintegralAdManager_onInterstitialVideoShown---------99999999999");
            TalkingDataManager.Instance.trackEvent("MTG_InterstitialVideo_Show",
                new Dictionary<string, string>()
                {
                    {"position", lastShowFullscreenAdPosition}
                });
            Debug.Log("Mintegral onInterstitialShownEvent ");
        }

        public void onInterstitialShown()
        {
            Debug.Log("MintegralAdManager_onInterstitialShown---------99999999999");
            TalkingDataManager.Instance.trackEvent("MTG_Interstitial_Show",
                new Dictionary<string, string>()
                {
                    {"position", lastShowFullscreenAdPosition}
                });
            Debug.Log("Mintegral onInterstitialShownEvent ");
        }

        public void onInterstitialVideoFailed(string s)
        {
            Debug.Log("Mintegral onInterstitialFailedEvent " + s);
            _interstitialVideoWrapper = null;
        }

        public void onInterstitialVideoLoaded(string param)
        {
            Debug.Log("Mintegral onInterstitialLoadedEvent ");
            // As in the reward handler, a loaded event that arrives with no wrapper is ignored.
            if (_interstitialVideoWrapper != null)
            {
                _interstitialVideoWrapper.loadListener = null;
                _interstitialVideoWrapper.loaded = true;
            }
        }
        public void onInterstitialLoaded()
        {
            // The SDK's parameterless interstitial events are forwarded to the video handlers with
            // an empty string, so both formats share one path.
            onInterstitialVideoLoaded("");
        }

        public void onInterstitialVideoClicked(string s)
        {
            Debug.Log("MintegralAdManager_onInterstitialVideoClicked---------99999999999");
            TalkingDataManager.Instance.trackEvent("MTG_InterstitialVideo_Click",
                new Dictionary<string, string>()
                {
                    {"position", lastShowFullscreenAdPosition}
                });
            Debug.Log("Mintegral onInterstitialClickedEvent ");
        }
        public void onInterstitialClicked()
        {
            Debug.Log("MintegralAdManager_onInterstitialClicked---------99999999999");
            TalkingDataManager.Instance.trackEvent("MTG_Interstitial_Click",
                new Dictionary<string, string>()
                {
                    {"position", lastShowFullscreenAdPosition}
                });
            Debug.Log("Mintegral onInterstitialClickedEvent ");
        }

        public void onInterstitialVideoDismissed(string param)
        {
            Debug.Log("Mintegral onInterstitialDismissedEvent ");
            if (_interstitialVideoWrapper != null && _interstitialVideoWrapper.showListener != null)
            {
                _interstitialVideoWrapper.showListener.onDissmissListener(_interstitialVideoWrapper.codeID);
            }

            // The wrapper is cleared whether or not a listener was attached, so the next
            // preloadFullScreenAd can request again.
            _interstitialVideoWrapper = null;
        }
        public void onInterstitialDismissed()
        {
            onInterstitialVideoDismissed("");
        }

        public void preloadRewardVideoAd(bool vertical, AdLoadListener listener)
        {
            Debug.Log("MintegralAdManager_preloadRewardVideoAd---------99999999999");
            string codeID = config.rewardID;
            // While a wrapper exists, another preload does nothing, even if that ad is already
            // loaded or being shown.
            if (_rewardAdWrapper == null)
            {
                _rewardAdWrapper = new MintegralAdWrapper();
                _rewardAdWrapper.codeID = codeID;
                _rewardAdWrapper.loadListener = listener;

                Debug.Log("Mintegral preload reward video ad " + codeID);
                // Registers the unit with the plugin first and then requests a video for it.
                Mintegral.loadRewardedVideoPluginsForAdUnits(new string[] { codeID });
                Mintegral.requestRewardedVideo(codeID);

            }
        }

        public void showRewardVideo(AdShowListener listener, string position)
        {
            Debug.Log("MintegralAdManager_showRewardVideo---------99999999999");
            string codeID = config.rewardID;
            if (_rewardAdWrapper != null)
            {
                // Showing needs a wrapper from a prior preload. Without one, nothing is shown and
                // the listener is never called.
                _rewardAdWrapper.loadListener = null;
                _rewardAdWrapper.showListener = listener;
                _rewardAdWrapper.codeID = codeID;
                _rewardAdWrapper.loaded = false;

                lastShowRewardAdPosition = position;

                Mintegral.showRewardedVideo(codeID, "rewardid", "userId");
            }
        }

        public void preloadFullScreenAd(int width, int height, bool vertical, AdLoadListener listener)
        {
            Debug.Log("MintegralAdManager_preloadFullScreenAd---------99999999999");
            string codeID = config.interstitialID;
            // Only one interstitial wrapper exists at a time, so repeated preloads do nothing
            // until the current one is dismissed or fails.
            if (_interstitialVideoWrapper != null)
            {
                return;
            }

            _interstitialVideoWrapper = new MintegralAdWrapper();
            _interstitialVideoWrapper.codeID = codeID;
            _interstitialVideoWrapper.loadListener = listener;
            // isMtgInterstitialVideo picks the SDK format. showFullScreenAd reads the same flag,
            // so it must not change between preload and show.
            if (this.config.isMtgInterstitialVideo)
            {
                MTGInterstitialVideoInfo info = new MTGInterstitialVideoInfo();
                info.adUnitId = codeID;
                Debug.Log("Mintegral preload interstitial video ad " + codeID);
                Mintegral.loadInterstitialVideoPluginsForAdUnits(new MTGInterstitialVideoInfo[] { info });
                Mintegral.requestInterstitialVideoAd(codeID);
            }
            else
            {
                MTGInterstitialInfo info = new MTGInterstitialInfo();
                info.adUnitId = codeID;
                Debug.Log("Mintegral preload interstitial video ad " + codeID);
                Mintegral.loadInterstitialPluginsForAdUnits(new MTGInterstitialInfo[] { info });
                Mintegral.requestInterstitialAd(codeID);
            }
        }

        public void showFullScreenAd(AdShowListener listener, string position)
        {
            Debug.Log("MintegralAdManager_showFullScreenAd---------99999999999");
            string codeID = config.interstitialID;
            if (_interstitialVideoWrapper != null)
            {
                _interstitialVideoWrapper.loadListener = null;
                _interstitialVideoWrapper.showListener = listener;
                // Resetting loaded makes canShowFullScreenAd report false while this ad is on
                // screen.
                _interstitialVideoWrapper.loaded = false;

                lastShowFullscreenAdPosition = position;

                if (this.config.isMtgInterstitialVideo)
                {
                    Mintegral.showInterstitialVideoAd(codeID);
                }
                else
                {
                    Mintegral.showInterstitialAd(codeID);
                }
            }
        }

        public void hideBanner()
        {

        }

        public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener)
        {

        }

        /// <summary>
        /// The interstitial wrapper is checked first: if its codeID matches, its loaded flag
        /// decides. Otherwise the answer requires a reward wrapper with the same codeID and SDK
        /// readiness. For example, canShowAd(rewardID) with no interstitial wrapper is true only
        /// after a reward preload and isVideoReadyToPlay.
        /// </summary>
        public bool canShowAd(string codeID)
        {
            if (_interstitialVideoWrapper != null && _interstitialVideoWrapper.codeID.Equals(codeID))
            {
                return _interstitialVideoWrapper.loaded;
            }

            return (_rewardAdWrapper != null && _rewardAdWrapper.codeID.Equals(codeID) && Mintegral.isVideoReadyToPlay(codeID));
        }

        public bool canShowRewardAd()
        {
            return canShowAd(config.rewardID);
        }

        public bool canShowFullScreenAd()
        {
            return canShowAd(config.interstitialID);
        }

        public AdConfig getConfig()
        {
            return config;
        }
    }

    /// <summary>
    /// Per-request state for one ad unit: codeID, whether the SDK reported a load, and the load and
    /// show listeners the manager routes SDK events to.
    /// </summary>
    public class MintegralAdWrapper
    {
        public string codeID;
        public bool loaded;
        public AdLoadListener loadListener;
        public AdShowListener showListener;
    }
}
