/*
 * Shows a rescue arm that drops in from above and later lifts away. While the arm is lowered, its
 * serialized position constraint is turned on. Bye turns the constraint off before the arm rises
 * and hides itself.
 */
using UnityEngine;
using DG.Tweening;


public class RescueArm : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.Animations.PositionConstraint playerConstraint;

    [SerializeField]
    private float openAngle = 40f;
    [SerializeField]
    private float handleAngle = 20f;

    private void Start()
    {
        Debug.Log("RescueArm_Start=============");
        gameObject.SetActive(false);
    }

    [ContextMenu("rescueAnimation")]
    public void Rescue()
    {
        Debug.Log("RescueArm_Rescue=============");
        gameObject.SetActive(true);
        playerConstraint.constraintActive = true;
        transform.localPosition = Vector3.up * 10f;

        // Drops from local height 10 to 1.27 in 0.1 seconds.
        transform.DOLocalMoveY(1.27f, 0.1f)
            .OnComplete(() =>
        {
        });
    }

    [ContextMenu("Bye")]
    public void Bye()
    {
        Debug.Log("RescueArm_Bye=============");
        playerConstraint.constraintActive = false;
        transform.DOLocalMoveY(15f, 1f)
            .SetEase(Ease.InCubic)
            .OnComplete(() => gameObject.SetActive(false));
    }
}
