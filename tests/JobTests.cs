// One test a job of the jobs table, each played from the start on the scene the host builds.
using System.IO;
using HyperCasual;
using HyperCasual.Storages;
using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void BootToTitle() => Isolated.Run(() =>
    {
        Play.Start();
        Assert.Equal("Title", Play.State);
        Assert.Contains("config url:http://localhost:18765/config.json", Play.Log);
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
        Isolated.Run(() =>
        {
            Play.Start();
            Play.Do("type NameField Alice");
        }, data);
        Isolated.Run(() =>
        {
            Play.Start();
            Assert.Contains("NameField/Text: Alice", Play.Screen);
            Assert.Equal("Alice", KeyValueStore.Get("DefaultKVS").Get<string>("PlayerName"));
        }, data);
    }
}
