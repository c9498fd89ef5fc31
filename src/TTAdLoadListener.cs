/*
 * Relays native ad-load callbacks to a game AdLoadListener, logging each one and queuing its
 * delegate through ToutiaoAdManager so it runs on Unity's main thread.
 */
using UnityEngine;

public class TTAdLoadListener : AndroidJavaProxy
{
    private BeltaRix.ad.AdLoadListener listenter;
	private ToutiaoAdType _adType;

    /// <summary>
    /// The base string names the Java interface being proxied; Java calls reach onError and
    /// onSuccess by matching method name.
    /// </summary>
    public TTAdLoadListener(BeltaRix.ad.AdLoadListener listenter, ToutiaoAdType adType)
        : base("cn.jalrorio.toutiao.config.TTAdLoadListener")
    {
        this.listenter = listenter;
		_adType = adType;
    }

    public void onError(string codeID, string message)
    {
        Debug.Log(string.Format("ToutiaoAD {0} codeID:{1}, message:{2}", "onError", codeID, message));

        ToutiaoAdManager.Instance.RunOnMainThread(
            () => { listenter.onErrorListener?.Invoke(codeID, message); });
    }

    public void onSuccess(string codeID)
    {
        Debug.Log(string.Format("ToutiaoAD {0} codeID:{1}", "onSuccess", codeID));
        
        ToutiaoAdManager.Instance.RunOnMainThread(() => { listenter.onSuccessListener?.Invoke(codeID); });
    }

}
