// Plays one program's scene as a person does, with the host's typed commands, and reads what the screen and
// the game's log show. Used inside Isolated.Run.
using System;
using System.Text;
using System.Linq;
using UnityEngine;
using Xunit;

public static class Play
{
    static readonly StringBuilder log = new StringBuilder();

    public static string Log => log.ToString();

    public static string Screen => Program.Screenshot();

    public static string State => Program.State;

    public static void Start()
    {
        Debug.Sink = line => log.AppendLine(line);
        Program.Boot();
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Program.Execute(line);
    }

    public static GameRuleController Rules => GameRuleController.Instance;

    public static BallHolderController Player => Rules.Player;

    /// <summary>Start, the tutorial's OK when it shows, and on until the match runs.</summary>
    public static void StartMatch(string button = "StartButton")
    {
        Do("tap " + button);
        if (GameObject.Find("OkButton") != null) Do("tap OkButton");
        Assert.True(Until(() => State == "Game", 10), "the match did not start: " + State);
    }

    /// <summary>Swipes up and holds: the player runs north until the condition holds.</summary>
    public static bool RunNorthUntil(Func<bool> condition, float seconds)
    {
        Do("press 540 900", "move 540 1000");
        var done = Until(condition, seconds);
        Do("release");
        return done;
    }

    /// <summary>Runs off the field with no life left: the player falls and the match is lost.</summary>
    public static void LoseMatch()
    {
        Assert.True(RunNorthUntil(() => State == "Lose" || State == "Result", 30), "the player did not fall: " + Screen);
        Assert.True(Until(() => State == "Result", 5));
        Do("wait 0.1");
    }

    /// <summary>Test-only help: every opponent drops into the dead area, as if knocked off the field.</summary>
    public static void KnockOutOpponents()
    {
        foreach (var enemy in Rules.ActiveEnemies.ToArray()) enemy.transform.position = new Vector3(0, -30, 0);
        Assert.True(Until(() => State == "Success", 2), "no win: " + State);
    }

    /// <summary>Test-only help: the opponents stop walking and shooting, so only the test moves the player.</summary>
    public static void HoldOpponents()
    {
        foreach (var enemy in Rules.ActiveEnemies)
        {
            enemy.Input.enabled = false;
            enemy.Input.Direction = Vector3.zero;
        }
    }

    /// <summary>From the result back to the title.</summary>
    public static void Continue()
    {
        Until(() => GameObject.Find("ContinueButton") != null, 5);
        Do("tap ContinueButton");
        Assert.True(Until(() => State == "Title" || State == "Tournament", 5), State);
        Do("wait 0.5");
    }

    /// <summary>Plays frames until the condition holds; false when the time runs out first.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            if (condition()) return true;
            EngineHost.Frame();
        }
        return condition();
    }
}
