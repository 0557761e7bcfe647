/*
 * Runs a round countdown for a driving scene and, when time runs out, settles the round and
 * handles the ads around it. StartTimeCounting clears the stop flag. Update then subtracts frame
 * time, while a coroutine copies the minutes and seconds to the screen every 0.2 seconds. Once
 * time is up, the coroutine stops the player's car and stores the best score; except in scene
 * index 0 it also adds a no-damage bonus, pays coins, and reports to achievements and the
 * leaderboard while connected. A rewarded video then offers CoinsToAdd, credited by the callbacks,
 * and ad providers take turns through counters kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;

public class TimeCounter : MonoBehaviour {

	/// <summary>
	/// Round length in seconds; Start raises it to 180 for scene index 0, so other scenes last 120.
	/// </summary>
	private float timeLeft = 120f;
	/// <summary>
	/// Starts true so Update and the display coroutine do nothing until StartTimeCounting; Update
	/// sets it again once time runs out, which ends the coroutine loop.
	/// </summary>
	private bool stop = true;
	
	public GameObject GameControls;
	public GameObject GameResult;
	public GameObject GameResultButtons;
	public GameObject MessageMenu;
	public GameObject MessageText;
	public GameObject txtBestScore;
	public GameObject txtCurrentCoins;
	public GameObject txtFinalScore;
	public GameObject txtNoDamage;
	public GameObject txtFinalScoreCoins;
	public GameObject txtFinalTotalCoins;
	public GameObject btnAds;
	public GameObject btnTxtTitleAds1;
	public GameObject btnTxtAd2;
	public GameObject imgAdsCoins;
	public GameObject txtTitleAdsCoins1;
	public GameObject txtAdsCoins2;

	public Text txtTime;
	public Text txtScore;
	private ScoreCounter scoreCounter;
	private Text FinalScore, NoDamage, BestScore;
	private Text txtMessage;
	private Text pauseCurrentCoins;
	private Text FinalScoreCoins;
	private Text FinalTotalCoins;
	private Text TxtAd2;
	private Text txtCoinsFromAds;

	/// <summary>
	/// CoinsToAdd is set when the round ends and is the amount both rewarded-video callbacks
	/// credit.
	/// </summary>
	private int CurrentCoins, CoinsToAdd;
	private float minutes;
	private float seconds;
	/// <summary>
	/// Set once results are written, so a restarted countdown that stops again at once cannot pay
	/// coins or store scores a second time.
	/// </summary>
	private bool ResultSaved;

	/// <summary>
	/// Ids passed to the achievement service; the coroutine unlocks the four score tiers and the
	/// no-damage one and increments the three play-count ones.
	/// </summary>
	private string achievement_welcome_to_drift_master = "YOUR_ACHIEVEMENT_ID_WELCOME_TO_DRIFT_MASTER";
	private string achievement_drift_professional = "YOUR_ACHIEVEMENT_ID_DRIFT_PROFESSIONAL";
	private string achievement_real_drifter = "YOUR_ACHIEVEMENT_ID_REAL_DRIFTER";
	private string achievement_drift_master = "YOUR_ACHIEVEMENT_ID_DRIFT_MASTER";
	private string achievement_safe_drifter = "YOUR_ACHIEVEMENT_ID_SAFE_DRIFTER";
	private string achievement_start_your_engine = "YOUR_ACHIEVEMENT_ID_START_YOUR_ENGINE";
	private string achievement_100_and_counting = "YOUR_ACHIEVEMENT_ID_100_AND_COUNTING";
	private string achievement_addict = "YOUR_ACHIEVEMENT_ID_ADDICT";

	/// <summary>
	/// The stored adType counter picks the ad. Calls finding 1, 2 and 3 raise it and show then
	/// reload an interstitial, and the call finding 4 resets it to 1 and takes the video branch, so
	/// one call in four shows a video.
	/// </summary>
	void ShowAd() {
		int adType = PlayerPrefs.GetInt("adType", 1);
		if (adType > 3) {
			PlayerPrefs.SetInt("adType", 1);
			// isUnityAds flips on each video branch, and ShowRewardedDuringPlayAd flips the same
			// key, so providers take turns across both kinds of ad; when the Unity ad is not
			// ready, AdColony is tried instead.
			int isUnityAds = PlayerPrefs.GetInt("isUnityAds", 1);
			if (isUnityAds > 0) {
				PlayerPrefs.SetInt("isUnityAds", 0);
				ShowAdColonyNoReward();
			} else {
				PlayerPrefs.SetInt("isUnityAds", 1);
				if (Advertisement.IsReady()) {
					Advertisement.Show();
				} else {
					ShowAdColonyNoReward();
				}
			}
		} else {
			adType = adType + 1;
			PlayerPrefs.SetInt("adType", adType);
			ShowTheInterstitialAd();
			LoadTheInterstitialAd();
		}
	}

// Ads
	public void ShowAdColonyNoReward () {
		// Falls back to an interstitial, shown and then reloaded, when no AdColony video is
		// available.
		string zone_id = "YOUR_ADCOLONY_VIDEO_ZONE_ID";
		if (AdColony.IsVideoAvailable (zone_id))  {
			AdColony.ShowVideoAd (zone_id);
		} else {
			ShowTheInterstitialAd();
			LoadTheInterstitialAd();
		}
	}

	void ShowAdColonyWithRewards () {
		string zone_id = "YOUR_ADCOLONY_REWARDED_ZONE_ID";
		// The result handler is assigned before the availability check, so it is in place
		// whichever branch runs.
		AdColony.OnV4VCResult = OnV4VCResultWithRewards;
		if (AdColony.IsV4VCAvailable (zone_id))  {
			AdColony.ShowV4VC (false, zone_id);
		} else {
			ShowTheInterstitialAd();
			LoadTheInterstitialAd();
		}
	}

	/// <summary>
	/// On success it credits CoinsToAdd and swaps the ad button and its labels for the coin
	/// confirmation, so the offer is gone from this screen; on failure it shows the message panel.
	/// </summary>
	void OnV4VCResultWithRewards (bool success, string name, int amount) {
		if (success) {
			TotalCoins.staticInstance.AddCoins(CoinsToAdd);
			txtCoinsFromAds.text = "+" + CoinsToAdd.ToString() + " Added";
			btnAds.SetActive(false);
			btnTxtTitleAds1.SetActive(false);
			btnTxtAd2.SetActive(false);
			imgAdsCoins.SetActive(true);
			txtTitleAdsCoins1.SetActive(true);
			txtAdsCoins2.SetActive(true);
		} else {
			txtMessage.text = "Service not ready or blocked!!";
			MessageMenu.SetActive(true);
		}
	}

	/// <summary>
	/// Alternates provider using the same isUnityAds flag as ShowAd; when the flag is 0 and no
	/// Unity rewarded video is ready, it falls through to AdColony.
	/// </summary>
	public void ShowRewardedDuringPlayAd() {
		int isUnityAds = PlayerPrefs.GetInt("isUnityAds", 1);
		if (isUnityAds > 0) {
			PlayerPrefs.SetInt("isUnityAds", 0);
			ShowAdColonyWithRewards();
		} else {
			PlayerPrefs.SetInt("isUnityAds", 1);
			if (Advertisement.IsReady("rewardedVideo")) {
				var options = new ShowOptions { resultCallback = HandleShowResultDuringPlayRewards };
				Advertisement.Show("rewardedVideo", options);
			} else {
				ShowAdColonyWithRewards();
			}
		}
	}

	/// <summary>
	/// Only a finished view credits coins and hides the offer; skipped and failed results leave the
	/// button in place and explain why in the message panel.
	/// </summary>
	void HandleShowResultDuringPlayRewards (ShowResult result) {
		switch (result)
		{
			case ShowResult.Finished:
				TotalCoins.staticInstance.AddCoins(CoinsToAdd);
				txtCoinsFromAds.text = "+" + CoinsToAdd.ToString() + " Added";
				btnAds.SetActive(false);
				btnTxtTitleAds1.SetActive(false);
				btnTxtAd2.SetActive(false);
				imgAdsCoins.SetActive(true);
				txtTitleAdsCoins1.SetActive(true);
				txtAdsCoins2.SetActive(true);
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

	public void UnlockAchievement(string AchievementId) {
		SA.Common.Pattern.SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(AchievementId);
	}

	public void IncrementAchievement(string AchievementId, float percentages) {
		SA.Common.Pattern.SA_Singleton<UM_GameServiceManager>.Instance.IncrementAchievement(AchievementId, percentages);
	}

	/// <summary>
	/// Scores are sent only while connected, to the leaderboard id stored for the current scene
	/// index; an offline round's score is not sent.
	/// </summary>
	public void SubmitScoreToLeaderBoard(int score) {
		if (SA.Common.Pattern.SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			SA.Common.Pattern.SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore(CanvasManager.SceneLeaderBoards[CanvasManager.SceneIndex], score);
		}
	}

	/// <summary>
	/// Runs before each interstitial load; the handlers below remove their own subscriptions once
	/// they fire.
	/// </summary>
	void InitializeActions() {
		UM_AdManager.ResetActions();
		UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded;
		UM_AdManager.OnInterstitialLoadFail += HandleOnInterstitialLoadFail;
		UM_AdManager.OnInterstitialClosed += HandleOnInterstitialClosed;
	}

    void HandleOnInterstitialClosed()
    {
    	UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
    }

    /// <summary>
    /// A failed load drops all three handlers, leaving none until the next LoadTheInterstitialAd.
    /// </summary>
    void HandleOnInterstitialLoadFail()
    {
    	UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
    	UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
    	UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
    }

    /// <summary>
    /// After a successful load only the closed handler stays subscribed, and it removes itself when
    /// the ad closes.
    /// </summary>
    void HandleOnInterstitialLoaded()
    {
    	UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
    	UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
    }

    public void StartTheInterstitialAd()
    {
    	ShowTheInterstitialAd();
    	LoadTheInterstitialAd();
    }	

	/// <summary>
	/// Handlers are attached before the load request, so the load result is caught.
	/// </summary>
	void LoadTheInterstitialAd() {
    	InitializeActions();
		UM_AdManager.LoadInterstitialAd();
    }

	void ShowTheInterstitialAd() {
    	UM_AdManager.ShowInterstitialAd();
    }	

	void ShowTheBanner() {
		UM_AdManager.ShowBanner(CanvasManager.bannerId);
	}

	void HideTheBanner() {
		UM_AdManager.HideBanner(CanvasManager.bannerId);
	}

	void RefreshTheBanner() {
		UM_AdManager.RefreshBanner(CanvasManager.bannerId);
	}

	void DestroyTheBanner() {
		UM_AdManager.DestroyBanner(CanvasManager.bannerId);
		CanvasManager.bannerId = 0;
	}

	/// <summary>
	/// Caches the Text and ScoreCounter components; each of these inspector fields must be assigned
	/// before Awake runs.
	/// </summary>
	void Awake () {
		txtMessage = MessageText.GetComponent<Text>();
		BestScore = txtBestScore.GetComponent<Text>();
		pauseCurrentCoins = txtCurrentCoins.GetComponent<Text>();
		scoreCounter = txtScore.GetComponent<ScoreCounter>();
		FinalScore = txtFinalScore.GetComponent<Text>();
		TxtAd2 = btnTxtAd2.GetComponent<Text>();
		txtCoinsFromAds = txtAdsCoins2.GetComponent<Text>();
		FinalScoreCoins = txtFinalScoreCoins.GetComponent<Text>();
		FinalTotalCoins = txtFinalTotalCoins.GetComponent<Text>();
		NoDamage = txtNoDamage.GetComponent<Text>();
	}

	void Start()
	{
		// Result buttons stay hidden until the round-end ad wait is over; the interstitial is
		// loaded up front so one is requested before the round ends.
		GameResultButtons.SetActive(false);
		if (CanvasManager.SceneIndex == 0) {
			timeLeft = 180f;
		}
		InitializeActions();
		UM_AdManager.Init();
		LoadTheInterstitialAd();
		string SceneName = CanvasManager.SceneNames[CanvasManager.SceneIndex];
		// Best score and total coins are read through SecurePlayerPrefs as strings and parsed;
		// with no saved value the best shows 0 and the coins 2000.
		int bestScore = int.Parse(SecurePlayerPrefs.GetString("bestScore" + SceneName, "0", "YOUR_PREFS_PASSWORD"));
		BestScore.text = bestScore.ToString();
		pauseCurrentCoins.text = int.Parse(SecurePlayerPrefs.GetString("TotalCoins", "2000", "YOUR_PREFS_PASSWORD")).ToString();
	}

	public void MessageMenuCloseClicked() {
        MessageMenu.SetActive(false);
	}

	public void StartTimeCounting() {
		HideTheBanner();
		stop = false;
		// Calling Update directly computes minutes and seconds before the coroutine writes its
		// first text, which would otherwise show 0:00.
		Update();
		StartCoroutine(updateCoroutine());
	}

	void Update () {
		if (stop) {
			return;
		}
		// Example: timeLeft 125.3 gives minutes 2 and seconds 5.3, shown as 2:05.
		timeLeft -= Time.deltaTime;
		minutes = Mathf.Floor(timeLeft / 60f);
		seconds = timeLeft % 60;
		// The display rounds seconds, so 59.7 would print as 60; capping at 59 keeps the field to
		// valid values.
		if (seconds > 59) {
			seconds = 59;
		}
		// Minutes go negative only once timeLeft drops below zero, since Floor of a small negative
		// over 60 is -1; that stops the clock at 0:00.
		if (minutes < 0) {
			stop = true;
			minutes = 0;
			seconds = 0;
		}
	}

	IEnumerator updateCoroutine() {
		// Refreshes the clock text five times a second while running; once stop is set, the loop
		// exits and the result code below runs.
		while (!stop) {
			txtTime.text = string.Format("{0:0}:{1:00}", minutes, seconds);
			yield return new WaitForSeconds(0.2f);
		}

		if (stop && !ResultSaved) {

			string SceneName = CanvasManager.SceneNames[CanvasManager.SceneIndex];
			// Finds the player's car through the scene's camera object and disables its controls
			// for the results screen.
			RCCCarControllerV2 RCCCarControl = GameObject.Find("RCCMainCamera").GetComponent<RCCCarCamera>().playerCar.GetComponent<RCCCarControllerV2>();
			RCCCarControl.canControl = false;
			ShowTheBanner();
			// Counts every finished round, connected or not, under a plain PlayerPrefs key.
			int RateUsPlayingTimes = PlayerPrefs.GetInt("RateUsPlayingTimes", 0);
			RateUsPlayingTimes += 1;
			PlayerPrefs.SetInt("RateUsPlayingTimes", RateUsPlayingTimes);
			// PlayingTimes counts only connected rounds. Each tier gets its share of 100 percent per
			// round, so it completes at its limit of 10, 100 or 1000 plays.
			if (SA.Common.Pattern.SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
				int PlayingTimes = int.Parse(SecurePlayerPrefs.GetString("PlayingTimes", "0", "YOUR_PREFS_PASSWORD"));
				PlayingTimes += 1;
				SecurePlayerPrefs.SetString("PlayingTimes", PlayingTimes.ToString(), "YOUR_PREFS_PASSWORD");
				if (PlayingTimes <= 1000) {
					IncrementAchievement(achievement_addict, 0.1f);
					if (PlayingTimes <= 100) {
						IncrementAchievement(achievement_100_and_counting, 1f);
						if (PlayingTimes <= 10) {
							IncrementAchievement(achievement_start_your_engine, 10f);
						}
					}
				}
			}
			int bestScore = int.Parse(SecurePlayerPrefs.GetString("bestScore" + SceneName, "0", "YOUR_PREFS_PASSWORD"));
			// The best score compares only the raw drift score, before any no-damage bonus.
			int currentScore = System.Convert.ToInt32(scoreCounter.scoreCount);
			if (currentScore > bestScore) {
				SecurePlayerPrefs.SetString("bestScore" + SceneName, currentScore.ToString(), "YOUR_PREFS_PASSWORD");
			}
			// Scene index 0 shows just the raw score, pays no coins, offers a fixed 1500-coin
			// reward and skips the leaderboard and achievements before ending.
			if (CanvasManager.SceneIndex == 0) {
				FinalScore.text = currentScore.ToString();
				CoinsToAdd = 1500;
				TxtAd2.text = "Get +" + CoinsToAdd.ToString() + " Coins";
				GameControls.SetActive(false);
				GameResult.SetActive(true);
				ResultSaved = true;
       			if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes") {
					yield return new WaitForSeconds(2f);
					ShowAd();
					yield return new WaitForSeconds(0.5f);
        		}
				GameResultButtons.SetActive(true);
				yield break;
			}
			int NoDamageScore = 500;
			// A set sleep flag on the car controller earns a 500-point bonus in the final score.
			if (RCCCarControl.sleep) {
				NoDamage.text = "+ " + NoDamageScore.ToString();
				// The stored flag keeps the unlock call to the first qualifying round. It is stored
				// only while connected, so an offline round leaves the unlock to a later one.
				if (SecurePlayerPrefs.GetString("safeDrifter", "0", "YOUR_PREFS_PASSWORD") == "0") {
					UnlockAchievement(achievement_safe_drifter);
				}
				if (SA.Common.Pattern.SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
					SecurePlayerPrefs.SetString("safeDrifter", "1", "YOUR_PREFS_PASSWORD");
				}
			} else {
				NoDamageScore = 0;
				NoDamage.text = "0";
			}
			int final = currentScore + NoDamageScore;
			FinalScore.text = currentScore.ToString() + " + " + NoDamageScore.ToString() + " = " + final.ToString();
			if (CanvasManager.SceneIndex == 1) {
				// Example: a final of 2500 in scene 1 pays 1750 coins and offers 750, raised to
				// 1000 below; in other scenes it pays 2250 and offers 1000.
				CurrentCoins = System.Convert.ToInt32(final * 0.7);
				CoinsToAdd = System.Convert.ToInt32(final * 0.3);
			} else {
				CurrentCoins = System.Convert.ToInt32(final * 0.9);
				CoinsToAdd = System.Convert.ToInt32(final * 0.4);
			}
			TotalCoins.staticInstance.AddCoins(CurrentCoins);
			FinalScoreCoins.text = CurrentCoins.ToString();
			// The rewarded offer never drops below 1000 coins.
			if (CoinsToAdd < 1000) {
				CoinsToAdd = 1000;
			}
			TxtAd2.text = "Get +" + CoinsToAdd.ToString() + " Coins";
			SubmitScoreToLeaderBoard(final);
			// Tiers nest, so a final of 2500 reaches only the first two checks; each tier unlocks
			// only while its flag is "0" and then sets it to "1".
			if (SA.Common.Pattern.SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
				if (final >= 1000) {
					if (SecurePlayerPrefs.GetString("welcomeToDriftMaster", "0", "YOUR_PREFS_PASSWORD") == "0") {
						UnlockAchievement(achievement_welcome_to_drift_master);
					}
					SecurePlayerPrefs.SetString("welcomeToDriftMaster", "1", "YOUR_PREFS_PASSWORD");
					if (final >= 2000) {
						if (SecurePlayerPrefs.GetString("driftProfessional", "0", "YOUR_PREFS_PASSWORD") == "0") {
							UnlockAchievement(achievement_drift_professional);
						}
						SecurePlayerPrefs.SetString("driftProfessional", "1", "YOUR_PREFS_PASSWORD");
						if (final >= 3000) {
							if (SecurePlayerPrefs.GetString("realDrifter", "0", "YOUR_PREFS_PASSWORD") == "0") {
								UnlockAchievement(achievement_real_drifter);
							}
							SecurePlayerPrefs.SetString("realDrifter", "1", "YOUR_PREFS_PASSWORD");
							if (final >= 4000) {
								if (SecurePlayerPrefs.GetString("driftMaster", "0", "YOUR_PREFS_PASSWORD") == "0") {
									UnlockAchievement(achievement_drift_master);
								}
								SecurePlayerPrefs.SetString("driftMaster", "1", "YOUR_PREFS_PASSWORD");
							}
						}						
					}
				}
			}
			// The results panel appears first; unless NoAds is "Yes", the ad follows two seconds
			// later and the buttons half a second after that call.
			GameControls.SetActive(false);
			GameResult.SetActive(true);
			ResultSaved = true;
       		if (SecurePlayerPrefs.GetString("NoAds", "No", "YOUR_PREFS_PASSWORD") != "Yes") {
				yield return new WaitForSeconds(2f);
				ShowAd();
				yield return new WaitForSeconds(0.5f);
        	}
			GameResultButtons.SetActive(true);
		}
	}
}
