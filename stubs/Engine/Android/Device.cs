// Stand-in for the Android side the game reaches through the Java bridge: the player activity
// (com.unity3d.player.UnityPlayer.currentActivity, which logs each call and plays rewarded videos) and the
// Toutiao ad SDK (cn.jalrorio.toutiao.ToutiaoAdManager, which loads and shows ads through the game's listener
// proxies). Answers arrive on later frames, as calls from the Java threads do.
using System.Collections.Generic;

namespace UnityEngine.AndroidSide
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    internal sealed class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();

        /// <summary>The Java side's way into the game: a message to a named GameObject.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            // Unity's UnitySendMessage queues the message for the engine's main loop, but here
            // SendMessage runs at once, in the caller's frame.
            Debug.Log("[Android] UnitySendMessage(" + gameObjectName + ", " + methodName + ")");
            var target = GameObject.Find(gameObjectName);
            if (target == null) Debug.LogError("UnitySendMessage: no GameObject " + gameObjectName);
            else target.SendMessage(methodName, message);
        }
    }

    internal sealed class Activity
    {
        /// <summary>Seconds a rewarded video plays before the player is rewarded.</summary>
        const float VideoSeconds = 1f;

        static void Log(string call) => Debug.Log("[Android] activity." + call);

        public void GameIntersTrain(int n) => Log("GameIntersTrain(" + n + ")");
        public void GameADprestrain(int n) => Log("GameADprestrain(" + n + ")");
        public void ShowBanner() => Log("ShowBanner()");
        public void HideBanner() => Log("HideBanner()");
        public void showInters() => Log("showInters()");

        /// <summary>Plays a rewarded video, then answers name + "Success" to the game's AdController object.</summary>
        public void showVideo(string name)
        {
            Log("showVideo(" + name + "): rewarded video playing");
            EngineLoop.Schedule(VideoSeconds, () => UnityPlayer.UnitySendMessage("AdController", name + "Success", ""));
        }

        /// <summary>
        /// Android's Activity.runOnUiThread runs the runnable on the Android UI thread, but here it
        /// runs on a later engine-loop tick instead.
        /// </summary>
        public void runOnUiThread(AndroidJavaRunnable runnable) => EngineLoop.Schedule(0f, () => runnable());
    }

    [JavaClass("cn.jalrorio.toutiao.ToutiaoAdManager")]
    internal sealed class ToutiaoSdk
    {
        static readonly ToutiaoSdk instance = new ToutiaoSdk();
        readonly HashSet<string> loaded = new HashSet<string>();

        public static ToutiaoSdk getInstance() => instance;

        static void Log(string call) => Debug.Log("[Android] Toutiao." + call);

        static void Answer(AndroidJavaProxy listener, string method, params object[] args) =>
            EngineLoop.Schedule(0f, () => listener.Invoke(method, args));

        public void init(Activity activity, string appID, string appName, bool debug) => Log("init(" + appID + ", " + appName + ")");

        void Preload(string kind, string codeID, AndroidJavaProxy listener)
        {
            Log(kind + "(" + codeID + ")");
            loaded.Add(codeID);
            Answer(listener, "onSuccess", codeID);
        }

        void Show(string kind, string codeID, AndroidJavaProxy listener, bool rewarded)
        {
            Log(kind + "(" + codeID + ")");
            if (!loaded.Remove(codeID))
            {
                Answer(listener, "onError", codeID, "ad not loaded");
                return;
            }
            Answer(listener, "onAdShow", codeID);
            if (rewarded) Answer(listener, "onComplete", codeID);
            Answer(listener, "onClose", codeID);
        }

        public void preloadFullScreenAd(string codeID, int width, int height, bool vertical, AndroidJavaProxy listener) => Preload("preloadFullScreenAd", codeID, listener);
        public void preloadRewardVideoAd(string codeID, bool vertical, AndroidJavaProxy listener) => Preload("preloadRewardVideoAd", codeID, listener);
        public void preloadInteractionAd(string codeID, int width, int height, AndroidJavaProxy listener) => Preload("preloadInteractionAd", codeID, listener);
        public void showFullScreenAd(string codeID, AndroidJavaProxy listener) => Show("showFullScreenAd", codeID, listener, false);
        public void showRewardVideo(string codeID, AndroidJavaProxy listener) => Show("showRewardVideo", codeID, listener, true);
        public void showInteractionAd(string codeID, AndroidJavaProxy listener) => Show("showInteractionAd", codeID, listener, false);

        public void showBannerAd(string codeID, int width, int height, bool showAtTop, AndroidJavaProxy listener)
        {
            Log("showBannerAd(" + codeID + ", " + width + "x" + height + ")");
            Answer(listener, "onAdShow", codeID);
        }

        public void hideBanner(string codeID) => Log("hideBanner(" + codeID + ")");

        public bool canShowAd(string codeID, object extra) => loaded.Contains(codeID);
    }
}
