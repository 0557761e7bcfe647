/*
 * Checks each map through the shared GameTest helpers: the tests type clicks, field settings and
 * waits into the game, then read back labels, panels, coins and the service calls the game prints.
 * PlayMap clicks through car, control type and map, runs frames until the loading scene gives way,
 * and starts the clock. PlayRound then sets the score and damage and waits past the clock. Every
 * test starts from a fresh launch with 2000 coins, and tests never run in parallel, so coin totals
 * can be traced from that start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    [Fact]
    public void TheScoreShowsRoundedToAWholeNumber()
    {
        // A bare object with only a label and a counter is enough, with no scene or menu flow.
        GameObject label = new GameObject("txtScore");
        label.AddComponent<Text>();
        label.AddComponent<ScoreCounter>().scoreCount = 2.5f;
        PlayerLoop.Run(1f / 30);
        // 2.5 must show as "2", so a half is not rounded up.
        Assert.Equal("2", label.GetComponent<Text>().text);
    }

    [Fact]
    public void LoadingFreesAssetsLoadsTheChosenMapAndSpinsClockwise()
    {
        Run("click SinglePlayerClicked", "click NextOfCarSelectionBottomClicked", "click CarControlTypeClicked 1", "click SceneTestDrive");
        // Stops on the first frame after the menu is left, which lets the spinner be checked after
        // exactly one frame of loading.
        RunWhileIn("MainMenu");
        Assert.Equal("Load_GC", Scene);
        // The spinner turns by -400 degrees a second, and one frame at 30 fps is 13.333 degrees;
        // euler angles read back in 0 to 360, so 360 - 13.333 = 346.667 shows that the turn is
        // clockwise.
        Assert.Equal(360 - 400f / 30, GameObject.Find("Spinner").transform.eulerAngles.z, 3);
        // One more frame is enough to finish the load.
        Run("");
        Assert.Equal("TestDrive", Scene);
    }

    [Fact]
    public void TheClockRunsDownFromThreeMinutesOnTestDriveAndEndsTheRound()
    {
        PlayMap("SceneTestDrive");
        // The clock starts from 180 seconds, and it already reads 2:59 once a frame has passed, so
        // partial seconds are dropped.
        Assert.Equal("2:59", TextOf("txtTime"));
        Run("wait 179.7");
        Assert.Equal("0:00", TextOf("txtTime"));
        // The clock has reached zero, but the result panel comes only after a short delay.
        Assert.False(Shown("GameResult"));
        Run("wait 1.5");
        // The clock stays at 0:00 instead of running negative.
        Assert.Equal("0:00", TextOf("txtTime"));
        Assert.True(Shown("GameResult") && !Shown("GameControls"));
    }

    [Fact]
    public void TheCurrentDriftShowsStarsInBandsAndTheDriftMasterLabel()
    {
        PlayMap("SceneFreeDrive");
        // Each pair is a drift score and the label it should give: 10 gives one star, 21 two, 60
        // three, 75 and 76 four with +25, and 85 five with +35. A negative score of -5 leaves the
        // previous label in place, and 0 clears it.
        foreach ((int score, string stars) in new[] { (10, "*"), (21, "* *"), (60, "* * *"), (75, "* * * *\n +25"), (76, "* * * *\n +25"), (-5, "* * * *\n +25"), (0, ""), (85, "* * * * *\n +35") })
        {
            Run("set ScoreCountForCurrentDrift.scoreCount " + score);
            Assert.Equal(stars, TextOf("ScoreCountForCurrentDrift"));
        }
        Assert.False(Shown("txtDriftMaster"));
        // Once the drift has reached 95, the label is still visible 1.8 seconds later even though
        // the drift has fallen to 50; it is gone by 2.1 seconds.
        Run("set ScoreCountForCurrentDrift.scoreCount 95", "set ScoreCountForCurrentDrift.scoreCount 50", "wait 1.8");
        Assert.True(Shown("txtDriftMaster"));
        Run("wait 0.3");
        Assert.False(Shown("txtDriftMaster"));
    }

    [Fact]
    public void AFreeDriveRoundIsScoredPaidSubmittedAndFollowedByAnAd()
    {
        PlayMap("SceneFreeDrive");
        // Free Drive has a two-minute clock, so waiting 121 seconds ends the round.
        Assert.Equal("1:59", TextOf("txtTime"));
        string printed = Run("set ScoreCounter.scoreCount 2000", "set RCCCarControllerV2.sleep true", "wait 121");
        Assert.True(Shown("GameResult") && !Shown("GameResultButtons"));
        // An undamaged car adds 500 to the 2000 scored.
        Assert.Equal("2000 + 500 = 2500", TextOf("txtFinalScore"));
        // 1750 is 70% of 2500, and it is added to the starting 2000 to give 3750. The ad offer of
        // 1000 is 40% of 2500.
        Assert.Equal("1750", TextOf("txtFinalScoreCoins"));
        Assert.Equal("Get +1000 Coins", TextOf("btnTxtAd2"));
        Assert.Equal(3750, Coins);
        Assert.Contains("Score 2500 submitted to LEADERBOARD_ID_1", printed);
        // On this first play the play-count achievements read 10%, 1% and 0.1%, which matches one
        // play out of 10, 100 and 1000.
        foreach (string achievement in new[] { "SAFE_DRIFTER at 100", "WELCOME_TO_DRIFT_MASTER at 100", "DRIFT_PROFESSIONAL at 100", "START_YOUR_ENGINE at 10%", "100_AND_COUNTING at 1%", "ADDICT at 0.1%" })
        {
            Assert.Contains("YOUR_ACHIEVEMENT_ID_" + achievement, printed);
        }
        Assert.DoesNotContain("REAL_DRIFTER", printed);
        // The result buttons stay hidden until the interstitial ad has played, 2.5 seconds after
        // the round ends.
        Assert.Contains("Interstitial ad played", Run("wait 2.5"));
        Assert.True(Shown("GameResultButtons"));
        Run("click ReplayClicked");
        RunWhileIn("Load_GC");
        // The best score keeps the raw 2000, without the undamaged bonus.
        Assert.Equal("2000", TextOf("txtBestScore"));
    }

    [Fact]
    public void TestDrivePaysNothingWhileDesertPaysMoreAndUnlocksByThresholds()
    {
        string printed = PlayRound("SceneTestDrive", 3000, true);
        Assert.Equal("3000", TextOf("txtFinalScore"));
        Assert.Equal("Get +1500 Coins", TextOf("btnTxtAd2"));
        // Test Drive pays nothing, submits no score and reports no achievement, so the coins stay
        // at 2000.
        Assert.Equal(2000, Coins);
        Assert.DoesNotContain("submitted", printed);
        Assert.DoesNotContain("DRIFT", printed);
        // With the play count preset to 10 and the professional flag set, START_YOUR_ENGINE and
        // DRIFT_PROFESSIONAL are no longer reported for the Desert round.
        SecurePlayerPrefs.SetString("PlayingTimes", "10", "YOUR_PREFS_PASSWORD");
        SecurePlayerPrefs.SetString("driftProfessional", "1", "YOUR_PREFS_PASSWORD");
        Run("click GoHomeClicked");
        RunWhileIn("Load_GC");
        printed = PlayRound("SceneDesertDrive", 3500, true);
        // 3500 plus the 500 bonus gives 4000; 3600 is 90% of it and the offer of 1600 is 40% of
        // it.
        Assert.Equal("3600", TextOf("txtFinalScoreCoins"));
        Assert.Equal("Get +1600 Coins", TextOf("btnTxtAd2"));
        Assert.Contains("Score 4000 submitted to LEADERBOARD_ID_2", printed);
        Assert.Contains("REAL_DRIFTER at 100", printed);
        Assert.Contains("DRIFT_MASTER at 100", printed);
        Assert.DoesNotContain("DRIFT_PROFESSIONAL", printed);
        Assert.DoesNotContain("START_YOUR_ENGINE", printed);
        Assert.Contains("100_AND_COUNTING at 2%", printed);
    }

    [Fact]
    public void AnAdOnTheResultScreenAddsTheOfferedCoinsOnce()
    {
        PlayRound("SceneFreeDrive", 2000, false);
        AdColony.nextAdFails = true;
        Run("click ShowRewardedDuringPlayAd");
        Assert.Equal("Service not ready or blocked!!", TextOf("MessageText"));
        Assert.True(Shown("btnAds"));
        Run("click ShowRewardedDuringPlayAd");
        // 2000 at the start, plus 1400 for a damaged 2000-point round, plus the offered 1000,
        // gives 4400.
        Assert.Equal(4400, Coins);
        Assert.Equal("+1000 Added", TextOf("txtAdsCoins2"));
        // The ad button hides after it pays, so the reward can't be claimed a second time.
        Assert.True(Shown("txtAdsCoins2") && !Shown("btnAds"));
    }

    [Fact]
    public void MapsApplyTheQualityChosenInTheMenu()
    {
        PlayMap("SceneFreeDrive");
        // The saved choice is read when a map loads, so each choice is stored first and then
        // applied by a replay.
        foreach ((int choice, float shadowDistance) in new[] { (0, 20f), (1, 40f), (2, 150f), (3, 15f) })
        {
            PlayerPrefs.SetInt("QualityLevel", choice);
            Run("click ReplayClicked");
            RunWhileIn("Load_GC");
            Assert.Equal(shadowDistance, QualitySettings.shadowDistance);
        }
    }

    [Fact]
    public void PauseResumeQuitReplayAndHome()
    {
        PlayMap("SceneFreeDrive");
        Assert.Contains(Banner("shown"), Run("click PauseGameClicked", "wait 1"));
        Assert.True(Shown("GamePause") && !Shown("GameControls"));
        // The clock stood still through the second waited while paused.
        Assert.Equal("1:59", TextOf("txtTime"));
        Assert.Contains(Banner("hidden"), Run("click ResumeGameClicked", "wait 2"));
        Assert.Equal("1:58", TextOf("txtTime"));
        Run("key Escape");
        Assert.True(Shown("MessageQuitConfirm"));
        // The quit question freezes the game clock.
        Assert.Equal(0, Time.timeScale);
        Run("click MessageQuitConfirmCloseClicked");
        Assert.Equal(1, Time.timeScale);
        Run("click PauseGameClicked", "key Escape", "click MessageQuitConfirmCloseClicked");
        // When the question was asked over the pause menu, closing it keeps the pause and the
        // frozen clock.
        Assert.True(Shown("GamePause") && Time.timeScale == 0);
        Run("click ResumeGameClicked");
        Assert.Contains("Interstitial ad played", Run("click TimeCounter.StartTheInterstitialAd"));
        Assert.Contains("Interstitial ad played", Run("click ResultCanvasManager.StartTheInterstitialAd"));
        Application.internetReachability = NetworkReachability.NotReachable;
        Run("click ReplayClicked");
        // Replaying needs a connection, so offline it shows only the message.
        Assert.True(Shown("MessageNoConnection"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.Contains("Interstitial ad played", Run("click PauseGameClicked", "click ReplayUnPauseClicked"));
        RunWhileIn("Load_GC");
        Assert.Equal("FreeDrive", Scene);
        Run("click PauseGameClicked", "click GoHomeUnPauseClicked");
        RunWhileIn("Load_GC");
        Assert.Equal("MainMenu", Scene);
        // Going home from the pause menu must bring the time scale back to 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheSoundToggleTheLeaderboardAndSharingTheResult()
    {
        PlayMap("SceneFreeDrive");
        Run("set ResultCanvasManager.ToggleSfx.isOn false");
        Assert.True(Game.Obj("playerCar").GetComponent<AudioSource>().mute);
        Assert.Equal(0, PlayerPrefs.GetInt("sfxVol", 1));
        Run("set ResultCanvasManager.ToggleSfx.isOn true");
        Assert.False(Game.Obj("playerCar").GetComponent<AudioSource>().mute);
        Run("set ResultCanvasManager.ToggleSfx.isOn false", "click ReplayClicked");
        RunWhileIn("Load_GC");
        // The muted choice is saved, so the replayed map's toggle starts off.
        Assert.False(Game.Obj("ToggleSfx").GetComponent<Toggle>().isOn);
        Assert.Contains("Showing leaderboard LEADERBOARD_ID_1", Run("click showSpecificLeaderBoardUI"));
        Assert.Contains("Sharing \"Drift Master\": Check My Result on Drift Master Game on Free Drive Map with a 1920x1080 picture", Run("click btnShareResultWithScreenShot_Click"));
    }

    [Fact]
    public void NoAdsBoughtInTheMenuHoldsInTheMap()
    {
        Billing.PaidByTest = true;
        Run("click purchaseLevel3Coins");
        PlayMap("SceneRaceDrive");
        // The race button loads the Village scene.
        Assert.Equal("Village", Scene);
        Assert.DoesNotContain("shown", Run("click PauseGameClicked", "click ResumeGameClicked"));
        // 124 seconds outlasts the clock, and with ads removed the result buttons appear without
        // an interstitial.
        Assert.DoesNotContain("Interstitial", Run("wait 124"));
        Assert.True(Shown("GameResultButtons"));
    }
}
