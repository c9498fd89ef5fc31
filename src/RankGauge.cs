/*
 * Shows the player's rank, the progress within it and the rank name, and animates experience gains
 * across rank boundaries. Start loads the saved experience and draws the gauge. OnUpdateView runs
 * a coroutine that moves currentExp toward a target, so rank and currentExp carry over between
 * calls. The gauge hides at countdown and shows again on the result state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using HyperCasual;
using BeltaRix.i18n;

public class RankGauge : SingletonMonoBehaviour<RankGauge>
{
    [SerializeField]
    Image rankIcon;
    [SerializeField]
    Image gauge;
    [SerializeField]
    Text nowExpText;
    [SerializeField]
    Text requreExpText;
    [SerializeField]
    Text rankNameText;

    int rank;
    float currentExp;

    void Start()
    {
        Debug.Log("RankGauge_Start=============");
        currentExp = ScoreManager.Instance.Exp;
        Init();
        StateManager.CountDown.OnStart
            .Subscribe(_ => {
                gameObject.SetActive(false);
            });
        StateManager.Result.OnStart
            .Subscribe(_ => {
                gameObject.SetActive(true);
            });
    }

    void Init()
    {
        Debug.Log("RankGauge_Init=============");
        rank = ScoreManager.Instance.Rank;
        // totalRequireExp holds cumulative thresholds, and progress is measured from the previous
        // rank's threshold (0 for rank 0). For example, with thresholds 100 and 250 and 160 exp at
        // rank 1, the gauge shows 60 of 150 with a fill of 0.4.
        int totalExp = ScoreManager.totalRequireExp[rank];
        int prevExp = rank - 1 >= 0 ? ScoreManager.totalRequireExp[rank - 1] : 0;
        int nowExp = (int)currentExp - prevExp;
        float fill = (float)nowExp / (totalExp - prevExp);

        nowExpText.text = nowExp.ToString();
        requreExpText.text = (totalExp - prevExp).ToString();
        gauge.fillAmount = fill;
        rankIcon.sprite = RankIcons.Instance.GetImageFromIdx(rank);
        rankNameText.text = rank >= 0 ? Lang.Instance.translate(ScoreManager.RankNames[rank]) : "";
    }

    public void OnUpdateView(int next)
    {
        Debug.Log("RankGauge_OnUpdateView=============");
        StartCoroutine(UpdateGauge(next));
    }

    IEnumerator UpdateGauge(int nextExp)
    {
        Debug.Log("RankGauge_UpdateGauge=============");
        int totalExp = ScoreManager.totalRequireExp[rank];
        int prevExp = rank - 1 >= 0 ? ScoreManager.totalRequireExp[rank - 1] : 0;
        while (currentExp < nextExp)
        {
            // Each second fills 40% of the current rank's span, so a full rank takes about 2.5
            // seconds.
            currentExp += Time.deltaTime * (totalExp - prevExp) * 0.4f;
            // Passing a threshold moves the rank and the span up by one step, and at most one step
            // happens per frame.
            if (currentExp >= totalExp)
            {
                rank++;
                totalExp = ScoreManager.totalRequireExp[rank];
                prevExp = ScoreManager.totalRequireExp[rank - 1];
            }
            int nowExp = (int)currentExp - prevExp;
            nowExpText.text = nowExp.ToString();
            requreExpText.text = (totalExp - prevExp).ToString();
            float fill = (currentExp - prevExp) / (totalExp - prevExp);
            gauge.fillAmount = fill;
            rankIcon.sprite = RankIcons.Instance.GetImageFromIdx(rank);
            rankNameText.text = rank >= 0 ? Lang.Instance.translate(ScoreManager.RankNames[rank]) : "";
            yield return null;
        }
        // Snaps to the exact target, dropping any overshoot from the last frame's step.
        currentExp = nextExp;
        rankNameText.text = rank >= 0 ? Lang.Instance.translate(ScoreManager.RankNames[rank]) : "";
    }
}
