// Tests of the rules, branches and error paths the jobs rest on, one group of related cases each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using BeltaRix;
using BeltaRix.ad;
using BeltaRix.config;
using BeltaRix.eval;
using BeltaRix.mintegral;
using BeltaRix.tournament;
using DAP;
using HyperCasual.Ads;
using HyperCasual.StageSystem;
using HyperCasual.Storages;
using HyperCasual.Store.Rate;
using HyperCasual.User;
using UniRx;
using UnityEngine;
using Xunit;
using UserSkins = HyperCasual.User.SkinManager;

/// <summary>
/// Each test runs in its own Isolated.Run. Tests that must see saved data again after a restart
/// create one folder with Isolated.NewDataFolder and pass it to every Run, so a later Run reads
/// what an earlier one wrote.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Given to AppConfig before Play.Start so the config download cannot succeed. Tests count log
    /// lines holding "config url:" plus this address to see how often the download is tried.
    /// </summary>
    const string DeadConfigUrl = "http://localhost:1/config.json";

    /// <summary>
    /// Looks up a skin of the "Character" group by its exact name.
    /// </summary>
    static Skin CharacterSkin(string name) => UserSkins.Instance.GetSkinGroup("Character").Skins.Find(s => s.Name == name);

    /// <summary>
    /// Regex.Escape makes the dots, slashes and colons of a URL match literally, so only exact,
    /// non-overlapping copies of part are counted.
    /// </summary>
    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    [Fact]
    public void StateShiftsOnlyAlongDeclaredEdges() => Isolated.Run(() =>
    {
        Play.Start();
        var states = StateManager.Instance;
        int titleEnds = 0, skinStarts = 0, gameStarts = 0;
        StateManager.Title.OnEnd.Subscribe(_ => titleEnds++);
        StateManager.SkinUI.OnStart.Subscribe(_ => skinStarts++);
        StateManager.Game.OnStart.Subscribe(_ => gameStarts++);
        // Title to Game is not a declared edge: the state stays Title, and neither Title's end nor
        // Game's start fires.
        states.ShiftTo(StateManager.Game);
        Assert.True(states.NowStateIs(StateManager.Title));
        Assert.Equal((0, 0), (titleEnds, gameStarts));
        // Title to SkinUI is allowed, so Title's OnEnd and SkinUI's OnStart each fire once.
        states.ShiftTo(StateManager.SkinUI);
        Assert.True(states.NowStateIs(StateManager.SkinUI));
        Assert.Equal((1, 1), (titleEnds, skinStarts));
        states.ShiftTo(StateManager.Title);
        Assert.True(states.NowStateIs(StateManager.Title));
        // Each state in this chain is reached from the one before it, ending in Result.
        foreach (var next in new[] { StateManager.Matching, StateManager.CountDown, StateManager.Game, StateManager.Success, StateManager.Result })
            states.ShiftTo(next);
        Assert.True(states.NowStateIs(StateManager.Result));
        // Result cannot go straight to Title; only the shift to Back below leaves Result.
        states.ShiftTo(StateManager.Title);
        Assert.True(states.NowStateIs(StateManager.Result));
        states.ShiftTo(StateManager.Back);
        Assert.True(states.NowStateIs(StateManager.Title), "Back's start goes on to Title");
    });

    [Fact]
    public void ExpByPlaceRankClimbAndDoubleExp() => Isolated.Run(() =>
    {
        // The expected exp is written as the sum of its three parts.
        Assert.Equal(10 + 20 + 100, ScoreManager.CalcExp(2, 1));
        Assert.Equal(3, ScoreManager.ExpByOrder(8));
        Assert.Equal(1, ScoreManager.ExpByOrder(9));
        Assert.Equal(11, ScoreManager.CalcExp(0, 40));
        Play.Start();
        var score = ScoreManager.Instance;
        // From fresh data, a total one short of totalRequireExp[2] still reads rank 2, and the
        // last point makes rank 3. So reaching totalRequireExp[n] gives rank n+1, and exceeding
        // totalRequireExp[9] by 5 gives rank 10.
        score.AddExp(ScoreManager.totalRequireExp[2] - 1);
        Assert.Equal(2, score.Rank);
        score.AddExp(1);
        Assert.Equal(3, score.Rank);
        score.AddExp(ScoreManager.totalRequireExp[9] - ScoreManager.totalRequireExp[2] + 5);
        Assert.Equal(10, score.Rank);
        // Sets the value behind the currentExp property straight to 40, so the extra-exp factors
        // below work on a known base.
        SceneBuilder.Set(score, "<currentExp>k__BackingField", 40);
        int exp = score.Exp;
        // With currentExp at 40, a factor of 1.5 adds nothing and returns 0, while a factor of 2
        // adds exactly 40 and returns it.
        Assert.Equal(0, score.AddExtExp(1.5f));
        Assert.Equal(exp, score.Exp);
        Assert.Equal(40, score.AddExtExp(2f));
        Assert.Equal(exp + 40, score.Exp);
        var data = UserDataManager.Instance.Data;
        // Double exp is still on 23 hours after its start and off at 25, so the window ends
        // somewhere between those two points.
        data.tournamentDoubleExpStartTime = Utils.CurrentTimeMillis() - 23 * Utils.HOUR_IN_MILLIS;
        Assert.True(score.isTournamentDoubleExp());
        data.tournamentDoubleExpStartTime = Utils.CurrentTimeMillis() - 25 * Utils.HOUR_IN_MILLIS;
        Assert.False(score.isTournamentDoubleExp());
    });

    [Fact]
    public void SnowballHitPushesOnlyWhenBigEnoughAndAFewUnits() => Isolated.Run(() =>
    {
        Play.Start();
        Play.StartMatch();
        Play.HoldOpponents();
        // They stand on the far side, out of the push's way.
        foreach (var enemy in Play.Rules.ActiveEnemies)
        {
            var at = enemy.transform.position;
            // The push below has a positive x, so placing every opponent at x ≤ 0 keeps them off
            // the path the player is pushed along.
            enemy.transform.position = new Vector3(-Mathf.Abs(at.x), at.y, at.z);
        }
        var player = Play.Player;
        var start = player.transform.position;
        // (1, 0.7, 0) scaled by 1500 pushes the player up and toward +x.
        var power = new Vector3(1, 0.7f, 0) * 750 * 2;
        // Size 0.3 counts as a small ball: after half a second the player has moved less than 0.1
        // units.
        player.OnHitBySnowBall(power, 0.3f, Play.Rules.ActiveEnemies[0]);
        Play.Do("wait 0.5");
        Assert.True(Vector3.Distance(start, player.transform.position) < 0.1f, "a small ball pushes nobody");
        player.OnHitBySnowBall(power, 1f, Play.Rules.ActiveEnemies[0]);
        float top = 0;
        // The condition always returns false, so Until plays all 3 seconds and only records the
        // highest y reached.
        Play.Until(() => { top = Mathf.Max(top, player.transform.position.y); return false; }, 3);
        var moved = player.transform.position.x - start.x;
        // The push must be moderate: a peak height between 1 and 5, and an end point 3 to 10 units
        // along x.
        Assert.True(top > 1 && top < 5 && moved > 3 && moved < 10, $"pushed to height {top}, {moved} units away");
        // The player was pushed, not thrown off the field, so the match keeps running.
        Assert.Equal("Game", Play.State);
    });

    [Fact]
    public void AiTurnsAwayFromTheEdgeOnEitherSide() => Isolated.Run(() =>
    {
        Play.Start();
        Play.StartMatch();
        var enemy = Play.Rules.ActiveEnemies[0];
        // The AI built below writes its choice into this wrapper's Direction, which the test then
        // reads.
        var input = (AIInputWrapper)enemy.Input;
        // Holding the opponents stops their own input. After that, only the hand-stepped ai.Update
        // below changes Direction.
        Play.HoldOpponents();
        var ai = new AIControllerRandomWalk();
        ai.Init(input, enemy, LayerMask.GetMask("FieldCollider"));
        // x = 11 and x = -11 test both edges. Facing forward, one Update must give Direction an x
        // opposite in sign to the position, for example negative at 11, turning back toward the
        // centre.
        foreach (var x in new[] { 11f, -11f })
        {
            enemy.transform.position = new Vector3(x, 0, 0);
            enemy.transform.rotation = Quaternion.identity;
            input.Direction = Vector3.forward;
            ai.Update();
            Assert.True(input.Direction.x * x < 0, $"at x {x} the AI heads {input.Direction}");
        }
    });

    [Fact]
    public void TournamentCooldownAndExpiredRung() => Isolated.Run(() =>
    {
        // Milliseconds become HH:MM:SS. 3723000 ms is 3723 s, which is 1 h 2 min 3 s.
        Assert.Equal("00:00:00", Utils.formatLeftTime(0));
        Assert.Equal("01:02:03", Utils.formatLeftTime(3723000));
        // Hours do not wrap at 24, and the leftover 999 ms are dropped: 25 h 10 min 59.999 s shows
        // as 25:10:59.
        Assert.Equal("25:10:59", Utils.formatLeftTime(25 * Utils.HOUR_IN_MILLIS + 10 * Utils.MINUTE_IN_MILLIS + 59999));
        Play.Start();
        var ui = TournamentUI.Instance;
        var data = UserDataManager.Instance.Data;
        long now = Utils.CurrentTimeMillis();
        // Fresh data has no cooldown. A reset time of now starts one, and a reset time two days
        // back counts as over.
        Assert.False(ui.isChallengeCD());
        data.tournamentResetCDTime = now;
        Assert.True(ui.isChallengeCD());
        data.tournamentResetCDTime = now - 2 * Utils.DAY_IN_MILLIS;
        Assert.False(ui.isChallengeCD());
        data.tournamentResetCDTime = now;
        data.currentTournamentLevel = 2;
        // resetLevel(false) sets both the level and the reset time to 0, which also ends the
        // cooldown.
        ui.resetLevel(false);
        Assert.Equal((0, 0L), (data.currentTournamentLevel, data.tournamentResetCDTime));
        Assert.False(ui.isChallengeCD());
        data.currentTournamentLevel = 1;
        // The last success is one second more than an hour ago. Opening the tournament then drops
        // level 1 to 0, starts the cooldown and shows the ad start button.
        data.lastTournamentLevelSuccessTime = now - Utils.HOUR_IN_MILLIS - 1000;
        Play.Do("tap TournamentButton", "wait 0.1");
        Assert.Equal(0, data.currentTournamentLevel);
        Assert.True(ui.isChallengeCD());
        Assert.Contains("TournamentAdStartButton", Play.Screen);
    });

    [Fact]
    public void RankAchievementUnlocksItsSkinOnceAndKeepsIt()
    {
        var data = Isolated.NewDataFolder();
        Isolated.Run(() =>
        {
            Play.Start();
            var silver = CharacterSkin("Rank1Silver");
            int calls = 0;
            ((AchievementWrapper)silver.Achievement).NewAchievement.AddListenerOnAchieved(_ => calls++);
            var score = ScoreManager.Instance;
            // Rank 4 does not unlock the silver skin; the first point of rank 5 does.
            score.AddExp(ScoreManager.totalRequireExp[4] - 1);
            Assert.Equal(4, score.Rank);
            Assert.False(silver.IsAvailable());
            score.AddExp(1);
            Assert.Equal(5, score.Rank);
            Assert.True(silver.IsAvailable());
            // Gaining more exp after the unlock does not fire the achievement again.
            score.AddExp(1000);
            Assert.Equal(1, calls);
        }, data);
        Isolated.Run(() =>
        {
            Play.Start();
            // After the restart the rank reads 0, yet the skin unlocked in the first run is still
            // available.
            Assert.Equal(0, ScoreManager.Instance.Rank);
            Assert.True(CharacterSkin("Rank1Silver").IsAvailable());
        }, data);
    }

    [Fact]
    public void SkinSelectionRefusesLockedKeepsAndFallsBack()
    {
        var data = Isolated.NewDataFolder();
        Isolated.Run(() =>
        {
            Play.Start();
            var skins = UserSkins.Instance;
            var king = CharacterSkin("Rank6King");
            // A locked skin is refused, and the selection stays on the default Snowman.
            Assert.False(skins.SelectSkin(king));
            Assert.Equal("Snowman", skins.GetSelectedSkin("Character").Name);
            // Writing true under the skin's name in this store unlocks it, and selecting it then
            // succeeds.
            KeyValueStore.Get("AchievementSystem.__Default").Set("Rank6King", true);
            Assert.True(skins.SelectSkin(king));
        }, data);
        Isolated.Run(() =>
        {
            // Before the scene starts, this edits the saved, encrypted skin data to add a
            // "Hat/Cap" entry to its selection list.
            var saved = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedObject<SavedSkins>("SkinDataKey");
            saved.Selected.Add("Hat/Cap");
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedObject("SkinDataKey", saved);
            Play.Start();
            var skins = UserSkins.Instance;
            // Even with the extra entry, the King skin is still selected after the restart, and
            // its model is shown on screen.
            Assert.Equal("Rank6King", skins.GetSelectedSkin("Character").Name);
            Assert.Contains("skin=Rank6KingModel", Play.Screen);
            // Removing the unlock key makes the selection fall back to Snowman right away.
            KeyValueStore.Get("AchievementSystem.__Default").Remove("Rank6King");
            Assert.Equal("Snowman", skins.GetSelectedSkin("Character").Name);
        }, data);
    }

    [Fact]
    public void StoreKeepsTypedValuesWritesAfterScopesAndRemovesAll()
    {
        var data = Isolated.NewDataFolder();
        Isolated.Run(() =>
        {
            // This store is saved as Rules.json under the ObjectStorage folder of
            // persistentDataPath.
            var store = KeyValueStore.Get("Rules");
            var file = Path.Combine(Application.persistentDataPath, "ObjectStorage", "Rules.json");
            // Nested scopes delay the write. Ending the inner scope writes nothing; the file
            // appears only once the outer scope ends.
            store.SetMultiKeysScope(() =>
            {
                store.Set("int", 7);
                store.SetMultiKeysScope(() => store.Set("float", 2.5f));
                Assert.False(File.Exists(file), "written before the outer scope ended");
                store.Set("bool", true);
                store.Set("string", "snow");
                store.Set("color", new Color(0.1f, 0.2f, 0.3f, 0.4f));
                // 9000000000 is larger than int.MaxValue (2147483647), so reading it back checks
                // that a long field is stored whole.
                store.Set("set", new ScoreSet { playCount = 3, bestScore = 9000000000L });
            });
            Assert.True(File.Exists(file));
            // Stored under SnowballSetting's "Rank" key, this value is read back in the next run
            // as the render quality, 2.
            KeyValueStore.Get("SnowballSetting").Set("Rank", 2);
        }, data);
        Isolated.Run(() =>
        {
            var store = KeyValueStore.Get("Rules");
            Assert.Equal(7, store.GetInt("int"));
            Assert.Equal(2.5f, store.GetFloat("float"));
            Assert.True(store.GetBool("bool"));
            Assert.Equal("snow", store.Get<string>("string"));
            Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.4f), store.Get<Color>("color"));
            var set = store.Get<ScoreSet>("set");
            Assert.Equal((3, 9000000000L), (set.playCount, set.bestScore));
            // A key that was never set returns the given default.
            Assert.Equal(5, store.GetInt("missing", 5));
            Play.Start();
            Assert.True(SettingManager.Instance.RPEnableVibration.Value, "vibration never stored is on");
            Assert.Equal(2, SettingManager.Instance.RPRenderQuality.Value);
            // RemoveAll deletes the keys on disk too, which the third run confirms.
            store.RemoveAll();
        }, data);
        Isolated.Run(() => Assert.False(KeyValueStore.Get("Rules").HasKey("int")), data);
    }

    [Fact]
    public void ConfigLabelKnownOrByRatio() => Isolated.Run(() =>
    {
        // A has weight 0 and B has weight 100.
        var group = new GameConfigGroup { configs = new[] { new GameConfig { userLabel = "A", labelRatio = 0 }, new GameConfig { userLabel = "B", labelRatio = 100 } } };
        // "Z" matches no label, so a config is picked by weight. Over 2000 picks the weight-0
        // config never comes up.
        for (int i = 0; i < 2000; i++) Assert.Equal("B", group.GetConfigByLabel("Z").userLabel);
        group.configs[1].labelRatio = 0;
        // With both weights at 0, A comes back.
        Assert.Equal("A", group.GetConfigByLabel("Z").userLabel);
        // A label already stored is kept: the config used carries it, and the stored value is not
        // replaced.
        PlayerPrefs.SetString("userLabel", "_TestFlight");
        Play.Start();
        Assert.Equal("_TestFlight", ConfigManager.Instance.GetConfig().userLabel);
        Assert.Equal("_TestFlight", PlayerPrefs.GetString("userLabel"));
    });

    [Fact]
    public void NoConfigServerKeepsDefaultsAndRetries() => Isolated.Run(() =>
    {
        AppConfig.Instance.configURL = DeadConfigUrl;
        Play.Start();
        // The scene still reaches the title without a config. With no config, ads stay off and the
        // tournament button is hidden.
        Assert.Equal("Title", Play.State);
        var config = ConfigManager.Instance;
        Assert.Null(config.GetConfig());
        Assert.False(config.isAdOn());
        Assert.False(AdManager.Instance.canShowRewardAd());
        Assert.DoesNotContain("TournamentButton", Play.Screen);
        // Counts the tries so far. After six more seconds there must be more of them, showing the
        // download is retried.
        int tries = Count(Play.Log, "config url:" + DeadConfigUrl);
        Assert.True(tries > 0);
        Play.Do("wait 6");
        Assert.True(Count(Play.Log, "config url:" + DeadConfigUrl) > tries, "no retry");
        // No user label is saved while no config has arrived.
        Assert.False(PlayerPrefs.HasKey("userLabel"));
    });

    [Fact]
    public void InterstitialConditionOverGameValues() => Isolated.Run(() =>
    {
        const string condition = "totalGames >= 2 && lastShowElapsed > 30";
        Dictionary<string, object> Values(int games, long elapsed, bool win) =>
            new Dictionary<string, object> { ["totalGames"] = games, ["totalWin"] = 0, ["lastShowElapsed"] = elapsed, ["win"] = win };
        // 2 games with 31 seconds elapsed passes. With 5 games, 30 seconds fails because the test
        // is strictly greater than 30.
        Assert.True(EvalUtils.EvalExpression(condition, Values(2, 31L, false)));
        Assert.False(EvalUtils.EvalExpression(condition, Values(5, 30L, false)));
        // A win makes !win false, so the whole expression fails.
        Assert.False(EvalUtils.EvalExpression("!win && totalWin < 3", Values(0, 0L, true)));
        Play.Start();
        Play.Do("wait 1");
        Assert.True(AdManager.Instance.canShowFullScreenAd());
        bool ran = false;
        // The end-of-game callback runs within 0.2 s. No show request is logged, and the
        // full-screen ad stays ready.
        AdController.Instance.ShowIntersticialWhenGameEnd(() => ran = true);
        Play.Do("wait 0.2");
        Assert.True(ran);
        Assert.DoesNotContain("Interstitial_ReqeustShow", Play.Log);
        Assert.True(AdManager.Instance.canShowFullScreenAd());
    });

    [Fact]
    public void MintegralShowsOnlyWhatWasPreloaded() => Isolated.Run(() =>
    {
        AppConfig.Instance.configURL = DeadConfigUrl;
        Play.Start();
        var mtg = new MintegralAdManager();
        // The reward unit is r1 and the interstitial unit is i1. The test later expects the reward
        // to report a close and the interstitial a dismiss.
        mtg.init("app", "key", new AdConfig { rewardID = "r1", interstitialID = "i1", isMtgInterstitialVideo = true });
        var calls = new List<string>();
        var listener = new AdShowListener { onCloseListener = id => calls.Add("close " + id), onDissmissListener = id => calls.Add("dismiss " + id) };
        // Before any preload, showing does nothing: no callback runs and nothing reports ready.
        mtg.showRewardVideo(listener, "p");
        mtg.showFullScreenAd(listener, "p");
        Play.Do("wait 0.2");
        Assert.Empty(calls);
        Assert.False(mtg.canShowRewardAd() || mtg.canShowFullScreenAd());
        // Two rounds show that readiness comes back with each new preload. Showing clears it at
        // once, and it stays cleared afterwards.
        for (int round = 0; round < 2; round++)
        {
            mtg.preloadRewardVideoAd(true, new AdLoadListener());
            mtg.preloadFullScreenAd(1080, 1920, true, new AdLoadListener());
            Play.Do("wait 0.1");
            Assert.True(mtg.canShowRewardAd() && mtg.canShowFullScreenAd());
            mtg.showRewardVideo(listener, "p");
            mtg.showFullScreenAd(listener, "p");
            Assert.False(mtg.canShowRewardAd() || mtg.canShowFullScreenAd());
            Play.Do("wait 0.2");
            Assert.False(mtg.canShowRewardAd() || mtg.canShowFullScreenAd());
        }
        Assert.Equal(new[] { "close r1", "dismiss i1", "close r1", "dismiss i1" }, calls);
    });

    [Fact]
    public void CompositeShowsThroughANetworkThatCan() => Isolated.Run(() =>
    {
        Play.Start();
        Play.Do("wait 1");
        var ads = AdManager.Instance;
        var calls = new List<string>();
        var listener = new AdShowListener { onCloseListener = id => calls.Add(id), onErrorListener = (id, m) => calls.Add("error " + id) };
        // The first show goes through the network whose id is mtg-reward-1. The second goes
        // through tt-reward-1, which was still ready.
        ads.ShowRewardBasedVideoWithKey(listener, "first");
        Play.Do("wait 0.2");
        Assert.True(ads.canShowRewardAd(), "one network can still show");
        ads.ShowRewardBasedVideoWithKey(listener, "second");
        Play.Do("wait 0.2");
        Assert.Equal(new[] { "mtg-reward-1", "tt-reward-1" }, calls);
        Assert.False(ads.canShowRewardAd());
        // With no network ready, the composite call adds no callback, while showing directly
        // through Toutiao without a loaded ad reports an error.
        ads.ShowRewardBasedVideoWithKey(listener, "none ready");
        ToutiaoAdManager.Instance.showRewardVideo(listener, "not loaded");
        Play.Do("wait 0.2");
        Assert.Equal(new[] { "mtg-reward-1", "tt-reward-1", "error tt-reward-1" }, calls);
        // Given ten seconds, the preload loop makes a reward ad ready again.
        Play.Do("wait 10");
        Assert.True(ads.canShowRewardAd(), "the preload loop loads again");
    });

    [Fact]
    public void RateDialogScoresAndWhenItAsks() => Isolated.Run(() =>
    {
        Play.Start();
        var rate = RateManager.Instance;
        AppRater.SetFirstShowTime(1);
        // This call opens no dialog; the later showCommentPrompt() opens one.
        AppRater.ShowRatingDialog();
        Assert.Null(UnityEngine.Object.FindObjectOfType<RateDialog>());
        Assert.True(ConfigManager.Instance.showCommentPrompt());
        var dialog = UnityEngine.Object.FindObjectOfType<RateDialog>();
        Play.Do("move Star4");
        Assert.Equal(1, dialog.RateScore);
        // Choosing "later" means the next ShowRateDialog asks nothing.
        Play.Do("tap RateLaterButton");
        Assert.False(rate.ShowRateDialog());
        // The postponement is stored under fa-IR and read back under en-US. The finally block puts
        // the culture back even if an assert fails.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("fa-IR");
            rate.Postpone();
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.False(rate.ShowRateDialog(), "a region change brings the postponed prompt early");
        }
        finally { CultureInfo.CurrentCulture = culture; }
        // Reads the private data record so its changed-state time can be moved back.
        var record = typeof(RateManager).GetField("data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(rate);
        // 11 hours after the change the dialog stays closed; at 13 hours it opens again.
        SceneBuilder.Set(record, "changedStateDateTime", DateTime.Now.AddHours(-11).ToString(CultureInfo.InvariantCulture));
        Assert.False(rate.ShowRateDialog());
        SceneBuilder.Set(record, "changedStateDateTime", DateTime.Now.AddHours(-13).ToString(CultureInfo.InvariantCulture));
        Assert.True(rate.ShowRateDialog());
        dialog = UnityEngine.Object.FindObjectOfType<RateDialog>();
        // Pressing on Star2 and moving to Star3 gives a score of 3. Releasing then keeps 3 and
        // opens a mail link, not the store page.
        Play.Do("press Star2", "move Star3");
        Assert.Equal(3, dialog.RateScore);
        dialog.OnPointerUpAtStar(0);
        Assert.Equal(3, rate.RateScore);
        Assert.Contains("Application.OpenURL: mailto:", Play.Log);
        Assert.DoesNotContain("market://", Play.Log);
        // Two years after the change, the dialog does not open.
        SceneBuilder.Set(record, "changedStateDateTime", DateTime.Now.AddYears(-2).ToString(CultureInfo.InvariantCulture));
        Assert.False(rate.ShowRateDialog());
        // Rate(4) opens the store page.
        rate.Rate(4);
        Assert.Contains("Application.OpenURL: market://details?id=", Play.Log);
    });

    /// <summary>
    /// Matches the shape of the saved skin data so the encrypted PlayerPrefs helpers can load and
    /// save it here.
    /// </summary>
    [Serializable]
    class SavedSkins
    {
        public List<string> Selected = new List<string>();
        public List<string> Used = new List<string>();
    }
}
