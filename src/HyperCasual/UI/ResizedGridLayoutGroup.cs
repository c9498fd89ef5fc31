/*
 * Grid layout that recomputes its cell size from its own RectTransform before each of the four
 * layout passes. With a fixed column count the width is divided among the columns, and with a
 * fixed row count the height is divided among the rows. The other dimension is scaled to keep the
 * previous cell aspect ratio, and a flexible constraint leaves cells unchanged.
 */
using UnityEngine;
using UnityEngine.UI;


namespace HyperCasual.UI
{
  /// <summary>
  /// セルのサイズを固定にしたグリッドレイアウトです。
  /// </summary>
  public class ResizedGridLayoutGroup : GridLayoutGroup
  {
    /// <summary>
    /// m_rectTransformへのキャッシュです。
    /// </summary>
    private RectTransform _transform;


    /// <summary>
    /// RectTransformへのキャッシュ付のゲッターです。
    /// </summary>
    /// <value>The inner rect transform.</value>
    private RectTransform transform
    {
      get
      {
        if (_transform == null)
        {
          _transform = base.transform as RectTransform;
        }
        return _transform;
      }
    }


    /// <summary>
    /// セルの横サイズを計算します。リサイズは自動で行われます。
    /// </summary>
    public override void CalculateLayoutInputHorizontal()
    {
      Resize();
      base.CalculateLayoutInputHorizontal();
    }


    /// <summary>
    /// セルの縦サイズを計算します。リサイズは自動で行われます。
    /// </summary>
    public override void CalculateLayoutInputVertical()
    {
      Resize();
      base.CalculateLayoutInputVertical();
    }


    /// <summary>
    /// セルの横を設定します。リサイズは自動で行われます。
    /// </summary>
    public override void SetLayoutHorizontal()
    {
      Resize();
      base.SetLayoutHorizontal();
    }


    /// <summary>
    /// セルの縦を設定します。リサイズは自動で行われます。
    /// </summary>
    public override void SetLayoutVertical()
    {
      Resize();
      base.SetLayoutVertical();
    }


    /// <summary>
    /// 親の大きさにセルをフィットさせます。
    /// </summary>
    public void Resize()
    {
      switch (constraint)
      {
        case Constraint.FixedColumnCount:
          ResizeWidth();
          break;
        case Constraint.FixedRowCount:
          ResizeHeight();
          break;
      }
    }

    /// <summary>
    /// 横幅をリサイズします。
    /// </summary>
    private void ResizeWidth()
    {
      float width = transform.GetWidth() - (padding.left + padding.right);
      if (constraintCount > 0)
      {
        // Subtracts the gaps between cells and splits the rest: width 500, padding 10 and 10,
        // three columns and spacing 10 give (480 - 20) / 3 ≈ 153.3. With a count of zero or less,
        // the whole inner width becomes one cell.
        width = (width - (constraintCount - 1) * spacing.x) / constraintCount;
      }

      float height = 0;
      if (cellSize.x != 0)
      {
        // Keeps the old aspect: a 100 by 150 cell becomes about 153.3 by 230. If cellSize.x is 0
        // the height becomes 0, and it stays 0 on later passes because the ratio is taken from
        // this result.
        height = cellSize.y / cellSize.x * width;
      }
      cellSize = new Vector2(width, height);
    }

    /// <summary>
    /// 高さをリサイズします。
    /// </summary>
    private void ResizeHeight()
    {
      // Mirrors ResizeWidth along the vertical axis, using top and bottom padding and spacing.y,
      // and derives the width from the old aspect ratio.
      float height = transform.GetHeight() - (padding.top + padding.bottom);
      if (constraintCount > 0)
      {
        height = (height - (constraintCount - 1) * spacing.y) / constraintCount;
      }

      float width = 0;
      if (cellSize.y != 0)
      {
        width = cellSize.x / cellSize.y * height;
      }
      cellSize = new Vector2(width, height);
    }
  }
}
