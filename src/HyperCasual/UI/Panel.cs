/*
 * An invisible Graphic: it never marks itself dirty and builds an empty mesh, so nothing is drawn
 * while the component can still receive UI raycasts and block taps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{
  /// <summary>
  /// タップによる反応をさせないためのパネルです。
  /// </summary>
  public class Panel : Graphic
  {

    /// <summary>
    /// マテリアルの描画処理は行いません。
    /// </summary>
    public override void SetMaterialDirty()
    {
    }

    /// <summary>
    /// 頂点の描画処理は行いません。
    /// </summary>
    public override void SetVerticesDirty()
    {
    }

    /// <summary>
    /// Populates the mesh.
    /// </summary>
    /// <param name="vh">Vh.</param>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
      vh.Clear();
    }

  }
}
