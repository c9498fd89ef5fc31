// Stands in for the Mintegral plugin's event receiver: a hidden object whose Update raises the SDK's
// events queued by Mintegral's calls, each on a later frame. A requested unit loads on the next
// frame and is ready until shown; a show raises shown, then closed (rewarded, converted) or
// dismissed (interstitials) a frame after.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MintegralManager : MonoBehaviour
{
    public class MTGRewardData
    {
        public bool converted;
    }

    public static event Action<string> onRewardedVideoLoadedEvent;
    public static event Action<string> onRewardedVideoFailedEvent;
    public static event Action onRewardedVideoShownEvent;
    public static event Action<string> onRewardedVideoClickedEvent;
    public static event Action<MTGRewardData> onRewardedVideoClosedEvent;

    public static event Action<string> onInterstitialVideoLoadedEvent;
    public static event Action<string> onInterstitialVideoFailedEvent;
    public static event Action<string> onInterstitialVideoShownEvent;
    public static event Action<string> onInterstitialVideoClickedEvent;
    public static event Action<string> onInterstitialVideoDismissedEvent;

    public static event Action onInterstitialLoadedEvent;
    public static event Action<string> onInterstitialFailedEvent;
    public static event Action onInterstitialShownEvent;
    public static event Action onInterstitialClickedEvent;
    public static event Action onInterstitialDismissedEvent;

    static readonly Queue<Action> queue = new Queue<Action>();
    static readonly HashSet<string> ready = new HashSet<string>();
    static MintegralManager dispatcher;

    static void Later(Action action)
    {
        if (dispatcher == null)
        {
            dispatcher = new GameObject("__mintegralManager__").AddComponent<MintegralManager>();
        }
        queue.Enqueue(action);
    }

    void Update()
    {
        // Only what was queued before this frame runs now; what it queues runs on the next one.
        for (int n = queue.Count; n > 0; n--)
        {
            queue.Dequeue()();
        }
    }

    internal static bool IsReady(string unit)
    {
        return ready.Contains(unit);
    }

    static void Load(string unit, Action loaded)
    {
        Later(() => { ready.Add(unit); loaded(); });
    }

    static void Show(string unit, Action shown, Action closed)
    {
        ready.Remove(unit);
        Later(() => { Later(closed); shown(); });
    }

    internal static void RequestRewardedVideo(string unit)
    {
        Load(unit, () => onRewardedVideoLoadedEvent?.Invoke(unit));
    }

    internal static void ShowRewardedVideo(string unit)
    {
        Show(unit, () => onRewardedVideoShownEvent?.Invoke(),
            () => onRewardedVideoClosedEvent?.Invoke(new MTGRewardData { converted = true }));
    }

    internal static void RequestInterstitialVideo(string unit)
    {
        Load(unit, () => onInterstitialVideoLoadedEvent?.Invoke(unit));
    }

    internal static void ShowInterstitialVideo(string unit)
    {
        Show(unit, () => onInterstitialVideoShownEvent?.Invoke(unit),
            () => onInterstitialVideoDismissedEvent?.Invoke(unit));
    }

    internal static void RequestInterstitial(string unit)
    {
        Load(unit, () => onInterstitialLoadedEvent?.Invoke());
    }

    internal static void ShowInterstitial(string unit)
    {
        Show(unit, () => onInterstitialShownEvent?.Invoke(), () => onInterstitialDismissedEvent?.Invoke());
    }
}
