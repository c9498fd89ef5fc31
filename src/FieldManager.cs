/*
 * Owns the stage Fields and drives them from the game's state events. Start initialises and hides
 * every stage, then subscribes: matching start swaps in the stage picked by play count, resets it
 * and shows snow only if that stage asks for it; matching end applies its lighting; game, result
 * and lose-player updates advance the current stage; title start restores snow and lighting and
 * hides the stage.
 */
using HyperCasual;
using UniRx;
using UnityEngine;

public class FieldManager : SingletonMonoBehaviour<FieldManager>
{
    [SerializeField] Field[] stages;

    [SerializeField] float timeOfOnePlay = 60f;

    [SerializeField] Transform snowEffect;

    public Field currentField { get; private set; }

    /// <summary>
    /// Gets the time of one play.
    /// </summary>
    /// <value>
    /// The time of one play.
    /// </value>
    public float TimeofOnePlay => timeOfOnePlay;

    /// <summary>
    /// Starts this instance.
    /// </summary>
    void Start()
    {
        Debug.Log("FieldManager_Start=========");

        foreach (var stage in stages)
        {
            stage.Init();
            stage.gameObject.SetActive(false);
        }

        StateManager.Matching.OnStart.Subscribe(_ =>
        {
            var pre = currentField;
            if (pre != null)
            {
                pre.gameObject.SetActive(false);
            }

            // Cycles through stages by play count: with 3 stages, play counts 0, 1, 2, 3 pick
            // stages 0, 1, 2, 0.
            int count = ScoreManager.Instance.PlayCount % stages.Length;
            currentField = stages[count];
            currentField.gameObject.SetActive(true);
            currentField.Reset();

            snowEffect.gameObject.SetActive(currentField.SnowFall);
           

        });

        StateManager.Matching.OnEnd.Subscribe(unit =>
        {
            LightingController.Instance.ChangeLighting(currentField);
        });

        StateManager.Game.OnUpdate.Subscribe(_ => UpdateStatus());

        StateManager.Result.OnUpdate.Subscribe(_ => UpdateStatus());

        StateManager.LosePlayer.OnUpdate.Subscribe(_ => UpdateStatus());

        StateManager.Title.OnStart.Subscribe(unit =>
        {
            snowEffect.gameObject.SetActive(true);
            LightingController.Instance.ResetLighting();

            if (currentField != null)
            {
                currentField.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Updates the status.
    /// </summary>
    void UpdateStatus()
    {
        // The setting is read on every update, so changing it mid-play switches between breaking
        // parts away and shrinking the stage.
        if (SettingManager.Instance.EnableBreakField)
        {
            currentField.UpdateStatusForBreak();
        }
        else
        {
            currentField.UpdateStatus();
        }
    }
}
