/*
 * Runs the main-menu canvas of a car game. It shows one car model at a time with its stats and
 * price, and unlocks cars with coins, rewarded video ads or an in-app purchase. Navigation moves
 * through panels by switching GameObjects on and off: main menu, car selection, control type,
 * terrain choice, and a loading screen that loads a scene asynchronously. CarIndex, SceneIndex and
 * bannerId are static, so the chosen car, the chosen map and the banner survive a scene change.
 * Ownership, the ads counter, ad removal and the owned-car count are kept in SecurePlayerPrefs;
 * paint colours, control type and rate-prompt state are kept in plain PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;

/// <summary>
/// Each public GameObject below is a panel, button or label assigned in the Inspector. Methods only
/// show and hide these with SetActive and never create UI.
/// </summary>
public class CanvasManager : MonoBehaviour
{
    public GameObject GameObjects;
    public GameObject GameMenuTop;
    public GameObject CartMenu;
    public GameObject MessageMenu;
    public GameObject MessageAddedCoins;
    public GameObject MessageNoConnection;
    public GameObject MessageQuitConfirm;
    public GameObject MessageBuyConfirm;
    public GameObject MessageRateUs;
    public GameObject MessageText;
    public GameObject GameMenuBottom;
    public GameObject CarSelection;
    public GameObject CarSelectionPrices;
    public GameObject CarSelectionBottom;
    public GameObject TerrainSelection;
    public GameObject TerrainSelectionBottom;
    public GameObject CarControlMenu;
    public GameObject CarControlMenuBottom;
    public GameObject TerrainSelectionLoading;
    public GameObject SettingsMenu;
    public GameObject DriftMasterLogoAndShare;
    public GameObject ImgEngineBGValue;
    public GameObject ImgSpeedBGValue;
    public GameObject ImgDriftingBGValue;
    public GameObject ImgHandlingBGValue;
    public GameObject CarSelectionPaint;
    public GameObject BtnsLeftRight;
    public GameObject CarPaintBtns;
    public GameObject btnCarSelectionBottomBack;
    public GameObject CarPaintBottom;
    /// <summary>
    /// Holds one model per car, in the same order as CarNames and CarPrices. After any car switch
    /// exactly one model is active. Each model's first child must have children at index 0, 3 and 6
    /// to 9, because the paint methods reach the body, glass and wheel renderers through those
    /// positions.
    /// </summary>
    public GameObject[] CarMeshObjs;
    public GameObject    btnNext;
    public GameObject btnBuyCar;
    public GameObject BtnWatchAds;
    public GameObject pnlBuyRaceDrive;
    public GameObject ImgCost;
    public GameObject txtCost;
    public GameObject btnImgAdsCost;
    public GameObject btnTxtAdsCost;

    // AsyncLoader Elements
    public Image imgLoadingBar;
    /// <summary>
    /// Its Text component is cached in Awake as txtLoadingPercent, and LoadingCoroutine writes the
    /// percentage into it every frame.
    /// </summary>
    public GameObject txtLoadingPercentage;

    /// <summary>
    /// Loaded from the "Control" key in Awake. CarControlTypeClicked writes the player's new choice
    /// back to the same key.
    /// </summary>
    private int Control;
    private Text txtMessage;
    private Text txtLoadingPercent;
    /// <summary>
    /// These achievement ids are passed to UnlockAchievement by CheckAchievements.
    /// </summary>
    string achievement_cars_collector = "ACHIEVEMENT_ID_CARS_COLLECTOR";
    string achievement_cars_insatiable = "ACHIEVEMENT_ID_CARS_INSATIABLE";
    string achievement_world_explorer = "ACHIEVEMENT_ID_WORLD_EXPLORER";
    /// <summary>
    /// The coin reward for a completed FreeMoney ad, used by both the AdColony and the Unity Ads
    /// callbacks.
    /// </summary>
    int coinsToBeAdded = 750;

    /// <summary>
    /// A value of -1 means no car has been chosen during this run, and showLastPlayedCar replaces
    /// it with 2. Because the field is static, returning to the menu scene shows the car that was
    /// last selected.
    /// </summary>
    public static int CarIndex = -1;
    /// <summary>
    /// The position in SceneNames, CustomSceneNames and SceneLeaderBoards. A Scene* button sets it
    /// just before loading, and the static field carries it into the next scene.
    /// </summary>
    public static int SceneIndex = 0;
    /// <summary>
    /// Zero means no banner has been created yet. Start creates the banner once and only shows it
    /// on later visits; DestroyTheBanner puts the value back to zero.
    /// </summary>
    public static int bannerId= 0;
    public static string[] SceneNames ={"TestDrive", "FreeDrive", "Desert", "Village", "MainMenu"};
    public static string[] CustomSceneNames = { "Test Drive Map", "Free Drive Map", "Desert Map", "Village Map", "MainMenu" };
    public static string[] SceneLeaderBoards = { "No Leader Board Here", "LEADERBOARD_ID_1", "LEADERBOARD_ID_2", "LEADERBOARD_ID_3" };
    /// <summary>
    /// These names are built into prefs keys, for example "isCar" + "Charger" + "Purchased" gives
    /// "isCarChargerPurchased", and "Charger" + "Color" gives "ChargerColor". Renaming an entry
    /// leaves its saved ownership and paint behind under the old key.
    /// </summary>
    public static string[] CarNames = { "StartCar", "AdsCar", "3rdcar", "Charger", "Chalenger", "Camaro", "Mustang", "R8", "Lambo" };
    /// <summary>
    /// Holds one value per car, in CarNames order.
    /// </summary>
    public static float[] CarDriftPoints = { 0.9f, 0.95f, 1f, 1.2f, 1.25f, 1.3f, 1.35f, 1.4f, 1.55f };

    /// <summary>
    /// OnPurchaseFlowFinishedAction compares these ids with result.product.id to decide what to
    /// grant.
    /// </summary>
    public const string PRODUCT_level_1_coins="level1coins";
    public const string PRODUCT_level_2_coins = "level2coins";
    public const string PRODUCT_level_3_coins = "level3coins";
    public const string PRODUCT_level_4_coins = "level4coins";
    public const string PRODUCT_lambo_unlock = "lambounlock";

    // CarIndex     0          1          2         3           4          5         6          7        8
    // CarNames  "StartCar","AdsCar","3rdcar", "Charger","Chalenger", "Camaro","Mustang"    , "R8"   , "Lambo"
    float[,] CarFactors = new float[,] { {  0.35f    ,   0.50f      ,   0.50f     ,   0.40f      },    //StartCar
                                         {  0.45f    ,   0.55f      ,   0.50f     ,   0.40f      },   //AdsCar
                                        {   0.50f   ,    0.55f     ,   0.55f      ,   0.45f    } ,    //3rd
                                         { 0.55f    ,   0.60f    ,   0.60f     ,   0.50f      },    //Charger
                                         {0.60f ,   0.65f     ,  0.65f      ,  0.60f     },    //Chalenger
                                         { 0.65f ,   0.70f  ,  0.70f   ,  0.40f    },              //Camaro
                                         { 0.70f,   0.75f   ,     0.75f    , 0.65f      }, //Mustang
                                         {0.70f, 0.75f ,  0.78f, 0.65f }, //R8
                                         {0.95f , 0.95f, 0.95f, 0.95f    } //Lambo
                                       };

    /// <summary>
    /// The coin price for each CarIndex. LoadDetails treats indices 0 to 2 as free by their index,
    /// not by this value. The entry at index 8 is only displayed with " $ " and is never deducted,
    /// because BuyCarClicked sends that car to an in-app purchase.
    /// </summary>
    int[] CarPrices = { 0, 0, 0, 30000, 70000, 110000, 150000, 220000, 5 };
    /// <summary>
    /// Supplies the default for the stored "TotalCarAds" count when nothing is stored yet. With a
    /// zero entry, a missing value parses to 0 and CheckIsAllAdsShown shows the unlocked layout.
    /// </summary>
    int[] CarAdsPrices = {0,0,0,0,0,0,0,0,0};

    /// <summary>
    /// Caches the Text components that the dialogs and the loader write into, and initialises the
    /// purchase manager so the IsInited checks can pass later. It also configures AdColony with one
    /// app id and two zones; ShowAdColony later asks for zone 1.
    /// </summary>
    void Awake()
    {
        txtMessage = MessageText.GetComponent<Text>();
        txtLoadingPercent = txtLoadingPercentage.GetComponent<Text>();

        SA_Singleton<UM_InAppPurchaseManager>.Instance.Init();
        Control = PlayerPrefs.GetInt("Control", 0);

        AdColony.Configure("version:1.1.7,store:google", "ADCOLONY_APP_ID", new string[] { "ADCOLONY_ZONE_ID_1", "ADCOLONY_ZONE_ID_2" });
    }

    // Use this for initialization
    void Start()
    {
        // Activate the Ads Banner
        if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
        {
            // Banner setup runs only while "NoAds" is not "Yes". Coin packs 3 and 4 set that flag,
            // so after buying either of them no banner is created or shown on later starts.
            InitializeActions();
            UM_AdManager.Init();
            // The static id persists across scene loads. Only the first Start of a run creates a
            // banner; returning to the menu re-shows the existing one.
            if (CanvasManager.bannerId == 0)
            {
                CreateTheAdBanner();
            }
            else
            {
                ShowTheBanner();
            }
        }

        // Rate US
        int RateUsClicked = PlayerPrefs.GetInt("RateUsClicked", 0);
        // The prompt needs "RateUsClicked" to be 0 and a play count above both 10 and the next-ask
        // value. For example, count 11 with the default ask value 9 shows it. After
        // RateLaterClicked at count 11, the ask value becomes 21, so the prompt returns at count
        // 22.
        if (RateUsClicked == 0)
        {
            int RateUsPlayingTimes = PlayerPrefs.GetInt("RateUsPlayingTimes", 0);
            int RateUsNextTimeAsk = PlayerPrefs.GetInt("NextRateUsAsk", 9);
            if (RateUsPlayingTimes > 10 && RateUsPlayingTimes > RateUsNextTimeAsk)
            {
                MessageRateUs.SetActive(true);
            }
        }


        // Runs after the banner and rate checks, so the menu opens with the remembered car and its
        // saved paint.
        showLastPlayedCar();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape, which is also the Android back button, opens a confirmation dialog instead of
        // quitting at once; MessageQuitConfirmYesClicked performs the quit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MessageQuitConfirm.SetActive(true);
        }
    }

    /// <summary>
    /// Every achievement unlock in this class goes through this single call to the game service
    /// manager.
    /// </summary>
    public void UnlockAchievement(string AchievementId)
    {
        SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(AchievementId);
    }

    //----------------------------------------------Purchase---------------------------------
    public void purchaseLevel1Coins()
    {
        // The purchase request is sent only once the purchase manager reports that it is
        // initialised; before that, a tap does nothing. The handler is subscribed just before each
        // request and unsubscribes itself when the flow finishes, and the other purchase methods
        // follow the same pattern.
        if (SA_Singleton<UM_InAppPurchaseManager>.Instance.IsInited)
        {

            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;

            SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(PRODUCT_level_1_coins);
        }
       
    }

    public void purchaseLevel2Coins()
    {
        if (SA_Singleton<UM_InAppPurchaseManager>.Instance.IsInited)
        {

            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;

            SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(PRODUCT_level_2_coins);
        }

    }

    public void purchaseLevel3Coins()
    {
        if (SA_Singleton<UM_InAppPurchaseManager>.Instance.IsInited)
        {

            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;

            SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(PRODUCT_level_3_coins);
        }

    }

    public void purchaseLevel4Coins()
    {
        if (SA_Singleton<UM_InAppPurchaseManager>.Instance.IsInited)
        {

            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;

            SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(PRODUCT_level_4_coins);
        }

    }

    /// <summary>
    /// Private, and reached only from BuyCarClicked when CarIndex is 8.
    /// </summary>
    void purchaseLambo()
    {
        if (SA_Singleton<UM_InAppPurchaseManager>.Instance.IsInited)
        {

            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;

            SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(PRODUCT_lambo_unlock);
        }

    }

    /// <summary>
    /// Receives the outcome of every purchase flow. Each product id is tested in its own if, and
    /// because the constants differ, one result grants at most one product.
    /// </summary>
    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        // Removes the handler first, so the next purchase method's subscription does not add a
        // second copy for the following flow.
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;

        if (result.isSuccess)
        {
            if (result.product.id == PRODUCT_level_1_coins)
            {
                TotalCoins.staticInstance.AddCoins(50000);
                txtMessage.text = "50,000 Coins Added";
                MessageMenu.SetActive(true);
            }

            if (result.product.id == PRODUCT_level_2_coins)
            {
                TotalCoins.staticInstance.AddCoins(100000);
                txtMessage.text = "100,000 Coins Added";
                MessageMenu.SetActive(true);
            }


            // Packs 3 and 4 also store "NoAds" as "Yes" and hide the current banner at once, which
            // turns off every banner check in this class from then on.
            if (result.product.id == PRODUCT_level_3_coins)
            {
                TotalCoins.staticInstance.AddCoins(200000);
                SecurePlayerPrefs.SetString("NoAds", "Yes", "YOUR_PREFS_PASSWORD");
                HideTheBanner();
                txtMessage.text = "200,000 Coins Added";
                MessageMenu.SetActive(true);
            }

            if (result.product.id == PRODUCT_level_4_coins)
            {
                TotalCoins.staticInstance.AddCoins(300000);
                SecurePlayerPrefs.SetString("NoAds", "Yes", "YOUR_PREFS_PASSWORD");
                HideTheBanner();
                txtMessage.text = "300,000 Coins Added";
                MessageMenu.SetActive(true);
            }

            if(result.product.id == PRODUCT_lambo_unlock)
            {
                // The key is built from CarIndex at the moment the result arrives, giving
                // "isCarLamboPurchased" only if the selected car is still index 8. The refresh and
                // achievement count then run exactly as they do after a coin purchase.
                SecurePlayerPrefs.SetString("isCar" + CarNames[CarIndex] + "Purchased", "1", "YOUR_PREFS_PASSWORD");
                CheckIsPurchased();
                CheckAchievements();
                txtMessage.text = "Sport Car Unlocked";
                MessageMenu.SetActive(true);
            }
        }
        else
        {
            // Any result with isSuccess false ends up here with one generic message.
            txtMessage.text = "purchase Failed";
            MessageMenu.SetActive(true);
        }
    }
    //--------------------------------------------------Ads--------------------------------------------
    private void InitializeActions()
    {
        UM_AdManager.ResetActions();
    }

    private void CreateTheAdBanner()
    {
        // The returned id is kept in the static field so that later Show, Hide, Refresh and
        // Destroy calls address the same banner after scene changes.
        CanvasManager.bannerId= UM_AdManager.CreateAdBanner(TextAnchor.UpperCenter);
    }

    private void ShowTheBanner()
    {
        UM_AdManager.ShowBanner(CanvasManager.bannerId);
    }

    private void HideTheBanner()
    {
        UM_AdManager.HideBanner(CanvasManager.bannerId);
    }

    private void RefreshTheBanner()
    {
        UM_AdManager.RefreshBanner(CanvasManager.bannerId);
    }

    private void DestroyTheBanner()
    {
        UM_AdManager.DestroyBanner(CanvasManager.bannerId);
        // Resetting to zero makes the next Start create a new banner instead of showing the
        // destroyed id.
        CanvasManager.bannerId= 0;
    }

    /// <summary>
    /// The int adsType passed from UI buttons to ShowRewardedAd must match these values: 1 for
    /// FreeMoney and 2 for WinCar.
    /// </summary>
    enum AppAdsType {
        FreeMoney = 1,
        WinCar
    }

    // Ads Reward
    public void ShowRewardedAd(int adsType)
    {
        // The stored flag alternates networks across calls. The default 1 makes the first call
        // store 0 and use AdColony; the next call stores 1 and uses Unity Ads, and so on.
        int isUnityAds = PlayerPrefs.GetInt("isUnityAds", 1);

        
         if (isUnityAds>0)
        {
            PlayerPrefs.SetInt("isUnityAds", 0);

            ShowAdColony(adsType);
        }
        else
        {
            PlayerPrefs.SetInt("isUnityAds", 1);

            ShowUnityAds(adsType);
            
        }
    }

    void ShowAdColony(int adsType)
    {
        // Both reward types use zone 1. OnV4VCResult is assigned rather than added to, so only the
        // handler for the most recently requested type receives the result.
        string zoneId = "ADCOLONY_ZONE_ID_1";


        if (adsType == (int)CanvasManager.AppAdsType.FreeMoney)
        {
            AdColony.OnV4VCResult = OnV4VCResultFreeMoney;

            if (AdColony.IsV4VCAvailable(zoneId))
            {
                AdColony.ShowV4VC(false, zoneId);
            }
            else
            {
                // An unavailable FreeMoney ad is only logged. An unavailable WinCar ad below
                // produces no log and no message.
                Debug.Log("V4VC Ad Not Available");
            }
        }
        else if (adsType == (int)CanvasManager.AppAdsType.WinCar)
        {

            AdColony.OnV4VCResult = OnV4VCResultWinCar;

            if (AdColony.IsV4VCAvailable(zoneId))
            {
                AdColony.ShowV4VC(false, zoneId);
            }
        }

    }

    /// <summary>
    /// success gives the fixed coinsToBeAdded reward; the name and amount from the ad network are
    /// ignored.
    /// </summary>
    void OnV4VCResultFreeMoney(bool success, string name, int amount)
    {
        if (success)
        {
            TotalCoins.staticInstance.AddCoins(coinsToBeAdded);
            MessageAddedCoins.SetActive(true);
        }
        else
        {
            txtMessage.text = "Service not ready or blocked!!";
            MessageMenu.SetActive(true);
        }
    }

    void OnV4VCResultWinCar(bool success, string name, int amount)
    {
        if (success)
        {
            // A completed ad takes one from the remaining count, and CheckIsAllAdsShown then
            // redraws the buttons from the stored "TotalCarAds" value. When the count reaches 0
            // the car counts as owned for achievements; otherwise the player sees, for example, "2
            // ads remaining to unlock this car".
            TotalAds.staticInstance.DecreaseOneAd();
            CheckIsAllAdsShown();
            if (TotalAds.staticInstance.getAdsCount() == 0)
            {
                CheckAchievements();
            }
            else
            {
                txtMessage.text = TotalAds.staticInstance.getAdsCount().ToString() + " ads remaining to unlock this car";
                MessageMenu.SetActive(true);
            }
        }
        else
        {
            txtMessage.text = "Service not ready or blocked!!";
            MessageMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Uses the "rewardedVideo" placement. If that placement is not ready, the call falls back to
    /// AdColony, so one press can reach AdColony even on a Unity Ads turn.
    /// </summary>
    void ShowUnityAds(int adsType)
    {
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            if (adsType == (int)CanvasManager.AppAdsType.FreeMoney)
            {
                var options = new ShowOptions
                {
                    resultCallback = HandleShowResultFreeMoney
                };
                UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
            }
            else if (adsType == (int)CanvasManager.AppAdsType.WinCar)
            {
                var options = new ShowOptions
                {
                    resultCallback = HandleShowResultWinCar
                };
                UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
            }
        }
        else
        {
            ShowAdColony(adsType);
        }
    }

    /// <summary>
    /// Only Finished grants coins. Skipped and Failed show a message and give nothing.
    /// </summary>
    void HandleShowResultFreeMoney(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:

                TotalCoins.staticInstance.AddCoins(coinsToBeAdded);
                MessageAddedCoins.SetActive(true);
                break;
            case ShowResult.Skipped:
                txtMessage.text = "The ad was skipped before reaching the end";
                MessageMenu.SetActive(true);
                break;
            case ShowResult.Failed:
                txtMessage.text = "The ad failed to be shown or blocked";
                MessageMenu.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// On Finished, follows the same decrement, redraw and achievement path as OnV4VCResultWinCar.
    /// </summary>
    void HandleShowResultWinCar(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                TotalAds.staticInstance.DecreaseOneAd();
                CheckIsAllAdsShown();
                if (TotalAds.staticInstance.getAdsCount() == 0)
                {
                    CheckAchievements();
                }
                else
                {
                    txtMessage.text = TotalAds.staticInstance.getAdsCount().ToString() + " ads remaining to unlock this car";
                    MessageMenu.SetActive(true);
                }
                break;
            case ShowResult.Skipped:
                txtMessage.text = "The ad was skipped before reaching the end";
                MessageMenu.SetActive(true);
                break;
            case ShowResult.Failed:
                txtMessage.text = "The ad failed to be shown or blocked";
                MessageMenu.SetActive(true);
                break;
        }
    }

    //---------------------------------------Car Selections and Control----------------------------

    void showLastPlayedCar()
    {
        // Hides every model so that only the one chosen below is visible.
        for (int i = 0; i <= CarMeshObjs.Length - 1; i++)
        {
            CarMeshObjs[i].SetActive(false);
        }

        // A value of -1 only occurs before any selection in this run, so the menu then opens on
        // the car at index 2.
        if (CarIndex == -1)
        {
            CarIndex = 2;
        }

        // Restores saved paint here, but not stats or price, because the selection panel is still
        // hidden; SinglePlayerClicked later calls LoadDetails.
        CarMeshObjs[CarIndex].SetActive(true);

        applyCarColors();
    }

    public void showNextCar()
    {
        // Wraps around the model list. With 9 models, index 8 becomes 9 and then 0.
        CarIndex++;

        if (CarIndex > (CarMeshObjs.Length - 1))
        {
            CarIndex = 0;
        }

        for (int i = 0; i <= CarMeshObjs.Length - 1; i++)
        {
            CarMeshObjs[i].SetActive(false);
        }

        CarMeshObjs[CarIndex].SetActive(true);

        LoadDetails();
        
    }

    public void showPreviousCar()
    {
        // Wraps backwards. With 9 models, index 0 becomes -1 and then 8.
        CarIndex--;

        if (CarIndex < 0)
        {
            CarIndex = CarMeshObjs.Length -1 ;
        }

        for (int i = 0; i <= CarMeshObjs.Length - 1; i++)
        {
            CarMeshObjs[i].SetActive(false);
        }

        // The previous model is not activated here; LoadDetails activates the model at CarIndex
        // before doing anything else.
        LoadDetails();
    }

    /// <summary>
    /// First hides every price, buy, ads and paint widget, then turns on only the set for the
    /// current car. This prevents widgets from the previous car from staying visible.
    /// </summary>
    void LoadDetails()
    {
        CarMeshObjs[CarIndex].SetActive(true);

        ShowCarInfo();

        applyCarColors();

        ImgCost.SetActive(false);
        txtCost.SetActive(false);
        btnImgAdsCost.SetActive(false);
        btnTxtAdsCost.SetActive(false);
        CarSelectionPrices.SetActive(false);
        CarSelectionPaint.SetActive(false);

        btnNext.SetActive(false);
        btnBuyCar.SetActive(false);
        BtnWatchAds.SetActive(false);

        // Indices 0, 1 and 2 are always open, with Next and paint available and no ownership
        // check.
        if (CarIndex < 3)
        {
            btnNext.SetActive(true);
            btnBuyCar.SetActive(false);
            BtnWatchAds.SetActive(false);
            CarSelectionPaint.SetActive(true);
        }
        else
        {
            CheckIsPurchased();
        }

    }

    /// <summary>
    /// Reads one shared "TotalCarAds" entry and falls back to CarAdsPrices[CarIndex] when nothing
    /// is stored. At 0 it shows Next and paint; otherwise it shows the watch-ads button with the
    /// remaining count. A stored value that is not an integer makes int.Parse throw.
    /// </summary>
    public void CheckIsAllAdsShown()
    {
        if (int.Parse(SecurePlayerPrefs.GetString("TotalCarAds", CarAdsPrices[CarIndex].ToString(), "YOUR_PREFS_PASSWORD")) == 0)
        {
            btnNext.SetActive(true);
            btnBuyCar.SetActive(false);
            BtnWatchAds.SetActive(false);
            btnImgAdsCost.SetActive(false);
            btnTxtAdsCost.SetActive(false);
            CarSelectionPrices.SetActive(false);
            CarSelectionPaint.SetActive(true);
            
        }
        else
        {
            btnNext.SetActive(false);
            btnBuyCar.SetActive(false);
            BtnWatchAds.SetActive(true);
            btnImgAdsCost.SetActive(true);
            btnTxtAdsCost.SetActive(true);
            CarSelectionPrices.SetActive(true);
            CarSelectionPaint.SetActive(false);

            btnTxtAdsCost.GetComponent<Text>().text = SecurePlayerPrefs.GetString("TotalCarAds", CarAdsPrices[CarIndex].ToString(), "YOUR_PREFS_PASSWORD");

        }
    }

    /// <summary>
    /// A car is owned when its "isCar&lt;Name&gt;Purchased" entry parses to 1; the default "0"
    /// means locked. A locked car shows its price formatted with N0, so 150000 appears as "150,000"
    /// where the culture groups thousands with commas, and index 8 shows "5 $ ".
    /// </summary>
    public void CheckIsPurchased()
    {
        if (int.Parse(SecurePlayerPrefs.GetString("isCar" + CarNames[CarIndex] + "Purchased", "0", "YOUR_PREFS_PASSWORD")) == 1)
        {
            btnNext.SetActive(true);
            btnBuyCar.SetActive(false);
            BtnWatchAds.SetActive(false);
            ImgCost.SetActive(false);
            txtCost.SetActive(false);
            CarSelectionPrices.SetActive(false);
            CarSelectionPaint.SetActive(true);
        }
        else
        {
            btnNext.SetActive(false);
            btnBuyCar.SetActive(true);
            BtnWatchAds.SetActive(false);
            ImgCost.SetActive(true);
            txtCost.SetActive(true);
            CarSelectionPrices.SetActive(true);
            CarSelectionPaint.SetActive(false);
            txtCost.GetComponent<Text>().text = CarPrices[CarIndex].ToString("N0");
            if (CarIndex == 8)
            {
                txtCost.GetComponent<Text>().text = CarPrices[CarIndex].ToString("N0") + " $ ";
            }
        }
    }

    /// <summary>
    /// The count starts from "3", which covers the three free cars, and each unlock adds one. The
    /// first purchase reaches 4 and unlocks the collector achievement, and the third reaches 6 and
    /// unlocks the insatiable one. Counts of 5, or 7 and above, unlock nothing.
    /// </summary>
    void CheckAchievements()
    {
        int noOfOwnedCars = int.Parse(SecurePlayerPrefs.GetString("NoOfOwnedCars", "3", "YOUR_PREFS_PASSWORD"));
        noOfOwnedCars++;
        SecurePlayerPrefs.SetString("NoOfOwnedCars", noOfOwnedCars.ToString(), "YOUR_PREFS_PASSWORD");

        if(noOfOwnedCars== 4)
        {
            UnlockAchievement(achievement_cars_collector);
        }else if(noOfOwnedCars == 6)
        {
            UnlockAchievement(achievement_cars_insatiable);
        }
    }

    /// <summary>
    /// Chooses between three paths. Index 8 goes to the in-app purchase. Not enough coins opens the
    /// shop, for example 20,000 coins against a 30,000 price. Otherwise the confirm dialog opens,
    /// and only that dialog deducts the coins.
    /// </summary>
    public void BuyCarClicked()
    {
        if (CarIndex == 8)
        {//lambo is bought by purchase
            purchaseLambo();
        }
        else if (TotalCoins.staticInstance.getCoinsCount() < CarPrices[CarIndex])
        {
            CartMenu.SetActive(true);
        }
        else
        {
            MessageBuyConfirm.SetActive(true);
        }
    }

    /// <summary>
    /// The four CarFactors columns, in order, fill the engine, speed, drifting and handling bars.
    /// Image.fillAmount expects values between 0 and 1.
    /// </summary>
    void ShowCarInfo()
    {
        ImgEngineBGValue.GetComponent<Image>().fillAmount = CarFactors[CarIndex, 0];
        ImgSpeedBGValue.GetComponent<Image>().fillAmount = CarFactors[CarIndex, 1];
        ImgDriftingBGValue.GetComponent<Image>().fillAmount = CarFactors[CarIndex, 2];
        ImgHandlingBGValue.GetComponent<Image>().fillAmount = CarFactors[CarIndex, 3];
    }

    /// <summary>
    /// The colour comes from the Image of the button being clicked, taken from the EventSystem's
    /// selected object. It is saved with Color.ToString so that GetColorFromString can read it back
    /// when the car is shown again.
    /// </summary>
    public void ChangeCarColor()
    {
        Color btnColor = EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color;
        // Reading .material gives this renderer its own material instance, so the change does not
        // affect other objects that share the original material.
        CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_Color", btnColor);
        PlayerPrefs.SetString(CarNames[CarIndex] + "Color",btnColor.ToString());
    }

    public void ChangeCarReflectColor()
    {
        Color btnColor = EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color;
        CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", btnColor);

        PlayerPrefs.SetString(CarNames[CarIndex] + "ReflectColor", btnColor.ToString());
    }

    public void ChangeCarShininess()
    {
        Color btnColor = EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color;
        // The button colour's grayscale value becomes the float shininess; this setting is not
        // written to prefs.
        CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.SetFloat("_Shininess", btnColor.grayscale);
    }

    public void ChangeCarGlassColor()
    {
        Color btnColor = EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color;
        // Lowers the alpha by 0.5, so a fully opaque swatch with alpha 1 gives glass with alpha
        // 0.5.
        btnColor.a-=0.5f;
        CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(3).GetComponent<MeshRenderer>().material.SetColor("_Color", btnColor);

        PlayerPrefs.SetString(CarNames[CarIndex] + "GlassColor", btnColor.ToString());
    }

    public void ChangeCarWheelReflectColor()
    {
        Color btnColor = EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color;
        // Children 6 to 9 are the four wheels, and all of them get the same reflect colour.
        CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(6).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", btnColor);
        CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(7).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", btnColor);
        CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(8).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", btnColor);
        CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(9).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", btnColor);

        PlayerPrefs.SetString(CarNames[CarIndex] + "WheelsReflectColor", btnColor.ToString());
    }

    /// <summary>
    /// Reapplies each saved paint part for the current car. An empty-string default marks a key
    /// that was never saved, and in that case the material is left unchanged.
    /// </summary>
    void applyCarColors()
    {
        if (PlayerPrefs.GetString(CarNames[CarIndex] + "Color", string.Empty) != string.Empty) {
            Color getColor = GetColorFromString(PlayerPrefs.GetString(CarNames[CarIndex] + "Color"));
            CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_Color",getColor);
        }

        if (PlayerPrefs.GetString(CarNames[CarIndex] + "ReflectColor", string.Empty) != string.Empty)
        {
            Color getColor = GetColorFromString(PlayerPrefs.GetString(CarNames[CarIndex] + "ReflectColor"));
            CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", getColor);
        }

        if (PlayerPrefs.GetString(CarNames[CarIndex] + "GlassColor", string.Empty) != string.Empty)
        {
            Color getColor = GetColorFromString(PlayerPrefs.GetString(CarNames[CarIndex] + "GlassColor"));
            CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(3).GetComponent<MeshRenderer>().material.SetColor("_Color", getColor);
        }

        if (PlayerPrefs.GetString(CarNames[CarIndex] + "WheelsReflectColor", string.Empty) != string.Empty)
        {
            Color getColor = GetColorFromString(PlayerPrefs.GetString(CarNames[CarIndex] + "WheelsReflectColor"));
            CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(6).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", getColor);
            CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(7).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", getColor);
            CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(8).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", getColor);
            CarMeshObjs[CarIndex].transform.GetChild(0).GetChild(9).GetComponent<MeshRenderer>().material.SetColor("_ReflectColor", getColor);
        }
    }

    /// <summary>
    /// Parses the text between the first "(" and the first ")" as four comma-separated floats. For
    /// "RGBA(1.000, 0.500, 0.000, 1.000)", '(' is at 4 and ')' at 31, so 26 characters are split
    /// into "1.000", " 0.500" and so on. float.Parse accepts the leading spaces. Fewer than four
    /// numbers throws IndexOutOfRangeException.
    /// </summary>
    public static Color GetColorFromString(string colorString)
    {
        // RGBA (1.0, 1.0, 0.0, 0.0) and this would give you "1.0, 1.0, 0.0, 0.0"
        int openParenthesis = colorString.IndexOf("(");
        int numbersLength = colorString.IndexOf(")") - openParenthesis - 1;
        string numbersText = colorString.Substring(openParenthesis + 1, numbersLength);

        // Get your numbers into an array of strings
        string[] numberStrings = numbersText.Split(',');

        float r;
        float g;
        float b;
        float a;

        // floats need to be parsed because they are coming from a string
        r = float.Parse(numberStrings[0]);
        g = float.Parse(numberStrings[1]);
        b = float.Parse(numberStrings[2]);
        a = float.Parse(numberStrings[3]);
        return new Color(r, g, b, a);
    }
    //Button Events

    public void btnShare_Click()
    {
        UM_ShareUtility.ShareMedia("Drift Master", "I recommend you this game: https://play.google.com/store/apps/details?id=com.examplestudio.DriftMaster");
    }

    public void btnFacebook_Click()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }

    /// <summary>
    /// Switches to paint mode by hiding the paint entry button, the left and right arrows and the
    /// back button, so the car cannot change while it is being painted. btnCarPaintBackClicked
    /// reverses this.
    /// </summary>
    public void btnImgChangeColorClicked()
    {
        //Change Color
        CarSelectionPaint.SetActive(false);
        BtnsLeftRight.SetActive(false);
        btnCarSelectionBottomBack.SetActive(false);

        CarPaintBtns.SetActive(true);
        CarPaintBottom.SetActive(true);
    }

    public void btnCarPaintBackClicked()
    {
        CarSelectionPaint.SetActive(true);
        BtnsLeftRight.SetActive(true);
        btnCarSelectionBottomBack.SetActive(true);

        CarPaintBtns.SetActive(false);
        CarPaintBottom.SetActive(false);
    }

    public void CartMenuClicked()
    {
        CartMenu.SetActive(true);
    }

    public void GoToOurGamesClicked()
    {
        // Only these two platforms open a page; on any other platform the button does nothing.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL("");
                break;
            case RuntimePlatform.Android:
                Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
                break;
        }
    }

    public void SettingsClicked()
    {
        SettingsMenu.SetActive(true);
    }

    public void SettingsCloseClicked()
    {
        SettingsMenu.SetActive(false);
    }

    public void MessageMenuCloseClicked()
    {
        MessageMenu.SetActive(false);
    }

    public void MessageAddedCoinsCloseClicked()
    {
        MessageAddedCoins.SetActive(false);
    }

    public void MessageNoConnectionCloseClicked()
    {
        MessageNoConnection.SetActive(false);
    }

    public void MessageQuitConfirmCloseClicked()
    {
        MessageQuitConfirm.SetActive(false);
    }

    public void MessageQuitConfirmYesClicked()
    {
        Application.Quit();//Close the Game
    }

    public void MessageBuyConfirmCloseClicked()
    {
        MessageBuyConfirm.SetActive(false);
    }

    /// <summary>
    /// Only reachable after BuyCarClicked has confirmed that the coins cover CarPrices[CarIndex].
    /// The coins are deducted first, then ownership is stored, then the buttons and achievements
    /// are refreshed.
    /// </summary>
    public void MessageBuyConfirmYesClicked()
    {
        TotalCoins.staticInstance.deductCoins(CarPrices[CarIndex]);
        SecurePlayerPrefs.SetString("isCar" + CarNames[CarIndex] + "Purchased", "1", "YOUR_PREFS_PASSWORD");
        CheckIsPurchased();
        CheckAchievements();
        MessageBuyConfirm.SetActive(false);
    }

    public void MessageComingSoon()
    {
        txtMessage.text = "Coming Soon";
        MessageMenu.SetActive(true);
    }

    public void MessageRateUsClicked()
    {
        MessageRateUs.SetActive(true);
    }

    public void MessageRateUsCloseClicked()
    {
        MessageRateUs.SetActive(false);
    }

    public void RateNowClicked()
    {
        // Setting the flag to 1 stops Start from ever showing the prompt again; RateNeverClicked
        // does the same without opening the store.
        PlayerPrefs.SetInt("RateUsClicked", 1);
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL("");
                break;
            case RuntimePlatform.Android:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.DriftMaster");
                break;
        }
        MessageRateUs.SetActive(false);
    }

    public void RateLaterClicked()
    {
        PlayerPrefs.SetInt("RateUsClicked", 0);
        int RateUsPlayingTimes = PlayerPrefs.GetInt("RateUsPlayingTimes", 0);
        // Moves the next prompt 10 plays past the current count. For example, count 15 gives 25,
        // so the prompt next appears at 26.
        PlayerPrefs.SetInt("NextRateUsAsk", RateUsPlayingTimes + 10);
        MessageRateUs.SetActive(false);
    }

    public void RateNeverClicked()
    {
        PlayerPrefs.SetInt("RateUsClicked", 1);
        MessageRateUs.SetActive(false);
    }

    public void CartMenuCloseClicked()
    {
        CartMenu.SetActive(false);
    }

    public void SinglePlayerClicked()
    {
        // Each step forward in the menu requires an internet connection; without one, only the
        // no-connection dialog appears. When connected, any open dialogs are closed before the
        // selection panel and the car details are shown.
        if (CheckInternetConnectivity.CheckForInternetConnection())
        {
            SettingsMenu.SetActive(false);
            MessageMenu.SetActive(false);
            MessageNoConnection.SetActive(false);
            MessageAddedCoins.SetActive(false);

            GameMenuBottom.SetActive(false);

            CarSelection.SetActive(true);
            CarSelectionBottom.SetActive(true);
            LoadDetails();
        }
        else
        {
            MessageNoConnection.SetActive(true);
        }
    }

    public void BackClicked()
    {
        GameMenuBottom.SetActive(true);
        CarSelection.SetActive(false);
        CarSelectionBottom.SetActive(false);
    }

    public void NextOfCarSelectionBottomClicked()
    {
        // Hides the 3D scene objects and the logo while the control-type menu is shown;
        // BackCarControlClicked brings them back.
        if (CheckInternetConnectivity.CheckForInternetConnection())
        {
            MessageMenu.SetActive(false);
            MessageAddedCoins.SetActive(false);
            MessageNoConnection.SetActive(false);

            CarSelection.SetActive(false);
            CarSelectionBottom.SetActive(false);
            GameObjects.SetActive(false);
            DriftMasterLogoAndShare.SetActive(false);
            CarControlMenu.SetActive(true);
            CarControlMenuBottom.SetActive(true);
        }
        else
        {
            MessageNoConnection.SetActive(true);
        }
    }

    /// <summary>
    /// Saves DrivingType to the "Control" key, where the Awake of a later menu load picks it up.
    /// The banner is hidden while the terrain list is shown.
    /// </summary>
    public void CarControlTypeClicked(int DrivingType)
    {
        if (CheckInternetConnectivity.CheckForInternetConnection())
        {
            if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
            {
                HideTheBanner();
            }

            MessageMenu.SetActive(false);
            MessageAddedCoins.SetActive(false);
            MessageNoConnection.SetActive(false);

            CarControlMenu.SetActive(false);
            CarControlMenuBottom.SetActive(false);
            TerrainSelection.SetActive(true);
            TerrainSelectionBottom.SetActive(true);
            pnlBuyRaceDrive.SetActive(false);

            PlayerPrefs.SetInt("Control", DrivingType);
        }
        else
        {
            MessageNoConnection.SetActive(true);
        }

    }

    public void BackCarControlClicked()
    {
        if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
        {
            // The banner hidden by CarControlTypeClicked is shown again when the player returns to
            // car selection, unless ads were removed.
            ShowTheBanner();
        }

        GameMenuBottom.SetActive(false);
        CarControlMenu.SetActive(false);
        CarControlMenuBottom.SetActive(false);
        GameObjects.SetActive(true);

        CarSelection.SetActive(true);
        CarSelectionBottom.SetActive(true);
        DriftMasterLogoAndShare.SetActive(true);

        
    }

    public void BackTerrainSelectionClicked()
    {
        if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
        {
            ShowTheBanner();
        }

        GameMenuBottom.SetActive(false);
        TerrainSelection.SetActive(false);
        TerrainSelectionBottom.SetActive(false);

        CarControlMenu.SetActive(true);
        CarControlMenuBottom.SetActive(true);
    }

    public void SceneTestDrive()
    {
        if (CheckInternetConnectivity.CheckForInternetConnection())
        {
            // Every map loads the same "Load_GC" scene. SceneIndex is the only value that tells
            // which map was chosen, so it must be set before LoadScene is called.
            SceneIndex = 0;



            LoadScene("Load_GC");

        }
        else
        {
            MessageNoConnection.SetActive(true);
        }




    }

    public void SceneFreeDrive()
    {
        if (CheckInternetConnectivity.CheckForInternetConnection())
        {
            SceneIndex = 1;
            LoadScene("Load_GC");
        }
        else
        {
            MessageNoConnection.SetActive(true);
        }
    }

    public void SceneDesertDrive()
    {
        if (CheckInternetConnectivity.CheckForInternetConnection())
        {
            SceneIndex = 2;
            LoadScene("Load_GC");
        }
        else
        {
            MessageNoConnection.SetActive(true);
        }
    }

    /// <summary>
    /// Sets index 3, which is "Village" in SceneNames.
    /// </summary>
    public void SceneRaceDrive()//it was changed to village drive
    {
        if (CheckInternetConnectivity.CheckForInternetConnection())
        {
            SceneIndex = 3;
            LoadScene("Load_GC");
        }
        else
        {
            MessageNoConnection.SetActive(true);
        }
    }

    /// <summary>
    /// Replaces the terrain panel with the loading panel, hides the banner, then starts the
    /// coroutine that drives the progress bar.
    /// </summary>
    public void LoadScene(string SceneName)
    {
        MessageMenu.SetActive(false);
        MessageNoConnection.SetActive(false);
        TerrainSelection.SetActive(false);
        TerrainSelectionBottom.SetActive(false);

        TerrainSelectionLoading.SetActive(true);
        if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
        {
            HideTheBanner();
        }
        StartCoroutine(LoadingCoroutine(SceneName));
    }

    IEnumerator LoadingCoroutine(string SceneName)
    {
        // The loading panel is already active, so it stays on screen for at least one second
        // before the load starts.
        yield return new WaitForSeconds(1);

        AsyncOperation Async = SceneManager.LoadSceneAsync(SceneName);

        while (!Async.isDone)
        {
            // Unity reports load progress up to 0.9 before the scene activates, so dividing by 0.9
            // maps that range to a full bar. For example, progress 0.45 gives a fill of 0.5 and
            // the text "50% Loading..".
            float FillAmount = (Async.progress/0.9f);
            imgLoadingBar.fillAmount = FillAmount;
            txtLoadingPercent.text = (FillAmount * 100).ToString("N0")+"% Loading..";
            yield return null;
        }

    }
}
