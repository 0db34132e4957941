/*
 * Shows the end-of-game screen. It picks the win, lose or draw view, fills two data containers
 * with each side's rank, rating and score, and offers rematch, profile and screenshot-sharing
 * actions. Results come either from a GameRecord passed in, or through the coroutine overload from
 * a GameSparks request by game id that fills gameRecord when it answers. gameRecord and
 * playersInfo are shared state read by the later button handlers. A rematch starts either from the
 * invite response or from a ChallengeStartedMessage heard while the panel is enabled, and both
 * lead to StartRematch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using MivoNor.Utils;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Facebook.Unity;

public class GameOverPanel : MonoBehaviour {
	public UIButton rematchButton;
	public GameObject winnerRematch;
	public GameObject looserRematch;
	public GameObject drawRematch;
	public UILabel playerNameTitleLabel_Win;
	public GameObject dataContainer;
	public Color32 playerColor;
	public Color32 opponentcolor;
	public GamePlayManager gameplayManager;
	public UILabel opponentNameTitleLabel_Lose;
	public GameObject winPanel,drawPanel,losePanel;
	public GamePlayManager.PlayersInfo playersInfo;
	public GameObject nonFriendProfileScrenPrefab;
	public GameObject myProfileScreenPrefab;
	public GameObject versusScreenPrefab;
	public UIPanel gameProfilePanel;
	public GameOverDataContainer gameOverDataContainer1,gameOverDataContainer2;

	/// <summary>
	/// Local positions for the data container: origin for a win, raised 75 units for a draw or a
	/// loss.
	/// </summary>
	Vector3 m_DataPanelWinPosition = Vector3.zero, m_DataPanelDrawPosition = new Vector3(0,75,0);
	public enum GameOverType
	{
		Win,
		Lose,
		Draw,
		/// <summary>
		/// SetView has no case for NotStarted, so passing it leaves the current panels and position
		/// unchanged.
		/// </summary>
		NotStarted
	}
	
	public GameRecord gameRecord = new GameRecord();
	/// <summary>
	/// Blocks a second rematch invite; cleared on enable and whenever an attempt fails or is
	/// stopped by a purchase check.
	/// </summary>
	private bool rematchSent;

	void OnEnable()
	{
		// Added here and removed in OnDisable, so a started-challenge message only triggers a
		// rematch while the panel is enabled.
		ChallengeStartedMessage.Listener += OnInviteAccept;
		MonoSingleton<UserRegistrationManager>.Instance.RefreshUser();
		rematchSent = false;
		gameProfilePanel.gameObject.SetActive(true);
	}

	void OnDisable()
	{
		ChallengeStartedMessage.Listener -= OnInviteAccept;
	}
	
	/// <summary>
	/// Waits 0.1 s, then waits frame by frame until no toggle, win or lose animation is running; if
	/// it had to wait at all, it adds 0.5 s more before showing the panel. A null gameplayManager
	/// skips the animation wait.
	/// </summary>
	public IEnumerator ShowGameOverPanel(GameOverType gameOverType, Game currentGame, GamePlayManager.PlayersInfo players)
	{
		yield return new WaitForSeconds(0.1f);
		bool didWaitForAnimation = false;

		if (gameplayManager != null)
		{
			while (gameplayManager.gameplayAnimationController.IsToggleAnimationRunning ||
			       gameplayManager.gameplayAnimationController.IsLoseAnimationRunning ||
			       gameplayManager.gameplayAnimationController.IsWinAnimationRunning)
			{
				didWaitForAnimation = true;
				yield return null;
			}
		}

		if (didWaitForAnimation)
		{
			yield return new WaitForSeconds(0.5f);
		}
		gameObject.SetActive(true);
		playersInfo = players;
		SetView(gameOverType);
		MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
		SetData(currentGame);
	}
	
	void SetData(Game currentGame)
	{
		SetTitle();
		GetGameOverData(currentGame.id);
	}
	
	/// <summary>
	/// Overload for a record already known: there is no wait and no server request.
	/// </summary>
	public void ShowGameOverPanel(GameOverType gameOverType, GameRecord record,
		 GamePlayManager.PlayersInfo players)
	{
		gameObject.SetActive(true);
		playersInfo = players;
		gameRecord = record;
		SetView(gameOverType);
		SetTitle();
		ShowRecordData();
	}
	
	void SetView(GameOverType gameOverType)
	{
		switch (gameOverType)
		{
		case GameOverType.Win:
			ShowGameTypeScreen(true, false, false);
			ChangePositions(true);
			SoundManager.instance.PlaySound(63);
			break;
		case GameOverType.Draw:
			ShowGameTypeScreen(false, false, true);
			ChangePositions(false);
			break;
		case GameOverType.Lose:
			ShowGameTypeScreen(false, true, false);
			ChangePositions(false);
			SoundManager.instance.PlaySound(64);
			break;
		}
	}
	
	void SetTitle()
	{
		playerNameTitleLabel_Win.text = "Congrats " + playersInfo.playersName;
		opponentNameTitleLabel_Lose.text = playersInfo.opponentsName + " Won!";
	}
	
	/// <summary>
	/// On an error it shows the internet alert for a timeout and a general error otherwise. On
	/// success it hides the loading indicator and, only if the script data holds a gameRecord
	/// entry, deserializes it into gameRecord and shows it; without that entry the containers stay
	/// unfilled.
	/// </summary>
	void GetGameOverData(string gameId)
	{
		MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Fetching results");
		new LogEventRequest_GetGameRecord()
			.Set_GameId(gameId).Send((response) => {
				
				if (response.HasErrors)
				{
					if (response.Errors.GetString("error") == "timeout")
					{
						MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
					}
					else
					{
						MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
					}
					Debug.Log("Error getting game record." + response.Errors.JSON);
					MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
				}
				else
				{
					MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
					if (response.ScriptData.ContainsKey("gameRecord"))
					{
						gameRecord = JsonConvert.DeserializeObject<GameRecord>(response.ScriptData.GetGSData("gameRecord").JSON);
						ShowRecordData();
					}
				}
				
			});	
	}
	
	/// <summary>
	/// Reads gameRecord and playersInfo, so both must already be set.
	/// </summary>
	void ShowRecordData()
	{
		GameOverDataContainer playerContainer, opponentContainer;
		PlayerType playerRecord = new PlayerType(), opponentRecord = new PlayerType();
		// The local player's record is the winner one if the user won, and the record named looser
		// otherwise; it goes in container 1 when the user won and in container 2 when not.
		if (gameRecord.winner.id.Equals(MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId))
		{
			playerRecord = gameRecord.winner;
			opponentRecord = gameRecord.looser;
			playerContainer = gameOverDataContainer1;
			opponentContainer = gameOverDataContainer2;
		}
		else
		{
			playerRecord = gameRecord.looser;
			opponentRecord = gameRecord.winner;
			playerContainer = gameOverDataContainer2;
			opponentContainer = gameOverDataContainer1;
		}

		playerContainer.SetBgColor(playerColor);
		opponentContainer.SetBgColor(opponentcolor);

		// The flags default to true and are taken from the records only for RANKED games.
		var isPlayerRankedUnlocked = true;
		var isOpponentRankedUnlocked = true;
		if (gameRecord.gameType == "RANKED")
		{
			isPlayerRankedUnlocked = playerRecord.rankedUnlocked;
			isOpponentRankedUnlocked = opponentRecord.rankedUnlocked;
		}

		// The player's frame is set only when the opponent's bracket lookup calls back, using the
		// current user's stored bracket.
		opponentContainer.GetBracket(playersInfo.opponentId, (userstats, status) =>
		{
			playerContainer.profileFrame.SetFrame(MonoSingleton<UserRegistrationManager>.Instance.PlayerLeaderboardBracket);
		});
		playerContainer.SetData(playersInfo.playersName, playerRecord.rankBefore.ToString(), playerRecord.rankAfter.ToString(),
		                        playerRecord.score.ToString(), playerRecord.ratingBefore, playerRecord.ratingAfter, gameRecord.gameType, 
		                        gameRecord.turnNumber, isPlayerRankedUnlocked);

		opponentContainer.SetData(playersInfo.opponentsName, opponentRecord.rankBefore.ToString(), opponentRecord.rankAfter.ToString(),
		                         opponentRecord.score.ToString(), opponentRecord.ratingBefore, opponentRecord.ratingAfter, gameRecord.gameType, 
		                         gameRecord.turnNumber, isOpponentRankedUnlocked);
		
		if (!playersInfo.playerPicUrl.Equals(string.Empty))
		{
			playerContainer.DownloadProfilePic(playersInfo.playerPicUrl, playersInfo.playerId);
		}
		if (!playersInfo.opponentPicUrl.Equals(string.Empty))
		{
			opponentContainer.DownloadProfilePic(playersInfo.opponentPicUrl, playersInfo.opponentId);
		}

		// Copies the post-game ratings into the shared GamePlayManager.info.
		GamePlayManager.info.playerRating = playerRecord.ratingAfter;
		GamePlayManager.info.opponentRating = opponentRecord.ratingAfter;
	}

	void ShowGameTypeScreen(bool won, bool lost, bool draw)
	{
		winPanel.SetActive(won);
		losePanel.SetActive(lost);
		drawPanel.SetActive(draw);
	}

	public void RematchButton()
	{
		Debug.Log("rematchSent" + rematchSent);
		if (!rematchSent)
		{
			rematchSent = true;
			SendRematchInvite();
		}
	}
	
	/// <summary>
	/// With a live session it captures the screen at once; otherwise it logs out and asks for
	/// publish permission, and AuthHandler starts the capture only after a successful login.
	/// </summary>
	public void ShareOnFacebookButton()
	{
		if (FB.IsLoggedIn)
		{
			StartCoroutine(TakeSreenshot());
		}
		else
		{
			FB.LogOut();
			var perms = new List<string>(){"publish_actions"};
			FB.LogInWithPublishPermissions(perms, AuthHandler);
		}
	}

	/// <summary>
	/// Only a result with no error, not cancelled and with a non-empty raw result counts as
	/// success.
	/// </summary>
	public void AuthHandler(IResult result) {
		if (result == null)
		{
			Debug.LogError("Auth is NULL");
			return;
		}
		
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogError("Error in Auth" + result.Error);
		}
		else if (result.Cancelled)
		{
			Debug.Log("Auth is Cancelled");
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.Log("Auth is Success");
			StartCoroutine(TakeSreenshot());
		}
	}
	
	/// <summary>
	/// Waits for the end of the frame so the rendered image can be read, copies the whole screen
	/// into an RGB texture, encodes it as PNG and frees the texture before posting it as an
	/// unpublished photo; UploadCallback receives the answer.
	/// </summary>
	IEnumerator TakeSreenshot()
	{
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		Destroy(tex);
		WWWForm wwwForm = new WWWForm();
		string picName = "POW_" + Time.time + ".png";
		wwwForm.AddBinaryData("image", screenshot, picName);
		Debug.Log("sending screenshot " + picName);
		MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...");
		FB.API("me/photos?published=false", HttpMethod.POST, UploadCallback, wwwForm);
	}
	
	/// <summary>
	/// Hides the loading indicator, then reads the uploaded photo's id and shares a feed post whose
	/// link and picture both point at that photo; a missing id is only logged.
	/// </summary>
	public void UploadCallback(IGraphResult response)
	{
		MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
		if(response.Error != null)
		{
			Debug.LogError("Error Uploading Photos. error is" + response.Error);
		}
		else
		{
			PhotoUploadResult photoResult = JsonConvert.DeserializeObject<PhotoUploadResult>(response.RawResult);
			if(photoResult.id != null)
			{
				var imageUrl = "https://www.facebook.com/photo.php?fbid=" + photoResult.id;
				System.Uri imageUri = new System.Uri(imageUrl);
				var contentUrl = "https://www.elvabex.com";
				System.Uri contentUri = new System.Uri(contentUrl);
				FB.FeedShare(link:imageUri,
				             linkName:"Googlie",
				             linkCaption:"Come play googlie",
				             linkDescription:"Googlie is fun",
				             picture: imageUri
				            , callback: ShareCallback);
			}
			else
			{
				Debug.LogError("Error Getting Photo ID");
			}
		}
		
	}

	/// <summary>
	/// Expects a uri instead of an id, links the post to the fixed content address with the uri as
	/// picture, and leaves the loading indicator alone.
	/// </summary>
	public void UploadToStagingCallback(IGraphResult response)
	{
		if(response.Error != null)
		{
			Debug.LogError("Error Uploading Photos. error is" + response.Error);
		}
		else
		{
			StagingUploadResult photoResult = JsonConvert.DeserializeObject<StagingUploadResult>(response.RawResult);
			if(photoResult.uri != null)
			{
				System.Uri imageUri = new System.Uri(photoResult.uri);
				var contentUrl = "https://www.elvabex.com";
				System.Uri contentUri = new System.Uri(contentUrl);
				Debug.Log("photoResult.uri " + photoResult.uri);
				FB.FeedShare(link:contentUri,
				             linkName:"Googlie",
				             linkCaption:"Come play googlie",
				             linkDescription:"Googlie is fun",
				             picture: imageUri
				             , callback: ShareCallback);
			}
			else
			{
				Debug.LogError("Error Getting Photo URL");
			}
		}
		
	}
	
	public void ShareCallback(IShareResult result)
	{
		if (result.Error != null)
		{
			Debug.LogError("Error sharing Photos. error is" + result.Error);
		}
		else
		{
			Debug.Log("share result is " + result.ToString());
		}
	}

	/// <summary>
	/// In the Scrabble scene with a gameplay manager it goes back through the current game panel;
	/// anywhere else it just hides this panel.
	/// </summary>
	public void CloseButton()
	{
		if (SceneManager.GetActiveScene().name == "Scrabble" && gameplayManager != null )
		{
			gameplayManager.gamePanel_Current.Back(true);
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	void ChangePositions(bool ans)
	{
		dataContainer.transform.localPosition = ans ? m_DataPanelWinPosition : m_DataPanelDrawPosition;
	}

	public void WinnerPanelClicked()
	{
		ImageClickedShowProfile(gameRecord.winner.id);
	}
	
	public void LooserPanelClicked()
	{
		ImageClickedShowProfile(gameRecord.looser.id);
	}
	
	/// <summary>
	/// Sets the selected user in the social data manager to this id with no object and unknown
	/// type, then adds the non-friend profile screen under the game profile panel.
	/// </summary>
	public void ImageClickedShowProfile(string playerId)
	{
		UserSocialDataManager.GetUserSocialDataManager().selectedUserObject = null;
		UserSocialDataManager.GetUserSocialDataManager().selectedUserId = playerId;
		UserSocialDataManager.GetUserSocialDataManager().selectedUserType = UserConstants.UserType.Unkown;

		GameObject profileScreen = NGUITools.AddChild(gameProfilePanel.gameObject, nonFriendProfileScrenPrefab);
		ProfileUIController profileUIController = profileScreen.GetComponent<ProfileUIController>();
	}

	/// <summary>
	/// Copies post-game ranks and ratings into playersInfo from whichever record belongs to the
	/// current user, then saves the versus data for the new challenge and adds the versus screen.
	/// </summary>
	void StartRematch(string createdChallengeId)
	{
		if (gameRecord.winner.id.Equals(MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId))
		{
			playersInfo.playerRank = gameRecord.winner.rankAfter;
			playersInfo.playerRating = gameRecord.winner.ratingAfter;
			playersInfo.opponentRank = gameRecord.looser.rankAfter;
			playersInfo.opponentRating = gameRecord.looser.ratingAfter;
		}
		else
		{
			playersInfo.playerRank = gameRecord.looser.rankAfter;
			playersInfo.playerRating = gameRecord.looser.ratingAfter;
			playersInfo.opponentRank = gameRecord.winner.rankAfter;
			playersInfo.opponentRating = gameRecord.winner.ratingAfter;
		}
		VersusScreenController.SaveDataAndShowVersusScreen(createdChallengeId, playersInfo, false, gameRecord.gameMode, gameRecord.gameType, gameRecord.boardSize, true);

		NGUITools.AddChild(gameProfilePanel.gameObject, versusScreenPrefab);
	}
	
	public void OnInviteAccept(ChallengeStartedMessage message)
	{
		if (!message.HasErrors)
		{
			StartRematch(message.Challenge.ChallengeId);
		}
	}
	
	/// <summary>
	/// Purchase flags are checked only for what this game used: ranked type, the 15x21 board and
	/// challenge mode; anything unused counts as purchased.
	/// </summary>
	public void SendRematchInvite()
	{
		var isRankedModePurchased = true;
		var isLayoutPurchased = true;
		var isChallengeModePurchased = true;
		if (gameRecord.gameType == "RANKED")
		{
			isRankedModePurchased = (PlayerPrefs.GetInt("RankedModePurchased", 0) == 1);
		}

		if (gameRecord.boardSize == "15x21")
		{
			isLayoutPurchased = (PlayerPrefs.GetInt("Board15x21Purchased", 0) == 1);
		}

		if (gameRecord.gameMode == "CHALLENGE")
		{
			isChallengeModePurchased = (PlayerPrefs.GetInt("ChallengeModePurchased", 0) == 1);
		}

		// One missing item centers its own store panel (2, 4 or 3), two or more center 0. With
		// ranked and challenge missing, the text reads "You have not yet purchased Ranked Mode and
		// Challenge Mode." and the index ends at 0.
		if (!isRankedModePurchased || !isLayoutPurchased || !isChallengeModePurchased)
		{
			string popupMessage = "You have not yet purchased ";
			if (!isRankedModePurchased)
			{
				popupMessage += "Ranked Mode";
				StoreScreenController.centeredPanelIndex = 2;
			}
			if (!isLayoutPurchased)
			{	if (!isRankedModePurchased)
				{
					popupMessage += ", ";
					StoreScreenController.centeredPanelIndex = 0;
				}
				else
				{
					StoreScreenController.centeredPanelIndex = 4;
				}
				popupMessage += "15x21 board";
			}
			if (!isChallengeModePurchased)
			{
				if (!isRankedModePurchased || !isLayoutPurchased)
				{
					popupMessage += " and ";
					StoreScreenController.centeredPanelIndex = 0;
				}
				else
				{
					StoreScreenController.centeredPanelIndex = 3;
				}
				popupMessage += "Challenge Mode";
			}

			popupMessage += ".";
			// The handler is removed again in StorePopupConfirmation; rematchSent is cleared so
			// the button works again.
			MonoSingleton<PopupManager>.Instance.pressedButton += StorePopupConfirmation;
			MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, popupMessage, "Go to Store", "Cancel",
			                                               "OK");
			rematchSent = false;
		}
		else
		{
			// Invites the one opponent with the previous game's mode, type, board size and
			// challenge id; a response with script data carries the new challenge id for
			// StartRematch.
			GSRequestData data = new GSRequestData();
			List<string> ids = new List<string>();
			ids.Add(playersInfo.opponentId);
			data.AddStringList("opponents", ids);
			
				new LogEventRequest_SendRematchInvite().Set_UserIds(data).Set_GameMode(gameRecord.gameMode).Set_GameType(gameRecord.gameType).Set_BoardSize(gameRecord.boardSize).Set_PreviousMatch(gameRecord.challengeId)
					.Send((response) => {
						
						MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
					if (!response.HasErrors && response.ScriptData != null)
					{
						string createdChallengeId = response.ScriptData.GetString("challengeId");
						StartRematch(createdChallengeId);
					}
					else
					{
						// No invite went out, so the rematch button works again.
						rematchSent = false;
						if (response.HasErrors)
						{
							if (response.Errors.GetString("error") == "timeout")
							{
								MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
							}
							else
							{
								MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
							}
						}
					}
						
					});
		}
	}

	/// <summary>
	/// In the Scrabble scene, Go to Store loads the tab bar scene with the store as its starting
	/// screen; elsewhere it hides this panel and opens the store tab. Cancel resets the centered
	/// store panel to 0, and either way the popup closes and the handler unsubscribes.
	/// </summary>
	void StorePopupConfirmation(bool yes)
	{
		if (yes)
		{
			if (SceneManager.GetActiveScene().name == "Scrabble")
			{
				ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.StoreScreen;
				ScreenTransitionManager.StartingScreenName[(int)GameScreen.Tabbar] = ScreenPrefabNames.StoreScreen;
				SceneManager.LoadScene((int)GameScreen.Tabbar);
			}
			else
			{
				NGUITools.SetActive(gameObject, false);
				MonoSingleton<MenuUIController>.Instance.ActivateStoreTab();
			}
		}
		else
		{
			StoreScreenController.centeredPanelIndex = 0;
		}
		MonoSingleton<PopupManager>.Instance.ShowPopup(false, PopupManager.PopupType.Ok, string.Empty, "Yes", "No", "OK");
		MonoSingleton<PopupManager>.Instance.pressedButton -= StorePopupConfirmation;
	}
}
