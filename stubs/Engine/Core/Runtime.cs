// Stand-in for the engine's runtime services: simulated Time, Input fed by the host, Screen, Application,
// Debug (to standard output), the device's vibration and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 0.02f;
        /// <summary>
        /// deltaTime stays 0.02 whatever timeScale holds, and time and realtimeSinceStartup both
        /// advance one step per Advance call; in Unity deltaTime and time are scaled by timeScale,
        /// so setting it to 0 does not pause them here.
        /// </summary>
        public static float deltaTime => Step;
        public static float fixedDeltaTime => Step;
        public static float unscaledDeltaTime => Step;
        public static float time { get; private set; }
        public static float unscaledTime => time;
        public static float realtimeSinceStartup => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time = frameCount * Step;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    /// <summary>Mouse and keys as the host feeds them; edges (down/up) last one frame.</summary>
    public static class Input
    {
        static bool mouseHeld, mouseDown, mouseUp;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;

        /// <summary>
        /// Only button 0 exists here, so any other button reads false; Unity also reports the right
        /// and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>The host presses, moves or releases the pointer (not part of the engine's script API).</summary>
        public static void SetMouse(Vector2 position, bool held)
        {
            mousePosition = position;
            if (held && !mouseHeld) mouseDown = true;
            if (!held && mouseHeld) mouseUp = true;
            mouseHeld = held;
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi => 440f;
        public static Rect safeArea { get; set; } = new Rect(0, 0, 1080, 1920);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public static class Application
    {
        /// <summary>Set by the host before the scene loads; it stays between runs.</summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        public static string version => "1.0.0";
        public static string identifier => "com.example.game";
        public static string productName => "Game";
        /// <summary>
        /// The platform is always Android here and isEditor always false, whatever the program runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = 60;

        /// <summary>
        /// OpenURL and Quit only write a log line here; Unity opens the address and ends the
        /// player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class Debug
    {
        /// <summary>Where the log goes: standard output unless the host points it elsewhere.</summary>
        public static Action<string> Sink = Console.WriteLine;

        public static void Log(object message) => Sink(message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Log("Exception: " + e);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class DisallowMultipleComponent : Attribute { }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.Scripting
{
    public sealed class PreserveAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The active scene is always one named Main here, whatever was loaded.
        /// </summary>
        public static Scene GetActiveScene() => new Scene { name = "Main" };
    }
}
