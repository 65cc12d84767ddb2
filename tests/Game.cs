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
        PlayerPrefs.DeleteAll();    // a fresh install
        Scene.Build();
    }

    protected static UserDataMgr Data => UserDataMgr.getInstance();

    protected static void Tap(string path, string method) => Assert.True(Commands.Run("tap " + path + " " + method));

    protected static void Wait(float seconds) => StubEngine.Run(seconds);

    /// <summary>Waits for the sign-in panel of the first start and closes it.</summary>
    protected static void CloseSignin()
    {
        Wait(1);
        Tap("Canvas/LayerHome/PanelSignin", "onCloseClick");
    }

    /// <summary>From the first start to the first group of level 1.</summary>
    protected static void StartLevel()
    {
        CloseSignin();
        Tap("Canvas/LayerHome", "onPlayClick");
    }

    protected static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

    protected static bool Shown(string path) => GameObject.Find(path) != null;

    /// <summary>No script raised an exception.</summary>
    protected static void NoErrors() => Assert.Empty(StubEngine.Errors.Select(e => e.ToString()));
}
