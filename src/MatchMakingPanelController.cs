/*
 * Drives the match-setup panel. Three flags (dictionary or challenge mode, ranked or unranked,
 * 15x15 or 15x21 board) are loaded from the current user's saved preferences and overridden where
 * content is not purchased. Each change is mirrored to sprites and label opacity. Starting either
 * sends an invite to the static selectedUser or, depending on matchType, sends a search or
 * preferred-game request to GameSparks. Results arrive through message listeners registered in
 * OnEnable and removed in OnDisable; a started challenge sets hasChallengeStarted and hands player
 * info to VersusScreenController. After a match-not-found message a five-second wait either offers
 * an alternate search or falls back from an any-settings search to the offline request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using MivoNor.Utils;
using Newtonsoft.Json;

public class MatchMakingPanelController : MonoBehaviour {
	/// <summary>
	/// FindMatch branches on this value. CR_WaitForForcedMatch moves it from NonPrefferedOnline to
	/// Offline, and PressedSearchForDifferentGame moves it to NonPrefferedOnline.
	/// </summary>
	public enum MatchType {PrefferedOnline, NonPrefferedOnline, Offline, None};
	/// <summary>
	/// FindMatch resets this, and a challenge-started or in-game message sets it. The delayed check
	/// after a match-not-found message reads it, so a match arriving during the five-second wait
	/// cancels the fallback.
	/// </summary>
	bool hasChallengeStarted = false;
	//Game Modes
	public bool dictionary = false;
	/// <summary>
	/// The three flags become server strings the same way everywhere: dictionary true gives VOID,
	/// else CHALLENGE; ranked true gives RANKED, else UNRANKED; board15x15 true gives 15x15, else
	/// 15x21.
	/// </summary>
	public bool ranked = false;
	public bool board15x15 = false;

	//Game Mode
	string m_gameMode;
	/// <summary>
	/// These are recomputed from the flags before each use. The offline request's callback reads
	/// the fields when the response arrives, so a toggle pressed in between changes what reaches
	/// the versus screen.
	/// </summary>
	string m_gameType;
	string m_boardSize;
	/// <summary>
	/// This is static and is read in OnEnable, in the start button and in the store popup handler.
	/// When true, the rating fetch is skipped and starting sends an invite to selectedUser instead
	/// of matchmaking.
	/// </summary>
	public static bool invite = false;
	/// <summary>
	/// OnDisable clears this to null, so it has to be assigned again each time the panel is enabled
	/// for an invite.
	/// </summary>
	public static UserModel selectedUser = null;

	[Header("Game Mode Vars")]
	[Header("Dictionary")]
	public GameObject dictionarySprite = null;
	public UILabel dictionaryLabel = null;

	[Space(10f)]
	[Header("Challenge")]
	public GameObject challengeSprite = null;
	public GameObject challengeLocked = null;
	public UILabel challengeLabel = null;

	[Space(20f)]
	[Header("Game Type Vars")]
	[Header("Ranked")]
	public GameObject rankedSprite = null;
	public GameObject rankedLocked = null;
	public UILabel rankedLabel = null;

	[Space(10f)]
	[Header("Unranked")]
	public GameObject unrankedSprite = null;
	public UILabel unrankedLabel = null;

	[Space(20f)]
	[Header("Board Size Vars")]
	[Header("15x15")]
	public GameObject board15x15Sprite = null;
	public UILabel board15x15Label = null;

	[Space(10f)]
	[Header("15x21")]
	public GameObject board15x21Sprite = null;
	public GameObject board15x21Locked = null;
	public UILabel board15x21Label = null;

	public GameObject searchforAlternateGamePanel;
	public GameObject challengeAFriendPanel;
	public GameObject matchNotFoundPanel;
	/// <summary>
	/// The Offline branch of FindMatch reads RankLeaderboard.rank from this entry, and
	/// GetLeaderboardRank replaces it.
	/// </summary>
	public LeaderBoardEntry playerEntry;

	public MatchType matchType = MatchType.None;

	int m_min = 51;
	int m_max = 51;

	/// <summary>
	/// Each += here has a matching -= in OnDisable, so enabling the panel again does not stack
	/// duplicate handlers.
	/// </summary>
	private void OnEnable () {
		ScriptMessage.Listener+= FoundOfflineChallenge;
		MatchFoundMessage.Listener += OnMatchFound;
		MatchNotFoundMessage.Listener += OnMatchNotFound;
		ChallengeStartedMessage.Listener += OnChallengeStarted;
		ScriptMessage_InGameMessage.Listener += InGameMessageRecieved;
		MonoSingleton<PopupManager>.Instance.pressedButton += PressedPopupButton;
		LoadMatchPreferences ();
		ShowSearchAlternateGame (false);
		ShowChallengeAFriendPanel (false);
		SetLocks ();
		// Outside invite mode the rating is refreshed here, and SearchForMatches later sends it as
		// the rank.
		if(!invite)
			GetPlayerRating ();
	}

	/// <summary>
	/// This also removes GameDetailsFound, in case OnChallengeStarted subscribed it and the game
	/// data never arrived. Removing a handler that is not subscribed is a no-op in C#.
	/// </summary>
	private void OnDisable () {
		ScriptMessage.Listener-= FoundOfflineChallenge;
		MatchFoundMessage.Listener -= OnMatchFound;
		MatchNotFoundMessage.Listener -= OnMatchNotFound;
		ChallengeStartedMessage.Listener -= OnChallengeStarted;
		ScriptMessage_InGameMessage.Listener -= InGameMessageRecieved;
		MonoSingleton<PopupManager>.Instance.pressedButton -= PressedPopupButton;
		GameManager.OnGameRecieved -= GameDetailsFound;
		selectedUser = null;
	}

	/// <summary>
	/// In invite mode the loading overlay stays up until SendGameInvite's callback hides it. A null
	/// selectedUser only logs, and nothing is sent.
	/// </summary>
	public void PressedStartGameButton () {
		SoundManager.instance.PlaySound (12);
		if (invite) {
			m_gameMode = dictionary ? "VOID" : "CHALLENGE";
			m_boardSize = board15x15 ? "15x15" : "15x21";
			m_gameType = ranked ? "RANKED" : "UNRANKED";
			if (selectedUser != null) {
				SendGameInvite (selectedUser, m_gameMode, m_gameType, m_boardSize);
				MonoSingleton<LoadingManager>.Instance.ShowLoading (true, "Please wait...", LoadingManager.LoaderType.Default);
			}
			else
				Debug.Log ("Sending game invite to NULL user!");
		}
		else
			FindMatch ();
	}

	/// <summary>
	/// hasChallengeStarted is cleared first so that an earlier match cannot suppress the not-found
	/// fallback for this search.
	/// </summary>
	public void FindMatch() {
		Debug.Log ("FindMatch");
		hasChallengeStarted = false;
		m_gameMode = dictionary ? "VOID" : "CHALLENGE";
		m_boardSize = board15x15?"15x15" : "15x21";
		m_gameType = ranked ? "RANKED" : "UNRANKED";
		// Example: PrefferedOnline with dictionary true, ranked false and board15x15 true searches
		// for 15x15, VOID, UNRANKED. NonPrefferedOnline ignores the flags.
		switch (matchType) {
		case MatchType.PrefferedOnline:
			MonoSingleton<LoadingManager>.Instance.ShowLoading (true, "POW is searching for an opponent . . . ", LoadingManager.LoaderType.MatchMaking);
			SearchForMatches (m_boardSize, m_gameMode, m_gameType);
			break;
		case MatchType.NonPrefferedOnline:
			MonoSingleton<LoadingManager>.Instance.ShowLoading (true, "Finding opponent ...", LoadingManager.LoaderType.MatchMaking);
			// Sending ANY for all three settings widens the search. A not-found result in this
			// branch is what the timer turns into an Offline request.
			SearchForMatches ("ANY", "ANY", "ANY");
			break;
		// This branch uses the leaderboard rank rather than the rating, so playerEntry and its
		// RankLeaderboard must not be null here.
		case MatchType.Offline:
			new LogEventRequest_FindPreferedGameType ()
				.Set_gameType (m_gameType)
				.Set_gameMode (m_gameMode)
				.Set_boardSize (m_boardSize)
				.Set_rank (playerEntry.RankLeaderboard.rank)
				.Send ((response) => {
				if (response.HasErrors) {
					MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
					// A server error string of timeout shows the internet alert, and any other
					// error shows the general error popup. The other request callbacks repeat this
					// pattern.
					if (response.Errors.GetString ("error") == "timeout")
						MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
					else
						MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true, null);
				}
				else {
					MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
					// Only the opponent id comes back. Unlike BeginGameFromInvite, the opponent's
					// name, picture, country and rating are not filled.
					string createdChallengeId = response.ScriptData.GetString ("challengeId");
					string opponentId = response.ScriptData.GetString ("opponentId");
					GamePlayManager.PlayersInfo playersInfo;
					playersInfo = new GamePlayManager.PlayersInfo ();
					playersInfo.playerId = MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId;
					playersInfo.playersName = MonoSingleton<UserRegistrationManager>.Instance.currentUser.displayName;
					playersInfo.playerPicUrl = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.profilePicURL;
					playersInfo.playerCountry = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.location.country;
					playersInfo.playerRating = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.rating;
					playersInfo.opponentId = opponentId;
					VersusScreenController.SaveDataAndShowVersusScreen (createdChallengeId, playersInfo, false, m_gameMode, m_gameType, m_boardSize);
				}
			});
			break;
		// None ends the chain. Offline sets nothing further after its request, so control stops
		// here.
		case MatchType.None:
			Debug.Log ("End of match making");
			break;
		}
	}

	public void PressedPopupButton (bool ans) {}

	/// <summary>
	/// Each not-found message starts its own five-second wait.
	/// </summary>
	public void OnMatchNotFound(MatchNotFoundMessage _message){
		Debug.Log ("MatchNotFound");
		StartCoroutine (CR_WaitForForcedMatch());
	}

	/// <summary>
	/// After the wait, if no challenge has started, a preferred search hides the loader and shows
	/// the alternate-search panel. An any-settings search instead retries as Offline. Offline and
	/// None do nothing, so there is at most one offline attempt per chain.
	/// </summary>
	IEnumerator CR_WaitForForcedMatch(){
		yield return new WaitForSeconds (5f);
		if (!hasChallengeStarted) {
			switch (matchType) {
			case MatchType.PrefferedOnline:
				MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
				ShowSearchAlternateGame (true);
				break;
			case MatchType.NonPrefferedOnline:
				// matchType is changed before FindMatch because FindMatch switches on it.
				matchType = MatchType.Offline;
				FindMatch ();
				break;
			}
		}
	}

	/// <summary>
	/// The challenge id and the opponent's JSON come from the message. The mode, type and board
	/// passed on come from this panel's current flags, not from the message.
	/// </summary>
	public void InGameMessageRecieved(ScriptMessage_InGameMessage message){
		Debug.Log ("In Game message recieved");
		string challengeId = message.Data.GetString("challengeInstanceId");
		UserModel opponent = JsonConvert.DeserializeObject<UserModel>(message.Data.GetGSData("opponent").JSON);
		m_gameMode = dictionary ? "VOID" : "CHALLENGE";
		m_boardSize = board15x15 ? "15x15" : "15x21";
		m_gameType = ranked ? "RANKED" : "UNRANKED";
		MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
		// This flag stops any pending not-found wait from starting a fallback search.
		hasChallengeStarted = true;
		BeginGameFromInvite (opponent, challengeId, m_gameMode, m_gameType, m_boardSize);
	}

	/// <summary>
	/// Only challenges with short code GameChallenge are handled. Without gameData in the script
	/// data, the game is fetched by id and GameDetailsFound finishes the job. Otherwise the game is
	/// read here, and the versus screen gets the mode, type and board stored in the game, not the
	/// panel's flags.
	/// </summary>
	public void OnChallengeStarted(ChallengeStartedMessage message){
		Debug.Log ("OnChallengeStarted");
		hasChallengeStarted = true;
		if (message.Challenge.ShortCode == "GameChallenge") {
			Debug.Log ("message.Challenge.ChallengeId" + message.Challenge.ChallengeId);
			if (message.Challenge.ScriptData.GetGSData ("gameData") == null) {
				GameManager.GetGameManager ().GetGameDataByChallengeId (message.Challenge.ChallengeId);
				// GameDetailsFound unsubscribes itself when it runs, and OnDisable removes it as
				// well.
				GameManager.OnGameRecieved += GameDetailsFound;
			} else {
				MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
				Game game = JsonConvert.DeserializeObject<Game> (message.Challenge.ScriptData.GetGSData ("gameData").JSON);
				GamePlayManager.PlayersInfo playersInfo;
				playersInfo = new GamePlayManager.PlayersInfo ();
				playersInfo.playerId = MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId;	
				playersInfo.playerCountry = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.location.country;
				playersInfo.playerPicUrl = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.profilePicURL;
				playersInfo.playersName = MonoSingleton<UserRegistrationManager>.Instance.currentUser.displayName;
				playersInfo.playerRating = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.rating;
				// The entry of game.players at GetPlayerIndex(true) is used as the opponent id.
				playersInfo.opponentId = game.players [game.GetPlayerIndex (true)];
				VersusScreenController.SaveDataAndShowVersusScreen (message.Challenge.ChallengeId, playersInfo, true, game.gameMode, game.gameType, game.boardSize);
			}
		}
	}

	/// <summary>
	/// This only logs; the game itself starts from OnChallengeStarted.
	/// </summary>
	public void OnMatchFound(MatchFoundMessage _message){
		Debug.Log ("MatchFound");
	}

	/// <summary>
	/// Every ScriptMessage is parsed as OfflineGameResponseModel, and its challengeInstanceId is
	/// looked up. On success, ShowPopup is called once for each challenged player.
	/// </summary>
	public void FoundOfflineChallenge(ScriptMessage _message){
		OfflineGameResponseModel responseModel = JsonConvert.DeserializeObject<OfflineGameResponseModel>(_message.BaseData.JSON);
		new GetChallengeRequest ()
			.SetChallengeInstanceId (responseModel.data.challengeInstanceId)
			.Send ((response) => {
			if (response.HasErrors) {
				MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
				if (response.Errors.GetString ("error") == "timeout")
					MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
				else
					MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true, null);
			} else {
				MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
				foreach (GetChallengeResponse._Challenge._PlayerDetail challengedPlayer in response.Challenge.Challenged)
					MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, "You have challenged: " + challengedPlayer.Name, "Yes", "No", "OK", true, null);
			}
		});
	}

	/// <summary>
	/// A stored value of 0 picks the first option (15x15, dictionary, ranked), and anything else
	/// picks the second. Unpurchased options are then overridden. Example: userGameType 0 with
	/// RankedModePurchased unset ends with ranked false. The Set calls at the end refresh the
	/// visuals.
	/// </summary>
	void LoadMatchPreferences() {
		if (MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.userBoardPref == 0)
			board15x15 = true;
		else
			board15x15 = false;
		if (MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.userGameMode == 0)
			dictionary = true;
		else
			dictionary = false;
		if (MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.userGameType == 0)
			ranked = true;
		else
			ranked = false;
		if (!board15x15 && PlayerPrefs.GetInt ("Board15x21Purchased", 0) == 0)
			board15x15 = true;
		if (!dictionary && PlayerPrefs.GetInt ("ChallengeModePurchased", 0) == 0)
			dictionary = true;
		if (ranked && PlayerPrefs.GetInt ("RankedModePurchased", 0) == 0)
			ranked = false;
		SetGameMode ();
		SetGameType ();
		SetBoardSize ();
	}

	/// <summary>
	/// The bool argument is ignored; each call flips the flag. Unlike LoadMatchPreferences, the
	/// toggles do no purchase check.
	/// </summary>
	public void ToggleBoardSize (bool state) {
		SoundManager.instance.PlaySound (33);
		board15x15 = !board15x15;
		Debug.Log (board15x15 + " board15x15");
		SetBoardSize ();
	}

	public void ToggleGameMode (bool state) {
		SoundManager.instance.PlaySound (34);
		dictionary = !dictionary;
		SetGameMode ();
	}

	public void ToggleGameType (bool state) {
		SoundManager.instance.PlaySound (32);
		ranked = !ranked;
		SetGameType ();
	}

	public void Back () {
		SoundManager.instance.PlaySound (9);
		ScreenTransitionManager.screenTransitionManager.GotoPreviousScreen (true);
		MonoSingleton<MenuUIController>.Instance.Show (true);
	}

	/// <summary>
	/// The selected option's label is drawn at alpha 1 and the other at 0.7.
	/// </summary>
	public void SetLabelOpacity (UILabel label, bool active) {
		if (active)
			label.alpha = 1f;
		else
			label.alpha = 0.7f;
	}

	public void ToggleInfo (GameObject info) {
		SoundManager.instance.PlaySound (25);
		info.SetActive (!info.activeSelf);
	}

	/// <summary>
	/// It unsubscribes first so that a later OnGameRecieved event does not run it a second time.
	/// The challenge id is taken from game.id.
	/// </summary>
	public void GameDetailsFound(Game game){
		GameManager.OnGameRecieved -= GameDetailsFound;
		MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
		GamePlayManager.PlayersInfo playersInfo;
		playersInfo = new GamePlayManager.PlayersInfo ();
		playersInfo.playerId = MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId;	
		playersInfo.playerCountry = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.location.country;
		playersInfo.playerPicUrl = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.profilePicURL;
		playersInfo.playersName = MonoSingleton<UserRegistrationManager>.Instance.currentUser.displayName;
		playersInfo.playerRating = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.rating;
		playersInfo.opponentId = game.players [game.GetPlayerIndex (true)];
		VersusScreenController.SaveDataAndShowVersusScreen (game.id, playersInfo, true, game.gameMode, game.gameType,game.boardSize);
	}

	/// <summary>
	/// This sends the rating, not the leaderboard rank. Only errors are handled here, so after a
	/// successful send the loader stays up until a challenge-started or not-found message arrives.
	/// </summary>
	public void SearchForMatches(string boardSize, string gameMode, string gameType){
		new LogEventRequest_SearchForGame ()
			.Set_BoardSize(boardSize)
			.Set_GameMode(gameMode)
			.Set_GameType(gameType)
			.Set_Rank(MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.rating)
			.Send((response) =>
		{
			if (response.HasErrors){
				MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
				if (response.Errors.GetString ("error") == "timeout")
					MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
				else
					MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true, null);
			}
		});
	}

	/// <summary>
	/// playerEntry is seeded with an empty RankLeaderboard before the request. That leaves an
	/// object to read if the request fails or the response has no RankLeaderboard. The whole
	/// response replaces playerEntry only when that key is present.
	/// </summary>
	public void GetLeaderboardRank () {
		MonoSingleton<LoadingManager>.Instance.ShowLoading (true, "Please wait...", LoadingManager.LoaderType.Default);
		List<string> leaderBoards = new List<string> ();
		leaderBoards.Add ("RankLeaderboard");
		playerEntry = new LeaderBoardEntry ();
		playerEntry.RankLeaderboard = new LeaderBoardEntryData ();
		new GetLeaderboardEntriesRequest()
			.SetLeaderboards(leaderBoards)
			.Send((response) => {
			MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
			if (response.HasErrors) {}
			else {
				if (response.JSONData.ContainsKey("RankLeaderboard"))
					playerEntry = JsonConvert.DeserializeObject<LeaderBoardEntry>(response.JSONString);
			}
		});
	}

	/// <summary>
	/// Errors are ignored and leave the stored rating unchanged. On success the value is written
	/// into currentUser, where SearchForMatches and the versus screen read it.
	/// </summary>
	public void GetPlayerRating () {
		MonoSingleton<LoadingManager>.Instance.ShowLoading (true, "Please wait...", LoadingManager.LoaderType.Default);
		new LogEventRequest_GetPlayerRating ()
			.Send ((response) => {
			MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
			if (response.HasErrors) {}
			else {
				if (response.ScriptData.ContainsKey ("rating")) {
					int playerRating = response.ScriptData.GetInt ("rating").Value;
					MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.rating = playerRating;
				}
			}
		});
	}

	/// <summary>
	/// The opponents list holds the single opponent id. On success the game begins at once, using
	/// the challengeId from the response and the same settings that were sent.
	/// </summary>
	public void SendGameInvite(UserModel opponent, string gameMode = "VOID", string gameType = "UNRANKED", string boardSize = "15X15") {
		GSRequestData userIds = new GSRequestData ();
		List<string> opponents = new List<string> (){opponent.userId};
		userIds.AddStringList ("opponents", opponents);
		new LogEventRequest_SendGameInvite ()
			.Set_UserIds (userIds)
			.Set_GameMode (gameMode)
			.Set_GameType (gameType)
			.Set_BoardSize (boardSize)
			.SetDurable(true)
			.Send((response) => {
			MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default);
			if(!response.HasErrors)
				BeginGameFromInvite (opponent, response.ScriptData.GetString("challengeId"), gameMode, gameType, boardSize);
			else if(response.Errors.GetString ("error") == "timeout")
				MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
			else 
				MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true, null);
		});
	}

	/// <summary>
	/// Both sides are filled from the user models already held, so the versus screen gets full
	/// opponent details.
	/// </summary>
	void BeginGameFromInvite(UserModel opponent, string createdChallengeId, string gameMode, string gameType, string boardSize) {
		Debug.Log ("createdChallengeId " + createdChallengeId);
		GamePlayManager.PlayersInfo playersInfo;
		playersInfo = new GamePlayManager.PlayersInfo ();
		playersInfo.playerId = MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId;	
		playersInfo.playersName = MonoSingleton<UserRegistrationManager>.Instance.currentUser.displayName;
		playersInfo.playerPicUrl = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.profilePicURL;
		playersInfo.playerCountry= MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.location.country;
		playersInfo.playerRating = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.rating;
		playersInfo.opponentId = opponent.userId;
		playersInfo.opponentsName = opponent.displayName;
		playersInfo.opponentPicUrl = opponent.scriptData.profilePicURL;
		playersInfo.opponentCountry = opponent.scriptData.location.country;
		playersInfo.opponentRating = opponent.scriptData.rating;
		VersusScreenController.SaveDataAndShowVersusScreen (createdChallengeId, playersInfo, false, gameMode, gameType, boardSize);
	}

	/// <summary>
	/// The search is retried with ANY settings. A second not-found result then leads to the Offline
	/// request.
	/// </summary>
	public void PressedSearchForDifferentGame () {
		Debug.Log ("Search for an alternate game");
		matchType = MatchType.NonPrefferedOnline;
		FindMatch ();
	}

	/// <summary>
	/// This only hides the panels; no new search is started.
	/// </summary>
	public void PressedTryAgain () {
		ShowSearchAlternateGame (false);
	}

	public void PressedNoThanks () {
		MonoSingleton<MenuUIController>.Instance.Show (true);
		MonoSingleton<MenuUIController>.Instance.ActivateGamesTab ();
	}

	/// <summary>
	/// Each lock button records a different StoreScreenController.centeredPanelIndex: 2 here, 3 for
	/// the challenge lock and 4 for the board lock.
	/// </summary>
	public void PressedRankLock () {
		MonoSingleton<PopupManager>.Instance.ShowRankedPopup ();
		StoreScreenController.centeredPanelIndex = 2;
	}

	public void PressedChallengeLock () {
		MonoSingleton<PopupManager>.Instance.ShowChallengePopup ();
		StoreScreenController.centeredPanelIndex = 3;
	}

	/// <summary>
	/// StorePopupConfirmation is subscribed before the Yes/No popup is shown and unsubscribes
	/// itself after either answer. PressedPopupButton, subscribed in OnEnable, is also called.
	/// </summary>
	public void PressedBoardLock () {
		string message = "You have not yet purchased 15x21 board. Please go to the store to purchase.";
		MonoSingleton<PopupManager>.Instance.pressedButton += StorePopupConfirmation;
		MonoSingleton<PopupManager>.Instance.ShowPopup (true,PopupManager.PopupType.YesNo, message, "Go to Store", "Cancel", "OK", true, null);
		StoreScreenController.centeredPanelIndex = 4;
	}

	/// <summary>
	/// Exactly one sprite of each pair is active. The same holds in SetGameType and SetBoardSize.
	/// </summary>
	void SetGameMode () {
		dictionarySprite.SetActive (dictionary);
		challengeSprite.SetActive (!dictionary);
		SetLabelOpacity (dictionaryLabel, dictionary);
		SetLabelOpacity (challengeLabel, !dictionary);
	}

	void SetGameType () {
		rankedSprite.SetActive (ranked);
		unrankedSprite.SetActive (!ranked);
		SetLabelOpacity (rankedLabel, ranked);
		SetLabelOpacity (unrankedLabel, !ranked);
	}

	void SetBoardSize () {
		board15x15Sprite.SetActive (board15x15);
		board15x21Sprite.SetActive (!board15x15);
		SetLabelOpacity (board15x15Label, board15x15);
		SetLabelOpacity (board15x21Label, !board15x15);
	}

	/// <summary>
	/// matchNotFoundPanel is shared with ShowChallengeAFriendPanel, so hiding either one also hides
	/// the shared panel.
	/// </summary>
	void ShowSearchAlternateGame (bool show) {
		matchNotFoundPanel.SetActive (show);
		searchforAlternateGamePanel.SetActive (show);
	}

	void ShowChallengeAFriendPanel (bool show) {
		matchNotFoundPanel.SetActive (show);
		challengeAFriendPanel.SetActive (show);
	}

	/// <summary>
	/// A lock is shown when its purchase key is 0 or missing. These are the same keys
	/// LoadMatchPreferences checks.
	/// </summary>
	void SetLocks() {
		NGUITools.SetActive (board15x21Locked, PlayerPrefs.GetInt ("Board15x21Purchased", 0) == 0);
		NGUITools.SetActive (challengeLocked, PlayerPrefs.GetInt ("ChallengeModePurchased", 0) == 0);
		NGUITools.SetActive (rankedLocked, PlayerPrefs.GetInt ("RankedModePurchased", 0) == 0);
	}

	/// <summary>
	/// On yes in invite mode, one screen is popped when NonFriendProfileScreen is found, and then
	/// the store tab opens. On no, the store index is reset to 0. Either way the popup is hidden
	/// and this handler is removed.
	/// </summary>
	private void StorePopupConfirmation (bool yes) {
		if (yes) {
			if (invite) {
				GameObject profileObj = GameObject.Find (ScreenPrefabNames.NonFriendProfileScreen);
				if (profileObj != null)
					ScreenTransitionManager.screenTransitionManager.GotoPreviousScreen (true);
			}
			MonoSingleton<MenuUIController>.Instance.ActivateStoreTab ();
		}
		else {
			StoreScreenController.centeredPanelIndex = 0;
		}
		MonoSingleton<PopupManager>.Instance.ShowPopup (false,PopupManager.PopupType.Ok, string.Empty, "Yes", "No", "OK", true, null);
		MonoSingleton<PopupManager>.Instance.pressedButton -= StorePopupConfirmation;
	}
}
