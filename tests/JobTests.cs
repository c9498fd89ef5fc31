// One test a job of the jobs table, each played from the start on the scene the host builds.
using System.IO;
using System.Linq;
using HyperCasual;
using BeltaRix.tournament;
using HyperCasual.Storages;
using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void BootToTitle() => Isolated.Run(() =>
    {
        // Each fact here runs inside Isolated.Run, so it starts a new program with fresh statics,
        // a fresh scene and, unless a folder is passed in, an empty data folder.
        Play.Start();
        Assert.Equal("Title", Play.State);
        // The config URL points at the port on which Isolated's HTTP listener serves the config
        // files.
        Assert.Contains("config url:http://localhost:18765/config.json", Play.Log);
        // With an empty data folder, the user label starts as "_Default".
        Assert.Equal("_Default", PlayerPrefs.GetString("userLabel"));
        Assert.Contains("trackEvent:EnterGame", Play.Log);
        Assert.Contains("StartButton", Play.Screen);
        Assert.Contains("TournamentButton", Play.Screen);
        Assert.Contains("skin=SnowmanModel", Play.Screen);
    });

    [Fact]
    public void PlayerNameIsKeptAcrossRestarts()
    {
        var data = Isolated.NewDataFolder();
        // The shared folder is passed as an argument rather than captured. Isolated.Run
        // re-resolves the lambda's method in a fresh load and creates a new target, so captured
        // variables would arrive empty.
        Isolated.Run(() =>
        {
            Play.Start();
            Play.Do("type NameField Alice");
        }, data);
        Isolated.Run(() =>
        {
            Play.Start();
            // The second run has new statics, so the name can only come from what the first run
            // saved in the data folder.
            Assert.Contains("NameField/Text: Alice", Play.Screen);
            Assert.Equal("Alice", KeyValueStore.Get("DefaultKVS").Get<string>("PlayerName"));
        }, data);
    }

    [Fact]
    public void PlayAMatch() => Isolated.Run(() =>
    {
        Play.Start();
        Play.Do("tap StartButton");
        Assert.Contains("TutorialPanel/Text", Play.Screen);
        // The wait after OkButton lets the tutorial close and matching begin before the state is
        // read.
        Play.Do("tap OkButton", "wait 2.5");
        Assert.Equal("Matching", Play.State);
        // Splitting on the join text and subtracting one counts how often it appears. There is one
        // entry per enemy plus one for the player, so an EnemyCount of 3 needs 4 entries.
        Assert.Equal(SceneBuilder.EnemyCount + 1, Play.Screen.Split("加入游戏").Length - 1);
        Assert.True(Play.Until(() => Play.State == "CountDown", 5));
        Assert.Contains("ReadyText", Play.Screen);
        Assert.True(Play.Until(() => Play.State == "Game", 3));
        Assert.True(Vector3.Distance(Camera.main.transform.position, Play.Player.transform.position) > 15, "the camera keeps its distance");
        // The positions are recorded before the swipe, so the checks below can tell that both the
        // player and an enemy moved.
        var enemy = Play.Rules.ActiveEnemies[0];
        var enemyStart = enemy.transform.position;
        var start = Play.Player.transform.position;
        // The touch is pressed at screen point (540, 900) and dragged to (700, 1000) without
        // release. Holding it lets the held ball grow past size 1.
        Play.Do("press 540 900", "move 700 1000");
        Assert.True(Play.Until(() => Play.Player.heldBall != null && Play.Player.heldBall.Size > 1f, 5), "the snowball grows while rolling");
        Assert.True(Vector3.Distance(start, Play.Player.transform.position) > 1, "swipe steers");
        var ball = Play.Player.heldBall;
        // Releasing the touch shoots the held ball. A null HolderAnchor afterwards shows that the
        // ball has left the player.
        Play.Do("release", "wait 0.5");
        Assert.Null(ball.HolderAnchor);
        Assert.Contains("GameAudioManager_playShootAudio", Play.Log);
        Assert.NotEqual(enemyStart, enemy.transform.position);
        Assert.True(Play.Until(() => !ball.gameObject.activeSelf, 5), "the shot ball crashes");
        // A ball that has crashed must also leave the rules' list of current balls, not just be
        // deactivated.
        Assert.DoesNotContain(ball, Play.Rules.CurrentBalls);
        Play.Do("wait 10");
        // After the extra wait, the field's x scale must have dropped below 0.9.
        Assert.True(FieldManager.Instance.currentField.transform.localScale.x < 0.9f, "the field shrinks");
        Assert.True(Play.Until(() => Play.Log.Contains("InGameUI_OnKillHappen"), 60), "a kill banner");
    });

    [Fact]
    public void LoseWhenFallingWithNoLife() => Isolated.Run(() =>
    {
        Play.Start();
        Play.StartMatch();
        // No lives and no free revival item mean the fall ends the match instead of offering a
        // rescue.
        Play.Player.LifeCount = 0;
        Play.Player.freeRevivalItem = false;
        Play.LoseMatch();
        var screen = Play.Screen;
        Assert.Contains("OrderHeaderText: 第", screen);
        Assert.Contains("ExpText: 经验: +", screen);
        Assert.Contains("KillCount: 击杀: ", screen);
        var store = KeyValueStore.Get("DefaultKVS");
        // The saved values must match ScoreManager's in-memory ones. On a fresh data folder this
        // is the first game, so the total games and the run of consecutive losses are both 1.
        Assert.Equal(ScoreManager.Instance.currentExp, store.GetInt("Exp"));
        Assert.Equal(ScoreManager.Instance.playerOrder, store.GetInt("BestOrder"));
        Assert.Equal(1, HyperCasual.User.UserDataManager.Instance.GetTotalGames());
        Assert.Equal(1, ScoreManager.Instance.continuousFailTimes);
    });

    [Fact]
    public void WinAsLastPlayerStanding() => Isolated.Run(() =>
    {
        Play.Start();
        Play.StartMatch();
        Play.KnockOutOpponents();
        Assert.True(GameObject.Find("Crown") != null);
        Assert.Contains("SuccessHeader", Play.Screen);
        Assert.True(Play.Until(() => Play.State == "Result", 4));
        // The short wait lets the result screen fill its texts after the state changes.
        Play.Do("wait 0.1");
        Assert.Contains("OrderHeaderText: 第1名", Play.Screen);
        Assert.Equal(1, HyperCasual.User.UserDataManager.Instance.GetTotalWin());
        Assert.Equal(1, KeyValueStore.Get("DefaultKVS").GetInt("orderCount"));
        Play.Do("tap DoubleExpButton", "wait 1.5");
        // Tapping DoubleExpButton after a win also records the first top finish.
        Assert.Equal(1, ScoreManager.Instance.TopCount);
    });

    [Fact]
    public void RescueLiftsThePlayerBack() => Isolated.Run(() =>
    {
        Play.Start();
        Play.StartMatch();
        // Opponents are held in place so that only the player's own run north decides the fall.
        Play.HoldOpponents();
        Assert.Equal(1, Play.Player.LifeCount);
        // Running north drives the player off the field. The drop from 1 life to 0 is the fall
        // that triggers the rescue.
        Assert.True(Play.RunNorthUntil(() => Play.Player.LifeCount == 0, 10), "the player did not fall " + Play.Screen);
        Assert.True(GameObject.Find("RescueArm") != null);
        Assert.Contains("新手礼物", Play.Screen);
        // The rescue arm must bring the player back to within 0.2 of (0, 4, 0), and the match goes
        // on in the Game state.
        Assert.True(Play.Until(() => Vector3.Distance(Play.Player.transform.position, new Vector3(0, 4, 0)) < 0.2f, 3), "lifted back over the field");
        Assert.Equal("Game", Play.State);
    });

    [Fact]
    public void BackToTitleWithInterstitialAndRankUp() => Isolated.Run(() =>
    {
        Play.Start();
        // Two lost matches in a row, each followed by Continue, lead back to the title. There the
        // interstitial request and the rank-up are checked.
        for (int game = 0; game < 2; game++)
        {
            Play.StartMatch();
            Play.Player.LifeCount = 0;
            Play.LoseMatch();
            Play.Continue();
        }
        Assert.Equal("Title", Play.State);
        Assert.Contains("Interstitial_ReqeustShow", Play.Log);
        Play.Do("wait 2");
        Assert.True(ScoreManager.Instance.Rank > 0);
        // The shown rank name must be the entry of RankNames at the new rank's index.
        Assert.Contains("RankUpName: " + ScoreManager.RankNames[ScoreManager.Instance.Rank], Play.Screen);
        Play.Do("tap CloseRankUpButton", "wait 1");
        Assert.DoesNotContain("RankUpName", Play.Screen);
        // With 40 rentals and none returned, every instance must be distinct. Rent dequeues an
        // instance, so the pool never hands the same one out twice.
        var trails = Enumerable.Range(0, 40).Select(_ => PoolManager.Instance.wheelTrailPool.Rent()).ToList();
        Assert.Equal(40, trails.Distinct().Count());
    });

    [Fact]
    public void DoubleExpWithRewardVideo() => Isolated.Run(() =>
    {
        Play.Start();
        Play.StartMatch();
        Play.Player.LifeCount = 0;
        Play.LoseMatch();
        // Both values are taken before the tap. Doubling adds the match's gain once more, so Exp
        // 100 with a gain of 30 must become 130.
        int exp = ScoreManager.Instance.Exp, gained = ScoreManager.Instance.currentExp;
        Play.Do("tap DoubleExpButton", "wait 1.5");
        Assert.Contains("showVideo(ShowRewardWhenDoubleExp)", Play.Log);
        Assert.Equal(exp + gained, ScoreManager.Instance.Exp);
        // The button disappears once used, so the gain cannot be doubled twice.
        Assert.DoesNotContain("DoubleExpButton", Play.Screen);
    });

    [Fact]
    public void RouletteDrawsAndAppliesAReward() => Isolated.Run(() =>
    {
        Play.Start();
        Play.StartMatch();
        Play.Player.LifeCount = 0;
        Play.LoseMatch();
        Play.Do("wait 2", "tap RouletteButton", "wait 2");
        Assert.Equal("Roulette", Play.State);
        int exp = ScoreManager.Instance.Exp;
        // The second tap comes while the wheel is still spinning. Splitting the log into exactly 2
        // parts means the spin message was logged only once.
        Play.Do("tap SpinButton", "tap SpinButton", "wait 9");
        Assert.Equal(2, Play.Log.Split("RouletteUI_SpinRoulette===").Length);
        Assert.Contains("RewardView/RewardName", Play.Screen);
        // The wheel's reward is either an extra life or experience, so either change is accepted.
        Assert.True(Play.Player.LifeCount == 1 || ScoreManager.Instance.Exp > exp, "a reward was applied");
        Play.Do("wait 3.5", "tap ReSpinButton", "wait 1.5");
        // Right after a re-spin, EndButton is not shown yet. It only appears after the longer wait
        // below.
        Assert.DoesNotContain("EndButton", Play.Screen);
        Play.Do("wait 12", "tap EndButton", "wait 0.5");
        Assert.Equal("Title", Play.State);
    });

    [Fact]
    public void ExtraLifeOnTitle() => Isolated.Run(() =>
    {
        Play.Start();
        Play.Do("tap PreviousRewardButton", "wait 1.5");
        Assert.Equal(1, Play.Player.LifeCount);
        Assert.Contains("ExtendLifeViewer", Play.Screen);
        // Zero lives and two consecutive losses make StartButton ask for an ad start through the
        // confirm panel instead of starting at once.
        Play.Player.LifeCount = 0;
        ScoreManager.Instance.continuousFailTimes = 2;
        Play.Do("tap StartButton");
        Assert.Contains("ConfirmPanel/AdStartButton", Play.Screen);
        Play.Do("tap NotPromptTodayButton");
        // NotPromptTodayButton stores the current time, which isSameDay must read as today.
        Assert.True(BeltaRix.Utils.isSameDay(HyperCasual.User.UserDataManager.Instance.Data.startGameNotPromptTime));
        // The ad start grants a life again before the tutorial's OkButton begins matching.
        Play.Do("tap AdStartButton", "wait 1.5");
        Assert.Equal(1, Play.Player.LifeCount);
        Play.Do("tap OkButton", "wait 1");
        Assert.Equal("Matching", Play.State);
    });

    [Fact]
    public void SkinsSelectTryAndKeep()
    {
        var data = Isolated.NewDataFolder();
        Isolated.Run(() =>
        {
            Play.Start();
            // Each 380-unit drag of SkinScroll moves to the next skin, so -760 below lands two
            // skins along.
            Play.Do("tap SkinButton", "drag SkinScroll -380", "wait 1");
            Assert.Contains("SkinScroll shows: PenguinModel", Play.Screen);
            Play.Do("tap ColorButton(Clone)#3", "tap SelectSkinButton", "wait 1");
            Assert.Equal("Title", Play.State);
            Assert.Contains("model TitleSkinViewer: PenguinModel", Play.Screen);
            Play.Do("tap SkinButton", "drag SkinScroll -760", "wait 1");
            var screen = Play.Screen;
            Assert.Contains("SkinScroll shows: loginTommorowModel", screen);
            Assert.Contains("AchievementGauge/Description: 明天登录游戏", screen);
            Assert.Contains("AchievementGauge/Ratio: 0/1", screen);
            Assert.DoesNotContain("SelectSkinButton", screen);
            // A skin that is not yet unlocked has no select button, only a try button. The trial
            // holds for one match.
            Play.Do("tap TrySkinButton", "wait 1.5");
            Assert.Contains("skin=loginTommorowModel", Play.Screen);
            Play.StartMatch();
            Play.Player.LifeCount = 0;
            Play.LoseMatch();
            Play.Continue();
            // After that match and Continue, the trial ends and the chosen PenguinModel is back.
            Assert.Contains("skin=PenguinModel", Play.Screen);
        }, data);
        Isolated.Run(() =>
        {
            Play.Start();
            Play.Do("wait 1");
            Assert.Contains("skin=PenguinModel", Play.Screen);
            // The second run proves that both the selected skin and its colour were saved. The
            // colour picked above must read back as blue.
            Assert.Equal(Color.blue, Play.Player.GetComponentInChildren<Model>().GetColor());
            Play.Do("tap SkinButton", "wait 1");
            Assert.Contains("SkinScroll shows: PenguinModel", Play.Screen);
        }, data);
    }

    [Fact]
    public void TryNewSkinPanelOnTitle() => Isolated.Run(() =>
    {
        Play.Start();
        // The panel may show up a little after the title, so the test polls for its model holder.
        Assert.True(Play.Until(() => Play.Screen.Contains("model TitleUI/TitleScene/TryNewSkinPanel/ModelHolder"), 3));
        var shown = GameObject.Find("ModelHolder").transform.GetChild(0).name;
        Play.Do("tap TryNewSkinButton", "wait 1.5");
        Assert.Contains("showVideo(ShowRewardAd)", Play.Log);
        // Watching the reward ad gives the player exactly the model the panel showed.
        Assert.Equal(shown, Play.Player.GetComponentInChildren<Model>().name);
    });

    [Fact]
    public void VibrationSettingIsKeptAndObeyed()
    {
        var data = Isolated.NewDataFolder();
        Isolated.Run(() =>
        {
            Play.Start();
            Play.Do("tap SettingButton");
            Assert.Contains("VibrationButton/On", Play.Screen);
            // The first run turns vibration off and picks high quality. The second run proves both
            // settings survived a restart.
            Play.Do("tap QualityHigh", "tap VibrationButton", "tap SettingBackButton");
            Assert.Equal("Title", Play.State);
        }, data);
        Isolated.Run(() =>
        {
            Play.Start();
            Play.Do("tap SettingButton");
            Assert.Contains("VibrationButton/Off", Play.Screen);
            Assert.Contains("QualityHigh/On", Play.Screen);
            Play.Do("tap SettingBackButton");
            Play.StartMatch();
            Play.Player.LifeCount = 0;
            Play.LoseMatch();
            // While vibration is off, losing a match logs no vibration.
            Assert.DoesNotContain("Handheld.Vibrate", Play.Log);
            Play.Continue();
            Play.Do("tap SettingButton", "tap VibrationButton", "tap SettingBackButton");
            Play.StartMatch();
            Play.Player.LifeCount = 0;
            Play.LoseMatch();
            // After vibration is switched back on, the next lost match must log one. The earlier
            // check proves there was none before.
            Assert.Contains("Handheld.Vibrate", Play.Log);
        }, data);
    }

    [Fact]
    public void SoundToggleIsKept()
    {
        var data = Isolated.NewDataFolder();
        Isolated.Run(() =>
        {
            Play.Start();
            Assert.Contains("SoundIcon: sound_on", Play.Screen);
            Play.Do("tap SoundButton");
            Assert.Contains("SoundIcon: sound_off", Play.Screen);
            // Muting must reach the in-game audio and not only the icon, and the second run shows
            // both were saved.
            Assert.Contains("muted: InGameAudio", Play.Screen);
        }, data);
        Isolated.Run(() =>
        {
            Play.Start();
            Assert.Contains("SoundIcon: sound_off", Play.Screen);
            Assert.Contains("muted: InGameAudio", Play.Screen);
        }, data);
    }

    [Fact]
    public void TournamentLadderAndCooldown() => Isolated.Run(() =>
    {
        Play.Start();
        Play.Do("tap TournamentButton");
        Assert.Equal("Tournament", Play.State);
        Assert.Contains("Status/Text: 挑战第一关", Play.Screen);
        Play.StartMatch("TournamentStartButton");
        Assert.True(Play.Rules.isTournament);
        Play.KnockOutOpponents();
        Play.Until(() => Play.State == "Result", 4);
        Play.Continue();
        Assert.Equal("Tournament", Play.State);
        var data = HyperCasual.User.UserDataManager.Instance.Data;
        // A tournament win moves the ladder from level 0 to level 1 and marks level 0 as passed.
        Assert.Equal(1, data.currentTournamentLevel);
        Assert.Contains("Level0/LevelName: 挑战成功", Play.Screen);
        // The countdown text starting with 00:59: means less than an hour is left on the next
        // level's timer.
        Assert.Contains("Level1/Countdown/CountdownText: 00:59:", Play.Screen);
        Play.StartMatch("TournamentStartButton");
        Play.Player.LifeCount = 0;
        Play.LoseMatch();
        Play.Continue();
        // A tournament loss drops the ladder back to level 0 and sets a reset cooldown. While it
        // runs, the normal start button is hidden.
        Assert.Equal(0, data.currentTournamentLevel);
        Assert.NotEqual(0, data.tournamentResetCDTime);
        Assert.Contains("CooldownContainer/CooldownText", Play.Screen);
        Assert.DoesNotContain("TournamentStartButton", Play.Screen);
        Play.Do("tap TournamentAdStartButton", "wait 1.5");
        Assert.Equal("Matching", Play.State);
        // An ad start skips the cooldown, clears it to 0 and goes straight to matching.
        Assert.Equal(0, data.tournamentResetCDTime);
    });

    [Fact]
    public void TournamentBonusGivesSkinThenExp() => Isolated.Run(() =>
    {
        Play.Start();
        var user = HyperCasual.User.UserDataManager.Instance;
        // Level 3 is set directly, so the bonus can be claimed without playing three matches.
        user.Data.currentTournamentLevel = 3;
        Play.Do("tap TournamentButton", "tap GetBonusButton", "wait 1");
        var skins = HyperCasual.User.SkinManager.Instance;
        Assert.Equal(SceneBuilder.TournamentSkin, skins.GetSelectedSkin("Character").Name);
        Assert.Equal(0, user.Data.currentTournamentLevel);
        // The first claim gives the tournament skin, resets the ladder to 0 and starts the
        // challenge cooldown.
        Assert.True(TournamentUI.Instance.isChallengeCD());
        user.Data.currentTournamentLevel = 3;
        int exp = ScoreManager.Instance.Exp;
        // With the skin already owned, a second claim at level 3 gives 2000 experience instead and
        // turns on the tournament double experience.
        Play.Do("wait 1", "tap GetBonusButton", "wait 1");
        Assert.Equal(exp + 2000, ScoreManager.Instance.Exp);
        Assert.True(ScoreManager.Instance.isTournamentDoubleExp());
        Assert.Contains("获得经验2000", Play.Screen);
    });

    [Fact]
    public void AchievementsUnlockSkinsAndPopUp()
    {
        var data = Isolated.NewDataFolder();
        Isolated.Run(() => Play.Start(), data);
        Isolated.Run(() =>
        {
            var user = HyperCasual.User.UserDataManager.Instance;
            // The middle run only edits and saves the user data. Setting the last login to
            // yesterday with one login day means the next start counts as a login on a new day,
            // which unlocks the next-day skin.
            user.Data.lastLoginDate = System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            user.Data.totalLoginDays = 1;
            user.SaveData();
        }, data);
        Isolated.Run(() =>
        {
            Play.Start();
            Play.Do("wait 0.5");
            Assert.Contains("UnlockDescription: 明天登录游戏", Play.Screen);
            Play.Do("tap UseSkinButton", "wait 1");
            Assert.Contains("skin=loginTommorowModel", Play.Screen);
            Play.StartMatch();
            Assert.True(Play.Until(() => Play.Player.heldBall != null, 2));
            // Size 2.1 passes the doubled size that the second achievement asks for, and the wait
            // lets the score record the new rate.
            Play.Player.heldBall.Size = 2.1f;
            Play.Do("wait 0.1");
            Assert.True(ScoreManager.Instance.MaxSnowballSizeRate >= 2, "no x2 snowball");
            Play.Player.LifeCount = 0;
            Play.LoseMatch();
            Play.Continue();
            Play.Do("wait 2");
            // A rank-up popup may come up first, so it is closed if present before the skin popup
            // is checked.
            if (Play.Screen.Contains("CloseRankUpButton")) Play.Do("tap CloseRankUpButton", "wait 1");
            Assert.Contains("UnlockDescription: 造一个比自己大2倍的雪球", Play.Screen);
            Play.Do("tap CloseSkinPopupButton");
            Assert.DoesNotContain("UnlockDescription", Play.Screen);
            Assert.True(HyperCasual.User.SkinManager.Instance.GetSkinGroup("Character").Skins.Find(s => s.Name == "x2Snowball").IsAvailable());
        }, data);
    }

    [Fact]
    public void AdsBannerAndPreloadsThroughBothNetworks() => Isolated.Run(() =>
    {
        Play.Start();
        Play.Do("wait 1");
        var log = Play.Log;
        Assert.Contains("Toutiao.showBannerAd(tt-banner-1", log);
        Assert.Contains("Mintegral.requestInterstitialVideoAd(mtg-inter-1)", log);
        Assert.Contains("Mintegral.requestRewardedVideo(mtg-reward-1)", log);
        Assert.Contains("Toutiao.preloadRewardVideoAd(tt-reward-1)", log);
        Assert.Contains("trackEvent:Toutiao_Banner_Show", log);
        Assert.True(HyperCasual.Ads.AdManager.Instance.canShowRewardAd());
        Assert.True(HyperCasual.Ads.AdManager.Instance.canShowFullScreenAd());
        // The interaction ad is preloaded and shown directly with fresh listeners, since the title
        // flow above never asks for one.
        ToutiaoAdManager.Instance.preloadInteractionAd(600, 400, new BeltaRix.ad.AdLoadListener());
        ToutiaoAdManager.Instance.showInteractionAd(new BeltaRix.ad.AdShowListener());
        Play.Do("wait 0.5");
        Assert.Contains("Toutiao.preloadInteractionAd(tt-inter-1)", Play.Log);
        Assert.Contains("Toutiao.showInteractionAd(tt-inter-1)", Play.Log);
    });

    [Fact]
    public void RatePromptAfterAGoodPlace() => Isolated.Run(() =>
    {
        Play.Start();
        Play.StartMatch();
        Play.KnockOutOpponents();
        Play.Until(() => Play.State == "Result", 4);
        Play.Continue();
        Play.Do("wait 2");
        // Either popup may come before the rating prompt, depending on rank and achievements, so
        // each is closed only if present.
        foreach (var close in new[] { "CloseRankUpButton", "CloseSkinPopupButton" })
            if (Play.Screen.Contains(close)) Play.Do("tap " + close, "wait 1");
        Assert.Contains("RateTitle: Like our game?", Play.Screen);
        // A five-star rating opens the store page, closes the prompt and stops the game from
        // asking again.
        Play.Do("press Star5", "release", "wait 0.5");
        Assert.Contains("Application.OpenURL: market://details?id=", Play.Log);
        Assert.DoesNotContain("RateTitle", Play.Screen);
        Assert.False(ConfigManager.Instance.needShowComment());
    });

    [Fact]
    public void DebugPanelClearsDataAndCyclesAi() => Isolated.Run(() =>
    {
        Play.Start();
        Play.Do("type NameField Alice", "tap ShowDebugButton");
        Assert.Contains("ClearDataButton/Text: clear data(_Default)", Play.Screen);
        Assert.Contains("AIDifficultyButton/Text: AI难度(4)", Play.Screen);
        // One tap moves the AI difficulty shown from 4 to 0.
        Play.Do("tap AIDifficultyButton");
        Assert.Contains("AIDifficultyButton/Text: AI难度(0)", Play.Screen);
        Play.Do("tap ClearDataButton");
        // Clearing data removes the saved player name and the user label together.
        Assert.Null(KeyValueStore.Get("DefaultKVS").Get<string>("PlayerName"));
        Assert.False(PlayerPrefs.HasKey("userLabel"));
        Play.Do("tap CloseDebugButton");
        Assert.DoesNotContain("ClearDataButton", Play.Screen);
    });
}
