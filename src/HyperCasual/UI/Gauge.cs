/*
 * Sizes a bar RectTransform to a fraction of its parent and sets an optional text label. SetRatio
 * clamps the stored ratio to 0..1, then stretches the bar along the axis picked by its pivot edge.
 * The parent is looked up lazily and cached until UpdateParent clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{

  /// <summary>
  /// ゲージクラス
  /// </summary>
  [ExecuteInEditMode]
  public class Gauge : MonoBehaviour
  {

    /// <summary>
    /// ゲージの長と短を表す値
    /// </summary>
    [SerializeField]
    [Range(0F, 1F)]
    private float ratio = 1F;

    /// <summary>
    /// ゲージ
    /// </summary>
    [SerializeField]
    private RectTransform bar;

    /// <summary>
    /// ゲージに付ける文字ラベル
    /// </summary>
    [SerializeField]
    private Text label;



    private RectTransform _parent;
    /// <summary>
    /// parent RectTransform of Value Bar
    /// </summary>
    private RectTransform parent
    {
      get
      {
        // Cached on the first successful lookup; after reparenting, UpdateParent must be called or
        // the old parent's size keeps being used.
        if (_parent == null && bar != null && bar.parent != null)
        {
          _parent = bar.parent as RectTransform;
        }
        return _parent;
      }
    }

    /// <summary>
    /// UIの親Transformが切り替わった場合に再度取得するように設定する必要がある場合に呼ぶ
    /// </summary>
    public void UpdateParent()
    {
      _parent = null;
    }

    /// <summary>
    /// ゲージの長と短を表す値を返す
    /// </summary>
    /// <returns>ゲージの長と短を表す値</returns>
    public float GetRatio()
    {
      return ratio;
    }

    /// <summary>
    /// ゲージの伸び縮みの割合を設定する
    /// 0f から 1f の値で設定する
    /// 0f の場合は最小点(「Left」,「Bottom」)、1f の場合は最大点(「Right」,「Top」)を表す
    /// </summary>
    /// <param name="ratio">ゲージの短い方を 0f、長い方を 1f とした時の値</param>
    public void SetRatio(float ratio)
    {

      // The clamped value is stored before the null check, so GetRatio reflects the request even
      // when no bar is assigned.
      this.ratio = Mathf.Clamp01(ratio);

      if (bar == null)
      {
        return;
      }

      var parentSize = parent.GetSize();

      var axis = bar.GetHorizontalPivot();
      // A bar pivoted on its left or right edge grows horizontally: a 400-wide parent with ratio
      // 0.25 gives a width of 100. Any other pivot falls through to the vertical check, and a
      // pivot centred on both axes changes nothing.
      if (axis == UIExtensions.HorizontalEdge.Left || axis == UIExtensions.HorizontalEdge.Right)
      {
        bar.SetDeltaWidth(parentSize.x * this.ratio);
        return;
      }

      var verticalAxis = bar.GetVerticalPivot();
      if (verticalAxis == UIExtensions.VerticalEdge.Top || verticalAxis == UIExtensions.VerticalEdge.Bottom)
      {
        bar.SetDeltaHeight(parentSize.y * this.ratio);
        return;
      }
    }

    /// <summary>
    /// ラベルを設定する
    /// </summary>
    /// <param name="text">文字ラベル</param>
    public void SetLabel(string text)
    {
      if (label == null)
      {
        return;
      }
      label.text = text;
    }


  }
}
