/*
 * Runs the match lifecycle for the player and a set number of AI enemies, driven by StateManager
 * events subscribed in Start. Matching creates hidden enemies with shuffled names and ranks near
 * the player's. CountDown places and activates them, and the Game, LosePlayer and Result ticks
 * step each enemy. Every death goes through LosePlayer, which keeps the remaining-player count,
 * drops dead enemies and picks the next state or winner. Title and Tournament starts destroy the
 * enemies.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using UniRx;
using DG.Tweening;

using HyperCasual;
using HyperCasual.User;

/// <summary>
/// ゲームルール処理
/// 
/// 敵プレイヤーの生成
/// </summary>
public class GameRuleController : SingletonMonoBehaviour<GameRuleController>
{
    public bool isTournament = false;

    /// <summary>
    ///  残存敵プレイヤーのリスト
    /// </summary>
    public List<BallHolderController> ActiveEnemies { get; } = new List<BallHolderController>();

    /// <summary>
    ///  ステージに登場させる敵プレイヤーの数
    /// </summary>
    [SerializeField]
    private int enemyNum = 1;

    /// <summary>
    /// プレイヤー
    /// </summary>
    [SerializeField]
    private BallHolderController player;
    public BallHolderController Player { get { return player; } }

    /// <summary>
    /// 敵
    /// </summary>
    [SerializeField]
    private BallHolderController EnemyPrefab;

    public int PlayerNum { get { return enemyNum + 1; } }

    /// <summary>
    /// Live snowballs, kept by AddSnowBall and DestroySnowBall; the HashSet ignores duplicate adds
    /// and removals of balls that are not present.
    /// </summary>
    private HashSet<SnowBall> currentBalls = new HashSet<SnowBall>();

    /// <summary>
    /// Players still in the match, the player included; set to PlayerNum in InitGame and lowered by
    /// LosePlayer.
    /// </summary>
    private int nowPlayerCount;

    public event System.Action<BallHolderController> OnDeadPlayer;
    public event System.Action<BallHolderController> OnWonPlayer;

    void Start()
    {
        Debug.Log("GameRuleController_Start=============");
        // nameList must be filled here before InitGame runs, because SetEnemies indexes it once
        // per enemy and needs at least enemyNum names.
        nameList = BeltaRix.i18n.Lang.Instance.LangNames.names;
        Debug.Log(Application.persistentDataPath);
        //OnStart
        StateManager.Title.OnStart.Subscribe( _ => DeletePlayers());
        StateManager.Tournament.OnStart.Subscribe(unit => DeletePlayers());
        StateManager.Matching.OnStart.Subscribe(_ => InitGame());
        StateManager.CountDown.OnStart.Subscribe(_ => InitEnemiesTransform());
        // Handlers on player.OnDead run in the order they were added, so this state change comes
        // before the LosePlayer call added further down. With no enemies left, no lose state is
        // entered.
        player.OnDead += () =>
        {
            if (ActiveEnemies.Count == 0) { return; }

            //gameover
            SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.LosePlayer);
            ChangeAllEnemiesAI(AIInputWrapper.AiType.RandomWalk);
            GameAudioManager.Instance.playLoseClip();
        };

        StateManager.Title.OnStart.Subscribe(_ =>
        {
            foreach (var enemy in ActiveEnemies)
            {
                enemy.Destroy();
            }
        });
        StateManager.Tournament.OnStart.Subscribe(_ =>
        {
            foreach (var enemy in ActiveEnemies)
            {
                enemy.Destroy();
            }
        });

        //OnFixedUpdate
        StateManager.Game.OnFixedUpdate
            .Merge(StateManager.LosePlayer.OnFixedUpdate, StateManager.Result.OnFixedUpdate)
            .Subscribe(_ =>
            {
                foreach (var enemy in ActiveEnemies)
                {
                    // Enemies are stepped from here, so they keep acting in the lose and result
                    // states as well as during play.
                    enemy._FixedUpdate();
                }
            });

        //add delegate event
        player.OnDead += () => LosePlayer(this.player);
        player.OnHitByPlayerAction += () => GameAudioManager.Instance.playHitAudio();
        player.OnHitBySnowballAction += () => GameAudioManager.Instance.playHitAudio();
    }

    void InitGame()
    {
        Debug.Log("GameRuleController_InitGame=============");
        // Free revival is granted only when a config is loaded, the player has no lives left, and
        // fewer total games than revivalGameCountCondition have been played.
        if (ConfigManager.Instance.GetConfig() != null && Player.LifeCount == 0 && SettingsObject<UserDataManager>.Instance.GetTotalGames() < ConfigManager.Instance.GetConfig().revivalGameCountCondition)
        {
            //Set Free Revival
            Player.LifeCount = 1;   //ライフを1つにして、リバイバルを被せる
            Player.freeRevivalItem = true;
        }
        else
        {
            Player.freeRevivalItem = false;
        }

        SetEnemies(enemyNum);
        // PlayerNum is enemyNum plus one for the player, so 9 enemies give a count of 10.
        nowPlayerCount = PlayerNum;
        ScoreManager.Instance.SetCurrentPlayerCount(nowPlayerCount);
    }
    //  处理敌人的相关
    void SetEnemies(int playerNum)
    {
        Debug.Log("GameRuleController_SetEnemies=============");
        // Shuffling first gives each enemy a random name; enemy i takes nameList[i], so fewer
        // names than enemies throws an index error.
        nameList = nameList.OrderBy(i => System.Guid.NewGuid()).ToArray();  // シャッフルする.
        //  在此生成
        for (int i = 0; i < playerNum; i++)
        {
            CreateEnemy(i);
        }
    }

    void CreateEnemy(int idx)
    {
        Debug.Log("GameRuleController_CreateEnemy========这里有给游戏对象赋值的方法=====");
        
        //set data
        int myRank = ScoreManager.Instance.Rank;
        // The int overload of Random.Range excludes its upper bound, so the offset is -10 to 9.
        // For example, rank 3 with offset -7 gives -4, which is clamped to 0 so the rank stays a
        // valid index into requireExp.
        int enemyRank = myRank + Random.Range(-10, +10);    // 生成的敌人的rank在自己的RANK值上下的值
        enemyRank = Mathf.Clamp(enemyRank, 0, ScoreManager.requireExp.Length - 1);
        
        //创造对象
        var enemy = Instantiate(EnemyPrefab, transform);
        enemy.gameObject.SetActive(false);
        //Set Status
        enemy.PlayerName = nameList[idx];
        enemy.OnDead += () => LosePlayer(enemy);
        //enemyを雪玉スキンからランダムに選んでセットする
        enemy.Rank = enemyRank;         //随机生成敌人的rank
        enemy.GetComponent<Rigidbody>().useGravity = false;
        enemy.name = "enemy_" + idx;
        SingletonMonoBehaviour<SkinManager>.Instance.GetRandomSkin(enemy.Rank).RegisterController(enemy);
        ActiveEnemies.Add(enemy);
    }

    void InitEnemiesTransform()
    {
        /// 设置生成敌人位置
        Debug.Log("GameRuleController_InitEnemiesTransform=============");
        var poss= FieldManager.Instance.currentField.SpawnPoints;

        //  顺序随机
        poss = poss.OrderBy(_ => System.Guid.NewGuid()).ToArray();  // シャッフルする.
        int count_ = 0;
        foreach (var enemy in ActiveEnemies)
        {
            // 随机生成敌人的随机位置，加这个方法的目的是使位置相同时，出现位置重叠，解决重叠问题
            Vector2 ofs = Random.insideUnitCircle*4;
            // Spawn points are reused round-robin: with 3 points and 5 enemies the indices are 0,
            // 1, 2, 0, 1. The random offset within radius 4 keeps enemies that share a point
            // apart, and at least one spawn point is needed.
            Vector3 posision = poss[(count_++) % poss.Length].position + new Vector3(ofs.x, 0f, ofs.y);
            posision.y = 0;
            enemy.gameObject.SetActive(true);
            enemy.transform.SetParent(transform);
            enemy.initAttitude();
            enemy.transform.position = posision;
            enemy.transform.rotation = Quaternion.Euler(0, Random.value * 360, 0);
            enemy.GetComponent<Rigidbody>().useGravity = true;
            enemy.SetSnowBall();
        }
    }

    /// <summary>
    /// Redraws until the pick differs from exclude, and returns null when one or no enemies remain.
    /// </summary>
    public BallHolderController randomEnemy(BallHolderController exclude)
    {
        Debug.Log("GameRuleController_randomEnemy=============");

        if (ActiveEnemies.Count <= 1)
        {
            return null;
        }

        int index = Random.Range(0, ActiveEnemies.Count);
        var enemy = ActiveEnemies[index];
        if (enemy == exclude)
        {
            return randomEnemy(exclude);
        }
        else
        {
            return enemy;
        }
    }

    //  产生随机的位置
    float RandomFieldPos()
    {
        Debug.Log("GameRuleController_RandomFieldPos=============");
        return Random.Range(-13, 13); }

    void DeletePlayers()
    {
        Debug.Log("GameRuleController_DeletePlayers=============");
        //delete enemies
        foreach (var enemy in ActiveEnemies)
        {
            enemy.Destroy();
        }

        ActiveEnemies.Clear();
    }

    /// <summary>
    /// Called for every death, the player's included, but the player is never in ActiveEnemies.
    /// Once only one player is counted, later deaths are ignored. A dead enemy leaves ActiveEnemies
    /// at once, but its object is destroyed 2 seconds later.
    /// </summary>
    void LosePlayer(BallHolderController machine)
    {
        Debug.Log("**************************************************");

        if (nowPlayerCount <= 1) return;

        nowPlayerCount--;
        ScoreManager.Instance.SetCurrentPlayerCount(nowPlayerCount);

        if (Player != machine)
        {
            Debug.Log("++++++++++++++++++++++++++++++++++++++++++");
            Debug.Log(machine.gameObject);
            ActiveEnemies.Remove(machine);
            Destroy(machine.gameObject,2.0f);
        }

        // Listeners hear of the death after the count and ActiveEnemies are already updated.
        if (OnDeadPlayer != null)
        {
            OnDeadPlayer(machine);
        }

        // Check gameover
        if (!player.isDead && ActiveEnemies.Count <= 0)
        {
            SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.Success);
        }

        // With the player alive and exactly two enemies left (for example, 3 enemies and one
        // dies), both turn on the player.
        if (!player.isDead && ActiveEnemies.Count == 2)
        {
            ChangeAllEnemiesAI(AIInputWrapper.AiType.AttackPlayer);
        }

        //我死亡  效果是只剩1个敌人的时候，结束游戏
        if (player.isDead && ActiveEnemies.Count == 1)
        {
            // After the player's death, the last remaining enemy stops and is reported as the
            // winner.
            ChangeAllEnemiesAI(AIInputWrapper.AiType.Stay);

            if (OnWonPlayer != null)
            {
                OnWonPlayer(ActiveEnemies.First());
            }
        }

        // 死亡的人数为 0 之前 你是胜利
        if (!player.isDead && ActiveEnemies.Count == 0 && OnWonPlayer != null)
        {
            // Runs in the same call as the Success shift above, and only when OnWonPlayer has a
            // listener.
            GameAudioManager.Instance.playWinClip();
            OnWonPlayer(player);
        }

    }


    /// <summary>
    /// Enemies without an AIInputWrapper are skipped.
    /// </summary>
    public void ChangeAllEnemiesAI(AIInputWrapper.AiType type)
    {
        foreach (var enemy in ActiveEnemies)
        {
            if (enemy.GetComponent<AIInputWrapper>() != null)
            {
                enemy.GetComponent<AIInputWrapper>().ChangeAI(type);
            }
        }
    }

    public void AddSnowBall(SnowBall ball)
    {
        currentBalls.Add(ball);
    }

    public void DestroySnowBall(SnowBall ball)
    {
        currentBalls.Remove(ball);
    }

    public HashSet<SnowBall> CurrentBalls => currentBalls;

    //  敌人的姓名.
    private static string[] nameList = new string[]{
    };
}
