// Drives the scene the host builds, as a player would: taps, waits, and reading what is shown.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        GlobalConst.gameType = GameType.release;
        SDK.rewardedVideoReady = true;
        UnityEngine.Random.InitState(7);
        Scene.Build();
    }

    protected static UserDataMgr Data => UserDataMgr.getInstance();

    protected static void Tap(string path, string method) => Assert.True(Commands.Run("tap " + path + " " + method));

    protected static void Wait(float seconds) => StubEngine.Run(seconds);

    protected static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

    protected static bool Shown(string path) => GameObject.Find(path) != null;

    /// <summary>No script raised an exception.</summary>
    protected static void NoErrors() => Assert.Empty(StubEngine.Errors.Select(e => e.ToString()));
}
