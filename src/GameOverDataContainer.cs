using System;
using UnityEngine;

/// <summary>
/// One player's side of the game over panel: name, score, rank, rating, rounds played, bracket
/// frame and profile picture.
/// </summary>
public class GameOverDataContainer : MonoBehaviour {

	public ProfileFrame profileFrame;
	public UISprite bgSprite;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UILabel rankLabel;
	public UILabel ratingLabel;
	public UILabel roundsLabel;
	public GameObject rankedLockedObject;

	public UITexture profilePic;
	public Texture defaultTexture;
	public string defaultImageName;

	string m_userId = string.Empty;
	string m_picUrl = string.Empty;

	void OnEnable(){
		DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownloaded;
	}

	void OnDisable(){
		DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownloaded;
	}

	public void SetBgColor(Color32 color){
		bgSprite.color = color;
	}

	/// <summary>
	/// Fetches the user's stats and, on success, sets this side's frame from the bracket; the
	/// callback runs either way.
	/// </summary>
	public void GetBracket(string userId, Action<UserStatsModel, string> onComplete){
		UserModel user = new UserModel{ userId = userId };
		UserProfileManager.GetUserProfileManager ().GetUserStats (user, new UserStatsModel (), (userStats, status) => {
			if (status == "success")
				profileFrame.SetFrame (userStats.leaderBoardBracket);
			if (onComplete != null)
				onComplete (userStats, status);
		});
	}

	/// <summary>
	/// Rank and rating only count in RANKED games, and only for a player with ranked play unlocked;
	/// otherwise the locked marker shows in their place.
	/// </summary>
	public void SetData(string playerName, string rankBefore, string rankAfter, string score, int ratingBefore, int ratingAfter,
	                    string gameType, int turnNumber, bool rankedUnlocked){
		nameLabel.text = playerName;
		scoreLabel.text = score;
		roundsLabel.text = turnNumber.ToString ();

		bool showRanking = gameType == "RANKED" && rankedUnlocked;
		NGUITools.SetActive (rankLabel.gameObject, showRanking);
		NGUITools.SetActive (ratingLabel.gameObject, showRanking);
		NGUITools.SetActive (rankedLockedObject, !rankedUnlocked);

		// For example rank 12 to 9 shows "12 > 9", and rating 500 to 516 shows "516 (+16)".
		int ratingChange = ratingAfter - ratingBefore;
		rankLabel.text = rankBefore + " > " + rankAfter;
		ratingLabel.text = ratingAfter + " (" + (ratingChange >= 0 ? "+" : "") + ratingChange + ")";
	}

	public void DownloadProfilePic(string url, string userId){
		m_picUrl = url;
		m_userId = userId;
		DownloadAndCacheImages.instance.LoadImageFromFile (profilePic, defaultTexture, url, userId, defaultImageName);
	}

	void OnImageDownloaded(string userId){
		if (userId.Equals (m_userId)) {
			DownloadAndCacheImages.instance.LoadImageFromFile (profilePic, defaultTexture, m_picUrl, m_userId, defaultImageName);
		}
	}
}
