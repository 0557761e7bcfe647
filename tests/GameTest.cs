using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh, as a new launch would: fresh PlayerPrefs and services, online.
public abstract class GameTest
{
    readonly StringWriter printed = new StringWriter();
    protected string started;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        CanvasManager.SceneIndex = CanvasManager.bannerId = 0;
        CanvasManager.CarIndex = -1;
        foreach (Type service in new[] { typeof(UM_GameServiceManager), typeof(UM_InAppPurchaseManager) })
        {
            typeof(SA.Common.Pattern.SA_Singleton<>).MakeGenericType(service).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        Console.SetOut(printed);
        string screen = Game.Start();
        started = printed + screen;
    }

    // Types the lines into the game; returns what was printed meanwhile, the last screen included.
    protected string Run(params string[] lines)
    {
        printed.GetStringBuilder().Clear();
        string screen = "";
        foreach (string line in lines)
        {
            screen = Game.Run(line);
        }
        return printed + screen;
    }

    // Runs frames while one of these scenes is on screen.
    protected void RunWhileIn(params string[] scenes)
    {
        for (int frame = 0; Array.IndexOf(scenes, Scene) >= 0; frame++)
        {
            Assert.True(frame < 300, "stuck in " + Scene);
            Run("");
        }
    }

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static bool Shown(string name) => Game.Obj(name).activeInHierarchy;

    protected static string TextOf(string name) => Game.Obj(name).GetComponent<Text>().text;

    protected static string Banner(string what) => "Banner " + CanvasManager.bannerId + " " + what;

    protected static int Coins => TotalCoins.staticInstance.getCoinsCount();

    protected static void SetCoins(int coins) => SecurePlayerPrefs.SetString("TotalCoins", coins.ToString(), "YOUR_PREFS_PASSWORD");

    protected static UM_InAppPurchaseManager Billing => SA_Singleton<UM_InAppPurchaseManager>.Instance;

    // From the menu through car selection and control type to the map, and its clock started.
    protected void PlayMap(string mapButton)
    {
        Run("click SinglePlayerClicked", "click NextOfCarSelectionBottomClicked", "click CarControlTypeClicked 1", "click " + mapButton);
        RunWhileIn("MainMenu", "Load_GC");
        Run("click StartTimeCounting");
    }

    // Plays a round to its result screen, with the buttons shown; returns what was printed.
    protected string PlayRound(string mapButton, int score, bool undamaged)
    {
        PlayMap(mapButton);
        return Run("set ScoreCounter.scoreCount " + score, "set RCCCarControllerV2.sleep " + undamaged, "wait 184");
    }
}
