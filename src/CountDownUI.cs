/*
 * Plays the ready/go sequence around the countdown. On CountDown start it shows the tutorial and
 * pops in the ready text; two seconds later it moves the game to the Game state. Game start then
 * swaps in the go text, and one second after that the whole panel hides.
 */
using System;
using DG.Tweening;
using HyperCasual;
using UniRx;
using UnityEngine;

public class CountDownUI : MonoBehaviour
{
    [SerializeField] private Transform ReadyText;
    [SerializeField] private GameObject GoText;
    [SerializeField] private GameObject TutorialViewer;

    private int flagcount = 0;

    private void Start()
    {
        gameObject.SetActive(false);
        StateManager.CountDown.OnStart.Subscribe(_ =>
        {
            flagcount = 0;
            gameObject.SetActive(true);
            TutorialViewer.SetActive(true);
            GoText.SetActive(false);
            ReadyText.gameObject.SetActive(true);
            ReadyText.localScale = Vector3.one * 0.1f;
            ReadyText.DOScale(1f, 0.7f).SetEase(Ease.OutBack);
        });
        // This delayed subscription is what ends the countdown, so removing it leaves the game in
        // CountDown.
        StateManager.CountDown.OnStart.Delay(TimeSpan.FromSeconds(2)).Subscribe(_ =>
        {
            SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.Game);
        });

        StateManager.Game.OnStart.Subscribe(_ =>
        {
            ReadyText.gameObject.SetActive(false);
            GoText.SetActive(true);
            GoText.transform.localScale = Vector3.one * 0.1f;
            GoText.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        });

        // Hides the panel one second after Game starts, after the 0.3 s go tween has ended.
        StateManager.Game.OnStart.Delay(TimeSpan.FromSeconds(1)).Subscribe(_ =>
        {
            GoText.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }
}
