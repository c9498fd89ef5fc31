// Plays one program's scene as a person does, with the host's typed commands, and reads what the screen and
// the game's log show. Used inside Isolated.Run.
using System;
using System.Text;
using UnityEngine;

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
