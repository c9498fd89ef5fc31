/*
 * Loads the vibration and render-quality settings from the SnowballSetting store, exposes them as
 * reactive properties and writes each value back whenever it changes. It also holds feature flags
 * and an interstitial interval whose defaults are set in the fields.
 */
using System;
using HyperCasual;
using HyperCasual.Storages;
using HyperCasual.Vibration;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

public class SettingManager : SingletonMonoBehaviour<SettingManager>
{
    static class Keys
    {
        /// <summary>
        /// These keys live in the SnowballSetting store, separate from the store ScoreManager uses
        /// with the same names.
        /// </summary>
        public static string vibration = "Exp";
        public static string renderQuality = "Rank";
    }

    public ReactiveProperty<bool> RPEnableVibration = new ReactiveProperty<bool>(true);
    public ReactiveProperty<int> RPRenderQuality = new ReactiveProperty<int>(0);

    KeyValueStore store;
    private bool isFetchedRemoteConfigFirst = false;
    public bool enableSnowballBounce = false;
    public bool enableBreakField = false;
    public bool EnableSnowballBounce  => enableSnowballBounce;
    public bool EnableBreakField => enableBreakField;

    public bool EnablePrevLifeSaverReward => enablePrevLifeSaverReward;
    public bool EnableCollectName => enableCollectName;
    public bool EnableMatchingUI => enableMatchingUI;
    public bool EnableKillCameraResult => enableKillCameraResult;
    /// <summary>
    /// Backed by an int field, so the interval is always whole seconds.
    /// </summary>
    public float IntersticialSec => intersticialSec;

    bool enablePrevLifeSaverReward = true;
    bool enableCollectName = true;
    bool enableMatchingUI = true;
    bool enableKillCameraResult = true;
    int intersticialSec = 30;

    void Awake()
    {
        Debug.Log("SettingManager_Awake==========");
        store = KeyValueStore.Get("SnowballSetting");

        //Vibration enable
        RPEnableVibration.Value = !store.HasKey(Keys.vibration) || store.GetBool(Keys.vibration);

        //Set Rendering quality
        RPRenderQuality.Value = !store.HasKey(Keys.renderQuality) ? 0 : store.GetInt(Keys.renderQuality);

        // UniRx emits the current value on subscribe, so vibration is applied and both values are
        // saved immediately in Awake, then again on every change.
        RPEnableVibration.Subscribe(state =>
        {
            SettingsObject<VibrationManager>.Instance.SetEnable(state);
            store.Set(Keys.vibration, state);
            store.Save();
        });

        RPRenderQuality.Subscribe(quality =>
        {
            store.Set(Keys.renderQuality, quality);
            store.Save();
        });
    }

    [ContextMenu("DeleteSettingData")]
    public void DeleteSetting()
    {
        Debug.Log("SettingManager_DeleteSetting==========");
        KeyValueStore.Get("SnowballSetting").RemoveAll();
    }

    public static void LogFirebaseInstanceID()
    {
    }
}
