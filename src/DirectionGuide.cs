/*
 * Places a screen-space arrow with a name label at the screen edge, pointing toward a tracked
 * character that is off screen. It hides the arrow when the target is visible, dead or missing.
 */
using BeltaRix.i18n;
using UnityEngine;
using UnityEngine.UI;

public class DirectionGuide : MonoBehaviour
{
    public Camera          camera;
    [SerializeField]
    private Text nameText;

    private BallHolderController target;

    public void Init(BallHolderController player,Color color)
    {
        this.target = player;
        this.nameText.text = $"▲\n{player.PlayerName}";
        nameText.color     = color;
    }

    public void UpdatePosition()
    {
        if (target == null || target.isDead)
        {
            // Parks the guide far off screen instead of disabling it.
            transform.position = Vector3.one * -10000;
            return;
        }

        var targetPosition = RectTransformUtility.WorldToScreenPoint(camera, target.transform.position);
        
        // rotation
        var angle = Mathf.Atan2(-targetPosition.x + Screen.width / 2f, targetPosition.y - Screen.height / 2f);
        // A target inside the screen needs no guide, so it is moved to -1000. An off-screen target
        // is clamped to the nearest edge point.
        if (0 < targetPosition.x 
            && targetPosition.x < Screen.width 
            && 0 < targetPosition.y 
            && targetPosition.y < Screen.height)
        {
            targetPosition.x = -1000; 
            targetPosition.y = -1000;
        }
        else
        {
            targetPosition.x = Mathf.Clamp(targetPosition.x, 0, Screen.width);
            targetPosition.y = Mathf.Clamp(targetPosition.y, 0, Screen.height);
        }

        transform.position = targetPosition;
        // The angle comes from atan2(-dx, dy) with the offset measured from the screen centre. For
        // a target straight to the right of the centre this gives -90 degrees, which turns the
        // arrow to point right.
        transform.rotation   = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);
    }
}
