/*
 * Builds the skin-selection carousel once in Start and then drives it from StateManager events.
 * Title start refreshes the new-skin markers, while SkinUI start and end open and close the panel.
 * Each carousel page has an entry in skinDataList, in the same order, and currentIndex ties the
 * scroll position, colour buttons and action buttons to one entry. When a page snaps into place,
 * its lock state decides which of the colour picker, achievement gauge, select button and try
 * button are shown. The select and try buttons hand the chosen skin and selectedColor to
 * SkinManager, then return to the title state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using HyperCasual;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using HyperCasual.User;
using AchievementSystem = HyperCasual.User.AchievementSystem;
using System.Linq;

using UniRx;

public class SkinUI : SingletonMonoBehaviour<SkinUI>
{
    [SerializeField] ScrollSnap scrollSnap;
    [SerializeField] Transform wrap;
    [SerializeField] Transform SkinSelectorBase;
    [SerializeField] Transform SkinSelectButtonPrefab;
    [SerializeField] Transform ColorSelectorBase;
    [SerializeField] EffectButton ColorSelectButtonPrefab;
    [SerializeField] AchievementGauge achievementGauge;
    [SerializeField] Button SelectSkinButton;
    [SerializeField] Button TrySkinButton;

    private SkinGroup CharacterSkinGroup;
    /// <summary>
    /// True when any skin in the carousel is still marked new; recomputed by
    /// UpdateSkinUIFromStatus.
    /// </summary>
    public bool HasUnusedSkin {get; private set;}

    /// <summary>
    /// Colour the select button will save; reset to the current page preview's colour on every
    /// snap.
    /// </summary>
    private Color selectedColor;

    /// <summary>
    /// Index into skinDataList of the page currently shown.
    /// </summary>
    private int currentIndex = 0;

    [SerializeField] private Text lockText;

    /// <summary>
    /// One carousel page. achievement is null when the skin has no achievement wrapper, and
    /// newSkinIcon is the button's first child.
    /// </summary>
    public class SkinUIData
    {
        public AchievementSystem.Achievement achievement;
        public Model skinUiInstance;
        public Skin skin;
        public SkinData skinData;
        public GameObject newSkinIcon;
    }

    private void Start()
    {
        Debug.Log("SkinUI_Start============");
        StateManager.Title.OnStart.Subscribe(_ => UpdateSkinUIFromStatus());
        StateManager.SkinUI.OnStart.Subscribe(_ => OpenUI());
        StateManager.SkinUI.OnEnd.Subscribe(_ => CloseUI());

        // Starts collapsed and hidden; OpenUI grows wrap back to full height.
        wrap.localScale = new Vector3(1, 0.001f, 1);
        gameObject.SetActive(false);
        achievementGauge.gameObject.SetActive(false);

        var skinSettings = SettingsObject<HyperCasual.User.SkinManager>.Instance;
        var selectedSkin = skinSettings.GetSelectedSkin("Character");
        CharacterSkinGroup = skinSettings.GetSkinGroup("Character");

        var num = 0;
        var length = 380;
        var height = 650;
        // Horizontal padding that centres a 380-wide page in the scroll view: a 1080-wide view
        // gives (1080 − 380) / 2 = 350.
        var offset = (scrollSnap.GetComponent<RectTransform>().rect.width - length) / 2;
        Model skinModelObj;
        foreach (Skin skin in CharacterSkinGroup.Skins)
        {
            // Skins without a prefab get no page, so skinDataList indices match page indices
            // rather than group indices.
            if(((SkinData)skin.Obj).SkinPrefab == null) continue;

            var prefab = Instantiate(SkinSelectButtonPrefab, SkinSelectorBase);
            prefab.gameObject.SetActive(true);
            // Page centres sit 380 apart, the first at offset + 190; with the 350 example that is
            // 540, the middle of the view.
            prefab.localPosition = new Vector3(offset + length/2 + num * length, 0, 1.398183f);

            skinModelObj = Instantiate(
                ((SkinData)skin.Obj).SkinPrefab, prefab);
            skinModelObj.transform.localPosition = Vector3.back * 50;
            skinModelObj.transform.rotation = Quaternion.Euler(0, 145, 0);
            skinModelObj.transform.localScale = Vector3.one * 180;
            skinModelObj.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;

            foreach (MeshRenderer meshRenderer in skinModelObj.GetComponentsInChildren<MeshRenderer>())
            {
                meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
            }

            // Preview colour comes from the palette by page number, wrapping when there are more
            // skins than colours.
            skinModelObj.SetColor(SkinManager.Instance.GetColorByIndex(num++));

            var achievementWrapper = (AchievementWrapper)skin.Achievement;
            skinDataList.Add(new SkinUIData
            {
              achievement = achievementWrapper != null ? achievementWrapper.NewAchievement : null,
              skinUiInstance = skinModelObj,
              skin = skin,
              skinData = skin.Obj as SkinData,
              newSkinIcon = prefab.transform.GetChild(0).gameObject
            });
        }
        // Content width covers every page plus padding on both sides, so the last page can also be
        // centred.
        SkinSelectorBase.GetComponent<RectTransform>().sizeDelta = new Vector2(num * length + offset * 2, height);

        // FindIndex gives -1 when the saved skin has no page, and that falls back to the first
        // page.
        currentIndex = skinDataList.FindIndex(d => ReferenceEquals(d.skin, selectedSkin));
        if(currentIndex < 0 || skinDataList.Count <= currentIndex)
        {
          currentIndex = 0;
        }

        var colors = SkinManager.Instance.Colors;
        for (int i = 0; i < colors.Length; i++)
        {
            // Copied inside the loop so each button's listener keeps its own colour.
            Color color = colors[i];
            var colorButton = Instantiate(ColorSelectButtonPrefab, ColorSelectorBase);
            colorButton.gameObject.SetActive(true);
            colorButton.SetColor(color);
            colorButton.onClick.AddListener(() => ChangeColor(color));
        }

        scrollSnap.InitPages(length, 1);
        scrollSnap.OnStartDrag += () =>
        {
            // Colour picker and gauge stay hidden while dragging and are shown again by
            // OnFinishSnap.
            ColorSelectorBase.gameObject.SetActive(false);
            achievementGauge.gameObject.SetActive(false);
        };

        scrollSnap.OnFinishSnap += (index) =>
        {
            var data = skinDataList[index];
            // Locked means the skin has an achievement that is not yet reached; skins without an
            // achievement are open.
            bool isLocked = data.achievement != null && !data.achievement.IsAchieved;
            achievementGauge.gameObject.SetActive(isLocked);

            if (isLocked)
            {
                achievementGauge.UpdateStatus(data.achievement.Description, data.achievement.Ratio, data.achievement.RatioText);
            }

            ColorSelectorBase.gameObject.SetActive(!isLocked && data.skinData.CanChangeColor);
            // A null config counts as allowing trials.
            var isTryValid = ConfigManager.Instance.GetConfig() == null
                || ConfigManager.Instance.GetConfig().skinTrySkinOn;
            // Trying is offered only for locked skins that allow it, and selecting only for
            // unlocked ones.
            TrySkinButton.gameObject.SetActive(isLocked && data.skinData.CanTry && isTryValid);
            SelectSkinButton.gameObject.SetActive(!isLocked);

            currentIndex = index;

            // A colour picked on another page is dropped here, so the select button uses this
            // preview's own colour.
            selectedColor = data.skinUiInstance.GetColor();
            updateCurrentIndex();
        };

        // The first preview shown takes the saved colour, or its own palette colour when none is
        // saved.
        Color defColor = skinDataList[currentIndex].skinUiInstance.GetColor();
        selectedColor = SkinManager.Instance.GetSelectedColor(defColor);
        skinDataList[currentIndex].skinUiInstance.SetColor(selectedColor);

        updateCurrentIndex();
    }

    private void updateCurrentIndex()
    {
      Debug.Log("SkinUI_updateCurrentIndex============");
      // True only when an achievement exists and is unmet; a null achievement yields null, which
      // is not false.
      var isLocked = skinDataList[currentIndex].achievement?.IsAchieved is false;
      lockText.gameObject.SetActive(isLocked);
    }
    private void UpdateSkinUIFromStatus()
    {
        Debug.Log("SkinUI_UpdateSkinUIFromStatus============");
        HasUnusedSkin = false;

        foreach (var skinData in skinDataList)
        {
            bool isDetailedUi = false;
            // isDetailedUi is a local false, so each preview moves to (0, -100, -100) at scale
            // 150, replacing the 180 set in Start.
            skinData.skinUiInstance.transform.localPosition = isDetailedUi ? new Vector3(0, -70 , 300) : new Vector3(0, -100 , -100);
            skinData.skinUiInstance.transform.localScale = isDetailedUi ? Vector3.one * 180 : Vector3.one * 150;

            skinData.newSkinIcon.SetActive(skinData.skin.IsNew());

            // Reset to false above and ORed per skin, so one new skin is enough to set it.
            HasUnusedSkin |= skinData.skin.IsNew();
        }
    }

    private void ChangeColor(Color color)
    {
        Debug.Log("SkinUI_ChangeColor============");
        selectedColor = color;
        // Only the current page's preview is recoloured; selectedColor keeps the choice until the
        // next snap.
        skinDataList[currentIndex].skinUiInstance.SetColor(color);
        UpdateSkinUIFromStatus();
    }

    private void OpenUI()
    {
        Debug.Log("SkinUI_OpenUI============");
        gameObject.SetActive(true);
        // Jumps straight to the current page before the panel grows in.
        scrollSnap.SetPagePosition(currentIndex, 0);
        wrap.DOScaleY(1, 0.3f).SetEase(Ease.OutBack);
    }
    private void CloseUI()
    {
        Debug.Log("SkinUI_CloseUI============");
        wrap.DOScaleY(0.001f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                // Deactivated only after the shrink finishes, so the animation stays visible.
                gameObject.SetActive(false);
            });
    }

    public void OnClickCancelButton()
    {
        Debug.Log("SkinUI_OnClickCancelButton============");
        SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.Title);
    }

    public void OnClickSelectSekinButton()
    {
        Debug.Log("SkinUI_OnClickSelectSekinButton============");
        // A fresh instance goes to SkinManager, leaving the carousel preview in place.
        var skinModelPrefab = Instantiate(skinDataList[currentIndex].skinData.SkinPrefab);
        SingletonMonoBehaviour<SkinManager>.Instance.ChangeSkin(skinModelPrefab, selectedColor);
        UpdateSkinUIFromStatus();

        // Saved after applying, with the same colour, so the saved colour matches what is shown.
        SingletonMonoBehaviour<SkinManager>.Instance.SelectSkin(skinDataList[currentIndex].skin, selectedColor);
        SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.Title);
        TalkingDataManager.Instance.trackEvent("SelectSkin", new Dictionary<string, string>() { { "skinName", skinDataList[currentIndex].skin.Name } });
    }

    public void OnClickTrySkinButton()
    {
        Debug.Log("SkinUI_OnClickTrySkinButton============");
        // The first callback applies the skin as a trial without saving it and returns to the
        // title; the second does nothing, leaving the panel open.
        AdController.Instance.ShowRewardAd(
            () =>
            {
                SingletonMonoBehaviour<SkinManager>.Instance.TrySkin(skinDataList[currentIndex].skin);
                SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.Title);
                TalkingDataManager.Instance.trackEvent("TrySkin_SkinUI", new Dictionary<string, string>() { { "skinName", skinDataList[currentIndex].skin.Name } });
            },
            () => { },
            "TryNewSkin_SkinUI"
        );
    }

    private List<SkinUIData> skinDataList = new List<SkinUIData>();

    public SkinUIData GetSkinFromAchievement(AchievementSystem.Achievement achievement)
    {
        // Matches by reference and returns null when no page has that achievement.
        return skinDataList.FirstOrDefault(data => ReferenceEquals(data.achievement, achievement));
    }
}
