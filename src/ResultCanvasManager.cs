using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the pause, result and quit UI. Ads are touched only when the stored NoAds value is not
/// exactly "Yes", and the default "No" counts as showing ads. Time.timeScale is 0 while paused or
/// asking to quit.
/// </summary>
public class ResultCanvasManager : MonoBehaviour
{
    public GameObject GameControls;
    public GameObject GamePause;
    public GameObject MessageNoConnection;
    public GameObject MessageQuitConfirm;
    public Toggle ToggleSfx;
    int sfxVolume;
    bool isSfxLoading;
    public Sprite imgSfxOn, imgSfxOff;
    #region Custom Game Code Services

    /// <summary>
    /// Shows the specific leader board ui.
    /// </summary>
    //Shows the specific leaderboard
    public void showSpecificLeaderBoardUI()
    {
        // SceneIndex must be a valid index into SceneLeaderBoards in both branches.
        if (SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.DISCONNECTED)
        {
            SA_Singleton<UM_GameServiceManager>.Instance.Connect();
            // When disconnected, the board opens only if the state already reads CONNECTED once
            // Connect returns; otherwise this call shows nothing.
            if (SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
            {
                SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(CanvasManager.SceneLeaderBoards[CanvasManager.SceneIndex]);
            }
        }
        else
        {
            SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(CanvasManager.SceneLeaderBoards[CanvasManager.SceneIndex]);
        }
    }

    #endregion


    #region Custom Code Setup

    //initialize the ads actions
    /// <summary>
    /// Initializes the actions.
    /// </summary>
    void InitializeActions()
    {
        // Called before every load because the handlers below remove themselves once a load
        // succeeds or fails.
        UM_AdManager.ResetActions(); //Cleaning the actions
        UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded;
        UM_AdManager.OnInterstitialLoadFail += HandleOnInterstitialLoadFail;
        UM_AdManager.OnInterstitialClosed += HandleOnInterstitialClosed;
    }

    //interstitial closed actions
    /// <summary>
    /// Handles the on interstitial closed.
    /// </summary>
    void HandleOnInterstitialClosed()
    {
        // Closed removes only itself; after a successful load it is the last handler still
        // attached.
        UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;

    }

    //Interstitial Load Fail Actions
    /// <summary>
    /// Handles the on interstitial load fail.
    /// </summary>
    void HandleOnInterstitialLoadFail()
    {
        // A failed load detaches all three handlers, so none fires again until
        // LoadTheInterstitialAd subscribes them anew.
        UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
        UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
        UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
    }

    //Interstitial  Load Actions 
    /// <summary>
    /// Handles the on interstitial loaded.
    /// </summary>
    void HandleOnInterstitialLoaded()
    {
        // Closed stays attached so it can detach itself when the shown ad is dismissed.
        UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
        UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
    }


    /// <summary>
    /// Starts the interstitial ad.
    /// </summary>
    //Main Scene custom handlers
    public void StartTheInterstitialAd()
    {
        ShowTheInterstitialAd();
        LoadTheInterstitialAd();
    }
    #endregion


    #region Ads

    //interstitial 3. Reload Action
    /// <summary>
    /// Loads the the interstitial ad.
    /// </summary>
    //method to reload intersitstial ad
    void LoadTheInterstitialAd()
    {
        //first initialize the actions again
        InitializeActions();
        UM_AdManager.LoadInterstitialAd();
    }


    //interstitial 2. Presentation/ Show
    /// <summary>
    /// Shows the the interstitial ad.
    /// </summary>
    //method to show interstitial ad
    void ShowTheInterstitialAd()
    {
        UM_AdManager.ShowInterstitialAd();
    }

    //Show and Destroy the banner here
    /// <summary>
    /// Shows the the banner.
    /// </summary>
    //method to show banner ad
    void ShowTheBanner()
    {
        UM_AdManager.ShowBanner(CanvasManager.bannerId);
    }

    /// <summary>
    /// Hides the the banner.
    /// </summary>
    //method to hide banner ad
    void HideTheBanner()
    {
        UM_AdManager.HideBanner(CanvasManager.bannerId);
    }


    /// <summary>
    /// Refreshes the the banner.
    /// </summary>
    //method to refresh banner ad
    void RefreshTheBanner()
    {
        UM_AdManager.RefreshBanner(CanvasManager.bannerId);
    }

    /// <summary>
    /// Destroys the the banner.
    /// </summary>
    //method to destroy banner ad
    void DestroyTheBanner()
    {
        UM_AdManager.DestroyBanner(CanvasManager.bannerId);
        CanvasManager.bannerId = 0;
    }
    #endregion


    #region Unity Code

    /// <summary>
    /// Awake this instance.
    /// </summary>
    // Use this for initialization
    void Awake()
    {
        // A missing key counts as sound on (1).
        sfxVolume = PlayerPrefs.GetInt("sfxVol", 1);
        // While set, the next ToggleSfxVolume call only clears this flag. Start clears it straight
        // away when sound is off.
        isSfxLoading = true;
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Freezes time-driven gameplay while the quit dialog is open;
            // MessageQuitConfirmCloseClicked sets it back to 1 unless the pause menu is up.
            Time.timeScale = 0;
            MessageQuitConfirm.SetActive(true);
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        //only load the ads if the user has not bought the NoAds option
        if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
        {
            //Initializing the actions
            InitializeActions();

            //interstitial 1. Initialize
            UM_AdManager.Init();

            //interstitial 4. load
            LoadTheInterstitialAd();

            //hide the banner
            HideTheBanner();
        }


        SetQuality();
        // Only the sound-on branch writes the pref back; the off branch leaves the stored value as
        // it is.
        if (sfxVolume == 1)
        {
            ToggleSfx.isOn = true;
            ToggleSfx.GetComponent<Image>().sprite = imgSfxOn;
            PlayerPrefs.SetInt("sfxVol", 1);
        }
        else
        {
            ToggleSfx.isOn = false;
            ToggleSfx.GetComponent<Image>().sprite = imgSfxOff;
            isSfxLoading = false;
        }
    }

    //method to Initalize the quality settings
    /// <summary>
    /// Sets the quality.
    /// </summary>
    void SetQuality()
    {
        // Stored preset 0, 1 or 2 maps to quality index 1, 2 or 5, and any other stored value
        // leaves index 0. Example: stored 2 gives index 5.
        int QualityLevel = 0;

        switch (PlayerPrefs.GetInt("QualityLevel", 0))
        {
            case 0:
                QualityLevel = 1;
                break;
            case 1:
                QualityLevel = 2;
                break;
            case 2:
                QualityLevel = 5;
                break;
            default:
                break;
        }
        // true also applies expensive changes such as anti-aliasing right away.
        QualitySettings.SetQualityLevel(QualityLevel, true);
    }

    //toggle the volume
    /// <summary>
    /// Toggles the sfx volume.
    /// </summary>
    public void ToggleSfxVolume()
    {
        if (isSfxLoading)
        {
            isSfxLoading = false;
        }
        else
        {
            //Get All the audio sources in the scene
            AudioSource[] audioSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
            // The stored pref, not the Toggle state, decides the direction, so each call flips it.
            // Only AudioSources on active objects that exist now are changed; ones created later
            // keep their own mute.
            if (PlayerPrefs.GetInt("sfxVol", 1) == 0)
            {
                PlayerPrefs.SetInt("sfxVol", 1);
                ToggleSfx.GetComponent<Image>().sprite = imgSfxOn;
                //unmute all audio sources
                foreach (AudioSource anAudioSource in audioSources)
                {
                    anAudioSource.mute = false;
                }
            }
            else
            {
                PlayerPrefs.SetInt("sfxVol", 0);
                ToggleSfx.GetComponent<Image>().sprite = imgSfxOff;
                //mute all audio sources
                foreach (AudioSource anAudioSource in audioSources)
                {
                    anAudioSource.mute = true;
                }
            }

        }

    }

    //pause game clicked event
    /// <summary>
    /// Pauses the game clicked.
    /// </summary>
    public void PauseGameClicked()
    {
        // The banner is visible only while the pause menu is up; resume, home and replay hide it
        // again.
        if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
        {
            //show the banner
            ShowTheBanner();
        }

        Time.timeScale = 0;
        GamePause.SetActive(true);
        GameControls.SetActive(false);
    }

    //Continue Game Clicked
    /// <summary>
    /// Resumes the game clicked.
    /// </summary>
    public void ResumeGameClicked()
    {
        if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
        {
            HideTheBanner();
        }

        Time.timeScale = 1;
        GamePause.SetActive(false);
        GameControls.SetActive(true);
    }

    //Go Home
    /// <summary>
    /// Goes the home clicked.
    /// </summary>
    public void GoHomeClicked()
    {
        if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
        {
            HideTheBanner();
        }

        // SceneIndex is set to 4 before Load_GC starts loading.
        CanvasManager.SceneIndex = 4;
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Load_GC");//Load the game central to reload all assets
    }

    //Go Home onPause
    /// <summary>
    /// Goes the home un pause clicked.
    /// </summary>
    public void GoHomeUnPauseClicked()
    {
        if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
        {
            HideTheBanner();
        }

        // timeScale carries over across scene loads, so it is reset here or the next scene would
        // start frozen.
        Time.timeScale = 1;
        CanvasManager.SceneIndex = 4;
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Load_GC");//Load the game central to reload all assets        
    }

    //Replay clicked
    /// <summary>
    /// Replays the clicked.
    /// </summary>
    public void ReplayClicked()
    {
        //Check the internet Connectivity
        if (CheckInternetConnectivity.CheckForInternetConnection())
        {
            if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
            {
                HideTheBanner();
            }

            // SceneIndex is left as it is, unlike the home buttons, which set 4.
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Load_GC");//Load the game central to reload all assets
        }
        else
        {
            // Without a connection nothing is loaded and only the message is shown.
            MessageNoConnection.SetActive(true);
        }
    }

    //Replay on Pause
    /// <summary>
    /// Replays the un pause clicked.
    /// </summary>
    public void ReplayUnPauseClicked()
    {
        //Check the internet Connectivity
        if (CheckInternetConnectivity.CheckForInternetConnection())
        {
            // The pause left timeScale at 0, so it is restored before loading.
            Time.timeScale = 1;
            if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes")
            {
                HideTheBanner();
                // Shows the current ad, then reattaches the handlers and loads the next one.
                ShowTheInterstitialAd();
                LoadTheInterstitialAd();
            }

            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Load_GC");//Load the game central to reload all assets
        }
        else
        {
            MessageNoConnection.SetActive(true);
        }
    }

    //No Connection Message Close
    /// <summary>
    /// Messages the no connection close clicked.
    /// </summary>
    public void MessageNoConnectionCloseClicked()
    {
        MessageNoConnection.SetActive(false);
    }

    //Quit Confirm Message Close
    /// <summary>
    /// Messages the quit confirm close clicked.
    /// </summary>
    public void MessageQuitConfirmCloseClicked()
    {
        MessageQuitConfirm.SetActive(false);
        Time.timeScale = GamePause.activeSelf ? 0 : 1;
    }

    /// <summary>
    /// Messages the quit confirm yes clicked.
    /// </summary>
    public void MessageQuitConfirmYesClicked()
    {
        Application.Quit();
        Time.timeScale = 1;
    }
    #endregion

    #region Custom Code for Sharing

    /// <summary>
    /// Btns the share result with screen shot_ click.
    /// </summary>
    public void btnShareResultWithScreenShot_Click()
    {

        StartCoroutine(PostScreenshot());
    }

    /// <summary>
    /// Posts the screenshot.
    /// </summary>
    /// <returns>The screenshot.</returns>
    IEnumerator PostScreenshot()
    {


        // ReadPixels must run after the frame has finished rendering, so wait for the end of the
        // frame first.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        // RGB24 keeps no alpha; false means no mipmaps.
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        texture.ReadPixels(new UnityEngine.Rect(0, 0, width, height), 0, 0);
        // Apply uploads the pixels written by ReadPixels to the GPU copy.
        texture.Apply();
        // SceneIndex must also be in range for CustomSceneNames.
        UM_ShareUtility.ShareMedia("Drift Master", "Check My Result on Drift Master Game on " + CanvasManager.CustomSceneNames[CanvasManager.SceneIndex], texture);
        //make sure to destroy texture
        UnityEngine.Object.Destroy(texture);
    }
    #endregion
}
