/*
 * Relays native ad-display callbacks (show, click, dismiss, error, complete, close) to a game
 * AdShowListener. Each callback is logged and queued through ToutiaoAdManager so its delegate runs
 * on Unity's main thread. A show callback also sends a TalkingData event named after the ad type
 * and tagged with the placement position given at construction.
 */
using System.Collections.Generic;
using UnityEngine;

public class TTAdShowListener : AndroidJavaProxy
{
    private BeltaRix.ad.AdShowListener listenter;
	private ToutiaoAdType _adType;
    private string position;
    /// <summary>
    /// adPosition is used only as the position value of the show event, so callers that pass an
    /// empty string report an empty position.
    /// </summary>
    public TTAdShowListener(BeltaRix.ad.AdShowListener listenter, ToutiaoAdType adType, string adPosition)
        : base("cn.jalrorio.toutiao.config.TTAdShowListener")
    {
        this.listenter = listenter;
		_adType = adType;
        position = adPosition;
    }
    
    public void onAdClicked(string codeID)
    {
        Debug.Log(string.Format("ToutiaoAD {0} codeID:{1}", "onAdClicked", codeID));

        ToutiaoAdManager.Instance.RunOnMainThread(() => { listenter.onAdClickedListener?.Invoke(codeID); });
    }
    
    public void onAdShow(string codeID)
    {
	    Debug.Log(string.Format("ToutiaoAD {0} codeID:{1}", "onAdShow", codeID));
	    ToutiaoAdManager.Instance.RunOnMainThread(() => { listenter.onAdShowListener?.Invoke(codeID); });
	    
	    // Types absent from the switch, such as AD_TYPE_INTERACTION, leave this empty, so the
	    // event name becomes Toutiao__Show.
	    string adType = "";
	    switch (_adType)
	    {
		    case ToutiaoAdType.AD_TYPE_REWARD: adType = "Reward"; break;
		    case ToutiaoAdType.AD_TYPE_FULLSCREEN: adType = "Interstitial"; break;
		    case ToutiaoAdType.AD_TYPE_BANNER: adType = "Banner"; break;
	    }
	    
	    // Example: a reward ad shown at position shop sends Toutiao_Reward_Show with
	    // position=shop.
	    TalkingDataManager.Instance.trackEvent("Toutiao_" + adType + "_Show", new Dictionary<string, string>()
	    {
		    { "position", position }
	    });
    }
    
    public void onDissmiss(string codeID)
    {
        Debug.Log(string.Format("ToutiaoAD {0} codeID:{1}", "onDissmiss", codeID));
        ToutiaoAdManager.Instance.RunOnMainThread(() => { listenter.onDissmissListener?.Invoke(codeID); });
    }
    
    public void onError(string codeID, string message)
    {
        Debug.Log(string.Format("ToutiaoAD {0} codeID:{1}, message:{2}", "onError", codeID, message));

        ToutiaoAdManager.Instance.RunOnMainThread(() => { listenter.onErrorListener?.Invoke(codeID, message); });
    }
    
    public void onComplete(string codeID)
    {
	    Debug.Log(string.Format("ToutiaoAD {0} codeID:{1}", "onComplete", codeID));
	    ToutiaoAdManager.Instance.RunOnMainThread(() => { listenter.onCompleteListener?.Invoke(codeID); });
    }

    public void onClose(string codeID)
    {
	    Debug.Log(string.Format("ToutiaoAD {0} codeID:{1}", "onClose", codeID));
	    ToutiaoAdManager.Instance.RunOnMainThread(() => { listenter.onCloseListener?.Invoke(codeID); });
    }
}
