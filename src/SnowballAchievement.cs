/*
 * Builds the game's achievement set at startup. Each achievement gets an id, a translated
 * description and a completion predicate from the default AchievementManager. It is linked to the
 * character skin whose name equals the id, and it opens a popup when achieved. Completion is
 * re-checked only when a related event fires: the Init state ending, the score manager publishing
 * a new max snowball rate, rank, win count or per-game kill count, or the tournament manager
 * paying a bonus. Each achievement also registers a progress ratio and a progress label, and
 * repeated kinds go through helpers that take a threshold, the shared skin-linking delegate and
 * the id.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using HyperCasual;
using HyperCasual.User;
using HyperCasual.User.AchievementSystem;
using Achievement = HyperCasual.User.AchievementSystem.Achievement;
using AchievementManager = HyperCasual.User.AchievementSystem.AchievementManager;
using BeltaRix;
using BeltaRix.i18n;
using BeltaRix.tournament;
using UnityEngine;
using UnityEngine.Scripting;
using UniRx;

public class SnowballAchievement : SingletonMonoBehaviour<SnowballAchievement>
{
    /// <summary>
    /// Collects every achievement this class creates, in creation order.
    /// </summary>
    List<Achievement> achievements = new List<Achievement>();
    AchievementManager achievementManager;

    /// <summary>
    /// Unity calls this automatically because of the attribute, after the first scene loads by
    /// default, so no scene object has to trigger achievement setup.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void Init()
    {
        Debug.Log("SnowballAchievement_Init==============");

        Instance.SetAchievement();
    
    }

    void SetAchievement()
    {
        Debug.Log("SnowballAchievement_SetAchievement==============");

        
        // Stored in a field because the helper methods below create their achievements through it;
        // they are only called after this assignment.
        achievementManager = AchievementManager.Get("__Default");

        ScoreManager score = SingletonMonoBehaviour<ScoreManager>.Instance;
        SkinGroup skins = SettingsObject<HyperCasual.User.SkinManager>.Instance.GetSkinGroup("Character");

        // Shared by every achievement below: it finds the "Character" skin whose Name equals the
        // achievement id and hands both to the skin manager; List.Find yields null when no skin
        // has that name.
        Action<string, Achievement> action = (string name, Achievement ac) => {
            Skin skin = skins.Skins.Find(a => a.Name == name);
            SettingsObject<HyperCasual.User.SkinManager>.Instance.TryConnectAchievementAndSkin(skin, ac);
        };

        var userData = SettingsObject<UserDataManager>.Instance;
        var aLogin = achievementManager.MakeNewAchievement(
            "loginTommorow",
            Lang.Instance.translate("明天登录游戏"),
            () => userData.GetTotalLoginDays() >= 2
        );


        achievements.Add(aLogin);
        action("loginTommorow", aLogin);
        // The login checks run once, when the Init state ends, which StateManager does two frames
        // after it starts.
        StateManager.Init.OnEnd.Subscribe(_ => {
            aLogin.TryAchieving();
        });

        // The first login day counts as no progress: with 2 total login days the ratio is (2-1)/1
        // = 1 and the label reads "1/1", matching the >= 2 predicate.
        aLogin.RegisterRatioFunc(() => (userData.GetTotalLoginDays() - 1) / 1f);
        aLogin.RegisterRatioTextFunc(() => $"{userData.GetTotalLoginDays() - 1}/1");
        aLogin.AddListenerOnAchieved(a => {SingletonMonoBehaviour<ActivePopup>.Instance.OpenAchievePopup(a);});

        var aLoginC7 = achievementManager.MakeNewAchievement(
            "loginContinue7",
            Lang.Instance.translate("连续玩7天"),
            () => userData.GetContinuousLoginDays() >= 7
        );


        achievements.Add(aLoginC7);
        action("loginContinue7", aLoginC7);
        StateManager.Init.OnEnd.Subscribe(_ => {
            aLoginC7.TryAchieving();
        });

        // Unlike the total-login ratio, this uses the raw count, so 3 continuous days shows 3/7,
        // about 0.43.
        aLoginC7.RegisterRatioFunc(() => (userData.GetContinuousLoginDays() ) / 7f);
        aLoginC7.RegisterRatioTextFunc(() => $"{userData.GetContinuousLoginDays()}/7");
        aLoginC7.AddListenerOnAchieved(a => {SingletonMonoBehaviour<ActivePopup>.Instance.OpenAchievePopup(a);});

        var aSnowballx2 = achievementManager.MakeNewAchievement(
            "x2Snowball",
            Lang.Instance.translate("造一个比自己大2倍的雪球"),
            () => score.MaxSnowballSizeRate >= 2f
        );
        achievements.Add(aSnowballx2);
        action("x2Snowball", aSnowballx2);
        // Each size achievement subscribes separately to the same max-rate stream, so one update
        // re-checks all three thresholds.
        score.OnUpdateMaxSnowballSizeRate.Subscribe(size => {
            aSnowballx2.TryAchieving();
        });

        aSnowballx2.RegisterRatioFunc(() => score.MaxSnowballSizeRate / 2f);
        // The rate is truncated, not rounded, to one decimal: 2.37 gives Floor(23.7) = 23, times
        // 0.1 = 2.3, shown as the translated label followed by " 2.3".
        aSnowballx2.RegisterRatioTextFunc(() => Lang.Instance.translate("最大") + $" {Mathf.Floor(score.MaxSnowballSizeRate * 10f) * 0.1f:0.0}");
        aSnowballx2.AddListenerOnAchieved(a => {SingletonMonoBehaviour<ActivePopup>.Instance.OpenAchievePopup(a);});

        var aSnowballx4 = achievementManager.MakeNewAchievement(
            "x4Snowball",
            Lang.Instance.translate("造一个比自己大4倍的雪球"),
            () => score.MaxSnowballSizeRate >= 4f
        );
        achievements.Add(aSnowballx4);
        action("x4Snowball", aSnowballx4);
        score.OnUpdateMaxSnowballSizeRate.Subscribe(size => {
            aSnowballx4.TryAchieving();
        });

        aSnowballx4.RegisterRatioFunc(() => score.MaxSnowballSizeRate / 4f);
        aSnowballx4.RegisterRatioTextFunc(() =>  Lang.Instance.translate("最大") + $" {Mathf.Floor(score.MaxSnowballSizeRate * 10f) * 0.1f:0.0}");
        aSnowballx4.AddListenerOnAchieved(a => {SingletonMonoBehaviour<ActivePopup>.Instance.OpenAchievePopup(a);});

        var aSnowballx6 = achievementManager.MakeNewAchievement(
            "x6Snowball",
            Lang.Instance.translate("造一个比自己大6倍的雪球"),
            () => score.MaxSnowballSizeRate >= 6f
        );
        achievements.Add(aSnowballx6);
        action("x6Snowball", aSnowballx6);
        score.OnUpdateMaxSnowballSizeRate.Subscribe(size => {
            aSnowballx6.TryAchieving();
        });

        aSnowballx6.RegisterRatioFunc(() => score.MaxSnowballSizeRate / 6f);
        aSnowballx6.RegisterRatioTextFunc(() => Lang.Instance.translate("最大") + $" {Mathf.Floor(score.MaxSnowballSizeRate * 10f) * 0.1f:0.0}");
        aSnowballx6.AddListenerOnAchieved(a => {SingletonMonoBehaviour<ActivePopup>.Instance.OpenAchievePopup(a);});

        // The first argument is a one-based rank threshold; these seven calls step by five
        // starting from 6, and each id names its tier.
        this.addRankAchievement(6, action, "Rank1Silver");
        this.addRankAchievement(11, action, "Rank2Gold");
        this.addRankAchievement(16, action, "Rank3Diamond");
        this.addRankAchievement(21, action, "Rank4Expert");
        this.addRankAchievement(26, action, "Rank5Master");
        this.addRankAchievement(31, action, "Rank6King");
        this.addRankAchievement(36, action, "Rank7God");

        this.addTournamentAchievement(1, action, "tournament1");
        this.addTournamentAchievement(10, action, "tournament10");

        this.addWinTimesAchievement(1, action, "champion");
        this.addWinTimesAchievement(10, action, "champTotal10");
        this.addWinTimesAchievement(50, action, "champTotal50");
        this.addWinTimesAchievement(100, action, "champTotal100");

        this.addTotalKillAchievement(50, action, "KillTotal50");
        this.addTotalKillAchievement(100, action, "KillTotal100");
        this.addTotalKillAchievement(300, action, "KillTotal300");
        this.addTotalKillAchievement(800, action, "KillTotal800");

    }

    /// <summary>
    /// Adds an achievement that is met once the zero-based score.Rank reaches rank - 1, so rank 6
    /// needs score.Rank 5. The description uses the translated name at RankNames[rank - 1], so rank
    /// must lie between 1 and the length of RankNames.
    /// </summary>
    void addRankAchievement(int rank, Action<string, Achievement> action, string name)
    {
        ScoreManager score = SingletonMonoBehaviour<ScoreManager>.Instance;

        var msg = string.Format(Lang.Instance.translate("达到{0}段位"), Lang.Instance.translate(ScoreManager.RankNames[rank - 1]));
        var aRank = achievementManager.MakeNewAchievement(
            name,
            msg,
            () => score.Rank >= rank - 1
        );
        achievements.Add(aRank);
        action(name, aRank);
        score.OnUpdateRank.Subscribe(r => {
            aRank.TryAchieving();
        });

        // Progress converts the zero-based rank back to one-based: score.Rank 2 against threshold
        // 6 gives 3/6 = 0.5 and the label "3/6".
        aRank.RegisterRatioFunc(() => (float)(score.Rank + 1) / rank);
        aRank.RegisterRatioTextFunc(() => $"{score.Rank + 1}/{rank}");
        aRank.AddListenerOnAchieved(a => {SingletonMonoBehaviour<ActivePopup>.Instance.OpenAchievePopup(a);});
    }

    /// <summary>
    /// Adds an achievement for a lifetime kill total of at least count. The total is re-checked
    /// each time the score manager publishes a per-game kill update.
    /// </summary>
    void addTotalKillAchievement(int count, Action<string, Achievement> action, string name)
    {
        var msg = string.Format(Lang.Instance.translate("累计击杀达到{0}人"), count);
        ScoreManager score = SingletonMonoBehaviour<ScoreManager>.Instance;

        var aKillTotal = achievementManager.MakeNewAchievement(
            name,
            Lang.Instance.translate(msg),
            () => score.TotalKillCount >= count
        );
        achievements.Add(aKillTotal);
        action(name, aKillTotal);
        score.OnUpdateKillPerOneGame.Subscribe(c => {
            aKillTotal.TryAchieving();
        });

        // The ratio function itself does not clamp: 120 kills against 100 returns 1.2 and the
        // label "120/100".
        aKillTotal.RegisterRatioFunc(() => (float)score.TotalKillCount / count);
        aKillTotal.RegisterRatioTextFunc(() => $"{score.TotalKillCount}/{count}");
        aKillTotal.AddListenerOnAchieved(a => {SingletonMonoBehaviour<ActivePopup>.Instance.OpenAchievePopup(a);});

    }

    /// <summary>
    /// Adds an achievement for winning the tournament at least count times, read from the user
    /// data's tournament count.
    /// </summary>
    void addTournamentAchievement(int count, Action<string, Achievement> action, string name)
    {
        Debug.Log("SnowballAchievement_addTournamentAchievement==============");

        var msg = string.Format(Lang.Instance.translate("获得{0}次锦标赛冠军"), count);

        var userData = SettingsObject<UserDataManager>.Instance;
        TournamentManager tournamentManager = SingletonMonoBehaviour<TournamentManager>.Instance;

        var aTournament = achievementManager.MakeNewAchievement(
            name,
            Lang.Instance.translate(msg),
            () => userData.getTournamentTimes() >= count
        );
        achievements.Add(aTournament);
        action(name, aTournament);
        // Checked when Init ends and again each time the tournament manager raises
        // onReceiveBonusEvent.
        StateManager.Init.OnEnd.Subscribe(_ => {
            aTournament.TryAchieving();
        });
        tournamentManager.onReceiveBonusEvent += () => { aTournament.TryAchieving(); };

        aTournament.RegisterRatioFunc(() => (float)userData.getTournamentTimes() / count);
        aTournament.RegisterRatioTextFunc(() => $"{userData.getTournamentTimes()}/{count}");
        aTournament.AddListenerOnAchieved(a => {SingletonMonoBehaviour<ActivePopup>.Instance.OpenAchievePopup(a);});
    }

    /// <summary>
    /// Adds an achievement for finishing first at least count times, using score.TopCount and
    /// re-checked on each OnUpdateTopCount notification.
    /// </summary>
    void addWinTimesAchievement(int count, Action<string, Achievement> action, string name)
    {
        Debug.Log("SnowballAchievement_addWinTimesAchievement==============");

        var msg = string.Format(Lang.Instance.translate("赢得{0}场比赛"), count); ;
        ScoreManager score = SingletonMonoBehaviour<ScoreManager>.Instance;
        var aChampxCount = achievementManager.MakeNewAchievement(
            name,
            Lang.Instance.translate(msg),
            () => score.TopCount >= count
        );
        achievements.Add(aChampxCount);
        action(name, aChampxCount);
        score.OnUpdateTopCount.Subscribe(_ => {
            aChampxCount.TryAchieving();
        });

        aChampxCount.RegisterRatioFunc(() => (float)score.TopCount / count);
        // This label puts spaces around the slash, as in "3 / 10", unlike the other counters.
        aChampxCount.RegisterRatioTextFunc(() => $"{score.TopCount} / {count}");
        aChampxCount.AddListenerOnAchieved(a => {SingletonMonoBehaviour<ActivePopup>.Instance.OpenAchievePopup(a);});
    }
}
