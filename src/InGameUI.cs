/*
 * Drives the in-game HUD, which is shown from countdown until the game ends in a loss or success,
 * and hidden again when matching starts. Start builds one name anchor per player and one direction
 * guide per enemy. One frame after the countdown begins, it binds anchor 0 to the player and the
 * rest, with the guides, to GameRuleController's active enemies. OnKillHappen restarts a banner
 * slide and, for the player's own streaks of two or more, a streak label. Their coroutines and
 * tweens are tracked so StopAllKillAnimations can cut them off when the game state ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using BeltaRix;
using BeltaRix.i18n;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using HyperCasual;

/// <summary>
/// Game画面
/// </summary>
public class InGameUI : SingletonMonoBehaviour<InGameUI>
{
    //========== 字体变幻效果的文字列表 ==========
    private List<Tweener> tweeners = new List<Tweener>();

    /// <summary>
    /// 敵のネームアンカーのリスト
    /// </summary>
    private List<NameAnchor> enemyNameList = new List<NameAnchor>();
    /// <summary>
    /// One guide per enemy; guide i follows the same enemy as anchor i + 1.
    /// </summary>
    private List<DirectionGuide> dirGuideList = new List<DirectionGuide>();


    Vector3 showPosition;

    /// <summary>
    /// 敵のプレハブ
    /// </summary>
    [SerializeField]
    private NameAnchor nameAnchorPrefab;

    //address of the arrow
    [SerializeField]
    private DirectionGuide directionGuidePrefab;

    [SerializeField]
    private BallHolderController player;
    [SerializeField]
    private Camera Camera;
    [SerializeField]
    private Text scaleUpText;
    [SerializeField]
    private Text killCountText;
    [SerializeField]
    private Text currentPlayersText;

    [SerializeField]
    public RectTransform killBanner;
    [SerializeField]
    private RectTransform nameContainer;

    public Vector3 killBannerHidePos;
    public Vector3 killBannerShowPos;
    public Text killerNameText;
    public Text victimNameText;

    public RectTransform killSeqContainer;
    public Text killSeqCountText;
    public Vector3 killSeqShowPos;

    private Coroutine killBannerCoroutine;
    private Coroutine killSeqCoroutine;

    private Vector3 scaleupTextDefPos;

    void Start()
    {
        Debug.Log("InGameUI_Start==========");
        // Deactivating here does not stop Start, so the subscriptions and prefab copies below are
        // still set up.
        gameObject.SetActive(false);

        scaleupTextDefPos = scaleUpText.transform.position;

        //OnStart
        StateManager.Game.OnStart.Subscribe(_ =>
        {
            killBanner.anchoredPosition3D = killBannerShowPos;
        });
        StateManager.Matching.OnStart.Subscribe(_ =>
        {
            killBanner.anchoredPosition3D = killBannerShowPos;
            gameObject.SetActive(false);
            killSeqContainer.gameObject.SetActive(false);
        });
        StateManager.CountDown.OnStart.Subscribe(_ => gameObject.SetActive(true));

        // Anchor 0 goes to the player and anchors 1 to n go to enemies in ActiveEnemies order, so
        // more enemies than PlayerNum - 1 would run past both lists.
        StateManager.CountDown.OnStart.DelayFrame(1).Subscribe(_ =>
        {
            int count = 0;
            enemyNameList[count].Camera = Camera;
            enemyNameList[count++].SetPlayer(player);   // 像显示对象添加主角数据
            foreach (var enemy in GameRuleController.Instance.ActiveEnemies)
            {
                enemyNameList[count].SetPlayer(enemy);

                //  arrow display settings
                dirGuideList[count - 1].Init(enemy, UnityEngine.Random.ColorHSV());
                count++;
            }
        });

        StateManager.CountDown.OnFixedUpdate.Subscribe( _ =>
        {
            foreach (var guide in dirGuideList)
            {
                guide.UpdatePosition();
            }
        });

        StateManager.Game.OnFixedUpdate.Subscribe( _ =>
        {
            foreach (var guide in dirGuideList)
            {
                guide.UpdatePosition();
            }
        });

        //OnEnd
        StateManager.Game.OnEnd.Subscribe(unit => StopAllKillAnimations());

        //OnStart
        StateManager.LosePlayer.OnStart.Subscribe(_ => gameObject.SetActive(false));

        ////========== delete ui ==========
        StateManager.Success.OnStart.Subscribe(_ => gameObject.SetActive(false));

        //========== 存储敌人昵称的集合 ==========
        for (int i = 0; i < GameRuleController.Instance.PlayerNum; i++)
        {
            // PlayerNum anchors are created once (for example, 10 for 9 enemies) and reused every
            // match.
            var anchor = Instantiate(nameAnchorPrefab, nameContainer);
            anchor.Camera = Camera;
            enemyNameList.Add(anchor);
        }

        //========== 雪球引导加载 ==========
        for (int i = 0; i < GameRuleController.Instance.PlayerNum - 1; i++)  // -1的效果是不给自己创造箭头
        {
            var guide = Instantiate(directionGuidePrefab, transform);
            guide.camera = Camera;
            dirGuideList.Add(guide);
        }

        player.OnKillPlayer += count =>
        {
            // Resetting the position first lets a new kill restart the popup even while the last
            // one is mid-flight. It shows count + 1, so count 2 shows "+3". These tweens are not
            // in tweeners, so StopAllKillAnimations leaves them running.
            scaleUpText.transform.position = scaleupTextDefPos;
            scaleUpText.gameObject.SetActive(true);
            scaleUpText.text = string.Format("+{0}", count + 1);
            scaleUpText.transform.DOMoveY(scaleupTextDefPos.y + 30, 0.2f).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                DOVirtual.DelayedCall(1.0f, () =>
                {
                    scaleUpText.transform.position = scaleupTextDefPos;
                    scaleUpText.gameObject.SetActive(false);
                });
            });
        };

        // Both labels are reformatted through Lang on every change, so the translated pattern must
        // keep its {0} slot.
        ScoreManager.Instance.OnUpdateKillPerOneGame.Subscribe(count => killCountText.text = string.Format(Lang.Instance.translate("击杀:{0}"), count));
        ScoreManager.Instance.OnPlayerCountChange.Subscribe(count => currentPlayersText.text = string.Format(Lang.Instance.translate("剩余:{0}"), count));
    }

    /// <summary>
    /// The list is emptied after killing so the next animations start from a fresh set of tracked
    /// tweens.
    /// </summary>
    public void StopAllKillAnimations()
    {
        Debug.Log("InGameUI_StopAllKillAnimations==========");
        if (killBannerCoroutine != null)
        {
            StopCoroutine(killBannerCoroutine);
        }
        if (killSeqCoroutine != null)
        {
            StopCoroutine(killSeqCoroutine);
        }
        foreach (var tw in tweeners)
        {
            tw.Kill();
        }
        tweeners.Clear();
    }

    public void OnKillHappen(string killer, string victim, bool isPlayer, int killCount)
    {
        Debug.Log("InGameUI_OnKillHappen==========");
        // Returns while the HUD is inactive, where Unity cannot start coroutines.
        if (!gameObject.activeSelf) return;

        killerNameText.text = killer;
        victimNameText.text = victim;

        // Any running banner or streak animation is cut off first, so a new kill always restarts
        // from the show position.
        StopAllKillAnimations();
        killBannerCoroutine = StartCoroutine(RunKillBannerAnimation());
        //========== 关闭特殊动画 ==========
        killSeqContainer.gameObject.SetActive(false);
        //display the effect only when that player killed
        if (killCount >= 2 && isPlayer)
        {
            // The label covers 2 to 5 kills, with the default label for 6 or more, and appears
            // only for the player's kills.
            var str = "超神";
            if (killCount == 2) str = "双杀";
            else if (killCount == 3) str = "三杀";
            else if (killCount == 4) str = "四杀";
            else if (killCount == 5) str = "五杀";

            killSeqCountText.text = Lang.Instance.translate(str);
            killSeqCoroutine = StartCoroutine(RunKillSeqAnimation());
        }
    }

    // 出现连杀的时候的效果
    private IEnumerator RunKillSeqAnimation()
    {
        Debug.Log("InGameUI_RunKillSeqAnimation==========");

        // Alpha and position are reset because a previous run leaves the container faded and
        // raised. It appears after 0.4 s, holds 1.5 s, then fades out while rising 40 units over
        // 0.7 s.
        var canvasGroup = killSeqContainer.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
        killSeqContainer.anchoredPosition3D = killSeqShowPos;
        yield return new WaitForSeconds(0.4f);

        killSeqContainer.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        tweeners.Add(DOTween.To(() => canvasGroup.alpha,
                                 v => canvasGroup.alpha = v,
                                 0f,
                                 0.7f));

        tweeners.Add(DOTween.To(() => killSeqContainer.anchoredPosition3D, v => killSeqContainer.anchoredPosition3D = v, killSeqShowPos + Vector3.up * 40, 0.7f));
    }

    private IEnumerator RunKillBannerAnimation()
    {
        Debug.Log("InGameUI_RunKillBannerAnimation==========");
        // The banner snaps to its show position and slides to the anchored origin in 0.4 s. The
        // 2.2 s wait starts with that slide, then it slides to the hide position in 0.4 s.
        killBanner.anchoredPosition3D = killBannerShowPos;
        tweeners.Add(DOTween.To(() => killBanner.anchoredPosition3D,
                                 v => killBanner.anchoredPosition3D = v,
                                 Vector3.zero,
                                 0.4f));

        yield return new WaitForSeconds(2.2f);
        tweeners.Add(DOTween.To(() => killBanner.anchoredPosition3D,
                                 v => killBanner.anchoredPosition3D = v,
                                 killBannerHidePos,
                                 0.4f));
    }
}
