/*
 * Contract for an ad manager: it initializes with app credentials and config, preloads rewarded
 * and full-screen ads, shows or hides banners, and reports whether ads are available. Load and
 * show results come back through listener objects. The two delegates carry a code id, and the
 * second also carries a message.
 */
using BeltaRix.config;

namespace BeltaRix.ad
{
    public interface IAdManager
    {
        void init(string appID, string appKey, AdConfig config);

        void preloadRewardVideoAd(bool vertical, AdLoadListener listener);

        void preloadFullScreenAd(int width, int height, bool vertical, AdLoadListener listener);

        void hideBanner();

        void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener);

        void showFullScreenAd(AdShowListener listener, string position);

        void showRewardVideo(AdShowListener listener, string position);

        bool canShowAd(string codeID);

        bool canShowRewardAd();

        bool canShowFullScreenAd();

        AdConfig getConfig();
    }

    public delegate void TTListenerParams1(string codeID);

    public delegate void TTListenerParams2(string codeID, string message);
}
