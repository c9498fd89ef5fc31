/*
 * One ad network's settings from the served config: the network ("mintegral" or "toutiao"), its
 * app credentials, the ad unit ids, and for Mintegral whether the interstitial is a video.
 */
using System;

namespace BeltaRix.config
{
    [Serializable]
    public class AdConfig
    {
        public string adNetwork;
        public string appID;
        public string appKey;
        public string rewardID;
        public string interstitialID;
        public string bannerID;
        public bool isMtgInterstitialVideo;
    }
}
