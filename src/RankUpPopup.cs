/*
 * Shows a rank-up popup when the title screen starts after the score system has reported a new
 * rank. Start subscribes to two streams: rank updates only store the pending rank in rankUpFlag,
 * and each title start runs CheckRankUpView one frame later. That check either plays the rank-up
 * animation coroutine or, when nothing is pending, passes control straight to the new-skin popup
 * check. Closing the popup also hands off to the new-skin check.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;
using HyperCasual;
using BeltaRix.ui;
using BeltaRix.i18n;

public class RankUpPopup : SingletonMonoBehaviour<RankUpPopup>
{
    [SerializeField]
    private CanvasGroup BlindForRankUpView;
    [SerializeField]
    private Image RankIconOfRankUp;
    [SerializeField]
    private Text rankNameText;

    /// <summary>
    /// Pending rank from the last rank update; zero means nothing to show, so a rank of 0 can never
    /// open the popup.
    /// </summary>
    private int rankUpFlag;

    private void Start()
    {
        Debug.Log("RankUpPopup_Start============");
        // Both the popup and its blind start hidden until a pending rank opens them.
        gameObject.SetActive(false);
        BlindForRankUpView.gameObject.SetActive(false);

        // 매 Title start 마다 
        StateManager.Title.OnStart
            .DelayFrame(1)
            .Subscribe(_ =>
            {
                CheckRankUpView();
            });

        ScoreManager.Instance.OnUpdateRank
            .Subscribe((v) => SetRankUpView(v));

        // Cleared after subscribing, so the popup only reacts to later rank updates.
        rankUpFlag = 0;
    }

    public void CheckRankUpView()
    {
        Debug.Log("RankUpPopup_CheckRankUpView============");
        if (rankUpFlag > 0)
        {
            gameObject.SetActive(true);
            StartCoroutine(RankUpAnimation(rankUpFlag));
            // Cleared so the same rank-up is not replayed on the next title start.
            rankUpFlag = 0;
        }
        else
        {
            NewSkinPopup.Instance.CheckNeedShow();
        }
    }

    public void SetRankUpView(int nextRank)
    {
        Debug.Log("RankUpPopup_SetRankUpView============");
        
        rankUpFlag = nextRank;
    }

    private IEnumerator RankUpAnimation(int nextRank)
    {
        Debug.Log("RankUpPopup_RankUpAnimation============");
        RankIconOfRankUp.transform.localPosition = Vector3.up * 30.15f;
        rankNameText.text = "";

        int rankDist = 2;
        // Starting point of the count-up, read from the score manager rather than passed in.
        int prevRank = ScoreManager.Instance.prevRank;
        BlindForRankUpView.gameObject.SetActive(true);
        BlindForRankUpView.alpha = 0f;
        BlindForRankUpView.DOFade(1, 0.5f);

        transform.localScale = Vector3.one * 0.2f;
        transform.DOScale(1, 0.6f).SetEase(Ease.OutBack);
        transform.position = transform.parent.position;
        RankIconOfRankUp.sprite = RankIcons.Instance.GetImageFromIdx(prevRank);

        yield return new WaitForSeconds(0.5f);

        // Saved before the slide so the final icon can be put back at this spot.
        Vector3 position = RankIconOfRankUp.transform.position;
        RankIconOfRankUp.transform.DOMoveX(-rankDist, 0.25f)
            .SetEase(Ease.InExpo)
            .SetRelative();

        yield return new WaitForSeconds(0.5f);

        // Shows each rank strictly between prevRank and nextRank; e.g. prev 2, next 5 shows ranks
        // 3 and 4, and a one-step rank-up skips the loop.
        for (int ii = 1; ii < nextRank - prevRank; ii++)
        {
            // Slide time shrinks per step (0.29, 0.26, …) down to a 0.1 floor, while the wait
            // below stays fixed at 0.32 seconds.
            float t = Mathf.Max(0.32f - 0.03f * ii, 0.1f);

            RankIconOfRankUp.sprite = RankIcons.Instance.GetImageFromIdx(ii + prevRank);
            // Jumps right by twice rankDist, then slides back left by the same amount, so each
            // icon ends where the last one ended.
            RankIconOfRankUp.transform.position += Vector3.right * rankDist * 2;
            RankIconOfRankUp.transform.DOMoveX(-rankDist * 2, t).SetRelative();
            yield return new WaitForSeconds(0.32f);
        }

        yield return new WaitForSeconds(0.2f);

        RankIconOfRankUp.sprite = RankIcons.Instance.GetImageFromIdx(nextRank);
        rankNameText.text = Lang.Instance.translate(ScoreManager.RankNames[nextRank]);
        RankIconOfRankUp.transform.position = position;
        RankIconOfRankUp.transform.localScale = Vector3.one * 1.5f;
        RankIconOfRankUp.transform.DOScale(1, 1f).SetEase(Ease.OutBounce);
    }

    public void OnClickCloseRankUp()
    {
        Debug.Log("RankUpPopup_OnClickCloseRankUp============");
        transform.DOScale(0.2f, 0.5f).SetEase(Ease.InBack);
        transform.DOMove(RankGauge.Instance.transform.position, 0.5f).SetEase(Ease.InQuint);
        BlindForRankUpView.DOFade(0, 0.5f).OnComplete(() => {
            BlindForRankUpView.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });

        // Runs right away, without waiting for the 0.5-second close tween.
        NewSkinPopup.Instance.CheckNeedShow();
    }
}
