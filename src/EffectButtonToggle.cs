/*
 * Turns an EffectButton into an on/off switch bound to a UniRx ReactiveProperty<bool>: each click
 * flips the property and refreshes the look, showing the matching content object and applying the
 * inspector-set cap and base colours.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class EffectButtonToggle : EffectButton
{

    [SerializeField] GameObject ContentsOfOn = default;
    [SerializeField] GameObject ContentsOfOff = default;
    [SerializeField] Color OnColorCap = default;
    [SerializeField] Color OnColorBase = default;
    [SerializeField] Color OffColorCap = default;
    [SerializeField] Color OffColorBase = default;


    public void Init(ReactiveProperty<bool> state )
    {
        onClick.AddListener(() => {
            state.Value = !state.Value;
            ChangeContents(state.Value);
        });
        // Applies the current value at once so the button matches the state before any click.
        ChangeContents(state.Value);
    }

    /// <summary>
    /// Each target is null-checked, so a toggle may leave out a content object or image and the
    /// rest still updates.
    /// </summary>
    public void ChangeContents(bool state)
    {
        if (ContentsOfOn != null)
        {
            ContentsOfOn.SetActive(state);
        }

        if (ContentsOfOff != null)
        {
            ContentsOfOff.SetActive(!state);
        }

        if (Base != null)
        {
            Base.color = state == false ? OffColorBase : OnColorBase;
        }

        if (Cap != null)
        {
            Cap.color = state == false ? OffColorCap : OnColorCap;
        }
    }
}
