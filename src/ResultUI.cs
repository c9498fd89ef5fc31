/*
 * Drives the end-of-match result screen. At startup it builds one ranking row per player, and
 * fills those rows from last place upward as the score manager reports each player's name. When
 * the Result state starts, it logs the outcome, fills the header and experience texts, and plays
 * the button and star animations. When the Result state ends, it hides the screen, clears the rows
 * and restores the row counter, so the same rows serve every match. A rewarded ad can double the
 * experience and replay the stars, and the continue button then decides whether an interstitial ad
 * is shown before leaving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using HyperCasual;
using HyperCasual.User;
using DG.Tweening;

public class ResultUI : MonoBehaviour
{
    [SerializeField] private BallHolderController player;
    [SerializeField] private GameObject UIforTop;
    [SerializeField] private GameObject UIforUnder2;

    [SerializeField] private Transform orderListBase;
    [SerializeField] private Order orderItemPrefab;

    [SerializeField] private Image OrderHeaderBase;
    [SerializeField] private Text OrderHeaderText;
    [SerializeField] private Text ExpText;
    [SerializeField] private Text KillCount;
    [SerializeField] private Text PlayerKillerName;

    [SerializeField] private Sprite HeaderImageTop3;
    [SerializeField] private Sprite HeaderImageUnder4;

    [SerializeField] private StarAnimation ExpStarPrefab;
    [SerializeField] private Button RewardRouletteButton;
    [SerializeField] private Button ContinueButton;
    [SerializeField] private Transform RouletteButotnIcon;

    [SerializeField] private Color[] orderColor;

    [SerializeField] private Transform crown;
    [SerializeField] private Text playerName;
    [SerializeField] private Image playerRank;



    [SerializeField] private Transform doubleExpButton;

    [SerializeField] private Text doubleExpTip;

    [SerializeField] private Text nextGameButtonText;

    /// <summary>
    /// Row belonging to the local player, assigned when a reported name matches the player's name;
    /// only read as the star start point when kill-cam mode is off.
    /// </summary>
    private Order playersElement;
    /// <summary>
    /// Index of the next ranking row to fill, counting down from the player count; it is reset to
    /// the player count at Result end.
    /// </summary>
    private int confirmedTopOrder;
    private List<Order> orders = new List<Order>();

    /// <summary>
    /// Set when a double-experience reward ad completes, which lets the continue button skip the
    /// interstitial ad; cleared at Result end.
    /// </summary>
    private bool watchReward;

    /// <summary>
    /// Always true, so the under-2 panel is shown, the top panel is hidden, and stars start from
    /// the experience text.
    /// </summary>
    private bool isKillCamMode
    {
        get
        {
            return true;
        }
    }

    void Start()
    {
        Debug.Log("ResultUI_Start==============");
        // Hidden until the Result state starts; the rows below are built while the object is
        // inactive.
        gameObject.SetActive(false);
        confirmedTopOrder = SingletonMonoBehaviour<GameRuleController>.Instance.PlayerNum;

        RewardRouletteButton.gameObject.SetActive(false);
        ContinueButton.gameObject.SetActive(false);

        StateManager.Result.OnStart
            .DelayFrame(1)
            .Subscribe(_ =>
            {
                string tornamentLogPerfix = "";
                if (SingletonMonoBehaviour<GameRuleController>.Instance.isTournament)
                {
                    int level = SettingsObject<UserDataManager>.Instance.Data.currentTournamentLevel;
                    // For example, level 3 gives the event names Tournament3_GameOver and
                    // Tournament3_Win or Tournament3_Fail; outside tournaments the prefix is
                    // empty.
                    tornamentLogPerfix = "Tournament" + level + "_";
                }

                TalkingDataManager.Instance.trackEvent(tornamentLogPerfix + "GameOver");
                // Only first place counts as a win and raises the stored win total.
                if (SingletonMonoBehaviour<ScoreManager>.Instance.playerOrder == 1)
                {
                    SettingsObject<UserDataManager>.Instance.IncrementTotalWinCount();
                    TalkingDataManager.Instance.trackEvent(tornamentLogPerfix + "Win");
                }
                else
                {
                    TalkingDataManager.Instance.trackEvent(tornamentLogPerfix + "Fail");
                }

                bool isDoubleExpMode = SingletonMonoBehaviour<ScoreManager>.Instance.isTournamentDoubleExp();
                // Re-shown every match because the reward handler hides it.
                doubleExpButton.gameObject.SetActive(true);


                var isCheckMode = isKillCamMode;
                UIforTop.SetActive(!isCheckMode);
                UIforUnder2.SetActive(isCheckMode);

                SetHeaderImage();
                gameObject.SetActive(true);
                StartCoroutine(ShowButtonAnimation());
                StartCoroutine(CollectingStarsAnimation());
                // Shows this match's experience; double mode appends a translated marker below.
                ExpText.text = string.Format(BeltaRix.i18n.Lang.Instance.translate("经验: +{0}"), SingletonMonoBehaviour<ScoreManager>.Instance.currentExp);
                KillCount.text = string.Format(BeltaRix.i18n.Lang.Instance.translate("击杀: {0}"), SingletonMonoBehaviour<ScoreManager>.Instance.KillPerOneGame);
                // Empty when no player landed the last blow.
                PlayerKillerName.text = player.lastBlowPlayer != null ? string.Format(BeltaRix.i18n.Lang.Instance.translate("被 {0} 击杀"), player.lastBlowPlayer.PlayerName) : string.Empty;

                if (isDoubleExpMode)
                {
                    ExpText.text += BeltaRix.i18n.Lang.Instance.translate("(已双倍)");
                    doubleExpTip.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    doubleExpTip.transform.parent.gameObject.SetActive(false);
                }


                if (SingletonMonoBehaviour<GameRuleController>.Instance.isTournament)
                {
                    nextGameButtonText.text = BeltaRix.i18n.Lang.Instance.translate("继续挑战");
                }
                else
                {
                    nextGameButtonText.text = BeltaRix.i18n.Lang.Instance.translate("再来一局");
                }
            });

        StateManager.Result.OnEnd
            .Subscribe(_ =>
            {
                watchReward = false;
                gameObject.SetActive(false);
                RewardRouletteButton.gameObject.SetActive(false);
                ContinueButton.gameObject.SetActive(false);
                confirmedTopOrder = SingletonMonoBehaviour<GameRuleController>.Instance.PlayerNum;
                foreach (var item in orders)
                {
                    item.Reset();
                }
            });

        // Each reported player fills the next row up. If the name matches the local player, that
        // same row, read at the just-decremented index, is marked as the player's.
        SingletonMonoBehaviour<ScoreManager>.Instance.OnAddPlayerName += player =>
        {

            SetComfirmedOrderData(player);
            if (player.PlayerName == this.player.PlayerName)
            {
                playersElement = orders[confirmedTopOrder];
                playersElement.SetIsPlayer();
            }
        };

        for (var i = 0; i < SingletonMonoBehaviour<GameRuleController>.Instance.PlayerNum; i++)
        {
            var item = Instantiate(orderItemPrefab, orderListBase);
            orders.Add(item);
            // Places beyond fourth reuse the fourth colour, e.g. i = 5 (place 6) uses
            // orderColor[3].
            item.SetOrder(i + 1, orderColor[Mathf.Min(i, 3)]);
        }

        // The roulette opens only from the ad's success callback; the other callback does nothing.
        RewardRouletteButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<AdController>.Instance.ShowRewardBeforeSpineRoulette((() =>
            {
                SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.RouletteUI);
            }), () => { });
        });

        // Spins the roulette icon half a turn per second while the Result state updates.
        StateManager.Result.OnUpdate.Subscribe(_ => { RouletteButotnIcon.Rotate(0, 0, 180 * Time.deltaTime); });

        // Rows start cleared until names arrive.
        foreach (var item in orders)
        {
            item.Reset();
        }
    }

    System.Collections.IEnumerator ShowButtonAnimation()
    {
        Debug.Log("ResultUI_ShowButtonAnimation==============");
        // The roulette button pops in at 1.7 s with an overshooting 0.4 s scale, and the continue
        // button follows at 2.3 s.
        yield return new WaitForSeconds(1.7f);
        RewardRouletteButton.gameObject.SetActive(true);
        RewardRouletteButton.transform.localScale = Vector3.zero;
        RewardRouletteButton.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.6f);
        ContinueButton.transform.localScale = Vector3.zero;
        ContinueButton.transform.DOScale(Vector3.one, 0.4f);
        ContinueButton.gameObject.SetActive(true);
    }

    private void SetComfirmedOrderData(BallHolderController player)
    {
        Debug.Log("ResultUI_SetComfirmedOrderData==============");
        // Decrement first, then fill. With 8 players, the first call fills orders[7] as place 8
        // and the eighth call fills orders[0] as place 1; any later call returns without changes.
        confirmedTopOrder--;
        if (confirmedTopOrder < 0)
        {
            return;
        }
        var item = orders[confirmedTopOrder];
        item.SetName(player.PlayerName);
        item.SetIcon(player.Rank);
        // The experience formula receives the 1-based place.
        item.SetExp(ScoreManager.CalcExp(player.killCount, confirmedTopOrder + 1));
    }

    private void SetHeaderImage()
    {
        Debug.Log("ResultUI_SetHeaderImage==============");
        var playerOrder = SingletonMonoBehaviour<ScoreManager>.Instance.playerOrder;
        OrderHeaderText.text = NumToOrderText(playerOrder);
        // The clamp keeps the index in 0..3, so fourth place and below share orderColor[3].
        OrderHeaderBase.color = orderColor[Mathf.Clamp(playerOrder - 1, 0, 3)];
        // Only first place gets HeaderImageTop3; every other place uses HeaderImageUnder4.
        OrderHeaderBase.sprite = playerOrder >= 2 ? HeaderImageUnder4 : HeaderImageTop3;
        var isPlayer = playerOrder == 1;
        // The name and rank icon are filled every time but are visible only for first place.
        playerName.gameObject.SetActive(isPlayer);
        playerRank.gameObject.SetActive(isPlayer);
        playerName.text = player.PlayerName;
        playerRank.sprite = SingletonMonoBehaviour<RankIcons>.Instance.GetImageFromIdx(player.Rank);
    }

    void backToTitle()
    {
        Debug.Log("ResultUI_backToTitle==============");
        // Leaves the result screen by shifting to the Back state; both continue paths end here.
        SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.Back);
    }

    System.Collections.IEnumerator CollectingStarsAnimation()
    {
        Debug.Log("ResultUI_CollectingStarsAnimation==============");
        yield return new WaitForSeconds(0.6f);

        var star = Instantiate(ExpStarPrefab, transform);
        star.gameObject.SetActive(true);

        // Both ends are local positions, matching the star being parented to this object.
        var start = isKillCamMode
            ? ExpText.transform.localPosition
            : playersElement.StarPos + orderListBase.localPosition;
        var goal = SingletonMonoBehaviour<RankGauge>.Instance.transform.localPosition;

        // One main star plus currentExp - 1 extras, capped at 30: an experience of 5 gives 4
        // extras, 50 gives 30, and 0 or 1 give none.
        var starNum = Mathf.Clamp(SingletonMonoBehaviour<ScoreManager>.Instance.currentExp - 1, 0, 30);

        star.PlayLocal(start, goal);
        // Only the main star's arrival refreshes the rank gauge, using the score manager's total
        // Exp.
        star.OnComplete += () => { SingletonMonoBehaviour<RankGauge>.Instance.OnUpdateView(SingletonMonoBehaviour<ScoreManager>.Instance.Exp); };

        StartCoroutine(AddExternalStar(starNum, start, goal));
    }

    IEnumerator AddExternalStar(int count, Vector3 start, Vector3 goal)
    {
        Debug.Log("ResultUI_AddExternalStar==============");
        while (count > 0)
        {
            count--;
            var star = Instantiate(ExpStarPrefab, transform);
            star.gameObject.SetActive(true);
            star.PlayLocal(start, goal);
            // Spawns one extra star per frame, so the extras trail the first along the same path.
            yield return null;
        }
    }

    public static string NumToOrderText(int order)
    {
        Debug.Log("ResultUI_NumToOrderText==============");
        // Places 1 to 3 have their own translation keys; any other place is formatted into a
        // shared key.
        switch (order)
        {
            case 1:
                return BeltaRix.i18n.Lang.Instance.translate("第1名");
            case 2:
                return BeltaRix.i18n.Lang.Instance.translate("第2名");
            case 3:
                return BeltaRix.i18n.Lang.Instance.translate("第3名");
            default:
                return string.Format(BeltaRix.i18n.Lang.Instance.translate("第{0}名"), order);
        }
    }

    public void OnClickContinueButton()
    {
        Debug.Log("ResultUI_OnClickContinueButton==============");
        var needShowCompleteCommentFlag = true;

        // レビューコメントの案内のチェック
        if (SingletonMonoBehaviour<ScoreManager>.Instance.playerOrder <= ConfigManager.Instance.getCommentOrder() && ConfigManager.Instance.needShowComment())
        {
            // When the player finishes within the configured place and a comment prompt is due,
            // the prompt flag is set and the interstitial ad is skipped.
            needShowCompleteCommentFlag = false;
            SingletonMonoBehaviour<ScoreManager>.Instance.needCommentFlag = true;
        }
        // The interstitial is also skipped after a watched double-experience reward.
        if (watchReward || !needShowCompleteCommentFlag)
        {
            backToTitle();
            return;
        }
        // Otherwise, navigation waits for the interstitial's callback.
        SingletonMonoBehaviour<AdController>.Instance.ShowIntersticialWhenGameEnd(() =>
        {
            backToTitle();
        });
    }

    public void OnClickDoubleExpButton()
    {
        Debug.Log("ResultUI_OnClickDoubleExpButton==============");
        // Nothing changes unless the reward callback fires.
        SingletonMonoBehaviour<AdController>.Instance.ShowRewardWhenDoubleExp(() =>
        {
            watchReward = true;
            var extExp = SingletonMonoBehaviour<ScoreManager>.Instance.AddExtExp(2f);
            // The shown value is currentExp plus the value AddExtExp returns; the replayed stars
            // take their count from currentExp again.
            ExpText.text = string.Format(BeltaRix.i18n.Lang.Instance.translate("经验: +{0}"), SingletonMonoBehaviour<ScoreManager>.Instance.currentExp + extExp);
            StartCoroutine(CollectingStarsAnimation());
            doubleExpButton.gameObject.SetActive(false);
        }, () => { });
    }

    void Update()
    {
        if (SingletonMonoBehaviour<ScoreManager>.Instance.isTournamentDoubleExp())
        {
            // Double experience lasts 24 hours from its stored start time in milliseconds, so a
            // start 2 hours ago leaves 22 hours, refreshed every frame.
            var leftTime = SettingsObject<UserDataManager>.Instance.Data.tournamentDoubleExpStartTime + BeltaRix.Utils.HOUR_IN_MILLIS * 24L - BeltaRix.Utils.CurrentTimeMillis();
            doubleExpTip.text = string.Format(BeltaRix.i18n.Lang.Instance.translate("双倍经验时间:{0}"), BeltaRix.Utils.formatLeftTime(leftTime));
        }
    }
}
