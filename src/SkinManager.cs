/*
 * Keeps the player's skin and colour in step across the player model, the title-screen preview and
 * saved settings. Start and ResetSkin rebuild the saved skin: they read the selected skin from the
 * user skin settings and the colour from a key-value store. SelectSkin writes both back.
 * ChangeSkin is the path that recolours a model instance, hands it to PlayerState and restarts the
 * preview animation. It also clears currentTrySkin, so TrySkin has to set that field after calling
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using HyperCasual;
using HyperCasual.Storages;
using HyperCasual.User;
using UnityEngine;

/// <summary>
/// プレイヤーのスキンを管理する
/// </summary>
public class SkinManager : SingletonMonoBehaviour<SkinManager>
{
    /// <summary>
    /// Opened on first use, so the store is not read until a colour is asked for or saved.
    /// </summary>
    readonly Lazy<KeyValueStore> kvs = new Lazy<KeyValueStore>(
        () => KeyValueStore.Get("SkinManagerSetting")
    );

    //仮想スキン
    public Skin currentTrySkin { get; set; }
    public Skin currentSkin;
    /// <summary>
    /// Running preview animation, kept so a later ChangeSkin can stop it before starting another.
    /// </summary>
    Coroutine skinChangeCoroutine;

    //プレイヤースキン系
    [SerializeField] PlayerStateController PlayerState;
    [SerializeField] Transform TitleSkinViewer;
    [SerializeField] Model[] SkinPrefabs;
    public Color[] Colors;

    private void Start()
    {
      Debug.Log("SkinManager_Start=============");
      Model skin = GetSelectedSkin();
      ChangeSkin(skin, GetSelectedColor(skin.GetColor()));
    }

    //タイトルに戻るときに呼ばれる
    public void ResetSkin()
    {
      Debug.Log("SkinManager_ResetSkin=============");
      // Only a trial skin needs undoing; otherwise the shown skin already matches the saved one.
      if (currentTrySkin != null)
      {
        Model skin = GetSelectedSkin();
        ChangeSkin(skin, GetSelectedColor(skin.GetColor()));
        currentTrySkin = null;
        currentSkin = SettingsObject<HyperCasual.User.SkinManager>.Instance.GetSelectedSkin("Character");
      }
    }

    //ランダムなスキン情報を返す
    public Model GetRandomSkin(int rank)
    {
      Debug.Log("SkinManager_GetRandomSkin=============");
      List<Model> selectableSkins = new List<Model>();
      foreach (Model skin in SkinPrefabs)
      {
        // Skins up to one rank above the given rank qualify: rank 2 admits rankLevel values up to
        // 3.
        if (skin.rankLevel <= rank + 1)
        {
          selectableSkins.Add(skin);
        }
      }
      Model prefab;
      // With no qualifying skin, the whole prefab list is used instead.
      if (selectableSkins.Count() != 0)
        prefab = selectableSkins.ElementAt(UnityEngine.Random.Range(0, selectableSkins.Count()));
      else
        prefab = SkinPrefabs[UnityEngine.Random.Range(0, SkinPrefabs.Length)];
      // The prefab is copied before colouring, so the caller owns the returned instance and the
      // prefab itself keeps its colour.
      prefab = Instantiate(prefab);
      prefab.SetColor(Colors[UnityEngine.Random.Range(0, Colors.Length)]);
      return prefab;
    }

    //Skinを返す
    public Model GetSelectedSkin()
    {
      Debug.Log("SkinManager_GetSelectedSkin=============");
      var skinData = SettingsObject<HyperCasual.User.SkinManager>.Instance.GetSelectedSkin("Character").Obj as SkinData;
      // A selection that is absent, or has no prefab, falls back to the group's first skin.
      if (skinData == null || skinData.SkinPrefab == null)
      {
        skinData = SettingsObject<HyperCasual.User.SkinManager>.Instance.GetSkinGroup("Character").Skins[0].Obj as SkinData;
      }
      // Each call makes a new instance; Start and ResetSkin pass it straight to ChangeSkin.
      return Instantiate(skinData.SkinPrefab);
    }

    public Color GetColorByIndex(int idx)
    {
        // Wraps the index around the palette: with 5 colours, index 7 gives Colors[2].
        return Colors[idx % Colors.Length];
    }

    //Skin色を返す
    public Color GetSelectedColor(Color defColor)
    {
      Debug.Log("SkinManager_GetSelectedColor=============");
      // The default is used only while nothing has been saved under selectedColor.
      if (!kvs.Value.HasKey("selectedColor")) return defColor;
      return kvs.Value.Get<Color>("selectedColor");
    }

    //Skinを保存し、画面に適用
    public void SelectSkin(Skin skin)
    {
      Debug.Log("SkinManager_SelectSkin=============");
      // Picks a random palette colour, then saves it exactly like the two-argument overload.
      Color color = Colors[UnityEngine.Random.Range(0, Colors.Length)];
      SelectSkin(skin, color);
    }

    public void SelectSkin(Skin skin, Color color)
    {
      Debug.Log("SkinManager_SelectSkin=============");
      SettingsObject<HyperCasual.User.SkinManager>.Instance.SelectSkin(skin);
      // Saves the skin to user settings and the colour to the store, then writes the store out;
      // the model on screen changes only through ChangeSkin, which SkinUI calls before this.
      kvs.Value.Set("selectedColor", color);
      kvs.Value.Save();
      currentSkin = skin;
    }

    //仮想スキンを画面に適用
    public void TrySkin(Skin skin)
    {
      Debug.Log("SkinManager_TrySkin=============");
      Model skinInstance = Instantiate((skin.Obj as SkinData).SkinPrefab);
      // Blue stays for models that cannot be recoloured; the others get a random palette colour.
      Color color = Color.blue;
      if (skinInstance.canChangeColor)
      {
        color = Colors[UnityEngine.Random.Range(0, Colors.Length)];
      }
      ChangeSkin(skinInstance, color);
      // Set after ChangeSkin, which clears it, so that ResetSkin later knows to restore the saved
      // skin.
      currentTrySkin = skin;
      currentSkin = skin;
    }

    //改めて適用させる用
    public void ChangeSkin(Model model)
    {
      Debug.Log("SkinManager_ChangeSkin=============");
      Color color = Colors[UnityEngine.Random.Range(0, Colors.Length)];
      ChangeSkin(model, color);
    }

    public void ChangeSkin(Model model, Color color)
    {
      Debug.Log("SkinManager_ChangeSkin=============");
      // Any explicit skin change ends a trial; TrySkin sets the field again afterwards.
      currentTrySkin = null;
      model.SetColor(color);
      PlayerState.ChangeSkin(model);

      //Titleで表示しているスキンを変更する
      //ChangeSkinのコルーチンが動いていたら、止める&DOTweenで動いているアニメーションも止める
      if (skinChangeCoroutine != null)
      {
        // Stopping the coroutine alone would leave its scale tweens running against the new
        // animation, so they are killed too.
        StopCoroutine(skinChangeCoroutine);
        DOTween.Kill(TitleSkinViewer.transform);
      }
      skinChangeCoroutine = StartCoroutine(SkinChangeAnimation(model));
    }

    IEnumerator SkinChangeAnimation(Model model)
    {
      Debug.Log("SkinManager_SkinChangeAnimation=============");
      float scaleFactor = 1.1f;
      // With an existing preview, shrinks it to nothing over 0.3 s and then removes it. With none,
      // waits the same time, so the new model appears at the same moment either way.
      if (TitleSkinViewer.childCount != 0)
      {
        TitleSkinViewer.transform.DOScaleY(0, 0.3f).SetEase(Ease.InCubic);
        TitleSkinViewer.transform.DOScaleX(0, 0.3f).SetEase(Ease.InCubic);
        TitleSkinViewer.transform.DOScaleZ(0, 0.3f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.3f);
        Destroy(TitleSkinViewer.GetChild(0).gameObject);
      }
      else
      {
        yield return new WaitForSeconds(0.3f);
      }
      // The preview is a copy of the model given to PlayerState, at local scale 1.1 × 1.5 = 1.65.
      Model skin = Instantiate(model, TitleSkinViewer, false);
      skin.transform.localScale = new Vector3(scaleFactor* 1.5f, scaleFactor * 1.5f, scaleFactor * 1.5f);
      // Grows the viewer back to 1.1: height over 1.3 s with an elastic overshoot, width and depth
      // over 1.1 × 0.7 = 0.77 s.
      TitleSkinViewer.transform.DOScaleY(scaleFactor * 1, 1.3f).SetEase(Ease.OutElastic);
      TitleSkinViewer.transform.DOScaleX(scaleFactor * 1, scaleFactor * 0.7f).SetEase(Ease.OutQuint);
      TitleSkinViewer.transform.DOScaleZ(scaleFactor * 1, scaleFactor * 0.7f).SetEase(Ease.OutQuint);
      yield return new WaitForSeconds(0.4f);
    }
}
