/*
 * Asset for one skin: the model prefab plus flags for color change, trial and tournament.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Snowballio/Create SkinData", fileName = "SkinData")]
public class SkinData : ScriptableObject
{
    public Model SkinPrefab;
    public bool CanChangeColor;
    public bool CanTry;
    public bool Tournament;
}
