/*
 * Turns mouse drags into a movement direction on the ground plane. Each frame the screen-space
 * drag since the previous frame is mapped to X and Z, scaled by sensitivity and added to the
 * inherited Direction, which is reset to zero on release.
 */
using UnityEngine;

public class SwipeController : ISnowBallInput
{

    [SerializeField] float sensitivity = 0.01f;
    Vector3 prevPos;
    Vector3 currentPos;

    void Update()
    {
        UpdateMousePosition();
        UpdateController();
    }

    /// <summary>
    /// On the press frame GetMouseButton is also true, so both blocks run and the delta stays zero;
    /// on release prevPos catches up, so no stray delta is added.
    /// </summary>
    void UpdateMousePosition()
    {
        bool press = Input.GetMouseButtonDown(0);
        bool hold = Input.GetMouseButton(0);
        bool release = Input.GetMouseButtonUp(0);

        if (press)
        {
            currentPos = Input.mousePosition;
            prevPos = currentPos;
        }
        if (hold)
        {
            prevPos = currentPos;
            currentPos = Input.mousePosition;
        }
        if (release)
        {
            prevPos = currentPos;
            Direction = Vector3.zero;
        }
    }

    void UpdateController()
    {
        var v = currentPos - prevPos;
        // Screen Y becomes world Z, so dragging up pushes forward; a 50-pixel drag to the right
        // adds 0.5 to Direction.x at the default 0.01 sensitivity.
        v.z = v.y;
        v.y = 0;
        // Deltas accumulate across frames while the button is held, and Direction is neither
        // normalized nor clamped.
        Direction += v * sensitivity;
    }
}
