/*
 * Covers the main menu: the banner, coins, purchases, rewarded ads, car selection, buying and
 * paint, the control and map menus, connection checks, rate-us prompts, sign-in, leaderboards,
 * achievements and quality settings. Each test clicks buttons by handler name through the GameTest
 * helpers and reads back shown panels, label texts, coins and the lines that the stubbed services
 * print. Billing.PaidByTest and the ad stubs' next-result flags choose whether a purchase or an ad
 * succeeds. Calls to Game.Start relaunch the menu over the saved prefs to check what persists.
 */
using System;
using System.Reflection;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Gives, in CarNames order, the cars that GameObject.Find returns, which is the car currently
    /// shown.
    /// </summary>
    static string[] ShownCars => CanvasManager.CarNames.Where(car => GameObject.Find(car) != null).ToArray();

    /// <summary>
    /// Gives the material of one numbered part of the selected car, found by the car's name
    /// followed by "Part" and the number.
    /// </summary>
    static Material Part(int part) => GameObject.Find(CanvasManager.CarNames[CanvasManager.CarIndex] + "Part" + part).GetComponent<MeshRenderer>().material;

    [Fact]
    public void OpeningTheMenuShowsTheBannerTheThirdCarAndTheCoins()
    {
        Assert.Contains(Banner("created at UpperCenter and shown"), started);
        // The menu opens on the car named 3rdcar, and the coin label shows the starting 2000.
        Assert.Equal(new[] { "3rdcar" }, ShownCars);
        Assert.Contains("CoinsLabel: 2000", started);
        Assert.False(Shown("MessageRateUs"));
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        Run("key Escape");
        Assert.True(Shown("MessageQuitConfirm"));
        Run("click MessageQuitConfirmCloseClicked");
        Assert.False(Shown("MessageQuitConfirm"));
        Run("key Escape", "click MessageQuitConfirmYesClicked");
        Assert.True(Game.HasQuit);
    }

    [Fact]
    public void AnUnpaidCoinPackAddsNothing()
    {
        Run("click purchaseLevel4Coins");
        Assert.Equal("purchase Failed", TextOf("MessageText"));
        Assert.True(Shown("MessageMenu"));
        // A failed purchase leaves the coins unchanged.
        Assert.Equal(2000, Coins);
    }

    [Fact]
    public void PaidCoinPacksAddCoinsAndTheBiggerOnesRemoveAds()
    {
        // PaidByTest makes the billing stub report purchases as paid.
        Billing.PaidByTest = true;
        // The smallest pack doesn't hide the banner, while the level 3 pack does.
        Assert.DoesNotContain("hidden", Run("click purchaseLevel1Coins"));
        Assert.Equal("50,000 Coins Added", TextOf("MessageText"));
        Assert.Contains(Banner("hidden"), Run("click purchaseLevel3Coins"));
        Assert.Equal("200,000 Coins Added", TextOf("MessageText"));
        // 2000 + 50,000 + 200,000 = 252,000.
        Assert.Equal(252000, Coins);
        // A relaunch shows no banner, so the removal of ads is saved.
        Assert.DoesNotContain("Banner", Game.Start());
    }

    [Fact]
    public void FreeCoinAdsTakeTurnsAndPayOnlyWhenFinished()
    {
        // The first ad goes to AdColony and the next to Unity Ads, and each finished ad adds 750:
        // 2000 to 2750, then 3500.
        Assert.Contains("AdColony rewarded ad", Run("click ShowRewardedAd 1"));
        Assert.Equal(2750, Coins);
        Assert.True(Shown("MessageAddedCoins"));
        Assert.Contains("Unity Ads rewardedVideo: Finished", Run("click ShowRewardedAd 1"));
        Assert.Equal(3500, Coins);
    }

    [Fact]
    public void SkippedFailedAndMissingAdsSaySoAndPayNothing()
    {
        // Each flag covers only the next ad, so later clicks see the services working again.
        AdColony.nextAdFails = true;
        Run("click ShowRewardedAd 1");
        Assert.Equal("Service not ready or blocked!!", TextOf("MessageText"));
        UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Skipped;
        Run("click ShowRewardedAd 1");
        Assert.Equal("The ad was skipped before reaching the end", TextOf("MessageText"));
        AdColony.nextAdUnavailable = true;
        // While AdColony has no ad available, it is not called.
        Assert.DoesNotContain("AdColony", Run("click ShowRewardedAd 2"));
        UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Failed;
        Run("click ShowRewardedAd 2");
        Assert.Equal("The ad failed to be shown or blocked", TextOf("MessageText"));
        UnityEngine.Advertisements.Advertisement.nextAdUnavailable = true;
        // With Unity Ads unavailable the request goes to AdColony, which pays; the coins end at
        // 2750, so only this one ad out of the five clicks paid.
        Assert.Contains("AdColony rewarded ad", Run("click ShowRewardedAd 1"));
        Assert.Equal(2750, Coins);
    }

    [Fact]
    public void CarSelectionWrapsRoundTheCarsWithTheirStatsAndPrices()
    {
        Run("click SinglePlayerClicked");
        Assert.True(Shown("CarSelection") && Shown("btnNext") && Shown("CarSelectionPaint"));
        // The first car's bars for engine, speed, drifting and handling.
        Assert.Equal(new[] { 0.50f, 0.55f, 0.55f, 0.45f }, new[] { "Engine", "Speed", "Drifting", "Handling" }.Select(s => Game.Obj("Img" + s + "BGValue").GetComponent<Image>().fillAmount));
        Run("click showNextCar");
        Assert.Equal(new[] { "Charger" }, ShownCars);
        Assert.Equal("30,000", TextOf("txtCost"));
        // A car not yet owned swaps the Next button for a Buy button.
        Assert.True(Shown("btnBuyCar") && !Shown("btnNext"));
        Run("click showPreviousCar", "click showPreviousCar", "click showPreviousCar", "click showPreviousCar");
        Assert.Equal(new[] { "Lambo" }, ShownCars);
        // Lambo has a price in money, not in coins.
        Assert.Equal("5 $ ", TextOf("txtCost"));
        Run("click showNextCar");
        Assert.Equal(new[] { "StartCar" }, ShownCars);
        Assert.Equal(0.35f, Game.Obj("ImgEngineBGValue").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void BuyingACarTakesItsPriceAndCountsIt()
    {
        Run("click SinglePlayerClicked", "click showNextCar", "click BuyCarClicked");
        // With only 2000 coins the 30,000 Charger can't be bought, so the shop opens instead.
        Assert.True(Shown("CartMenu"));
        SetCoins(100000);
        Run("click BuyCarClicked");
        Assert.True(Shown("MessageBuyConfirm"));
        Assert.Contains("Achievement ACHIEVEMENT_ID_CARS_COLLECTOR at 100%", Run("click MessageBuyConfirmYesClicked"));
        // 100,000 - 30,000 = 70,000.
        Assert.Equal(70000, Coins);
        Assert.True(Shown("btnNext") && !Shown("MessageBuyConfirm"));
        // A second car bought gives no achievement, and a third gives CARS_INSATIABLE.
        Assert.DoesNotContain("Achievement", Run("click showNextCar", "click BuyCarClicked", "click MessageBuyConfirmYesClicked"));
        Assert.Contains("ACHIEVEMENT_ID_CARS_INSATIABLE", Run("click showPreviousCar", "click showPreviousCar", "click showPreviousCar", "click BuyCarClicked", "click MessageBuyConfirmYesClicked"));
    }

    [Fact]
    public void TheSportCarIsBoughtOnlyByAPaidPurchase()
    {
        // Three steps back from the first car reach the sport car, which is sold for money, so
        // without PaidByTest the purchase fails.
        Run("click SinglePlayerClicked", "click showPreviousCar", "click showPreviousCar", "click showPreviousCar", "click BuyCarClicked");
        Assert.Equal("purchase Failed", TextOf("MessageText"));
        Assert.True(Shown("btnBuyCar"));
        Billing.PaidByTest = true;
        Run("click BuyCarClicked");
        Assert.Equal("Sport Car Unlocked", TextOf("MessageText"));
        Assert.True(Shown("btnNext") && !Shown("btnBuyCar"));
    }

    [Fact]
    public void FiveFinishedAdsWinACar()
    {
        Run("click SinglePlayerClicked", "click showNextCar", "click ShowRewardedAd 2");
        // The first finished ad leaves four of the five needed, and the button shows the count
        // left.
        Assert.Equal("4 ads remaining to unlock this car", TextOf("MessageText"));
        Assert.True(Shown("BtnWatchAds") && !Shown("btnNext"));
        Assert.Equal("4", TextOf("btnTxtAdsCost"));
        // The fifth ad unlocks the car and reports the collector achievement.
        Assert.Contains("ACHIEVEMENT_ID_CARS_COLLECTOR", Run("click ShowRewardedAd 2", "click ShowRewardedAd 2", "click ShowRewardedAd 2", "click ShowRewardedAd 2"));
        Assert.True(Shown("btnNext") && !Shown("BtnWatchAds"));
    }

    [Fact]
    public void PaintIsAppliedPerPartAndComesBack()
    {
        Run("click SinglePlayerClicked", "click btnImgChangeColorClicked");
        Assert.True(Shown("CarPaintBtns") && !Shown("BtnsLeftRight"));
        // Each button takes red, green and blue values for one set of parts.
        Run("click ChangeCarColor 1 0 0", "click ChangeCarReflectColor 0 1 0", "click ChangeCarGlassColor 0 0 1", "click ChangeCarWheelReflectColor 1 1 0", "click ChangeCarShininess 0.5 0.5 0.5");
        // The glass part keeps an alpha of 0.5 whatever color is chosen.
        Assert.Equal(new Color(0, 0, 1, 0.5f), Part(3).GetColor("_Color"));
        Assert.Equal(0.5f, Part(0).GetFloat("_Shininess"), 3);
        // The relaunch rebuilds the car from saved prefs, so the checks below show that each color
        // was saved.
        Game.Start();
        Assert.Equal(new Color(1, 0, 0, 1), Part(0).GetColor("_Color"));
        Assert.Equal(new Color(0, 1, 0, 1), Part(0).GetColor("_ReflectColor"));
        Assert.Equal(new Color(0, 0, 1, 0.5f), Part(3).GetColor("_Color"));
        // The wheel reflect color goes to parts 6 to 9.
        Assert.All(new[] { 6, 7, 8, 9 }, part => Assert.Equal(new Color(1, 1, 0, 1), Part(part).GetColor("_ReflectColor")));
    }

    [Fact]
    public void ControlAndMapMenusGoForwardAndBack()
    {
        Run("click SinglePlayerClicked", "click NextOfCarSelectionBottomClicked");
        Assert.True(Shown("CarControlMenu") && !Shown("GameObjects"));
        // Choosing a control type saves it, hides the banner and opens map selection; going back
        // shows the banner again.
        Assert.Contains(Banner("hidden"), Run("click CarControlTypeClicked 2"));
        Assert.Equal(2, PlayerPrefs.GetInt("Control", 0));
        Assert.True(Shown("TerrainSelection"));
        Assert.Contains(Banner("shown"), Run("click BackTerrainSelectionClicked"));
        Assert.True(Shown("CarControlMenu") && !Shown("TerrainSelection"));
        Run("click BackCarControlClicked");
        Assert.True(Shown("CarSelection") && Shown("GameObjects") && !Shown("CarControlMenu"));
    }

    [Fact]
    public void AMapButtonShowsTheLoadingPanelThenLoadsTheMap()
    {
        // The label is taken before the load, because the scene change destroys the menu and the
        // name can't be looked up afterwards.
        Text percentage = Game.Obj("txtLoadingPercentage").GetComponent<Text>();
        Run("click SinglePlayerClicked", "click NextOfCarSelectionBottomClicked", "click CarControlTypeClicked 1", "click SceneDesertDrive");
        Assert.True(Shown("TerrainSelectionLoading"));
        RunWhileIn("MainMenu");
        // On the first frame of the loading scene the label still reads 0%.
        Assert.Equal("0% Loading..", percentage.text);
        Assert.Equal("Load_GC", Scene);
        RunWhileIn("Load_GC");
        Assert.Equal("Desert", Scene);
        // Desert is stored as scene index 2.
        Assert.Equal(2, CanvasManager.SceneIndex);
    }

    [Fact]
    public void OfflineTheMenuSaysThereIsNoConnection()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        foreach (string button in new[] { "SinglePlayerClicked", "NextOfCarSelectionBottomClicked", "CarControlTypeClicked 1", "SceneTestDrive", "SceneFreeDrive", "SceneDesertDrive", "SceneRaceDrive" })
        {
            // The message is closed first, so each button's own click must show it again.
            Run("click MessageNoConnectionCloseClicked", "click " + button);
            Assert.True(Shown("MessageNoConnection"), button);
        }
        Assert.False(Shown("CarSelection") || Shown("CarControlMenu") || Shown("TerrainSelectionLoading"));
    }

    [Fact]
    public void MenusAndLinksOpen()
    {
        Run("click SettingsClicked");
        Assert.True(Shown("SettingsMenu"));
        Run("click SettingsCloseClicked", "click CartMenuClicked");
        Assert.True(Shown("CartMenu") && !Shown("SettingsMenu"));
        Run("click CartMenuCloseClicked", "click MessageComingSoon");
        Assert.Equal("Coming Soon", TextOf("MessageText"));
        Assert.Contains("Sharing \"Drift Master\": I recommend you this game", Run("click btnShare_Click"));
        Assert.Contains("Opening https://www.facebook.com/", Run("click btnFacebook_Click"));
        Assert.Contains("Opening https://play.google.com/store/apps/developer", Run("click GoToOurGamesClicked"));
        Run("click MessageRateUsClicked");
        Assert.Contains("Opening https://play.google.com/store/apps/details", Run("click RateNowClicked"));
        Assert.False(Shown("MessageRateUs"));
    }

    [Fact]
    public void RateUsAsksAfterTenPlaysUntilRatedOrRefused()
    {
        // A count of 10 doesn't prompt but 11 does; after Later, 21 doesn't prompt but 22 does;
        // after Never, 22 no longer prompts.
        PlayerPrefs.SetInt("RateUsPlayingTimes", 10);
        Game.Start();
        Assert.False(Shown("MessageRateUs"));
        PlayerPrefs.SetInt("RateUsPlayingTimes", 11);
        Game.Start();
        Assert.True(Shown("MessageRateUs"));
        Run("click RateLaterClicked");
        PlayerPrefs.SetInt("RateUsPlayingTimes", 21);
        Game.Start();
        Assert.False(Shown("MessageRateUs"));
        PlayerPrefs.SetInt("RateUsPlayingTimes", 22);
        Game.Start();
        Assert.True(Shown("MessageRateUs"));
        Run("click RateNeverClicked");
        Game.Start();
        Assert.False(Shown("MessageRateUs"));
    }

    [Fact]
    public void TheMenuSignsInAndItsButtonsSignInAfreshAndOut()
    {
        // The launch signs in at once and labels the player with the account name.
        Assert.Contains("playerLabel:  " + Environment.UserName, started);
        Assert.Equal(96, Game.Obj("PlayerImage").GetComponent<Image>().sprite.texture.width);
        string printed = Run("click ConncetButtonPress");
        // The connect button signs out before signing in again.
        Assert.True(printed.IndexOf("Signed out") < printed.IndexOf("Signed in as"));
        Assert.Contains("playerLabel:  Sign In", Run("click DisconncetButtonPress"));
        Run("click ConncetButtonPress");
        Game.Start();
        // After reconnecting, a relaunch and two more connects, each service event must still hold
        // a single handler, read by reflection from its static field.
        Run("click ConncetButtonPress", "click ConncetButtonPress");
        foreach (string handlers in new[] { "OnPlayerConnected", "OnPlayerDisconnected" })
        {
            Assert.Single(((Delegate)typeof(UM_GameServiceManager).GetField(handlers, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GetInvocationList());
        }
    }

    [Fact]
    public void LeaderboardsAndAchievementsShowSigningInFirst()
    {
        Assert.Contains("Showing the leaderboards", Run("click showLeaderBoardsUI"));
        Run("click DisconncetButtonPress");
        // When signed out, showing achievements or leaderboards signs in first.
        Assert.Matches("Signed in as(.|\n)*Showing the achievements", Run("click showAchievementsUI"));
        Run("click DisconncetButtonPress");
        Assert.Matches("Signed in as(.|\n)*Showing the leaderboards", Run("click showLeaderBoardsUI"));
    }

    [Fact]
    public void ScoresAndAchievementsByCall()
    {
        Assert.Contains("Score 101 submitted to YOUR_LEADERBOARD_ID", Run("click SubmitLeaderBoardFreeDriveScore"));
        Assert.Contains("GetCurrentPlayerLeaderBoardHiScore: 101", Run("click GetCurrentPlayerLeaderBoardHiScore YOUR_LEADERBOARD_ID"));
        Assert.Contains("Achievement A at 100%", Run("click PlayServiceManager.UnlockAchievement A"));
        // Increments add up: 20 and then 10 give 30%.
        Assert.Contains("Achievement B at 30%", Run("click IncrementAchievement B 20", "click IncrementAchievement B 10"));
        Assert.Contains("Achievements reset", Run("click ResetAchievements"));
        // After the reset the progress starts again from zero, so 10 gives 10%.
        Assert.Contains("Achievement B at 10%", Run("click IncrementAchievement B 10"));
    }

    [Fact]
    public void QualityChoiceIsSavedAndShadowsAndSkyboxToggle()
    {
        // The dropdown's change event saves the choice.
        Run("set QualityManager.ddlQuality.value 2");
        Assert.Equal(2, PlayerPrefs.GetInt("QualityLevel", 0));
        QualitySettings.SetQualityLevel(3, true);
        Run("click ToggleShadows", "click IncreaseQualityLevel", "click DecreaseQualityLevel", "click DecreaseQualityLevel");
        // With shadows toggled off, the shadow distance stays 0 through the level changes.
        Assert.Equal(0, QualitySettings.shadowDistance);
        Run("click ToggleShadows", "click IncreaseQualityLevel");
        // Toggling the shadows back on and raising the level gives a distance of 150.
        Assert.Equal(150, QualitySettings.shadowDistance);
        Run("click ToggleSkybox");
        // Turning the skybox off switches the main camera to a solid color, and turning it back on
        // restores the skybox.
        Assert.Equal(CameraClearFlags.SolidColor, Camera.main.clearFlags);
        Run("click ToggleSkybox");
        Assert.Equal(CameraClearFlags.Skybox, Camera.main.clearFlags);
    }
}
