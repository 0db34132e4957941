/*
 * Shows one ongoing game as a card in a scroll. Init stores the model and fills the labels: it
 * works out which of the two players is the current user to order the scores and find the
 * opponent's id, asks UserProfileManager for the opponent's stats to set the profile frame, and
 * loads the opponent's photo through DownloadAndCacheImages. While enabled, the card listens for
 * ImageDownloaded and reloads the photo once the opponent's picture arrives; on disable it
 * unsubscribes and destroys any non-default texture. OnCardClicked builds player info, including
 * the bracket from the stats callback, and starts the game.
 */
using GameSparks.Api.Responses;
using UnityEngine;

public class GameCard : MonoBehaviour
{
    public GameCardModel currentGameCard;

    #region UIVariables
    public UILabel boardSize;    
    public UILabel gameType;           
    public UILabel gameMode;
    public UILabel playerName;
    string opponentsId;
    public UILabel scoresLabel;    
    public UILabel timeRemaining;    
    public UILabel timeSinceLastTurn;
    public GameObject yourMove;
    public UILabel theirMove;
    public GameObject rankedIndicator;
    public UISprite rankedCardSprite;
    public UISprite unRankedCardSprite;
	public UITexture playerPhoto;
    public ProfileFrame profileFrame;
	public Texture defaultTexture;
	public string defaultImageName;
	public ScrollItemPositionTracker scrollItemPositionTracker;

   

    #endregion    

	protected UserStatsModel opponentStats;

	void OnEnable()
	{
		DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownloaded;		
	}

	void OnDisable()
	{
        DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownloaded;
        DestroyTexture();
	}
	    
    
    /// <summary>
    /// Init
    /// </summary>
    /// <param name="currentGame"></param>
    /// <param name="index"></param>
    public void Init(GameCardModel currentGame, int index)
    {
        currentGameCard = currentGame;
        PopulateCard(index);
    }
    
    /// <summary>
    /// Populates the card
    /// </summary>
    /// <param name="index"></param>
    private void PopulateCard(int index)
    {
        scrollItemPositionTracker.index = index;

        playerName.text = currentGameCard.opponent.displayName;

        // Assumes the current user is players[0] and swaps if they are players[1]. Example:
        // players ["a","b"], scores [10,7], current user "b" gives "7 vs 10" and opponent "a".
        int myScore = currentGameCard.playerScores[0];
        int opponentsScore = currentGameCard.playerScores[1];
        opponentsId = currentGameCard.players[1];

        if(currentGameCard.players[1] == UserRegistrationManager.Instance.currentUser.userId)
        {
            myScore = currentGameCard.playerScores[1];
            opponentsScore = currentGameCard.playerScores[0];
            opponentsId = currentGameCard.players[0];
        }

        scoresLabel.text = myScore + " vs " + opponentsScore;

        UserModel user = new UserModel(){userId = opponentsId};
        // Stats arrive later through GotOpponentStats, which is also the only place
        // opponentBracket is set for OnCardClicked.
        UserProfileManager.GetUserProfileManager().GetUserStats(user,opponentStats,GotOpponentStats);
        timeRemaining.text = GameConstants.GetLargestTimeRepresentationFromSeconds(currentGameCard.timeRemainingInRound) + " remaining";
        timeSinceLastTurn.text = GameConstants.GetLargestTimeRepresentationFromSeconds(currentGameCard.timeSinceLastTurn) + " since last turn";

        yourMove.SetActive(currentGameCard.yourTurn);
        theirMove.gameObject.SetActive(!currentGameCard.yourTurn);        

        if(!currentGameCard.yourTurn)
        {
            // A challenge in state "ISSUED" shows "Pending"; any other state on the opponent's
            // turn shows "Their Play".
            theirMove.text = currentGameCard.challengeState == "ISSUED" ? "Pending" : "Their Play";
        }

        // Each label is set for every game, so a reused card keeps none of the previous game's text.
        if(currentGameCard.gameMode == "CHALLENGE")        
            gameMode.text = "Challenge";
        else
            gameMode.text = "Dictionary";

        if(currentGameCard.gameType == "UNRANKED")        
            gameType.text = "Unranked";        
        else
            gameType.text = "Ranked";

        // Any board size other than "15x21" is shown as 15x15.
        if(currentGameCard.boardSize == "15x21")        
            boardSize.text = "15x21";
        else
            boardSize.text = "15x15";

        // With a null URL no load is started, so the photo keeps whatever texture it already has.
        if (currentGameCard.opponent.scriptData.profilePicURL != null)
        {
			DownloadAndCacheImages.instance.LoadImageFromFile (playerPhoto, defaultTexture, currentGameCard.opponent.scriptData.profilePicURL, opponentsId, defaultImageName);
		}
    }

    /// <summary>
    /// Handle the OnCardClicked event.
    /// </summary>    
    public void OnCardClicked()
    {
        GamePlayManager.PlayersInfo playersInfo = new GamePlayManager.PlayersInfo
        {
            opponentId = currentGameCard.opponent.userId,
            opponentPicUrl = currentGameCard.opponent.scriptData.profilePicURL,
            opponentsName = currentGameCard.opponent.displayName,
            opponentRating = currentGameCard.opponent.scriptData.rating,
            opponentBracket = opponentBracket,
            playerId = UserRegistrationManager.Instance.currentUser.userId,
            playersName = UserRegistrationManager.Instance.currentUser.displayName,
            playerPicUrl = UserRegistrationManager.Instance.currentUser.scriptData.profilePicURL,
            playerRating = UserRegistrationManager.Instance.currentUser.scriptData.rating,
            playerBracket = UserRegistrationManager.Instance.PlayerLeaderboardBracket
        };
        
        GamePlayManager.SetGameAndStart(currentGameCard.challengeId, playersInfo);
    }   
		
	/// <summary>
	/// The event is raised for every downloaded user, so only the current opponent's id triggers a
	/// reload.
	/// </summary>
	void OnImageDownloaded(string userId)
	{
		if (opponentsId.Equals (userId)) {			
			DownloadAndCacheImages.instance.LoadImageFromFile (playerPhoto, defaultTexture, currentGameCard.opponent.scriptData.profilePicURL, opponentsId, defaultImageName);
		}
	}
    string opponentBracket;
    public void GotOpponentStats(UserStatsModel userStats,string status)
    {
        // Any status other than "success" sets the frame with -1, and opponentBracket is left
        // unchanged.
        if (status.Equals("success"))
        {
            opponentBracket = userStats.leaderBoardBracket;
            profileFrame.SetFrame(userStats.leaderBoardBracket);
        }   
        else        
            profileFrame.SetFrame(-1);        
    }

	/// <summary>
	/// Destroys the texture.
	/// </summary>
	void DestroyTexture ()
	{
		// Textures named defaultImageName are kept, so only downloaded photos are destroyed and
		// the shared default asset survives; the false argument also keeps DestroyImmediate from
		// removing assets.
		if (playerPhoto != null && playerPhoto.mainTexture != null && !playerPhoto.mainTexture.name.Equals (defaultImageName)) {
			DestroyImmediate (playerPhoto.mainTexture, false);
        }
	}
}
