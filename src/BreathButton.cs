/*
 * Pulses the object's scale between 1 and 1.1 every frame while the sibling EffectButton, read
 * once in Start, is not being interacted with.
 */
using UnityEngine;
using DG.Tweening;

public class BreathButton : MonoBehaviour
{
    private float maxScale = 1.1f;
    private int direction = 1;
    private float currentScale = 1f;
    private float scaleSpeed = 0.5f;
    public bool enabled = true;
    private EffectButton effectButton;
    // Start is called before the first frame update
    void Start()
    {
        effectButton = GetComponent<EffectButton>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!effectButton.interacting)
        {
            // Scale changes by 0.5 per second, so one grow or shrink pass of 0.1 takes about 0.2
            // s. Any overshoot is clamped back to the bound as the direction flips.
            currentScale+=direction*Time.deltaTime*scaleSpeed;
            if (direction == 1 && currentScale > maxScale)
            {
                direction = -1;
                currentScale = maxScale;
            }
            else if (direction == -1 && currentScale < 1f)
            {
                currentScale = 1f;
                direction = 1;
            }
            transform.localScale = Vector3.one * currentScale;
        }
    }
}
