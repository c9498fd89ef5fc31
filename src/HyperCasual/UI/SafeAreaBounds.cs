/*
 * Shrinks this object's anchors so its rectangle stays inside Screen.safeArea. It fits once in
 * Start and, when ApplicationStatusDetector reports a rotatable orientation, again on each
 * orientation change, unsubscribing in OnDestroy. The first fit records the designed anchors so
 * that every later fit starts from them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HyperCasual.UI
{
  /// <summary>
  /// ノッチ等のセーフエリアの大きさに応じて画面範囲を調整します。
  /// </summary>
  [RequireComponent(typeof(RectTransform))]
  public class SafeAreaBounds : MonoBehaviour
  {
    private RectTransform _container;
    private Vector2? anchorMin = null;
    private Vector2? anchorMax = null;
    /// <summary>
    /// 自身のRectTransformです。
    /// </summary>
    /// <value>The container.</value>
    private RectTransform container
    {
      get
      {
        if (!_container)
        {
          _container = transform as RectTransform;
        }
        return _container;
      }
    }


    /// <summary>
    /// 利用を開始する際の画面の大きさでセーフエリアのレイアウト調整を行います。
    /// </summary>
    private void Start()
    {

      ApplySafeArea();

      if (ApplicationStatusDetector.IsOrientationRotatable())
      {
        SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnChangeOrientation.AddListener(OnChangeOrientation);
      }
    }

    /// <summary>
    /// オブジェクトが破棄されたら、リスナー登録を解除します。
    /// </summary>
    private void OnDestroy()
    {
      // The IsInstantiated check means removal is attempted only when a detector instance already
      // exists during teardown.
      if (ApplicationStatusDetector.IsOrientationRotatable() && SingletonMonoBehaviour<ApplicationStatusDetector>.IsInstantiated())
      {
        SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnChangeOrientation.RemoveListener(OnChangeOrientation);
      }
    }

    /// <summary>
    /// 画面の向きが変わったらセーフエリアのレイアウト調整を行います。
    /// </summary>
    /// <param name="orientation">Orientation.</param>
    private void OnChangeOrientation(DeviceOrientation orientation)
    {
      ApplySafeArea();
    }

    /// <summary>
    /// セーフエリアにあわせてコンテナのアンカーを調整します。
    /// </summary>
    private void ApplySafeArea()
    {
      // Restoring the saved anchors before clamping keeps fits from compounding; without it, each
      // rotation would clamp the previous, already narrowed anchors.
      if (anchorMin.HasValue && anchorMax.HasValue)
      {
        container.anchorMin = anchorMin.Value;
        container.anchorMax = anchorMax.Value;
      }
      else
      {
        anchorMin = container.anchorMin;
        anchorMax = container.anchorMax;
      }

      var safeArea = Screen.safeArea;
      // Convert safe area rectangle from absolute pixels to normalised anchor coordinates
      Vector2 safeAnchorMin = safeArea.position;
      Vector2 safeAnchorMax = safeArea.position + safeArea.size;
      // Dividing by the screen size in pixels normalises to 0..1: a 2000-pixel-high screen with a
      // safe area from 100 to 1900 gives anchors of 0.05 and 0.95.
      safeAnchorMin.x /= Screen.width;
      safeAnchorMin.y /= Screen.height;
      safeAnchorMax.x /= Screen.width;
      safeAnchorMax.y /= Screen.height;

      // Each anchor is clamped into the safe range, so full-screen anchors of 0 to 1 become 0.05
      // to 0.95 in that example, while anchors already inside are kept as designed.
      container.anchorMin = new Vector2(Mathf.Clamp(container.anchorMin.x, safeAnchorMin.x, safeAnchorMax.x), Mathf.Clamp(container.anchorMin.y, safeAnchorMin.y, safeAnchorMax.y));
      container.anchorMax = new Vector2(Mathf.Clamp(container.anchorMax.x, safeAnchorMin.x, safeAnchorMax.x), Mathf.Clamp(container.anchorMax.y, safeAnchorMin.y, safeAnchorMax.y));
    }

  }
}
