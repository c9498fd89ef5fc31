/*
 * Serves ads through every network of the loaded config. init builds one IAdManager per AdConfig
 * in GameConfig.adConfigs, in list order, and initialises it with that config's credentials (the
 * arguments passed to init are not used). Preloads and banner calls go to every network; a show
 * goes to the first network that has that kind of ad ready.
 */
using System.Collections.Generic;
using BeltaRix.ad;
using BeltaRix.config;
using BeltaRix.mintegral;

namespace BeltaRix.CompositeAd
{
    public class CompositeAdManager : IAdManager
    {
        private List<IAdManager> managers = new List<IAdManager>();

        public void init(string appID, string appKey, AdConfig config)
        {
            foreach (AdConfig adConfig in ConfigManager.Instance.GetConfig().adConfigs)
            {
                IAdManager manager;
                if (adConfig.adNetwork == "mintegral")
                {
                    manager = new MintegralAdManager();
                }
                else
                {
                    ToutiaoAdManager.Init(adConfig.appID);
                    manager = ToutiaoAdManager.Instance;
                }

                manager.init(adConfig.appID, adConfig.appKey, adConfig);
                managers.Add(manager);
            }
        }

        public void preloadRewardVideoAd(bool vertical, AdLoadListener listener)
        {
            managers.ForEach(m => m.preloadRewardVideoAd(vertical, listener));
        }

        public void preloadFullScreenAd(int width, int height, bool vertical, AdLoadListener listener)
        {
            managers.ForEach(m => m.preloadFullScreenAd(width, height, vertical, listener));
        }

        public void hideBanner()
        {
            managers.ForEach(m => m.hideBanner());
        }

        public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener)
        {
            managers.ForEach(m => m.showBannerAd(width, height, showAtTop, listener));
        }

        public void showFullScreenAd(AdShowListener listener, string position)
        {
            managers.Find(m => m.canShowFullScreenAd())?.showFullScreenAd(listener, position);
        }

        public void showRewardVideo(AdShowListener listener, string position)
        {
            managers.Find(m => m.canShowRewardAd())?.showRewardVideo(listener, position);
        }

        public bool canShowAd(string codeID)
        {
            return managers.Exists(m => m.canShowAd(codeID));
        }

        public bool canShowRewardAd()
        {
            return managers.Exists(m => m.canShowRewardAd());
        }

        public bool canShowFullScreenAd()
        {
            return managers.Exists(m => m.canShowFullScreenAd());
        }

        public AdConfig getConfig()
        {
            return managers.Count > 0 ? managers[0].getConfig() : null;
        }
    }
}
