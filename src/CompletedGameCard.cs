/*
 * Shows one finished game as a card in the completed-games list. Init stores the record and the
 * parent controller, then fills the board, type and mode labels, both names, the won, lost or draw
 * badge and the unread indicator. It also requests the opponent's stats so both profile frames can
 * be set. Photos load only when LoadCardImages is called. While the card is enabled it listens for
 * image downloads and reloads the photo whose user id was reported. A click marks the game read on
 * the server and then asks the parent to open the game-over screen; disabling the card destroys
 * downloaded photo textures.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using MivoNor.Utils;

public class CompletedGameCard : MonoBehaviour {

	/// <summary>
	/// Set by Init; PopulateCard, GotUserStats, the image handlers and the click handlers all read
	/// it, so Init must run before any of them.
	/// </summary>
	public GameRecord record;

	[Header("Game Info")]
	public UILabel boardSize;
	public UILabel gameType;
	public UILabel gameMode;

	[Header("Player Info")]
	public UILabel playerName;
	public ProfileFrame playerFrame;
	public UITexture playerPhoto;

	[Header("Opponent Info")]
	public UILabel opponentName;
	public ProfileFrame opponentFrame;
	public UITexture opponentPhoto;

	public Texture defaultTexture;
	public string defaultImageName;

	public GameObject wonLabelObject;
	public UILabel wonLabel;
	public GameObject lostLabelObject;

	public GameObject indicator;

	CompletedGamesController parentPanel;
	/// <summary>
	/// True when the record's winner id equals the current user's id; it decides which read flag
	/// drives the indicator and which badge shows.
	/// </summary>
	bool m_winnerIsPlayer;

	void OnEnable(){
		// Paired with the removal in OnDisable so a disabled card stops reloading photos for the
		// shared download event.
		DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownloaded;
	}

	void OnDisable(){
		DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownloaded;
		// Frees photo textures that are not the default image, so each re-enable must load the
		// photos again.
		DestroyTexture ();
	}


	public void Init(GameRecord currentRecord, CompletedGamesController parent){
		record = currentRecord;
		parentPanel = parent;
		PopulateCard ();
	}


	void PopulateCard(){
		GetBrackets ();

		// These are the defaults: any gameType other than "UNRANKED" shows "Ranked", and any
		// gameMode other than "CHALLENGE" shows "Dictionary".
		string gameTypeString = "Ranked";
		string gameModeString = "Dictionary";
		if (record.gameType == "UNRANKED")
			gameTypeString = "Unranked";

		if (record.gameMode == "CHALLENGE")
			gameModeString = "Challenge";

		boardSize.text = record.boardSize;
		gameType.text = gameTypeString;
		gameMode.text = gameModeString;

		UserModel currentUser = UserRegistrationManager.Instance.currentUser;
		playerName.text = currentUser.displayName;
		opponentName.text = record.opponentData.displayName;

		m_winnerIsPlayer = record.winner.id == currentUser.userId;

		// The indicator follows the current user's side of the record: if the player won and
		// winner.read is false it shows; if the player did not win, looser.read is used instead.
		if (m_winnerIsPlayer)
			NGUITools.SetActive (indicator, !record.winner.read);
		else
			NGUITools.SetActive (indicator, !record.looser.read);
		
		// A draw reuses the won badge with its text changed to "Draw" and ignores
		// m_winnerIsPlayer.
		if (record.outcome == "DRAW") {
			NGUITools.SetActive (wonLabelObject, true);
			NGUITools.SetActive (lostLabelObject, false);
			wonLabel.text = "Draw";
		} else {
			NGUITools.SetActive (wonLabelObject, m_winnerIsPlayer);
			NGUITools.SetActive (lostLabelObject, !m_winnerIsPlayer);
		}
	}

	public void LoadCardImages(){

		UserModel currentUser = UserRegistrationManager.Instance.currentUser;

		DownloadAndCacheImages.instance.LoadImageFromFile (playerPhoto, defaultTexture, currentUser.scriptData.profilePicURL, currentUser.userId, defaultImageName);
		DownloadAndCacheImages.instance.LoadImageFromFile (opponentPhoto, defaultTexture, record.opponentData.scriptData.profilePicURL, record.opponentData.userId, defaultImageName);

	}

	void GetBrackets(){
		UserStatsModel statsModel = new UserStatsModel ();
		UserModel opponentUser = new UserModel{ userId = record.opponentData.userId };
		// Asks for the opponent's stats with GotUserStats as the callback; the UserModel carries
		// only the opponent's id.
		UserProfileManager.GetUserProfileManager ().GetUserStats (opponentUser, statsModel, GotUserStats);
	}

	void GotUserStats(UserStatsModel userStats, string status){
		// The id check keeps a reply for some other user from changing this card's frames. The
		// player's own frame comes from the bracket stored on the registration manager, not from
		// this reply.
		if (status.Equals ("success") && userStats.userId == record.opponentData.userId) {
			opponentFrame.SetFrame (userStats.leaderBoardBracket);
			playerFrame.SetFrame (UserRegistrationManager.Instance.PlayerLeaderboardBracket);
		}
	}


	public void OnCardClicked(){

		// The loader shown here is hidden in the Send callback in ReadCompletedGame.
		MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);
		ReadCompletedGame ();
	}

	/// <summary>
	/// Every enabled card receives every download event, so each card compares the id with its own
	/// two users and ignores the rest.
	/// </summary>
	void OnImageDownloaded(string userId){
		if (userId.Equals (UserRegistrationManager.Instance.currentUser.userId)) {
			DownloadAndCacheImages.instance.LoadImageFromFile (playerPhoto, defaultTexture, UserRegistrationManager.Instance.currentUser.scriptData.profilePicURL, UserRegistrationManager.Instance.currentUser.userId, defaultImageName);
		} else if (userId.Equals (record.opponentData.userId)) {
			DownloadAndCacheImages.instance.LoadImageFromFile (opponentPhoto, defaultTexture, record.opponentData.scriptData.profilePicURL, record.opponentData.userId, defaultImageName);
		}
	}

	void ShowGameOverScreen(){
		parentPanel.ShowGameOverScreen (record);
	}

	void ReadCompletedGame(){

		// The callback hides the loader and opens the game-over screen even when the response has
		// errors; the unread indicator is cleared only on success.
		new LogEventRequest_SetReadOnCompletedGame ().Set_recordId (record.challengeId).Send ((response) => {
			MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...", LoadingManager.LoaderType.Default, false, false);
			ShowGameOverScreen ();

			if(!response.HasErrors)
				indicator.SetActive(false);
		});

	}

	public void OnImageClicked(){
		Debug.Log("OnImageClicked");
		// The opponent data and user type are stored on the social data manager before the
		// transition, so the profile screen can read them when it opens.
		UserSocialDataManager.GetUserSocialDataManager ().selectedUserObject = record.opponentData;
		UserSocialDataManager.GetUserSocialDataManager ().selectedUserType = UserConstants.UserType.Unkown;
		ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.NonFriendProfileScreen, false, true, true);
	}

	public void DestroyTexture(){
		// Textures are told apart by name: one named defaultImageName is kept, and any other is
		// destroyed.
		if (playerPhoto.mainTexture.name != defaultImageName)
			DestroyImmediate (playerPhoto.mainTexture, false);

		if (opponentPhoto.mainTexture.name != defaultImageName)
			DestroyImmediate (opponentPhoto.mainTexture, false);
	}

}
