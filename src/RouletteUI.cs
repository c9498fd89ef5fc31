/*
 * Runs a reward roulette that appears when the StateManager's roulette state starts and hides when
 * it ends. At Start the reward table is turned into cumulative probabilities, which both lay out
 * the wheel's slices and drive the draw in SpinRoulette. A spin chains two DOTween tweens that
 * share one angle variable, then runs a coroutine that shows the reward and brings in the respin
 * and end buttons. Respins go through a rewarded ad first, and each reward's UnityEvent can call
 * the public RewardOf methods.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using BeltaRix.i18n;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RouletteUI : MonoBehaviour
{
    [SerializeField] private BallHolderController player;
    [SerializeField] private Button                StartSpinButton;
    [SerializeField] private Button                ReSpinButton;
    [SerializeField] private Button                EndButton;
    [SerializeField] private Transform             rouletteRotaterBase;
    [SerializeField] private Image                 roulettePartitionPrefab;

    [SerializeField] private Transform    RewardViewBase;
    [SerializeField] private Transform    RewardViewLight;
    [SerializeField] private Image        RewardViewIcon;
    [SerializeField] private Text         RewardViewName;
    [SerializeField] private UnityAction  test;

    [SerializeField] private RewardData[] rewards;

    /// <summary>
    /// Holds the pending ShowButtonAnimation coroutine so a new spin can stop it before its buttons
    /// pop up mid-spin; it is cleared when that coroutine finishes.
    /// </summary>
    private Coroutine buttonAnimationCoroutine;

    private void Start()
    {
        Debug.Log("RouletteUI_Start===========");
        gameObject.SetActive(false);
        StateManager.RouletteUI.OnStart.Subscribe(_ =>
        {
            gameObject.SetActive(true);
            EndButton.gameObject.SetActive(false);
            ReSpinButton.gameObject.SetActive(false);
            StartSpinButton.gameObject.SetActive(false);
            RewardViewBase.gameObject.SetActive(false);

            StartCoroutine(ShowStartButtonAnimation());
        });
        StateManager.RouletteUI.OnEnd.Subscribe(_ => { gameObject.SetActive(false); });
        StateManager.RouletteUI.OnFixedUpdate.Subscribe(_ =>
        {
            // Turns the light 100 degrees per second of frame time.
            RewardViewLight.Rotate(0, 0, 100 * Time.deltaTime);
        });
        
        StartSpinButton.onClick.AddListener(() =>
        {
            StartSpinRoulette();
        });
        
        EndButton.onClick.AddListener(() =>
        {
            StateManager.Instance.ShiftTo(StateManager.Back);
        });
        
        ReSpinButton.onClick.AddListener(() =>
        {
            // The spin runs only from the first callback; the second is empty, so a failed or
            // skipped ad leaves the screen unchanged.
            AdController.Instance.ShowRewardBeforeSpineRoulette(
                () =>
                {
                    StartSpinRoulette();
                },
                () => { });
        });
        
        // Each reward's accumulationProb is the sum of the probabilities before it: probabilities
        // 0.5, 0.3 and 0.2 give 0, 0.5 and 0.8.
        float probAccumulation = 0;
        for (var i = 0; i < rewards.Length; i++)
        {
            rewards[i].accumulationProb = probAccumulation;
            probAccumulation            += rewards[i].probability;
        }
        foreach (var rewardData in rewards)
        {
            var roulettePart = Instantiate(rewardData.PartBasePrefab, rouletteRotaterBase);
            roulettePart.gameObject.SetActive(true);
            roulettePart.Set(rewardData);
        }
        foreach (var rewardData in rewards)
        {
            var part = Instantiate(roulettePartitionPrefab, rouletteRotaterBase);
            part.gameObject.SetActive(true);
            // A divider sits at each slice's starting edge, so the values above give dividers at
            // 0, -180 and -288 degrees.
            part.transform.localRotation = Quaternion.Euler(0, 0, -rewardData.accumulationProb * 360);
        }
    }

    private void StartSpinRoulette()
    {
        Debug.Log("RouletteUI_StartSpinRoulette===========");
        if (buttonAnimationCoroutine != null)
        {
            StopCoroutine(buttonAnimationCoroutine);
        }

        ReSpinButton.gameObject.SetActive(false);
        EndButton.gameObject.SetActive(false);
        RewardViewBase.gameObject.SetActive(false);
        // Turning off interaction before the shrink tween stops the button from starting a second
        // spin while it animates.
        StartSpinButton.interactable = false;
        StartSpinButton.transform.localScale = Vector3.one;
        StartSpinButton.transform.DOScale(0f, 0.8f)
            .SetEase(Ease.InBack)
            .OnComplete(() => { StartSpinButton.gameObject.SetActive(false); });
        SpinRoulette();
    }

    private void SpinRoulette()
    {
        Debug.Log("RouletteUI_SpinRoulette===========");
        // 報酬の抽選
        var prob   = Random.value;
        // Picks the first reward whose cumulative upper bound reaches the roll. With 0.5, 0.3 and
        // 0.2, a roll of 0.6 fails 0.5 and passes 0.8, so the second reward wins. If the
        // probabilities add up to less than 1 and the roll is above their total, the first reward
        // is used.
        var reward = rewards.FirstOrDefault(r => r.accumulationProb + r.probability >= prob) ?? rewards[0];

        //settings
        var partAngle = reward.accumulationProb * 360;
        var lastAngle = reward.probability * 360;
        // Random.Range with ints gives 12 to 17 full turns. The lerp factor lies between 0.1 and
        // 0.9, so the stop point stays out of the slice's outer tenths. For the second reward it
        // falls between 190.8 and 277.2 degrees past 180, which leaves the wheel's zero direction
        // between that slice's two dividers.
        var targetLocalAngle = Random.Range(12, 18) * 360 + Mathf.Lerp(partAngle, partAngle + lastAngle, Random.value * 0.8f + 0.1f);

        var angle = rouletteRotaterBase.localRotation.eulerAngles.z;

        // The first tween eases in over 1.4 seconds to 40% of the target. It starts from the
        // current z angle, which is under 360, so the wheel always turns forward.
        DOTween.To(() => angle, n =>
            {
                angle                       = n;
                rouletteRotaterBase.localRotation = Quaternion.Euler(0, 0, n);
            }, targetLocalAngle * 0.4f, 1.4f)
            .SetEase(Ease.InQuad);

        // This tween starts after the 1.4 second delay and reads the shared angle then, so it
        // carries on from where the first tween stopped and slows to the target over 7 seconds.
        DOTween.To(() => angle, n =>
            {
                angle                       = n;
                rouletteRotaterBase.localRotation = Quaternion.Euler(0, 0, n);
            }, targetLocalAngle, 7.0f)
            .SetEase(Ease.OutExpo)
            .SetDelay(1.4f)
            .OnComplete(() =>
            {
                buttonAnimationCoroutine = StartCoroutine(ShowButtonAnimation(reward));
                reward.action.Invoke();
            });
    }

    private IEnumerator ShowStartButtonAnimation()
    {
        Debug.Log("RouletteUI_ShowStartButtonAnimation===========");
        yield return new WaitForSeconds(0.4f);
        StartSpinButton.gameObject.SetActive(true);
        StartSpinButton.interactable = true;
        StartSpinButton.transform.localScale = Vector3.zero;
        // SetRelative adds 1 to the zero scale set just above, so the button grows to full size.
        StartSpinButton.transform.DOScale(1.0f, 0.8f)
            .SetRelative()
            .SetEase(Ease.OutBack);
    }

    private IEnumerator ShowButtonAnimation(RewardData reward)
    {
        Debug.Log("RouletteUI_ShowButtonAnimation===========");
        RewardViewIcon.sprite = reward.icon;
        RewardViewIcon.gameObject.SetActive(false);
        // The space is added only when subText is not empty, so a reward with no subText shows
        // just its translated text.
        RewardViewName.text   = Lang.Instance.translate(reward.subText) + (!string.IsNullOrEmpty(reward.subText) ? " " : string.Empty) + Lang.Instance.translate(reward.text);
        RewardViewBase.gameObject.SetActive(true);
        RewardViewBase.localScale = Vector3.zero;
        RewardViewBase.DOScale(1.0f, 0.7f)
            .SetEase(Ease.OutBack);
        RewardViewIcon.gameObject.SetActive(true);
        RewardViewIcon.transform.DOScale(1.0f, 0.7f)
            .SetEase(Ease.OutBack)
            .SetDelay(0.45f);
        // The respin button comes in 2.2 seconds after the reward view, and the end button comes
        // one second later.
        yield return new WaitForSeconds(2.2f);

        ReSpinButton.transform.localScale = Vector3.zero;
        ReSpinButton.transform.DOScale(Vector3.one, 0.4f);
        ReSpinButton.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        EndButton.transform.localScale = Vector3.zero;
        EndButton.transform.DOScale(Vector3.one, 0.4f);
        EndButton.gameObject.SetActive(true);

        buttonAnimationCoroutine = null;
    }

    [System.Serializable]
    public class RewardData
    {
        public float               probability;                 // 確率
        public string              text;                        // 報酬表記テキスト(大)
        public string              subText;                     // 報酬表記テキスト(小)
        public Sprite              icon;                        // 報酬アイコン
        public Color               baseColor;                   // ルーレット背景色
        public Color               textColor;                   // テキスト色
        public RoulettePart        PartBasePrefab;
        /// <summary>
        /// Not serialized, so the value is worked out again at every Start and is never kept from
        /// the inspector.
        /// </summary>
        [System.NonSerialized] public float accumulationProb;   // 加算（ある程度区別する）
        public UnityEvent          action; // 報酬取得アクション
    }
    //アクション(メソッド引き当て)

    public void RewardOfAddLife()
    {
        Debug.Log("RouletteUI_RewardOfAddLife===========");
        player.LifeCount++;
        Debug.Log("roulette add life : " + player.LifeCount);
    }

    public void RewardOfAddExp(float mul)
    {
        Debug.Log("RouletteUI_RewardOfAddExp===========");
        ScoreManager.Instance.AddExtExp(mul);
        // Refreshes the rank gauge with the experience total after it has been added.
        RankGauge.Instance.OnUpdateView(ScoreManager.Instance.Exp);
        Debug.Log("roulette add exp : " + ScoreManager.Instance.currentExp + "x" + mul);
    }
}
