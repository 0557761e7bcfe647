/*
 * Shows the signed-in game-services player's name and photo on a label and an image. It also
 * passes connect, disconnect, leaderboard, score and achievement requests to the
 * UM_GameServiceManager singleton. Awake saves the image's default look, subscribes to the
 * connected event, and fills the UI at once if a session already exists. Start begins a connection
 * when the state is disconnected or undefined. The static connection events drive the connected
 * and disconnected handlers, and OnDestroy detaches every handler this class can add. Handlers are
 * removed before they are added, so repeated presses leave a single subscription.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayServiceManager : MonoBehaviour {

	public Text playerLabel;
	public GameObject PlayerImage;
	public int HiScore = 100;

	private Texture defaultTexture;
	private Sprite defaultSprite;


	void Awake() {
		// Kept so that a disconnect can put the original texture and sprite back on the image.
		defaultTexture = PlayerImage.GetComponent<Image> ().material.mainTexture;
		defaultSprite = PlayerImage.GetComponent<Image> ().sprite;

		// Only the connected event is hooked here; the disconnected handler is attached only by
		// ConncetButtonPress.
		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;

		// Fills the UI right away when the connection already exists, rather than waiting for the
		// event.
		if(SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			OnPlayerConnected();
		} 
	}



	// Use this for initialization
	void Start () {  
		if(SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.DISCONNECTED || SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.UNDEFINED) {
			//If player was not logged in try to connect
			SA_Singleton<UM_GameServiceManager>.Instance.Connect();
		} 			
	}


	//--------------------------------------
	//  EVENTS
	//--------------------------------------

	void OnPlayerConnected() {
		// The leading space matches the " Sign In" text set on disconnect.
		playerLabel.text = " " + SA_Singleton<UM_GameServiceManager>.Instance.Player.Name;

		// Without a small photo, the image keeps whatever sprite it already shows.
		if(SA_Singleton<UM_GameServiceManager>.Instance.Player.SmallPhoto != null) {
			Texture2D photo = SA_Singleton<UM_GameServiceManager>.Instance.Player.SmallPhoto;
			// The sprite covers the whole texture, with its pivot at the centre.
			PlayerImage.GetComponent<Image> ().sprite = Sprite.Create (photo, 
				new Rect (0.0f, 0.0f, photo.width, photo.height), 
				new Vector2 (0.5f, 0.5f));
		}
	}


	void OnPlayerDisconnected () {
		playerLabel.text = " Sign In";
		PlayerImage.GetComponent<Image>().material.mainTexture =  defaultTexture;
		PlayerImage.GetComponent<Image>().sprite = defaultSprite;
	}

	// The events are static and outlive the scene, so its handlers leave with it.
	void OnDestroy() {
		UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
		UM_GameServiceManager.ActionScoreSubmitted -= HandleActionScoreSubmitted;
	}

	//--------------------------------------
	//  PUBLIC METHODS
	//--------------------------------------

	//--------------------------------------
	// AUTH
	//--------------------------------------

	public void ConncetButtonPress() {
		// Disconnecting first makes each press start a new connection.
		DisconncetButtonPress ();
		SA_Singleton<UM_GameServiceManager>.Instance.Connect();
		// Removing a handler that is not attached does nothing, so remove-then-add keeps exactly
		// one subscription however often the button is pressed.
		UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;

		// This check runs straight after Connect(); if the connection completes later, the
		// connected event updates the UI instead.
		if(SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			OnPlayerConnected();
		} 				
	}

	public void DisconncetButtonPress() {
		SA_Singleton<UM_GameServiceManager>.Instance.Disconnect();	
	}

	
	public void showLeaderBoardsUI() {
		// Only DISCONNECTED triggers a connect; UNDEFINED and any other state go straight to
		// showing the leaderboards.
		if(SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.DISCONNECTED) {
			
			SA_Singleton<UM_GameServiceManager>.Instance.Connect();
			UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
			UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
			
			// If the connection is not complete at this moment, the leaderboard UI is not opened
			// on this press; only the player display updates later through the event.
			if(SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
				OnPlayerConnected();
				SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
			}
			
		} else {
			SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
		}
	}

	//--------------------------------------
	// LEADER BOARD
	//--------------------------------------
	public void SubmitLeaderBoardFreeDriveScore() {
		// Same remove-then-add pattern, so one submit handler is attached however many scores are
		// sent.
		UM_GameServiceManager.ActionScoreSubmitted -= HandleActionScoreSubmitted;
		UM_GameServiceManager.ActionScoreSubmitted += HandleActionScoreSubmitted;
		// Submits a fixed score of 101; HiScore is not read here.
		SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore("YOUR_LEADERBOARD_ID", 101);
	}

	void HandleActionScoreSubmitted (UM_LeaderboardResult res) {
	}


	public long GetCurrentPlayerLeaderBoardHiScore(string LeaderboardId) {
		// Asks the service for the current player's all-time score in the global collection and
		// returns its long value.
		UM_Score score = SA_Singleton<UM_GameServiceManager>.Instance.GetCurrentPlayerScore(LeaderboardId, UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
		return score.LongScore;
	}

	public void showAchievementsUI() {
		// Mirrors showLeaderBoardsUI: the achievements UI opens on this press only when already
		// connected or connected immediately.
		if(SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.DISCONNECTED) {
			
			SA_Singleton<UM_GameServiceManager>.Instance.Connect();
			UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
			UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
			
			if(SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
				OnPlayerConnected();
				SA_Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
			}
			
		} else {
			
			SA_Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
		}
	}

	// debug stuff

	public void ResetAchievements() {
		// Pass-through debug helpers that forward their arguments to the service unchanged.
		SA_Singleton<UM_GameServiceManager>.Instance.ResetAchievements ();
	}

	public void UnlockAchievement(string AchievementId)	{
		SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(AchievementId);
	}

	public void IncrementAchievement(string AchievementId, float percentage) {
		SA_Singleton<UM_GameServiceManager>.Instance.IncrementAchievement(AchievementId, percentage);
	}



}
