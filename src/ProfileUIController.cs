/*
 * Fills a profile screen for either the signed-in player or another selected player. It first
 * works out which user to show, fetching the user record or the relation first when they are not
 * known yet. It then writes the name, country, rating, picture and preferences and asks for stats
 * asynchronously. When the stats arrive, UpdateValues animates the won/draw/loss pie chart, lays
 * out the best and longest words as letter tiles with per-letter scores, sets the averages and
 * rank bracket, and hides the loading overlay shown in OnEnable. Subclasses supply preferences and
 * the action button through the virtual hooks, and a string extension turns hex colour text into a
 * Color.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MivoNor.Utils;
using GameSparks.Api.Responses;

public class ProfileUIController : MonoBehaviour
{
	protected UserRegistrationManager m_userRegistrationManager;
	protected UserSocialDataManager m_userSocialDataManagerObject;
	protected UserProfileManager m_userProfileManagerObject;

	/// <summary>
	/// Set by GetCurrentUserObjects before any picture or stats request; OnImageDownload compares
	/// incoming ids against it.
	/// </summary>
	public UserModel m_selectedUser;
	protected UserStatsModel m_selectedUserStats;
	/// <summary>
	/// Decides which action UpdateButton offers in subclasses.
	/// </summary>
	protected UserConstants.UserType m_selectedUserType;
	protected UserFacebookConnectManager m_userFacebookConnectManager;

	/// <summary>
	/// Bracket number kept as text from the stats; the string "null", a null reference and the
	/// empty string all mean unranked.
	/// </summary>
	private string leaderboardRank;
	/// <summary>
	/// Remembered from GetCurrentUserObjects so UpdateValues knows whether to wire up the rank
	/// button.
	/// </summary>
	private bool isMyProfile;

	[SerializeField]
	private UIButton rankButton;
	[SerializeField]
	private UISprite rankSprite;
	[SerializeField]
	private ProfileFrame profileFrame;

	/// <summary>
	/// Drives the pie-chart fill; the time of its last key sets the animation length.
	/// </summary>
	[SerializeField]
	private AnimationCurve lerpCurve;

	public UITexture profileTexture;
	public Texture defaultImageTexture;
	public UILabel displayName;
	public UILabel country;
	public UISprite piechartLoss;
	public UISprite pieChartDraw;
	public UISprite pieChartWon;

	public UILabel gamesWonLabel;
	public UILabel gamesLostLabel;
	public UILabel gamesDrawnLabel;
	public UILabel winPercentLabel;

	public UILabel bestScoringWordScoreLabel;
	public UILabel longestWordScoreLabel;

	public UIWidget bestScoringWordContainer;
	public UIWidget longestWordContainer;

	public UIGrid bestScoringWordGrid;
	public UIGrid longestWordGrid;

	public UIWidget pfLetterBig;
	public UIWidget pfLetterSmall;

	public UILabel avgGameScoreLabel;
	public UILabel bestGameScoreLabel;
	public UILabel avgWordScoreLabel;
	public UILabel totalPowerWordsLabel;

	public UILabel noWordsBestScoringWordLabel;
	public UILabel noWordsLongestScoringWordLabel;

	public CsvReader csvReader;

	public GameObject loadingText;
	public UILabel bracketSubtitle;

	public UILabel userRating;

	/// <summary>
	/// Alpha that subclasses give to labels on disabled buttons.
	/// </summary>
	protected float m_alphaText = 0.5f;

	/// <summary>
	/// {0} receives the bracket name returned by GameConstants.
	/// </summary>
	[SerializeField]
	private string rankLabelText = "Rank: [b]{0}[/b]";
	
	// Use this for initialization
	protected virtual void Awake ()
	{
		m_userRegistrationManager = MonoSingleton<UserRegistrationManager>.Instance;
		m_userSocialDataManagerObject = UserSocialDataManager.GetUserSocialDataManager ();
		m_userFacebookConnectManager = UserFacebookConnectManager.GetUserFacebookConnectManager();
		m_userProfileManagerObject = UserProfileManager.GetUserProfileManager ();
		// Needs a scene object named CsvReader, since Find returns null without one and
		// GetComponent would then throw.
		csvReader = GameObject.Find ("CsvReader").GetComponent<CsvReader> ();
	}

	protected virtual void OnEnable () 
	{
		// Paired with the removal in OnDisable so a hidden profile stops reacting to downloads.
		DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownload;
		ManipulateLoadingScreen (true);

		NGUITools.SetActive (loadingText.gameObject, true);

		NGUITools.SetActive (bracketSubtitle.gameObject, false);
		NGUITools.SetActive (rankSprite.gameObject, false);

		// Reset to empty so CR_FillPieChart grows the slices from zero each time the screen opens.
		pieChartWon.fillAmount = 0;
		piechartLoss.fillAmount = 0;
		pieChartDraw.fillAmount = 0;
	}

	protected virtual void OnDisable()
	{
		DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownload;
	}

	public void GetCurrentUserObjects(bool isMyProfile)
	{
		this.isMyProfile = isMyProfile;

		// Own profile: the data comes straight from the registration manager, so no fetch or
		// relation lookup is needed.
		if(isMyProfile)
		{
			m_selectedUser = m_userRegistrationManager.currentUser;
			m_selectedUserType = UserConstants.UserType.CurrentUser;
			PopulateUserData (m_selectedUser);
			GetProfilePicture (m_selectedUser);
			UpdatePreferences (m_selectedUser);

			// Stats arrive asynchronously in GotUserStats, and the loading overlay stays up until
			// then.
			m_userProfileManagerObject.GetUserStats (m_selectedUser, m_selectedUserStats, GotUserStats);

			return;
		}

		// The user record is not loaded yet, so it is fetched by id; UserDetailsReceived stores it
		// and calls back into this method, which then takes the branch below.
		if(m_userSocialDataManagerObject.selectedUserObject == null)
		{
			ManipulateLoadingScreen (true);
			UserRegistrationManager.OnUserReceived += UserDetailsReceived;
			MonoSingleton<UserRegistrationManager>.Instance.GetAnotheUserById (m_userSocialDataManagerObject.selectedUserId);
			if (rankButton != null) {
				rankButton.gameObject.SetActive(false);
			}
			return;
		}
		else
		{
			// The relation is not known yet, so GetUserRelation asks the server, sets
			// selectedUserType and re-enters this method.
			if (m_userSocialDataManagerObject.selectedUserType == UserConstants.UserType.Unkown)
			{
				
				GetUserRelation ();

				if (rankButton != null) {
					rankButton.gameObject.SetActive(false);
				}
				return;
			}

			m_selectedUser = m_userSocialDataManagerObject.selectedUserObject;
			m_selectedUserType = m_userSocialDataManagerObject.selectedUserType;
			PopulateUserData (m_selectedUser);
			GetProfilePicture (m_selectedUser);
			UpdatePreferences (m_selectedUser);

			m_userProfileManagerObject.GetUserStats (m_selectedUser, m_selectedUserStats, GotUserStats);

			UpdateButton ();

			// The rank button is hidden for other players; UpdateValues turns it on only for the
			// own profile.
			if (rankButton != null) {
				rankButton.gameObject.SetActive(false);
			}

		}
	}

	/// <summary>
	/// Reads the location and rating from the user's scriptData, so both must be present.
	/// </summary>
	public void PopulateUserData(UserModel user)
	{
		displayName.text = user.displayName;
		country.text = user.scriptData.location.country;
		userRating.text = user.scriptData.rating.ToString ();
	}

	/// <summary>
	/// Any status other than "success" only hides the loader and leaves the earlier labels
	/// untouched.
	/// </summary>
	public void GotUserStats(UserStatsModel userStats, string status)
	{
		if (status.Equals ("success"))
		{
			m_selectedUserStats = userStats;
			UpdateValues (userStats);
		}
		else
		{
			ManipulateLoadingScreen (false);
		}
	}

	public virtual void GetProfilePicture(UserModel selectedUser)
	{
		string profilePicURL = selectedUser.scriptData.profilePicURL;
		DownloadAndCacheImages.instance.LoadImageFromFile (profileTexture, defaultImageTexture, profilePicURL, selectedUser.userId, "DefaultUserImage"); 
	}

	/// <summary>
	/// Handles DownloadAndCacheImages.ImageDownloaded, which fires for any user, so only a matching
	/// id reloads the texture from the cached file.
	/// </summary>
	public virtual void OnImageDownload(string userId)
	{
		if (userId.Equals (m_selectedUser.userId)) {
			string profilePicURL = m_selectedUser.scriptData.profilePicURL;
			DownloadAndCacheImages.instance.LoadImageFromFile (profileTexture, defaultImageTexture, profilePicURL, m_selectedUser.userId, "DefaultUserImage"); 

			MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default, false, false);
		}
    }

   /// <summary>
   /// Loads a given URL into the profile texture and caches it under the selected user's id.
   /// </summary>
   public virtual void ShowProfilePicture(string downloadURL)
   {
       //Setting profile texture
       DownloadAndCacheImages.instance.LoadImageFromFile (profileTexture, defaultImageTexture, downloadURL, m_selectedUser.userId, "DefaultUserImage");
   }

	/// <summary>
	/// Adds up the letter values: a word whose letters score 1, 3 and 1 gives 5, and an empty word
	/// gives 0.
	/// </summary>
	public int GetWordScore(string word)
	{
		int score = 0;

		foreach (char letter in word)
		{
			score += GetLetterScore(letter);
		}

		return score;
	}

	public int GetLetterScore(char letter)
	{
		// Maps letters by their ASCII offset: 'a' and 'A' both give 0 and 'Z' gives 25, while
		// other characters give indexes outside that range.
		int letterIndex = Char.ToUpper (letter) - 65;
		return Alphabets.alphabets [letterIndex].score;
	}

	public void PopulateGrid(UIGrid grid, string word)
	{
		int wordLength = word.Length;

		UIWidget container = grid.transform.parent.GetComponent<UIWidget> ();

		// Up to 7 letters use big tiles in one row of 7. From 8 to 11 letters use small tiles and
		// leave the container aspect as it was set before. With 12 or more letters small tiles
		// wrap at 11 per line, so a 13-letter word takes two rows.
		if (wordLength <= 7)
		{
			grid.cellHeight = 84;
			grid.cellWidth = 87;
			grid.maxPerLine = 7;
			container.aspectRatio = 3.0625f;
			InstantiateGridLetters (grid, pfLetterBig.gameObject, word);
		}
		else if (wordLength > 7 && wordLength <= 11)
		{
			grid.cellHeight = 55;
			grid.cellWidth = 56;
			grid.maxPerLine = 11;
			InstantiateGridLetters (grid, pfLetterSmall.gameObject, word);
		}
		else
		{
			grid.cellHeight = 55;
			grid.cellWidth = 56;
			grid.maxPerLine = 11;
			container.aspectRatio = 2.6f;
			InstantiateGridLetters (grid, pfLetterSmall.gameObject, word);
		}
	}

	/// <summary>
	/// Clears the old tiles first, so repeated calls replace the tiles instead of adding to them;
	/// the prefab must have a letter label at child 0 and a score label at child 1.
	/// </summary>
	public virtual void InstantiateGridLetters(UIGrid grid, GameObject pfLetter, string word)
	{
		int wordLength = word.Length;
		NGUITools.DestroyChildren (grid.transform);

		for (int i = 0; i < wordLength; i++)
		{
			GameObject letterObj = NGUITools.AddChild (grid.gameObject, pfLetter);
			letterObj.transform.GetChild (0).GetComponent<UILabel> ().text = word [i].ToString ().ToUpper ();
			letterObj.transform.GetChild (1).GetComponent<UILabel> ().text = GetLetterScore (word [i]).ToString ();
		}

		// Lays the new children out using the cell sizes chosen in PopulateGrid.
		grid.Reposition ();
	}

	/// <summary>
	/// Toggles the option's first child, which serves as its highlight.
	/// </summary>
	public virtual void HighlightOption(UISprite optionSprite, bool isHighlight)
	{
		optionSprite.transform.GetChild (0).gameObject.SetActive (isHighlight);
	}

	public virtual void UpdateValues(UserStatsModel userStats)
	{
		leaderboardRank = userStats.leaderBoardBracket;
		profileFrame.SetFrame (leaderboardRank);

		int totalWins = userStats.gamesWon;
		int totalLoss = userStats.gamesLost;
		int hiddenGames = userStats.hiddenGames;
		// Hidden games are left out of every total and ratio below, and draws are whatever remains
		// after wins and losses.
		int totalPlayed = userStats.totalGamesPlayed - hiddenGames;
		int totalDraws = totalPlayed - totalWins - totalLoss;

		float lossFillAmount;
		float drawFillAmount;
		float winFillAmount;

		if (totalPlayed > 0) {
			lossFillAmount = (float)totalLoss / (float)totalPlayed;
			drawFillAmount = (float)totalDraws / (float)totalPlayed;
			winFillAmount = (float)totalWins / (float)totalPlayed;
		} else {
			lossFillAmount = 0;
			drawFillAmount = 0;
			winFillAmount = 0;
		}

		// The fills are cumulative: the won sprite gets the whole, the draw sprite gets draw plus
		// loss, and the loss sprite gets loss. For 10 played, 5 won, 3 lost and 2 drawn they are
		// 1.0, 0.5 and 0.3.
		StartCoroutine (CR_FillPieChart(winFillAmount + drawFillAmount + lossFillAmount, lossFillAmount, drawFillAmount + lossFillAmount));

		gamesWonLabel.text = "Won: " + totalWins;
		gamesLostLabel.text = "Lost: " + totalLoss;
		gamesDrawnLabel.text = "Draw: " + totalDraws;
		if (totalPlayed > 0) {
			// The percentage is truncated, not rounded, so 2 wins out of 3 shows 66%.
			winPercentLabel.text = "Win percentage: " + (int)(((float)totalWins / (float)totalPlayed) * 100) + "%";
		} else {
			winPercentLabel.text = "Win percentage: 0%";
		}

		bestScoringWordScoreLabel.text = userStats.bestWordScore.ToString ();
		longestWordScoreLabel.text = userStats.longestWordScore.ToString ();

		// An empty word shows the placeholder label and clears tiles left over from a previous
		// profile.
		if (userStats.bestScoringWord.Equals (string.Empty))
		{
			noWordsBestScoringWordLabel.gameObject.SetActive (true);
			NGUITools.DestroyChildren (bestScoringWordGrid.transform);
		}
		else
		{
			noWordsBestScoringWordLabel.gameObject.SetActive (false);
			PopulateGrid (bestScoringWordGrid, userStats.bestScoringWord);
		}

		if (userStats.longestWord.Equals (string.Empty))
		{
			noWordsLongestScoringWordLabel.gameObject.SetActive (true);
			NGUITools.DestroyChildren (longestWordGrid.transform);
		}
		else
		{
			noWordsLongestScoringWordLabel.gameObject.SetActive (false);
			PopulateGrid (longestWordGrid, userStats.longestWord);
		}

		if (totalPlayed > 0) {
			int averageGameScore = Mathf.RoundToInt (userStats.accumulativeGameScore / totalPlayed);
			// The singular unit is used only for exactly 1.
			if (averageGameScore != 1) {
				avgGameScoreLabel.text = averageGameScore.ToString () + " pts";
			} else {
				avgGameScoreLabel.text = averageGameScore.ToString () + " pt";
			}
		} else {
			avgGameScoreLabel.text = "0 pts";
		}

		if (userStats.bestGameScore != 1) {
			bestGameScoreLabel.text = userStats.bestGameScore.ToString () + " pts";
		} else {
			bestGameScoreLabel.text = "1 pt";
		}

		if (userStats.totalWords > 0) {
			int averageWordScore = Mathf.RoundToInt (userStats.accumulativeScoreEachWord / userStats.totalWords);
			if (averageWordScore != 1) {
				avgWordScoreLabel.text = averageWordScore.ToString () + " pts";
			} else {
				avgWordScoreLabel.text = "1 pt";
			}
		} else {
			avgWordScoreLabel.text = "0 pts";
		}
		totalPowerWordsLabel.text = userStats.totalBingos.ToString () + " POWer";

		// When ranked, the bracket number picks both the subtitle name and the rank sprite;
		// otherwise sprite -1 and "Unranked" are used.
		if (leaderboardRank != "null" && leaderboardRank != null && !string.IsNullOrEmpty(leaderboardRank)) {
			bracketSubtitle.text = string.Format (rankLabelText, GameConstants.GetBracketNameFromNumber (int.Parse (leaderboardRank)));
			rankSprite.spriteName = GameConstants.GetRankSpriteFromNumber (int.Parse (leaderboardRank));
			NGUITools.SetActive (loadingText.gameObject, false);
			NGUITools.SetActive (bracketSubtitle.gameObject, true);
			NGUITools.SetActive (rankSprite.gameObject, true);
		} else {
            rankSprite.spriteName = GameConstants.GetRankSpriteFromNumber (-1);
			bracketSubtitle.text = "Unranked";
			NGUITools.SetActive (loadingText.gameObject, false);
			NGUITools.SetActive (bracketSubtitle.gameObject, true);
			NGUITools.SetActive (rankSprite.gameObject, true);
		}

		if (isMyProfile) {
			rankButton.gameObject.SetActive (true);
			if (leaderboardRank != "null" && !string.IsNullOrEmpty(leaderboardRank)) {
				// EventDelegate.Set replaces the earlier handlers, so reopening the profile does
				// not stack popups.
				EventDelegate.Set (rankButton.onClick, delegate () {
					MonoSingleton<PopupManager>.Instance.ShowMyRankPopup (int.Parse (leaderboardRank));
				});
			} else {
				EventDelegate.Set (rankButton.onClick, delegate () {
					MonoSingleton<PopupManager>.Instance.ShowRankedPopup ();
				});
			}
		}

		// Closes the overlay that OnEnable opened.
		ManipulateLoadingScreen (false);
	}

	private IEnumerator CR_FillPieChart(float winFill, float lossFill, float drawFill)
	{
		float duration = lerpCurve [lerpCurve.length - 1].time;

		float t = 0;
		while (t < duration)
		{
			// Lerp clamps, so fill stays within 0..1, and each sprite grows with it until it
			// reaches its own target.
			float fill = Mathf.Lerp (0f, 1f, lerpCurve.Evaluate (t));
			pieChartWon.fillAmount = fill < winFill ? fill : winFill;
			piechartLoss.fillAmount = fill < lossFill ? fill : lossFill;
			pieChartDraw.fillAmount = fill < drawFill ? fill : drawFill;

			// Waiting for the end of the frame and then adding deltaTime advances t by one frame's
			// duration.
			yield return new WaitForEndOfFrame ();
			t += Time.deltaTime;
		}

		// Sets the exact targets, because the loop can end before fill reaches them.
		pieChartWon.fillAmount = winFill;
		piechartLoss.fillAmount = lossFill;
		pieChartDraw.fillAmount = drawFill;
	}

	private void ManipulateLoadingScreen(bool isActive)
	{
		MonoSingleton<LoadingManager>.Instance.ShowLoading (isActive, "Please wait...", LoadingManager.LoaderType.Default, false, false);
	}

	/// <summary>
	/// Empty hook for subclasses that show preference labels.
	/// </summary>
	public virtual void UpdatePreferences(UserModel user)
	{

	}

	public void GoBack() 
	{
		//Make sure if GP/Test, gameobject will get destroyed once the user press back button.

		if(ScreenTransitionManager.screenTransitionManager == null || ScreenTransitionManager.PreviousScreens.Count == 0)
		{
			// Without a transition history there is no screen to go back to, so the profile object
			// removes itself.
			NGUITools.Destroy(gameObject);
		}
		else
		{
			ScreenTransitionManager.screenTransitionManager.GotoPreviousScreen(false);
		}
	}

	public void GetUserRelation()
	{
		ManipulateLoadingScreen(true);

		// Asks the server for the relation between the current player and the selected one.
		new GameSparks.Api.Requests.LogEventRequest_GetUserRelation ()
		.Set_otherPlayerId (m_userSocialDataManagerObject.selectedUserObject.userId)
		.Send ((response) => {
			ManipulateLoadingScreen(false);
			if (response.HasErrors)
			{
				if(response.Errors.GetString("error") == "timeout")
				{
					MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok ,ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
				}
				else
				{
						MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok ,AlertMessages.GeneralError, "Yes", "No", "OK", true, null);
				}
			}
			else
			{
				if(response.ScriptData.ContainsKey("userRelation"))
				{
					if(response.ScriptData.GetInt("userRelation").HasValue)
					{
						// The integer is cast straight to UserType; storing it on the shared
						// social manager lets the re-entered GetCurrentUserObjects pass its
						// Unknown check.
						m_userSocialDataManagerObject.selectedUserType = (UserConstants.UserType)response.ScriptData.GetInt("userRelation").Value;
						//Get user objects
						GetCurrentUserObjects(false);
					}
				}
			}
		}
		);
	}

	void UserDetailsReceived(UserModel details)
	{
		// Unsubscribes first so that later user broadcasts do not reach this screen again.
		UserRegistrationManager.OnUserReceived -= UserDetailsReceived;
		ManipulateLoadingScreen (false);
		// No such user: asking again would only get the same answer.
		if (details == null)
			return;

		// Storing the record makes the re-entered GetCurrentUserObjects take its non-null branch.
		m_userSocialDataManagerObject.selectedUserObject = details;
		GetCurrentUserObjects (false);
	}

	/// <summary>
	/// Empty hook; UserProfileController overrides it to set up the action button.
	/// </summary>
	public virtual void UpdateButton()
    {
        	
    }

}

static class Extensions
{
	/// <summary>
	/// Strips "0x" and "#", then reads RRGGBB and an optional AA as hex, with alpha defaulting to
	/// 255. For example, "#FF8000" gives 255, 128, 0, 255. Fewer than six digits makes Substring
	/// throw, and a non-hex pair makes byte.Parse throw.
	/// </summary>
	public static Color HexToColor(this string hex)
	{
		hex = hex.Replace("0x", "");
		hex = hex.Replace("#", "");
	
		byte a = 255; 
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		
		if (hex.Length == 8)
		{
			a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
		}
		
		return new Color32(r,g,b,a);
	}
}
