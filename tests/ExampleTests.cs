// Jobs 20 and 21: the HyperCasual example program, run as it is started, and what it prints.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class ExampleTests
{
    /// <summary>
    /// Runs the example program once for the whole class, and both facts read the same captured
    /// output. Lazy's default mode also caches a thrown exception, so a nonzero exit code fails
    /// every fact that reads Value.
    /// </summary>
    static readonly Lazy<string> output = new Lazy<string>(() =>
    {
        // The parent of the test binaries' folder is named after the build configuration. Its name
        // picks the example build of that same configuration.
        var config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
        var dll = Path.Combine(Isolated.Repo, "examples", "bin", config, "net10.0", "Examples.dll");
        // A new temporary data folder keeps saved data from other runs out of what the example
        // prints.
        var run = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --data \"{Isolated.NewDataFolder()}\"") { RedirectStandardOutput = true });
        // The output is read to its end before WaitForExit, so the child cannot block on a full
        // pipe while this side waits for it to exit.
        var text = run.StandardOutput.ReadToEnd();
        run.WaitForExit();
        Assert.Equal(0, run.ExitCode);
        return text;
    });

    [Fact]
    public void PurchaseButtonFailsAsUnpaid()
    {
        var text = output.Value;
        Assert.Contains("shows 'Fake title for gem_pack' / 'Fake description' at $0.01; state Unpurchased", text);
        Assert.Contains("Billing: purchase of gem_pack declined (unpaid)", text);
        Assert.Contains("onPurchaseFailed: gem_pack PaymentDeclined", text);
        Assert.Contains("states during the click: Processing -> Unpurchased; after it: state Unpurchased, interactable True", text);
    }

    [Fact]
    public void HyperCasualHelpers()
    {
        var text = output.Value;
        Assert.Contains("Normal: plays 3, clears 2, last 450, best 450", text);
        Assert.Contains("TimeAttack (lower is better) after 62, 48, 55: best 48", text);
        Assert.Contains("with 600 gems: bought True, balance 100, unlocked True", text);
        Assert.Contains("ratio 0.25 in a 400-wide parent gives a bar 100 wide", text);
        Assert.Contains("0.5 s press fired onLongPress 0 times; 1.5 s hold fired it 1 time(s)", text);
        Assert.Contains("fits anchors (0, 0.052)..(1, 0.948)", text);
        Assert.Contains("cell (153.33, 230.00)", text);
        Assert.Contains("2018.1.9f2 vs 2018.1 = 1; 2018.1.9f2 vs 2018.1.9p1 = -1", text);
        Assert.Contains("loads back Alice/7, equal True", text);
    }
}
