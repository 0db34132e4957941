/*
 * Drives one card in the list of received game invites: it fills its labels from an
 * InviteCardModel, fetches the opponent's stats and photo, and lets the player accept or decline
 * through GameSparks challenge requests. Init must run first, because every other method reads
 * currentInviteCard and listIndex. Accepting checks three PlayerPrefs purchase flags. If they
 * allow it, the card sends an AcceptChallengeRequest that leads to the versus screen; otherwise it
 * offers the store. Declining goes through a Yes/No popup and then a DeclineChallengeRequest. On
 * success the card raises the static RemoveCardAtIndex event with its list index, so the owning
 * list can drop it.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
public class InviteCard : MonoBehaviour {
    /// <summary>
    /// Invite shown by this card, set by Init and read by every handler, so it is null until Init
    /// has run.
    /// </summary>
    public InviteCardModel currentInviteCard;
    public UILabel boardSize, gameType, gameMode, playerName, playButtonLabel, timeRemaining;
    public UITexture playerPhoto;
    public ProfileFrame profileFrame;
    public Texture defaultTexture;
    public string defaultImageName;
    /// <summary>
    /// Position of this invite in the owning list, sent with RemoveCardAtIndex; it must stay equal
    /// to the index the list passed to Init.
    /// </summary>
    int listIndex=0;

    public delegate void RemoveInvite (int index);
    /// <summary>
    /// Static, so one subscriber hears declines from every card and must use the index to tell them
    /// apart.
    /// </summary>
    public static event RemoveInvite RemoveCardAtIndex;

    void OnEnable () {
        // The download event is shared by all cards, so each card filters by its opponent's user
        // id in OnImageDownloaded; unsubscribing in OnDisable stops hidden cards from reacting.
        DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownloaded;
    }
    void OnDisable () {
        DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownloaded;
    }

    /// <summary>
    /// Called by the scroll when it binds this item to an invite; calling it again with another
    /// invite replaces everything the card shows.
    /// </summary>
    public void Init (InviteCardModel currentInvite, int index) {
        listIndex = index;
        GetComponent<ScrollItemPositionTracker>().index = index;
        currentInviteCard = currentInvite;
        PopulateCard();
    }

    void PopulateCard () {
        // Any server value other than "UNRANKED" or "CHALLENGE" keeps these defaults, so unknown
        // types show as Ranked and unknown modes as Dictionary.
        string strGameType = "Ranked", strGameMode = "Dictionary";
        UserStatsModel userStats = new UserStatsModel();
        UserModel player = new UserModel { userId = currentInviteCard.opponent.userId };
        // The stats reply arrives later in OnGetStats, after the labels below have already been
        // filled.
        UserProfileManager.GetUserProfileManager().GetUserStats(player, userStats , OnGetStats);

        if(currentInviteCard.gameType == "UNRANKED") {
            strGameType = "Unranked";
        }
        if(currentInviteCard.gameMode == "CHALLENGE") {
            strGameMode = "Challenge";
        }
        boardSize.text = currentInviteCard.boardSize;
        gameType.text = strGameType;
        gameMode.text = strGameMode;

        playerName.text = currentInviteCard.opponent.displayName;
        timeRemaining.text = GameConstants.GetLargestTimeRepresentationFromSeconds(currentInviteCard.timeLeft) + " remaining";

        // With no picture URL the photo widget is left as it was.
        if(currentInviteCard.opponent.scriptData.profilePicURL != null) {
            DownloadAndCacheImages.instance.LoadImageFromFile(playerPhoto, defaultTexture, currentInviteCard.opponent.scriptData.profilePicURL, currentInviteCard.opponent.userId, defaultImageName);
        }
        // The label starts as Play and becomes Locked on the first requirement not bought; a
        // missing flag reads as 0 and counts as not bought.
        playButtonLabel.text = "Play"; 
            
        if(currentInviteCard.gameType == "RANKED" && PlayerPrefs.GetInt ("RankedModePurchased", 0) == 0) {
            playButtonLabel.text = "Locked";
        } else if(currentInviteCard.boardSize == "15x21" && PlayerPrefs.GetInt ("Board15x21Purchased", 0) == 0) {
            playButtonLabel.text = "Locked";
        } else if(currentInviteCard.gameMode == "CHALLENGE" && PlayerPrefs.GetInt ("ChallengeModePurchased", 0) == 0) {
            playButtonLabel.text = "Locked";
        }
    }
    
    /// <summary>
    /// The frame changes only on "success" and only if the stats belong to the opponent shown now,
    /// so a late reply for an invite this card no longer shows is ignored.
    /// </summary>
    void OnGetStats (UserStatsModel userStats, string status) {
        if (status.Equals("success")) {
            if (currentInviteCard.opponent.userId == userStats.userId) {
                // Sets frame colour
                profileFrame.SetFrame (userStats.leaderBoardBracket);
            }
        }
    }

    public void OpponentDetailsRecieved(UserModel user) {
        playerName.text = user.displayName;
    }

    /// <summary>
    /// The loader is shown after AcceptChallenge returns, so on the locked path it stays up behind
    /// the store popup until StorePopupConfirmation hides it; otherwise the request callback hides
    /// it.
    /// </summary>
    public void OnCardClicked () {
        AcceptChallenge(currentInviteCard.challengeId);
        LoadingManager.Instance.ShowLoading(true);
    }

    public void OnInviteAccept (string acceptedChallengeId) {

        // The id check drops replies for a challenge other than the one this card shows.
        if(acceptedChallengeId == currentInviteCard.challengeId) {
            GamePlayManager.PlayersInfo playersInfo = new GamePlayManager.PlayersInfo();
            playersInfo.opponentId = currentInviteCard.opponent.userId;
            playersInfo.opponentsName = currentInviteCard.opponent.displayName;
            playersInfo.opponentPicUrl = currentInviteCard.opponent.scriptData.profilePicURL;
            playersInfo.opponentCountry = currentInviteCard.opponent.scriptData.location.country;
            playersInfo.opponentRating = currentInviteCard.opponent.scriptData.rating;

            playersInfo.playerId = UserRegistrationManager.Instance.currentUser.userId;
            playersInfo.playersName = UserRegistrationManager.Instance.currentUser.displayName;
            playersInfo.playerPicUrl = UserRegistrationManager.Instance.currentUser.scriptData.profilePicURL;
            playersInfo.playerCountry = UserRegistrationManager.Instance.currentUser.scriptData.location.country;
            playersInfo.playerRating = UserRegistrationManager.Instance.currentUser.scriptData.rating;

            Debug.Log("info of players  " + playersInfo.ToString());

            VersusScreenController.SaveDataAndShowVersusScreen(
                currentInviteCard.challengeId, playersInfo, false, currentInviteCard.gameMode, currentInviteCard.gameType, currentInviteCard.boardSize);
        }
    }

    /// <summary>
    /// Subscribing before showing the popup routes the answer to DeclineInvite, which unsubscribes
    /// so it fires once per click.
    /// </summary>
    public void OnDeclineClicked () {
        PopupManager.Instance.pressedButton += this.DeclineInvite;
        SoundManager.instance.PlaySound(19);
        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, GameConstants.confirmGameRequestDecline, "Yes", "No");
    }

    /// <summary>
    /// Unsubscribes first so later popups are not routed here, and hides the popup whatever the
    /// answer.
    /// </summary>
    void DeclineInvite (bool yes) {
        PopupManager.Instance.pressedButton -= this.DeclineInvite;
        PopupManager.Instance.ShowPopup(false, PopupManager.PopupType.Ok);
        if (yes) {
            DeclineChallenge (currentInviteCard.challengeId);
            LoadingManager.Instance.ShowLoading(true);
        }
    }

    /// <summary>
    /// Only the matching challenge removes a card; the null check skips the call when no list is
    /// subscribed.
    /// </summary>
    public void OnInviteDeclineSuccess (string declinedChallengeId) {
        if(declinedChallengeId == currentInviteCard.challengeId) {
            LoadingManager.Instance.ShowLoading(false);
            if(RemoveCardAtIndex != null) {
                RemoveCardAtIndex(listIndex);
            }
        }
    }
    /// <summary>
    /// Fires for every downloaded image in the app; only the one for this card's opponent reloads
    /// the photo.
    /// </summary>
    void OnImageDownloaded (string userId) {
        if(currentInviteCard.opponent.userId.Equals(userId)) {
            DownloadAndCacheImages.instance.LoadImageFromFile(playerPhoto, defaultTexture, currentInviteCard.opponent.scriptData.profilePicURL, currentInviteCard.opponent.userId, defaultImageName);
        }
    }

    /// <summary>
    /// Each flag starts true, so a requirement the invite does not have never blocks; only a stored
    /// value of exactly 1 counts as bought.
    /// </summary>
    public void AcceptChallenge (string challengeId) {
        bool isRankedModePurchased = true;
        bool is15x21BoardPurchased = true;
        bool isChallengeModePurchased = true;

        if(currentInviteCard.gameType == "RANKED") {
            isRankedModePurchased = (PlayerPrefs.GetInt ("RankedModePurchased", 0) == 1) ? true : false;
        }
        if(currentInviteCard.boardSize == "15x21") {
            is15x21BoardPurchased = (PlayerPrefs.GetInt ("Board15x21Purchased", 0) == 1) ? true : false;
        }
        if(currentInviteCard.gameMode == "CHALLENGE") {
            isChallengeModePurchased = (PlayerPrefs.GetInt ("ChallengeModePurchased", 0) == 1) ? true : false;
        }
        // With Ranked and Challenge missing, the message reads "You have not yet purchased Ranked
        // Mode and Challenge Mode."; with all three missing it reads "Ranked Mode, 15x21 board and
        // Challenge Mode."
        if(!isRankedModePurchased || !is15x21BoardPurchased || !isChallengeModePurchased) {
            string message = "You have not yet purchased ";
            if(!isRankedModePurchased) {
                message += "Ranked Mode";
                // A single missing item picks its own store panel: 2 for Ranked, 4 for the board,
                // 3 for Challenge. Any two missing reset it to 0; for example, Ranked plus board
                // first sets 2 and then 0.
                StoreScreenController.centeredPanelIndex = 2;
            }
            if(!is15x21BoardPurchased) {
                if(!isRankedModePurchased) {
                    message += ", ";
                    StoreScreenController.centeredPanelIndex = 0;
                } else {
                    StoreScreenController.centeredPanelIndex = 4;
                }
                message += "15x21 board";
            }
            if(!isChallengeModePurchased) {
                if(!isRankedModePurchased || !is15x21BoardPurchased) {
                    message += " and ";
                    StoreScreenController.centeredPanelIndex = 0;
                } else {
                    StoreScreenController.centeredPanelIndex = 3;
                }
                message += "Challenge Mode";
            }
            message += ".";
            // One-shot handler; StorePopupConfirmation removes itself after the answer.
            PopupManager.Instance.pressedButton += this.StorePopupConfirmation;
            PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, message, "Go to Store", "Cancel");
            LoadingManager.Instance.ShowLoading(false);
        } else {
            // On success the callback goes through OnInviteAccept with the same id. A "timeout"
            // error shows the internet alert, and any other error shows the general error.
            new GameSparks.Api.Requests.AcceptChallengeRequest ()
            .SetChallengeInstanceId (challengeId)
            .SetDurable (true)
            .Send ((response) => {
                LoadingManager.Instance.ShowLoading(false);
                if (!response.HasErrors) {
                    OnInviteAccept(challengeId);
                } else {
                    string error = response.Errors.GetString("error");
                    if(error == "timeout") {
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert);
                    } else {
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Success passes the id to OnInviteDeclineSuccess, which removes the card; errors are reported
    /// as in AcceptChallenge.
    /// </summary>
    public void DeclineChallenge (string challengeId) {
        new GameSparks.Api.Requests.DeclineChallengeRequest ()
            .SetChallengeInstanceId (challengeId)
            .SetDurable (true)
            .Send ((response) => {
                if (!response.HasErrors) {
                    OnInviteDeclineSuccess(challengeId);
                } else {
                    string error = response.Errors.GetString("error");
                    if(error == "timeout") {
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert);
                    } else {
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError);
                    }
                }
        });
    }

    /// <summary>
    /// Yes opens the store on the panel chosen in AcceptChallenge; No resets that panel to 0 so a
    /// later store visit starts at the default.
    /// </summary>
    void StorePopupConfirmation (bool yes) {
        if(yes) {
            MenuUIController.Instance.ActivateStoreTab();
        } else {
            StoreScreenController.centeredPanelIndex = 0;
        }
        LoadingManager.Instance.ShowLoading(false);
        PopupManager.Instance.ShowPopup(false);
        PopupManager.Instance.pressedButton -= this.StorePopupConfirmation;
    }
	public void OnImageClicked()
	{
        Debug.Log ("OnImageClicked");
		// The opponent is stored before the screen change so the profile screen can read it;
		// Unkown is the enum value as named.
		UserSocialDataManager.GetUserSocialDataManager ().selectedUserObject = currentInviteCard.opponent;
        UserSocialDataManager.GetUserSocialDataManager ().selectedUserType = UserConstants.UserType.Unkown;
		ScreenTransitionManager.screenTransitionManager.GotoNextScreen (ScreenPrefabNames.NonFriendProfileScreen);
	}
}
