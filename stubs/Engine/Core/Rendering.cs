// Stand-in for the engine's rendering, audio and effect components: plain holders of the values the game sets
// and reads; nothing is drawn or played. Cameras project world points to the screen.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();

        public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : Color.white;
    }

    public class Texture2D : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports a length of one second here, whatever it holds; Unity gives the
        /// clip's real length.
        /// </summary>
        public float length = 1f;
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = { new Material() };
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        bool instanced;

        /// <summary>As in the engine, reading the materials gives this renderer its own copies.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) sharedMaterials = sharedMaterials.Select(m => m == null ? null : Instantiate(m)).ToArray();
                instanced = true;
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public Material material { get => materials[0]; set => materials[0] = value; }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1f;
        public float time = 5f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static Material skybox { get; set; }
        public static Rendering.AmbientMode ambientMode { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.InverseTransformPoint(position);
            float scale = Screen.height * 0.5f / Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(p.z) < 1e-4f ? 1e-4f : p.z;
            return new Vector3(Screen.width * 0.5f + p.x / z * scale, Screen.height * 0.5f + p.y / z * scale, p.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets the flag, so isPlaying stays true past the clip's end until Stop is
        /// called; in Unity it turns false once a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace UnityEngine.Animations
{
    public class PositionConstraint : Behaviour
    {
        public bool constraintActive;
    }
}
