/*
 * Places a character model under this UI element at a fixed pose and scale. Open pops the element
 * in by tweening its Y scale from 0 to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MatchingPlayerData : MonoBehaviour
{

    [SerializeField]
    private Image rankIcon;

    public void SetModel(Model modelInstance){
        Debug.Log("MatchingPlayerData_SetModel============");
        modelInstance.transform.SetParent(transform);
        // Position is set in world space, while rotation is world and scale is local to the new
        // parent.
        modelInstance.transform.position = new Vector3(0,80,-50);
        modelInstance.transform.rotation = Quaternion.Euler(4,145,-4);
        modelInstance.transform.localScale = new Vector3(60,60,60);
    }

    public void Open(){
        Debug.Log("MatchingPlayerData_Open============");
        transform.localScale = new Vector3(1, 0, 1);
        transform.DOScaleY(1, 0.2f).SetEase(Ease.OutBack);
    }
}
