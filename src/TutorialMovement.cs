/*
 * Moves the finger along a figure-eight: x is sin t squared with its sign kept and y is sin 2t,
 * scaled by width and height. t advances by a fixed step each frame, so the speed follows the
 * frame rate, and t wraps past 2π.
 */
using UnityEngine;

public class TutorialMovement : MonoBehaviour
{
    [SerializeField] RectTransform Finger;
    [SerializeField] float animationSpeed = 0.01f;
    [SerializeField] float width = 180;
    [SerializeField] float height = 80;

    float t;

    void Update()
    {
        t += animationSpeed;
        if (t > Mathf.PI * 2)
        {
            t -= Mathf.PI * 2;
        }

        float x = Mathf.Sin(t);
        x *= Mathf.Abs(x);

        Finger.localPosition = new Vector3(x * width, Mathf.Sin(2 * t) * height, 0);
    }
}
