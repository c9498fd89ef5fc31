/*
 * Tracks the player's per-match and lifetime scores, turns match results into experience and rank,
 * and saves them to a key-value store. Awake loads saved totals and builds cumulative rank
 * thresholds. Start wires handlers to game states. A match resets at countdown, samples snowball
 * size each frame and records the finishing order when the player dies or wins. The result state
 * then awards experience and saves. Other objects observe the reactive properties for UI, and the
 * ranking list records players in the order they leave the match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using HyperCasual;
using HyperCasual.Storages;
using HyperCasual.StageSystem;
using HyperCasual.User;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using BeltaRix;

public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
{
    public bool needCommentFlag;

    [SerializeField]
    BallHolderController player;
    
    private float GameStartTime;
    private int LifeSaverCount;

    /// <summary>
    /// Read-only streams over the reactive fields below; subscribers get the current value and
    /// every later change.
    /// </summary>
    public IObservable<int> OnUpdateKillPerOneGame => RPkillPerOneGame;
    public IObservable<int> OnUpdateTotalKill => RPTotalKillCount;
    public IObservable<float> OnUpdateMaxSnowballSizeRate => RPMaxSnowballSizeRate;
    public IObservable<int> OnUpdateExp => RPExp;
    public IObservable<int> OnUpdateRank => RPRank;
    public IObservable<int> OnUpdateTopCount => RPTopCount;
    public IObservable<int> OnPlayerCountChange => RPCurrentPlayers;

    public int Exp => RPExp.Value;
    public int Rank => RPRank.Value;
    /// <summary>
    /// Rank captured before the result state adds experience, so callers can compare it with Rank
    /// to detect a rank-up.
    /// </summary>
    public int prevRank { get; private set; }
    public int KillPerOneGame => RPkillPerOneGame.Value;
    public float MaxSnowballSizeRate => RPMaxSnowballSizeRate.Value;
    /// <summary>
    /// Finishing position of the local player in the current match: 0 after reset, 1 on success,
    /// otherwise set when the player dies.
    /// </summary>
    public int playerOrder { get; private set; }
    /// <summary>
    /// Lowest order saved so far; it is int.MaxValue when nothing is stored, so the first saved
    /// order replaces it.
    /// </summary>
    public int BestOrder { get; private set; }
    public int TopCount => RPTopCount.Value;
    public int TotalKillCount => RPTotalKillCount.Value;
    /// <summary>
    /// Play count of stage 0 from the stage score manager, or 0 when it has no score set.
    /// </summary>
    public int PlayCount => stageScoreManager.GetScoreSet(0)?.playCount ?? 0;
    /// <summary>
    /// Experience awarded at the last result, used as the base for AddExtExp.
    /// </summary>
    public int currentExp { get; private set; }
    public int continuousFailTimes { get; set; } = 0;
    readonly ReactiveProperty<int> RPkillPerOneGame = new ReactiveProperty<int>();
    readonly ReactiveProperty<int> RPTotalKillCount = new ReactiveProperty<int>();
    readonly ReactiveProperty<int> RPCurrentPlayers = new ReactiveProperty<int>();
    readonly ReactiveProperty<float> RPMaxSnowballSizeRate = new ReactiveProperty<float>();
    readonly ReactiveProperty<int> RPExp = new ReactiveProperty<int>();
    readonly ReactiveProperty<int> RPRank = new ReactiveProperty<int>();
    readonly ReactiveProperty<int> RPTopCount = new ReactiveProperty<int>();
    /// <summary>
    /// Bonus indexed directly by finishing order: indexes 0 and 1 both give 100 and order 2 gives
    /// 50. ExpByOrder gives 1 for any order of 9 or more.
    /// </summary>
    static readonly int[] expByOrder = { 100, 100, 50, 30, 20, 15, 10, 5, 3 };

    // level up exp
    public static readonly int[] requireExp = {
        30, 40, 50, 60, 80,
        100, 150, 200, 250, 300,
        350, 450, 550, 650, 750,
        800, 900, 1000, 1100, 1200,
        1000, 1200, 1400, 1600, 1800,
        1400, 1600, 1800, 2000, 2200,
        2000, 2200, 2400, 2600, 2800,
        3000, 3200, 3400, 3600, 3800,
        4000, 4500, 5000, 5500, 99999999,
    };
    /// <summary>
    /// One display name per rank index, 45 entries, the same count as requireExp.
    /// </summary>
    public static readonly string[] RankNames = {
        "青铜1级", "青铜2级", "青铜3级", "青铜4级", "青铜5级",
        "白银1级", "白银2级", "白银3级", "白银4级", "白银5级",
        "黄金1级", "黄金2级", "黄金3级", "黄金4级", "黄金5级",
        "钻石1级", "钻石2级", "钻石3级", "钻石4级", "钻石5级",
        "大师1级", "大师2级", "大师3级", "大师4级", "大师5级",
        "宗师1级", "宗师2级", "宗师3级", "宗师4级", "宗师5级",
        "王者1级", "王者2级", "王者3级", "王者4级", "王者5级",
        "车神1级", "车神2级", "车神3级", "车神4级", "车神5级",
        "车圣1级", "车圣2级", "车圣3级", "车圣4级", "车圣5级"
    };
    
    /// <summary>
    /// Running sums of requireExp filled in Awake; entry i is the total experience needed to move
    /// past rank i.
    /// </summary>
    public static int[] totalRequireExp;

    static class Keys
    {
        public static string exp = "Exp";
        public static string rank = "Rank";
        public static string bestOrder = "BestOrder";
        public static string topCount = "orderCount";
        public static string totalKill = "totalKillCount";
        public static string ballSizeRate = "ballSizeRate";
    }

    KeyValueStore store;
    StageScoreManager stageScoreManager;

    /// <summary>
    /// Players in the order they were added through AddPlayerToOrder during the current match;
    /// cleared at countdown.
    /// </summary>
    readonly List<BallHolderController> ranking = new List<BallHolderController>();
    public event Action<BallHolderController> OnAddPlayerName;

    public IEnumerable<BallHolderController> OrderOfName => ranking;

    void Awake()
    {
        Debug.Log("ScoreManager_Awake=============");
        store = KeyValueStore.Get("DefaultKVS");

        RPExp.Value = store.GetInt(Keys.exp);
        RPRank.Value = store.GetInt(Keys.rank);
        BestOrder = store.GetInt(Keys.bestOrder, int.MaxValue);
        RPTopCount.Value = store.GetInt(Keys.topCount);
        RPTotalKillCount.Value = store.GetInt(Keys.totalKill);
        RPMaxSnowballSizeRate.Value = store.GetFloat(Keys.ballSizeRate);
        
        // The player count starts at 9 until SetCurrentPlayerCount replaces it.
        RPCurrentPlayers.Value = 9;
        
        stageScoreManager = StageScoreManager.Default;

        // Example: requireExp starting 30, 40, 50 gives 30, 70, 120, so a total of 75 experience
        // sits at rank 2.
        totalRequireExp = new int[requireExp.Length];
        int startExp = 0;
        for (int i = 0; i < requireExp.Length; i++)
        {
            startExp += requireExp[i];
            totalRequireExp[i] = startExp;
        }
    }

    void Start()
    {
        Debug.Log("ScoreManager_Start=============");
        // Countdown clears the per-match values before play begins.
        StateManager.CountDown.OnStart.Subscribe(_ =>
        {
            ResetScoreOnStartGame();
        });
        
        StateManager.Game.OnStart.Subscribe(_ => 
        {
            stageScoreManager.StartStage(0);
            GameStartTime = Time.unscaledTime;
            // Lives at game start; on success the difference from the current count is passed on
            // as lives spent in the match.
            LifeSaverCount = player.LifeCount;
        });

        StateManager.Game.OnUpdate.Subscribe(_ =>
        {
            UpdateScore();
        });

        
        StateManager.LosePlayer.OnStart.Subscribe(_ =>
        {
            continuousFailTimes++;
            stageScoreManager.Fail(0);
        });

        StateManager.Success.OnStart.Subscribe(_ =>
        {
            stageScoreManager.Success(0, KillPerOneGame, LifeSaverCount - player.LifeCount);
            playerOrder = 1;
            continuousFailTimes = 0;
        });

        // Relies on playerOrder set earlier by the death or success handler; prevRank is taken
        // before AddExp can raise Rank.
        StateManager.Result.OnStart.Subscribe(a =>
        {
            prevRank = Rank;
            currentExp = CalcExp(KillPerOneGame, playerOrder);
            if (isTournamentDoubleExp())
            {
                currentExp *= 2;
            }
            
            AddExp(currentExp);
            if (playerOrder == 1)
            {
                RPTopCount.Value++;
            }
            SaveScore();
        });

        StateManager.Back.OnStart.Subscribe(_ =>
        {
            SaveScore();
        });

        GameRuleController.Instance.OnDeadPlayer += player =>
        {
            if (player == this.player)
            {
                // Computed before this player is added: with 9 players and 3 already in ranking,
                // the player finishes 6th.
                playerOrder = GameRuleController.Instance.PlayerNum - ranking.Count;
            }
            // Every dead or winning player is added, the local one included.
            AddPlayerToOrder(player);
        };

        GameRuleController.Instance.OnWonPlayer += enemy =>
        {
            AddPlayerToOrder(enemy);
        };

        this.player.OnKillPlayer += _ =>
        {
            RPkillPerOneGame.Value++;
            RPTotalKillCount.Value++;
        };
    }

    public bool isTournamentDoubleExp()
    {
        UserDataManager userData = SettingsObject<UserDataManager>.Instance;
        // Double experience lasts 24 hours from a nonzero start time, comparing millisecond
        // timestamps.
        return userData.Data.tournamentDoubleExpStartTime != 0 
               && userData.Data.tournamentDoubleExpStartTime + Utils.HOUR_IN_MILLIS * 24 > Utils.CurrentTimeMillis();
    }
    
    public void SetCurrentPlayerCount(int count)
    {
        Debug.Log("ScoreManager_SetCurrentPlayerCount=============");
        RPCurrentPlayers.Value = count;
    }
    public void AddPlayerToOrder(BallHolderController player)
    {
        Debug.Log("ScoreManager_AddPlayerToOrder=============");
        // Duplicates are ignored, so OnAddPlayerName fires once per player per match.
        if (ranking.Contains(player))
            return;
        ranking.Add(player);
        OnAddPlayerName?.Invoke(player);
    }
    
    public int AddExtExp(float mul)
    {
        Debug.Log("ScoreManager_AddExtExp=============");
        // Only the part of the multiplier above one is added: mul 3 adds twice currentExp and mul
        // 2 adds it once. Anything below 2 adds nothing and returns 0.
        mul--;
        if (mul < 1)
            return 0;
        var exp = (int)(currentExp * mul);
        AddExp(exp);
        return exp;
    }

    public static int ExpByOrder(int order)
    {
        Debug.Log("ScoreManager_ExpByOrder=============");
        // Orders past the end of the table get 1 experience.
        if (order >= expByOrder.Length)
            return 1;
        return expByOrder[order];
    }

    void ResetScoreOnStartGame()
    {
        Debug.Log("ScoreManager_ResetScoreOnStartGame=============");
        RPkillPerOneGame.Value = 0;
        RPMaxSnowballSizeRate.Value = 0;
        ranking.Clear();
        playerOrder = 0;
    }

    void UpdateScore()
    {
        var ball = player.heldBall;
        // Size of the held ball relative to the player's vertical scale, 0 when no ball is held;
        // only the largest value in the match is kept.
        float rate = (ball != null ? ball.Size : 0) / player.transform.localScale.y;
        if (rate > RPMaxSnowballSizeRate.Value)
            RPMaxSnowballSizeRate.Value = rate;
    }

    public static int CalcExp(int killCount, int order)
    {
        // Example: 3 kills and first place give 10 + 30 + 100 = 140.
        return 10 + killCount * 10 + ExpByOrder(order);
    }
    
    public void AddExp(int exp)
    {
        Debug.Log("ScoreManager_AddExp=============");
        Debug.Log("add exp : " + Exp + " -(" + exp + ")> " + (Exp + exp));
        RPExp.Value += exp;
        var rank = Rank;

        // Rank climbs past every threshold the new total reaches, so one large award can skip
        // several ranks.
        while (Exp >= totalRequireExp[rank])
        {
            rank++;
        }

        RPRank.Value = rank;
    }

    public void SaveScore()
    {
        Debug.Log("ScoreManager_SaveScore=============");
        
        using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // Calls showInters and HideBanner on the current Android activity through the Unity player
        // class before scores are written.
        currentActivity.Call("showInters");
        currentActivity.Call("HideBanner");
        
        store.Set(Keys.exp, Exp);
        store.Set(Keys.rank, Rank);
        // Keeps the lowest order; the ball size rate below is likewise written only when it beats
        // the stored value.
        if (BestOrder > playerOrder)
        {
            store.Set(Keys.bestOrder, BestOrder = playerOrder);
        }
        store.Set(Keys.topCount, TopCount);
        store.Set(Keys.totalKill, TotalKillCount);
        if (MaxSnowballSizeRate > store.GetFloat(Keys.ballSizeRate))
        {
            store.Set(Keys.ballSizeRate, MaxSnowballSizeRate);
        }
    }

    /// <summary>
    /// Editor context menu that removes every key in the default store, wiping all saved score
    /// data.
    /// </summary>
    [ContextMenu("DeleteData")]
    public void DeleteData()
    {
        var kvs = KeyValueStore.Get("DefaultKVS");
        kvs.RemoveAll();
    }
}
