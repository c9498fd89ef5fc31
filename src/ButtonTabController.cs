/*
 * Turns a list of toggle buttons into a tab group bound to a ReactiveProperty<int>: a click writes
 * that button's list index into the property and highlights only that button.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class ButtonTabController : MonoBehaviour
{
    [SerializeField] private List<EffectButtonToggle> buttons;

    public void Init(ReactiveProperty<int> setting)
    {
        var i = 0;
        foreach (var button in buttons)
        {
            // Copies the counter for each button so each listener keeps its own index;
            // setting.Value must be a valid index into buttons when Init runs.
            var index = i++;
            button.onClick.AddListener(() =>
            {
                setting.Value = index;
                ChangeState(button);
            });
        }
        
        ChangeState(buttons[setting.Value]);
    }

    private void ChangeState(EffectButtonToggle clicked)
    {
        foreach (var tg in buttons)
        {
            tg.ChangeContents(false);
        }
        clicked.ChangeContents(true);
    }
}
