/*
 * Drives the success screen from state events. It is hidden at start, shown with confetti and an
 * animated header when the Success state begins, and hidden again when Success ends. Confetti
 * stops when the title screen starts, and three seconds after Success begins the screen asks the
 * state manager to move on to Result.
 */
using System;
using DG.Tweening;
using BeltaRix.tournament;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SuccessUI : MonoBehaviour
{
    [SerializeField] ParticleSystem Confetti;
    [SerializeField] CanvasGroup HeaderCanvasGroup;
    [SerializeField] Transform HeaderTransform;

    void Start()
    {
        Debug.Log("SuccessUI_Start==============");

        // Start only runs on an active object, so the object starts active to make these
        // subscriptions and is hidden here afterwards.
        gameObject.SetActive(false);
        StateManager.Success.OnStart.Subscribe(_ => {

            Confetti.Play();
            gameObject.SetActive(true);
            HeaderCanvasGroup.alpha = 0;
            // The header starts transparent at three times its size, then fades in with InCubic
            // and shrinks to 1 with OutBack overshoot, both over 0.4 s.
            HeaderTransform.localScale = Vector3.one * 3;
            HeaderCanvasGroup.DOFade(1, 0.4f).SetEase(Ease.InCubic);
            HeaderTransform.DOScale(1, 0.4f).SetEase(Ease.OutBack);
        });

        // The shift happens only if the current state then has an edge to Result; Success and
        // LosePlayer are the states declared with one.
        Observable.Delay(StateManager.Success.OnStart, TimeSpan.FromSeconds(3)).Subscribe(_ => {
            StateManager.Instance.ShiftTo(StateManager.Result);
        });

        StateManager.Success.OnEnd.Subscribe(_ => {
            gameObject.SetActive(false);
        });

        StateManager.Title.OnStart.Subscribe(_ => {
            Confetti.Stop();
        });
    }
}
