/*
 * Records per-stage results in key-value stores obtained from a repository, and offers factory
 * shortcuts for common manager setups. A StageScoreManager keeps one metadata store under its name
 * for the last played, last cleared and highest cleared stage IDs. It groups stage records into
 * stores of one hundred stage IDs each, cached after the first lookup. StartStage, Fail and
 * Success each read a stage's ScoreSet, change it and write it back. StartStage is meant to come
 * first so a play is counted once, and Fail or Success close that play and can also bump totals in
 * UserDataManager.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HyperCasual.Storages;
using HyperCasual.User;
using UnityEngine;

namespace HyperCasual.StageSystem
{

    /// <summary>
    /// Per-stage record stored under the stage ID's decimal text in its bucket store; counts and
    /// totals only grow, while the last* fields are overwritten by each Success.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class ScoreSet
    {
        public int playCount;
        public int clearCount;
        public long lastScore;
        public int lastContinueCount;

        public long totalScore;
        public int totalContinueCount;
        public long bestScore;

        /// <summary>
        /// Set by StartStage and cleared by Fail or Success; while it is set, the finishing call
        /// skips its own playCount increment so a started play is counted once.
        /// </summary>
        public bool isStartStageCalled;

        public double AverageScore
        {
            get
            {
                // Mean over clears only, since totalScore grows only on Success; for example,
                // totals of 900 over 3 clears give 300. With clearCount at zero, double division
                // yields NaN or infinity rather than throwing.
                return (double)totalScore / (double)clearCount;
            }
        }

    }



    /// <summary>
    /// ステージのスコアを管理します。
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class StageScoreManager
    {

        /// <summary>
        /// デフォルトのキーです。
        /// </summary>
        public const string DefaultKey = "Normal";


        /// <summary>
        /// デフォルト時に利用されるスコア管理クラス。このインスタンスを利用する場合は、事前にUserDataManager等の初期化を行ってください。
        /// </summary>
        private static StageScoreManager instance;






        /// <summary>
        /// デフォルトのスコア管理クラスを返します
        /// </summary>
        /// <returns></returns>
        public static StageScoreManager Default
        {
            get
            {
                // Built on first access, which reads the metadata store from KeyValueStore.Repo,
                // so the repository must be usable by then; later calls return the same manager.
                if (instance == null)
                {
                    instance = new StageScoreManager(DefaultKey);
                }
                return instance;
            }
        }


        /// <summary>
        /// ユーザデータマネージャのメタデータストア
        /// </summary>
        private KeyValueStore metaDataStore;

        /// <summary>
        /// 新しいスコアが既存のスコアより良い場合は、true
        /// </summary>
        private Func<long, long, bool> isBetterScore;

        IKeyValueStoreRepository kvsRepository;

        #region インスタンスフィールド

        /// <summary>
        /// 管理名
        /// </summary>
        private string name;

        #endregion






        #region コンストラクタ

        /// <summary>
        /// Defaults to higher-is-better: isBetterScore receives the current best and then the new
        /// score, so (pre, next) =&gt; pre &lt; next accepts a larger score.
        /// </summary>
        public StageScoreManager(string name) : this(
            name,
            (pre, next) => pre < next,
            KeyValueStore.Repo)
        {
        }

        #endregion

        #region フィールド

        /// <summary>
        /// Bucket stores keyed by the ToKVSKey result and filled lazily by GetStore, so each bucket
        /// is fetched from the repository once per manager.
        /// </summary>
        private Dictionary<string, KeyValueStore> scoreStores = new Dictionary<string, KeyValueStore>();

        public StageScoreManager(string name, Func<long, long, bool> isBetterScore, IKeyValueStoreRepository keyValueStoreRepository)
        {
            this.name = name;
            this.isBetterScore = isBetterScore;
            this.kvsRepository = keyValueStoreRepository;
            CoorperateWithUserDataManager = true;
            CoorperateWithAnalyticsManager = true;


            // Metadata lives in its own store named after the manager, such as "Normal.MetaData",
            // apart from the stage buckets.
            metaDataStore = kvsRepository.Get(name + ".MetaData");

        }

        #endregion

        /// <summary>
        /// 直近のプレイ対象になったステージのIDのキーです。
        /// </summary>
        private const string LastPlayStageIDKey = "LastPlayStageID";


        /// <summary>
        /// 直近のクリアするステージのIDのキーです。
        /// </summary>
        private const string LastClearStageIDKey = "LastClearStageID";

        /// <summary>
        /// これまで最もクリアしたステージID
        /// </summary>
        private const string MaxClearStageIDKey = "MaxClearStageID";




        #region プロパティ

        /// <summary>
        /// 管理名を返します。
        /// </summary>
        /// <value>name.</value>
        public string Name
        {
            get
            {
                return name;
            }
        }





        /// <summary>
        /// オブジャクト付属のメタデータとの連携を行なっているかどうか
        /// </summary>
        /// <value><c>true</c> if coorperate with user data manager; otherwise, <c>false</c>.</value>
        public bool CoorperateWithUserDataManager
        {
            get;
            set;
        }


        /// <summary>
        /// アナリティクスとの連携を行なっているかどうか
        /// </summary>
        /// <value><c>true</c> if coorperate with analytics manager; otherwise, <c>false</c>.</value>
        public bool CoorperateWithAnalyticsManager
        {
            get;
            set;
        }


        /// <summary>
        /// 最新The last is play stage.
        /// </summary>
        /// <value>The last is play stage.</value>
        public int LastPlayStageID
        {
            get
            {
                // Returns 0 when nothing has been stored; the other two stage-ID properties behave
                // the same way.
                return metaDataStore.GetInt(LastPlayStageIDKey, 0);
            }
            set
            {
                metaDataStore.Set<int>(LastPlayStageIDKey, value);
            }
        }

        /// <summary>
        /// 最新クリアステージを返す
        /// </summary>
        /// <value>The last clear stage ID.</value>
        public int LastClearStageID
        {
            get
            {
                return metaDataStore.GetInt(LastClearStageIDKey, 0);
            }
            set
            {
                metaDataStore.Set<int>(LastClearStageIDKey, value);
            }
        }

        /// <summary>
        /// これまで最もクリアしたステージのIDを返します。
        /// </summary>
        /// <value>The max clear stage ID.</value>
        public int MaxClearStageID
        {
            get
            {
                return metaDataStore.GetInt(MaxClearStageIDKey, 0);
            }
            set
            {
                metaDataStore.Set<int>(MaxClearStageIDKey, value);
            }
        }

        #endregion






        #region 内部メソッド
        protected virtual string ToKVSKey(int stageId)
        {
            // Integer division truncates to the bucket's first ID: stage 257 gives 257 / 100 * 100
            // = 200 and the key "Normal.Til200", and stages 200 to 299 share it. Negative IDs
            // truncate toward zero, so -57 lands in Til0 together with 57.
            return name + ".Til" + (stageId / 100 * 100);
        }

        /// <summary>
        /// 対象のステージに応じたKVSを返します。
        /// </summary>
        private KeyValueStore GetStore(int stageId)
        {
            var til = ToKVSKey(stageId);
            if (scoreStores.ContainsKey(til))
            {
                return scoreStores[til];
            }
            else
            {
                // The repository name prepends the manager name again, so the stage 257 bucket of
                // "Normal" is fetched as "Normal.Normal.Til200", while the cache keeps the shorter
                // til key.
                var kvs = kvsRepository.Get(name + "." + til);
                scoreStores[til] = kvs;
                return kvs;
            }
        }


        /// <summary>
        /// ステージ名を作ります。
        /// </summary>
        private string GetStageName(int stageId)
        {
            return string.Format("{0}:{1:000000}", name, (stageId));
        }
        #endregion







        /// <summary>
        /// ステージの開始を記録します。
        /// </summary>
        /// <param name="stageId">ステージのID.</param>
        public void StartStage(int stageId)
        {
            var scoreStore = GetStore(stageId);
            var scopeKey = stageId.ToString();
            ScoreSet scoreSet = null;
            // An existing record keeps its counts and gains one play, and a new one starts from
            // zeroes with playCount 1. Either way the flag is set so the later Fail or Success
            // does not count this play again.
            if (scoreStore.HasKey(scopeKey))
            {
                scoreSet = scoreStore.Get<ScoreSet>(scopeKey);
                scoreSet.playCount += 1;
                scoreSet.isStartStageCalled = true;
            }
            else
            {
                scoreSet = new ScoreSet();
                scoreSet.playCount += 1;
                scoreSet.isStartStageCalled = true;
            }

            scoreStore.SetMultiKeysScope(() =>
           {
               scoreStore.Set<ScoreSet>(scopeKey, scoreSet);
           });

            // Only the last played ID changes here; no UserDataManager count is bumped until the
            // play finishes.
            metaDataStore.SetMultiKeysScope(() =>
           {
               LastPlayStageID = stageId;
           });


        }

        /// <summary>
        /// クリアに失敗した際に呼びます
        /// </summary>
        /// <param name="stageId">ステージの番号。直接数値を指定してください。</param>
        public void Fail(int stageId)
        {
            var scoreStore = GetStore(stageId);
            var scopeKey = stageId.ToString();

            ScoreSet scoreSet = null;
            if (scoreStore.HasKey(scopeKey))
            {
                scoreSet = scoreStore.Get<ScoreSet>(scopeKey);
                // Counts the play only if StartStage did not already: StartStage then Fail leaves
                // playCount at 1, while two Fail calls without StartStage give 2.
                if (scoreSet.isStartStageCalled == false)
                {
                    scoreSet.playCount += 1;
                }
                scoreSet.isStartStageCalled = false;

            }
            else
            {
                // A first record created by Fail has one play and no clears, and its bestScore
                // stays 0.
                scoreSet = new ScoreSet();
                scoreSet.clearCount = 0;
                scoreSet.playCount = 1;
                scoreSet.isStartStageCalled = false;
            }

            scoreStore.SetMultiKeysScope(() =>
           {
               scoreStore.Set<ScoreSet>(scopeKey, scoreSet);
           });

            metaDataStore.SetMultiKeysScope(() =>
           {
               LastPlayStageID = stageId;
           });

            // The global play count grows by one per finished play, whether or not StartStage was
            // called.
            if (CoorperateWithUserDataManager)
            {
                SettingsObject<UserDataManager>.Instance.IncrementGamePlayCount(1);
            }

        }



        /// <summary>
        /// ステージのクリアを記録します。
        /// </summary>
        /// <returns><c>true</c>, if clear stage was succesed, <c>false</c> otherwise.</returns>
        /// <param name="stageId">Stage identifier.</param>
        /// <param name="score">Score.</param>
        public bool Success(int stageId, long score, int continueCount)
        {
            var scoreStore = GetStore(stageId);
            var scopeKey = stageId.ToString();
            ScoreSet scoreSet = null;
            bool isNewRecord = false;
            if (scoreStore.HasKey(scopeKey))
            {
                // The existing-record branch adds to the totals and overwrites the last-play
                // fields; for example, a prior total of 500 with score 300 and 2 continues gives
                // totalScore 800 and lastContinueCount 2.
                scoreSet = scoreStore.Get<ScoreSet>(scopeKey);

                scoreSet.clearCount++;
                scoreSet.lastScore = score;
                scoreSet.totalScore += score;
                scoreSet.totalContinueCount += continueCount;
                scoreSet.lastContinueCount = continueCount;
                if (scoreSet.isStartStageCalled == false)
                {
                    scoreSet.playCount += 1;
                }
                scoreSet.isStartStageCalled = false;

                // The first clear becomes the best; later ones compare the best so far with the new
                // score through the injected rule, and with the built-in rules a tie does not
                // replace the best and returns false.
                if (scoreSet.clearCount == 1 || isBetterScore(scoreSet.bestScore, score))
                {
                    scoreSet.bestScore = score;
                    isNewRecord = true;
                }
            }
            else
            {
                // With no record yet, the first clear becomes the best score directly and
                // isNewRecord stays false.
                scoreSet = new ScoreSet();
                scoreSet.clearCount = 1;
                scoreSet.playCount = 1;
                scoreSet.lastScore = score;
                scoreSet.totalScore = score;
                scoreSet.bestScore = score;
                scoreSet.lastContinueCount = continueCount;
                scoreSet.totalContinueCount = continueCount;
                scoreSet.isStartStageCalled = false;
            }


            scoreStore.SetMultiKeysScope(() =>
           {
               scoreStore.Set<ScoreSet>(scopeKey, scoreSet);
           });


            // Last played and last cleared both become this stage, but MaxClearStageID only rises:
            // clearing 5 and then 3 leaves LastClearStageID at 3 and MaxClearStageID at 5.
            metaDataStore.SetMultiKeysScope(() =>
           {
               LastPlayStageID = stageId;
               LastClearStageID = stageId;
               if (MaxClearStageID < stageId)
               {
                   MaxClearStageID = stageId;
               }
           });


            // Bumps the global play count and adds this run's continues, mirroring the per-stage
            // totals.
            if (CoorperateWithUserDataManager)
            {
                SettingsObject<UserDataManager>.Instance.IncrementGamePlayCount(1);
                SettingsObject<UserDataManager>.Instance.IncrementContinueCount(continueCount);
            }

            return isNewRecord;

        }


        /// <summary>
        /// 指定されたステージの情報があるかどうか
        /// </summary>
        /// <returns><c>true</c>, if score set was haved, <c>false</c> otherwise.</returns>
        /// <param name="stageId">Stage identifier.</param>
        public bool HasScoreSet(int stageId)
        {
            // Checks the same bucket store and key that StartStage, Fail and Success write,
            // without creating a record.
            return GetStore(stageId).HasKey(stageId.ToString());
        }


        /// <summary>
        /// 指定したステージのスコア情報を返します。
        /// </summary>
        /// <returns>The score set.</returns>
        /// <param name="stageId">Stage identifier.</param>
        public ScoreSet GetScoreSet(int stageId)
        {
            var scoreStore = GetStore(stageId);
            if (scoreStore.HasKey(stageId.ToString()))
            {
                return scoreStore.Get<ScoreSet>(stageId.ToString());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// ベストスコアを取得する
        /// </summary>
        /// <param name="stageId">Stage identifier.</param>
        /// <param name="defaultValue">Default value.</param>
        public long GetBestScore(int stageId, long defaultValue = 0)
        {
            // A stage with no record gives defaultValue, while a stage that has only failed gives
            // its stored bestScore of 0.
            var scoreSet = GetScoreSet(stageId);
            if (scoreSet == null)
            {
                return defaultValue;
            }
            else
            {
                return scoreSet.bestScore;
            }
        }

        #region データの保存・読み込みを行います。

        /// <summary>
        /// データのサフィックス
        /// </summary>
        private const string DataSuffix = ".Data";

        /// <summary>
        /// ステージごとのデータを保存します。
        /// </summary>
        public void SaveStageData(int stageId, object data)
        {
            // Stage data sits in the same bucket store as the scores under a key such as
            // "42.Data", which cannot clash with the bare "42" score key.
            GetStore(stageId).Set<object>(stageId + DataSuffix, data);
        }

        /// <summary>
        /// ステージごとのデータを読み込みます。
        /// 保存されていない場合はdefaultが返されます。
        /// </summary>
        public T LoadStageData<T>(int stageId)
        {
            return GetStore(stageId).Get<T>(stageId + DataSuffix);
        }

        /// <summary>
        /// ステージごとのデータを削除します。
        /// </summary>
        public void DeleteStageData(int stageId)
        {
            GetStore(stageId).Remove(stageId + DataSuffix);
        }
        #endregion




    }

    /// <summary>
    /// Factories that each build a fresh, uncached manager, unlike StageScoreManager.Default.
    /// </summary>
    public class StageScoreManagers
    {


        /// <summary>
        /// スコアが低いほどスコアが良い形式のインスタンスを生成します。
        /// </summary>
        /// <returns>The low preint.</returns>
        public static StageScoreManager CreateLowerIsBetter(string name = StageScoreManager.DefaultKey)
        {
            // Flips the comparison so a smaller new score replaces the best.
            return new StageScoreManager(name, (pre, next) => pre > next, KeyValueStore.Repo);
        }


        /// <summary>
        /// ハードモード用のマネージャを作成します。
        /// </summary>
        /// <returns>The for hard mode.</returns>
        public static StageScoreManager CreateForHardMode()
        {
            // Hard and Easy differ from Default only by name, so their records and metadata land
            // in separate stores with higher-is-better scoring.
            return new StageScoreManager("Hard");
        }


        /// <summary>
        /// イージーモード用のマネージャを作成します。
        /// </summary>
        /// <returns>The for easy mode.</returns>
        public static StageScoreManager CreateForEasyMode()
        {
            return new StageScoreManager("Easy");
        }



        /// <summary>
        /// ユーザデータ等と連携しないスコアマネージャを作成します
        /// </summary>
        /// <returns>The for no coorperation.</returns>
        public static StageScoreManager CreateForNoCoorperation(string name = StageScoreManager.DefaultKey)
        {
            // The object initializer turns both links off after the constructor has set them on,
            // so Fail and Success skip the UserDataManager updates.
            return new StageScoreManager(name)
            {
                CoorperateWithUserDataManager = false,
                CoorperateWithAnalyticsManager = false
            };
        }

    }

}
