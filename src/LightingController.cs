/*
 * Applies a lighting preset to the sun light, water material, render settings and main camera. A
 * preset is picked by matching a Field's name against FieldSettings, and Default is used when none
 * matches or when ResetLighting is called.
 */
using UnityEngine;

using HyperCasual;

public class LightingController : SingletonMonoBehaviour<LightingController>
{
    [SerializeField]
    private Light Light;
    [SerializeField]
    private Material LPWater;         // 大海
    [SerializeField]
    private Material WheelTrail;
    [SerializeField]
    private LightSetting Default;
    [SerializeField]
    private LightSetting[] FieldSettings;

    private int playcount;  // 游戏游玩次数.

    public enum LightTime { Day, Evening, Night }

    private int timeIndex;

    void Start()
    {
    }

    public void ResetLighting()
    {
        Debug.Log("LightingController_ResetLighting==========");
        ChangeLighting(Default);
    }

    public void ChangeLighting(Field field)
    {
        Debug.Log("LightingController_ChangeLighting==========");
        string fieldName = field.name;
        LightSetting lightSetting = null;
        // With no break, the last preset whose name matches wins if names repeat.
        foreach (LightSetting setting in FieldSettings)
        {
            if (fieldName.Equals(setting.name))
            {
                lightSetting = setting;
            }
        }

        if (lightSetting == null)
        {
            lightSetting = Default;
        }

        ChangeLighting(lightSetting);
    }

    private void ChangeLighting(LightSetting lightSetting)
    {
        Debug.Log("LightingController_ChangeLighting==========");
        Light.color = lightSetting.SunColor;    // 颜色
        RenderSettings.ambientLight = lightSetting.Ambient;     //  背景颜色

        // Shader properties are set on the material itself, so every renderer sharing it changes
        // together.
        LPWater.SetColor("_SunColor", lightSetting.SunColor);
        LPWater.SetColor("_Color", lightSetting.SeaColor);

        Light.gameObject.SetActive(lightSetting.showDefaultDirectionalLight);

        RenderSettings.fog = lightSetting.showFog;                  // 雾
        RenderSettings.fogColor = lightSetting.FogColor;            // 雾色
        Camera.main.backgroundColor = lightSetting.CameraColor;     // 背景色

        //===============skybox
        if (lightSetting.skyboxMat != null)
        {
            Camera.main.clearFlags = CameraClearFlags.Skybox;
            RenderSettings.skybox = lightSetting.skyboxMat;
        }
        else
        {
            // Ambient mode is set only in this branch, so after a solid-colour preset a later
            // skybox preset keeps flat ambient.
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
            Camera.main.clearFlags = CameraClearFlags.SolidColor;
        }
    }

    /// <summary>
    /// Serializable so presets can be edited in the inspector; name must equal the Field object's
    /// name to be matched.
    /// </summary>
    [System.Serializable]
    private class LightSetting
    {
        public string name;
        public GameObject MiscObjecs;
        public Color SunColor;
        public Color SeaColor;
        public Color Ambient;
        public Color WheelTrailColor;
        public Color FogColor;
        public Color CameraColor;

        public bool showDefaultDirectionalLight;
        public bool showFog;

        public Material skyboxMat;
    }
}
