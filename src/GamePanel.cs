/*
 * Runs the in-game HUD for a two-player word game. It fills in names, pictures, frames, scores and
 * the letter pool count, and it sends the Play, Pass, Resign, Challenge and Next buttons through
 * an internet check and, where needed, a confirmation popup before handing off to gameplayManager
 * or its currentGame. Each confirmation handler is added to PopupManager.pressedButton just before
 * or after its popup is shown, and it removes itself when answered, so one answer reaches only the
 * handler for the popup on screen. Unread game messages are played back one by one in a coroutine,
 * and the challenge panel and its buttons are chosen by the current board size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Responses;
using UnityEngine.SceneManagement;
using GameSparks.Api.Requests;
using MivoNor.Utils;
/// <summary>
/// Each 15x15/15x21 pair of fields lets a method pick the object that matches
/// currentGame.boardSize; any size other than "15x15" takes the 15x21 set.
/// </summary>
public class GamePanel : MonoBehaviour
{
    public GameObject waitingForOpponentPlayLabel;
    [Header("Player")]
    public UITexture playerProfilePicTexture;
    public ProfileFrame playerProfileFrame;
    public UILabel playerNameLabel;
    public UILabel playerScoreLabel;
    [Header("Opponent")]
    public UITexture opponentProfilePicture;
    public ProfileFrame opponentProfileFrame;
    public UILabel opponentNameLabel;
    public UILabel opponentScoreLabel;
    [Header("Timer")]
    public Timer timer;
    public UILabel timeValueLabel;
    public UILabel timeDescriptionLabel;

    [Header("Menu")]
    public GameObject gameMenu;
    /// <summary>
    /// Set true while ShowMessagesInSequence runs and reset to false after its last message.
    /// </summary>
    public bool showingMessages = true;
    [Header("Other UI")]
    public UILabel poolCountLabel;
    public UIButton playbutton;
    public UIButton passButton;
    public UILabel playButtonLabel;
    public UILabel inGameMessagesLabel;
    public Texture defaultTexture;
    public string defaultTextureName;
    public UISprite playButtonSprite;
    public UILabel playButtonText;
    public UILabel passButtonLabel;
    
    [Header("Challenge Mode")]
    public GameObject challengeParent_15x15;
    public GameObject challengeParent_15x21;

    public GameObject playButton_15x15;
    public GameObject playButton_15x21;
    
    public UIButton	challengeButton_15x15;
    public UIButton nextMoveButton_15x15;
    public UIButton challengeButton_15x21;
    public UIButton nextMoveButton_15x21;
    

    [Header("References")]
    public GamePlayManager gameplayManager;
    public BoardExpander boardExpander;
    public CoachMarksController coachMarks;
    public UILabel gameIndicator;


    /// <summary>
    /// Re-enables the play button each time the panel is enabled, so a press that disabled it
    /// before a disable cannot leave it stuck. Coach mark 0 is shown only while the
    /// "IntroCoachmarks" key is absent from PlayerPrefs.
    /// </summary>
    private void OnEnable()
    {
        DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownloaded;
        ShowMenuScreen(false);
        coachMarks.HideAllCoachMarks();
        if (!PlayerPrefs.HasKey("IntroCoachmarks"))
        {
            coachMarks.ShowCoachMark(0);
        }
        playbutton.isEnabled = true;
        waitingForOpponentPlayLabel.SetActive(false);
    }
    /// <summary>
    /// Removing a handler that is not currently subscribed is a no-op for a C# delegate, so these
    /// lines are harmless when no challenge or resign popup is open.
    /// </summary>
    private void OnDisable()
    {
        DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownloaded;
        MonoSingleton<PopupManager>.Instance.pressedButton -= ChallengeConfirmation;
        MonoSingleton<PopupManager>.Instance.pressedButton -= ResignConfirmation;
    }
    private void OnDestroy()
    {
        // The pass and submit confirmations are let go only when the panel is gone, as their
        // popup may still be answered after the panel is enabled again.
        MonoSingleton<PopupManager>.Instance.pressedButton -= PassPopupConfirmation;
        MonoSingleton<PopupManager>.Instance.pressedButton -= ProceedWithSubmit;
    }
    /// <summary>
    /// The play button is disabled until the connectivity callback finishes and is re-enabled at
    /// the end of it on every path, which blocks repeated submits while the check is pending. In
    /// "VOID" games, a local player whose falseAttempt exactly equals maxWrongAttempt must confirm
    /// first; any other count submits at once through CheckWords.
    /// </summary>
    public void Play()
    {
        SoundManager.instance.PlaySound(46);
        playbutton.isEnabled = false;
        StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus) =>
        {
            if (internetStatus)
            {
                if (gameplayManager.currentGame.gameType == "VOID")
                {
                    if (gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)].falseAttempt == GameConstants.maxWrongAttempt)
                    {
                        MonoSingleton<PopupManager>.Instance.pressedButton += ProceedWithSubmit;
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, GameConstants.wrongAttemptMessage, "Yes", "No", "OK", true);
                    }
                    else
                    {
                        gameplayManager.CheckWords();
                    }
                }
                else
                {
                    gameplayManager.CheckWords();
                }
            }
            else
            {
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);

            }
            playbutton.isEnabled = true;
        }));
    }
    /// <summary>
    /// Unsubscribes before acting, so a single answer triggers CheckWords at most once. The popup
    /// is not hidden here.
    /// </summary>
    private void ProceedWithSubmit(bool yes)
    {
        MonoSingleton<PopupManager>.Instance.pressedButton -= ProceedWithSubmit;
        if (yes)
        {
            gameplayManager.CheckWords();
        }
    }
    public void Clear()
    {
        SoundManager.instance.PlaySound(51);
        // The coroutine is started on this panel, so Unity stops it if this panel's GameObject is
        // deactivated.
        StartCoroutine(gameplayManager.rackController.ClearRackTiles());
    }
    public void Shuffle()
    {
        SoundManager.instance.PlaySound(50);
        // Only tiles still parented to the rack container for the current board size are shuffled.
        // Tiles placed on the board have a different parent and stay where they are. The 15x21
        // board has two rack rows, and both count.
        List<RackTile> tilesOnRack = new List<RackTile>();
        if (gameplayManager.currentGame.boardSize == "15x15")
        {
            for (int i = 0; i < gameplayManager.rackController.rackTiles.Count; i++)
            {
                Debug.Log(gameplayManager.rackController.rackTiles[i].transform.parent.name);
                if (gameplayManager.rackController.rackTiles[i].transform.parent == gameplayManager.rackController.rackParent_15x15.transform)
                {
                    tilesOnRack.Add(gameplayManager.rackController.rackTiles[i]);
                }
            }
        }
        else
        {
            for (int i = 0; i < gameplayManager.rackController.rackTiles.Count; i++)
            {
                if (gameplayManager.rackController.rackTiles[i].transform.parent == gameplayManager.rackController.rackParent_15x21.transform || gameplayManager.rackController.rackTiles[i].transform.parent == gameplayManager.rackController.rackParent_15x21_2.transform)
                {
                    tilesOnRack.Add(gameplayManager.rackController.rackTiles[i]);
                }
            }
        }
        // A temporary GameObject holds one position during each swap and is destroyed afterwards.
        // For three tiles A, B and C at x = 0, 1, 2, the step i = 0 with newIndex = 2 moves A to 2
        // and C to 0. When newIndex equals i, the tile stays put.
        GameObject swapHelper = new GameObject();
        for (int i = 0; i < tilesOnRack.Count; i++)
        {
            int newIndex = UnityEngine.Random.Range(0, tilesOnRack.Count);
            swapHelper.transform.localPosition = tilesOnRack[i].transform.localPosition;
            tilesOnRack[i].transform.localPosition = tilesOnRack[newIndex].transform.localPosition;
            tilesOnRack[newIndex].transform.localPosition = swapHelper.transform.localPosition;
        }
        Destroy(swapHelper);
        // Once the positions are swapped, the current rack container is repositioned. The 15x21
        // rack is also settled, with 0.02f.
        gameplayManager.rackController.rackParent_Current.Reposition();
        if (gameplayManager.currentGame.boardSize == "15x21")
        {
            gameplayManager.rackController.SettleRackTiles(0.02f);
        }
    }
    public void Menu()
    {
        // Toggles the menu from its current visibility in the hierarchy.
        ShowMenuScreen(!gameMenu.activeInHierarchy);
    }
    public void ShowMenuScreen(bool ans)
    {
        // The sound plays only when the menu opens, not when it closes.
        if (ans)
        {
            SoundManager.instance.PlaySound(52);
        }
        gameMenu.SetActive(ans);
    }
    public void Pass()
    {
        StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus) =>
        {
            if (internetStatus)
            {
                // Subscribed on every successful check, before the popup appears. The popup text
                // depends on the first limit reached: the local player's own skip count at
                // maxTurnSkips comes before the round skip count at maxRoundSkips, and otherwise
                // the plain pass confirmation is shown.
                MonoSingleton<PopupManager>.Instance.pressedButton += PassPopupConfirmation;

                if (gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)].skips == GameConstants.maxTurnSkips)
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Warning, GameConstants.skipTurnMessage, "Yes", "No", "OK", true);
                }
                else if (gameplayManager.currentGame.roundSkips == GameConstants.maxRoundSkips)
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Warning, GameConstants.skipRoundMessage, "Yes", "No", "OK", true);
                }
                else
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, GameConstants.passConfirmation, "Yes", "No", "OK", true);
                }
            }
            else
            {
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);
            }
        }));
        SoundManager.instance.PlaySound(53);
    }
    /// <summary>
    /// Tests the same two limits in the same order as Pass, so the action taken matches the warning
    /// the player saw, as long as the counters have not changed in between.
    /// </summary>
    private void PassPopupConfirmation(bool ans)
    {
        if (ans)
        {
            MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Submitting your play");
            if (gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)].skips == GameConstants.maxTurnSkips)
            {
                gameplayManager.SkipTurnAndForfeit(true);
            }
            else if (gameplayManager.currentGame.roundSkips == GameConstants.maxRoundSkips)
            {
                gameplayManager.SkipTurn(true);
            }
            else
            {
                // A plain pass is sent as a "SKIP" turn with score 0 and the letters currently on
                // the rack.
                gameplayManager.currentGame.SubmitPlayerTurn("SKIP", 0, null, gameplayManager.rackController.GetRackLetters(), null);
            }
        }
        // The popup is hidden and the handler removed on both Yes and No.
        MonoSingleton<PopupManager>.Instance.ShowPopup(false, PopupManager.PopupType.Ok, "");
        MonoSingleton<PopupManager>.Instance.pressedButton -= PassPopupConfirmation;
    }
    public void Resign()
    {
        StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus) =>
        {
            if (internetStatus)
            {
                // Here the handler is added after the popup is shown. ResignConfirmation removes
                // it again on either answer.
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Warning, GameConstants.resignConfirmation, "Yes", "No", "OK", true);
                MonoSingleton<PopupManager>.Instance.pressedButton += ResignConfirmation;
            }
            else
            {
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);
            }
        }));
        SoundManager.instance.PlaySound(54);
    }
    public void ResignConfirmation(bool yes)
    {
        // Hides the popup and unsubscribes before acting on the answer. Only Yes forfeits the
        // game.
        MonoSingleton<PopupManager>.Instance.ShowPopup(false, PopupManager.PopupType.Ok, "");
        MonoSingleton<PopupManager>.Instance.pressedButton -= ResignConfirmation;
        if (yes)
        {
            gameplayManager.currentGame.ForfeitGame();
        }
    }
    public void Back(bool dontShowAds = false)
    {
        // An open menu is closed first, so Back never leaves the scene while the menu is showing.
        if (gameMenu.activeInHierarchy)
        {
            Menu();
        }
        else
        {
            // The target screen is stored before the Tabbar scene loads, so the games screen is
            // the one set when that scene starts.
            ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen;
            SceneManager.LoadScene((int)GameScreen.Tabbar);

        }
    }
    public void UpdatePoolCount()
    {
        // Uses the singular only for exactly 1. A pool of 0 reads "0 letters remaining."
        poolCountLabel.text = gameplayManager.currentGame.poolCount == 1 ? gameplayManager.currentGame.poolCount + " letter remaining." : gameplayManager.currentGame.poolCount + " letters remaining.";
    }
    public void LoadPlayerHUD()
    {
        playerNameLabel.text = GamePlayManager.info.playersName;
        // Within this class, GetPlayerIndex(false) picks the local player and GetPlayerIndex(true)
        // the opponent, as UpdateScores shows. The default texture stands in until
        // OnImageDownloaded reloads the picture.
        DownloadAndCacheImages.instance.LoadImageFromFile(playerProfilePicTexture, defaultTexture, GamePlayManager.info.playerPicUrl, gameplayManager.currentGame.players[gameplayManager.currentGame.GetPlayerIndex(false)], defaultTextureName);
    }
    public void LoadOpponentsHUD()
    {
        opponentNameLabel.text = GamePlayManager.info.opponentsName;
        LoadFrames();
        DownloadAndCacheImages.instance.LoadImageFromFile(opponentProfilePicture, defaultTexture, GamePlayManager.info.opponentPicUrl, gameplayManager.currentGame.players[gameplayManager.currentGame.GetPlayerIndex(true)], defaultTextureName);
    }
    void LoadFrames()
    {
        // The opponent's frame comes from the cached game info, and the local player's frame from
        // UserRegistrationManager.
        opponentProfileFrame.SetFrame(GamePlayManager.info.opponentBracket);
        playerProfileFrame.SetFrame(MonoSingleton<UserRegistrationManager>.Instance.PlayerLeaderboardBracket);
    }
    void OnGetStats(UserStatsModel userStats, string status)
    {
        // Stats for any user other than the current opponent are ignored. On "success" the
        // opponent frame and the cached bracket are updated. The local player's frame is refreshed
        // whatever the status.
        if (userStats.userId == GamePlayManager.info.opponentId)
        {
            if (status == "success")
            {
                opponentProfileFrame.SetFrame(userStats.leaderBoardBracket);
                GamePlayManager.info.opponentBracket = userStats.leaderBoardBracket;
            }
            playerProfileFrame.SetFrame(MonoSingleton<UserRegistrationManager>.Instance.PlayerLeaderboardBracket);
            GamePlayManager.info.playerBracket = MonoSingleton<UserRegistrationManager>.Instance.PlayerLeaderboardBracket;
        }
    }
    public void UpdateScores()
    {
        if (gameplayManager.currentGame == null)
        {
            // Returns before any game is loaded, so the labels keep their previous text.
            return;
        }
        int playerIndex = gameplayManager.currentGame.GetPlayerIndex(false);
        // Assumes exactly two players, indexed 0 and 1. A local index of 1 gives an opponent index
        // of 0, and any other local index gives 0.
        int opponentIndex = playerIndex == 0 ? 1 : 0;
        playerScoreLabel.text = gameplayManager.currentGame.playerData[playerIndex].score.ToString();
        opponentScoreLabel.text = gameplayManager.currentGame.playerData[opponentIndex].score.ToString();
    }
    void OnImageDownloaded(string userId)
    {
        // The event fires for every downloaded user. The opponent is checked before the local
        // player, and an id matching neither is ignored.
        if (gameplayManager.currentGame.players[gameplayManager.currentGame.GetPlayerIndex(true)].Equals(userId))
        {
            DownloadAndCacheImages.instance.LoadImageFromFile(opponentProfilePicture, defaultTexture, GamePlayManager.info.opponentPicUrl, gameplayManager.currentGame.players[gameplayManager.currentGame.GetPlayerIndex(true)], defaultTextureName);

        }
        else if (gameplayManager.currentGame.players[gameplayManager.currentGame.GetPlayerIndex(false)].Equals(userId))
        {
            DownloadAndCacheImages.instance.LoadImageFromFile(playerProfilePicTexture, defaultTexture, GamePlayManager.info.playerPicUrl, gameplayManager.currentGame.players[gameplayManager.currentGame.GetPlayerIndex(false)], defaultTextureName);
        }
    }
    public void DisableTurnButtons(bool ans = true)
    {

        // Once the game is over, the buttons keep whatever state they already had.
        if (gameplayManager.GameOver)
        {
            return;
        }
        if (ans)
        {
            // With ans true, the sprite switches to "play_button", the text reads "Played", the
            // pass label is dimmed to half alpha and both UIButton components are disabled. With
            // ans false, all of this is undone.
            playButtonSprite.spriteName = "play_button";
            passButtonLabel.alpha = 0.5f;
            playButtonText.text = "Played";
            playButtonSprite.GetComponent<UIButton>().enabled = false;
            passButton.enabled = false;
        }
        else
        {
            playButtonSprite.spriteName = "purple_play_button";
            passButtonLabel.alpha = 1;
            playButtonText.text = "Play";
            playButtonSprite.GetComponent<UIButton>().enabled = true;
            passButton.enabled = true;
        }
    }
    public void ShowPlayerData()
    {
        // The selected user object is cleared and the id and type are set before the profile
        // prefab is added under the game over screen's profile panel. The local player is marked
        // CurrentUser.
        UserSocialDataManager.GetUserSocialDataManager().selectedUserObject = null;
        UserSocialDataManager.GetUserSocialDataManager().selectedUserType = UserConstants.UserType.CurrentUser;
        UserSocialDataManager.GetUserSocialDataManager().selectedUserId = gameplayManager.currentGame.players[gameplayManager.currentGame.GetPlayerIndex(false)];
        NGUITools.AddChild(gameplayManager.gameOverScreen.gameProfilePanel.gameObject, gameplayManager.gameOverScreen.nonFriendProfileScrenPrefab);
    }
    public void ShowOpponentData()
    {
        // Same flow as ShowPlayerData, for the opponent, with the type Unkown.
        UserSocialDataManager.GetUserSocialDataManager().selectedUserObject = null;
        UserSocialDataManager.GetUserSocialDataManager().selectedUserId = gameplayManager.currentGame.players[gameplayManager.currentGame.GetPlayerIndex(true)];
        UserSocialDataManager.GetUserSocialDataManager().selectedUserType = UserConstants.UserType.Unkown;
        NGUITools.AddChild(gameplayManager.gameOverScreen.gameProfilePanel.gameObject, gameplayManager.gameOverScreen.nonFriendProfileScrenPrefab);
    }
    public void ShowUnreadMessages()
    {
        StartCoroutine(ShowMessagesInSequence(gameplayManager.currentGame.GetUnreadMessages()));
    }
    IEnumerator ShowMessagesInSequence(List<GameMessage> unreadMessages)
    {
        showingMessages = true;
        bool noUnread = false;
        bool eventMessage = false;
        // With no unread messages, the last message is replayed instead. noUnread then suppresses
        // the event sound. Otherwise the receipt is set from the time of unreadMessages[0].
        if (unreadMessages.Count == 0)
        {
            noUnread = true;
            unreadMessages = gameplayManager.currentGame.GetLastMessage();
        }
        else
        {
            gameplayManager.currentGame.SetMessagesReciept(unreadMessages[0].timeOfMessage);
        }
        bool shouldAnimateTurn = false;
        bool shouldAnimateChallenge = false;
        int messageIndexToAnimateChallenge = 0;
        // Walks from the last index down to 0, so messageIndexToAnimateChallenge ends at the
        // lowest index carrying "ANIMATE_CHALLENGE". For example, codes at indices 3 and 1 leave
        // it at 1.
        for (int i = unreadMessages.Count - 1; i >= 0; i--)
        {
            switch (unreadMessages[i].type)
            {
                case "CODE_MESSAGE":
                    if (unreadMessages[i].text == "ANIMATE_TURN")
                    {
                        shouldAnimateTurn = true;
                    }
                    else if (unreadMessages[i].text == "ANIMATE_CHALLENGE")
                    {
                        shouldAnimateChallenge = true;
                        messageIndexToAnimateChallenge = i;
                    }
                    break;
                case "EVENT_TEXTBOX":
                    eventMessage = true;
                    break;
            }
        }

        // A turn animation takes precedence over a challenge animation. The challenge animation
        // also needs lettersToAnimate on the chosen message.
        if (shouldAnimateTurn)
        {
            gameplayManager.gameplayAnimationController.ShowWordAnimation();
        }
        else if (shouldAnimateChallenge && unreadMessages[messageIndexToAnimateChallenge].lettersToAnimate != null)
        {
            gameplayManager.gameplayAnimationController.ShowWordAnimationChallengeMode(unreadMessages[messageIndexToAnimateChallenge].lettersToAnimate.letters);
        }
        if (eventMessage && !noUnread)
        {
            SoundManager.instance.PlaySound(59);
        }
        // Messages are shown from the last index to the first. Each non-blank message is followed
        // by a 2 second wait, and blank or whitespace-only text is skipped with no wait.
        for (int i = unreadMessages.Count - 1; i >= 0; i--)
        {
            string checkString = unreadMessages[i].text.Trim();
            if (!string.IsNullOrEmpty(checkString))
            {
                switch (unreadMessages[i].type)
                {
                    case "POPUP":
                        // Popups are shown only while the game outcome is "PLAYING", but the 2
                        // second wait still applies to them.
                        if (gameplayManager.currentGame.outcome == "PLAYING")
                        {
                            MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, unreadMessages[i].text);
                            boardExpander.ContractBoard();
                        }
                        break;
                    case "EVENT_TEXTBOX":
                        inGameMessagesLabel.text = unreadMessages[i].text;
                        boardExpander.ContractBoard();
                        break;
                }
                yield return new WaitForSeconds(2.0f);
            }
        }
        showingMessages = false;


    }
    public void ActivateChallengePanel(bool ans)
    {
        // Does nothing when no gameplay manager is assigned.
        if (gameplayManager != null)
        {
            if (ans)
            {
                coachMarks.HideAllCoachMarks();
                // Showing the panel hides every coach mark and shows mark 4 only while the
                // "ChallengeCoachmark" key is absent.
                if (!PlayerPrefs.HasKey("ChallengeCoachmark"))
                {
                    coachMarks.ShowCoachMark(4);
                }
            }
            else
            {
                waitingForOpponentPlayLabel.SetActive(false);
            }
            // The challenge panel and the play button for the same board size are always set to
            // opposite states.
            if (gameplayManager.currentGame.boardSize == "15x15")
            {
                challengeParent_15x15.SetActive(ans);
                playButton_15x15.SetActive(!ans);
            }
            else
            {
                challengeParent_15x21.SetActive(ans);
                playButton_15x21.SetActive(!ans);
            }
            // Both the challenge and next buttons follow ans.
            SetChallengePanelState(ans, ans);
        }
    }

    public void SetChallengePanelState(bool challengeState, bool nextState)
    {
        if (gameplayManager.currentGame.boardSize == "15x15")
        {
            challengeButton_15x15.gameObject.SetActive(challengeState);
            nextMoveButton_15x15.gameObject.SetActive(nextState);
        }
        else
        {
            challengeButton_15x21.gameObject.SetActive(challengeState);
            nextMoveButton_15x21.gameObject.SetActive(nextState);
        }
        // When the active turn is the local player's and their recorded action is one of the three
        // challenge outcomes, the player has already responded this turn, so the waiting label is
        // shown. This method never hides it.
        if (gameplayManager.currentGame.activeTurnNumber == gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)].turnNumber)
        {
            string currentPlayerAction = gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)].turnAction;
            if (currentPlayerAction == "CHALLENGE_WON" || currentPlayerAction == "CHALLENGE_LOSS" || currentPlayerAction == "NO_CHALLENGE")
            {
                waitingForOpponentPlayLabel.SetActive(true);
            }
        }
    }
    public void ChallengeButton()
    {
        StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus) =>
        {
            if (internetStatus)
            {
                // The first word of the opponent's last turn fills the confirmation text. The
                // handler is added after the popup is shown and removes itself in
                // ChallengeConfirmation.
                string word = gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(true)].turnWordsMade[0];
                string confirmationText = string.Format(GameConstants.challengeConfirmation, word);
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, confirmationText, GameConstants.challengeConfirmationYes, GameConstants.challengeConfirmationNo, "OK", true);
                MonoSingleton<PopupManager>.Instance.pressedButton += ChallengeConfirmation;
            }
            else
            {
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);
            }
        }));
        SoundManager.instance.PlaySound(55);
    }
    public void ChallengeConfirmation(bool yes)
    {
        MonoSingleton<PopupManager>.Instance.ShowPopup(false, PopupManager.PopupType.Ok, "");
        MonoSingleton<PopupManager>.Instance.pressedButton -= ChallengeConfirmation;
        if (yes)
        {
            // If the opponent's action is already "CHALLENGE_LOSS", Yes sends nothing. The popup
            // has already been hidden and the handler removed above.
            if (gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(true)].turnAction == "CHALLENGE_LOSS")
            {
                return;
            }
            // The waiting label is shown before the challenge request is sent.
            waitingForOpponentPlayLabel.SetActive(true);
            gameplayManager.currentGame.ChallengeOpponent(true);
        }
    }
    public void NextButton()
    {
        StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus) =>
        {
            if (internetStatus)
            {
                // Unlike ChallengeButton, there is no confirmation popup. The waiting label is
                // shown and ChallengeOpponent(false) is sent straight away.
                waitingForOpponentPlayLabel.SetActive(true);
                gameplayManager.currentGame.ChallengeOpponent(false);
            }
            else
            {
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);
            }
        }));
    }
    public void ShowTimer(double time)
    {
        // The timer updates both labels itself, starting from the given time.
        timer.StartTimer(time, timeValueLabel, timeDescriptionLabel);
    }

}
