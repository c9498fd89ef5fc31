using UnityEngine;

namespace HyperCasual.UI
{
  /// <summary>
  /// セーフエリアを可視化するためのデバッグ用クラスです。
  /// </summary>
  [ExecuteInEditMode]
  public class SafeAreaViewer : MonoBehaviour
  {
  }
}
