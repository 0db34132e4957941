/*
 * Runs one match of a two-player word game. SetGameAndStart stores the challenge id and player
 * info in static fields and loads the game scene. Start then asks GameManager for that challenge
 * and shows a loader until LoadGameDetails receives it. Setup picks the 15x15 or 15x21 panel and
 * grid, redraws placed tiles and fills the HUD. A local placement goes through a confirmation
 * popup to Word.SubmitWords, and its result sends the turn through Game. Server notifications for
 * this game arrive in InGameMessageHandler, replace currentGame and redraw the board.
 */
using MivoNor;
using MivoNor.Utils;
using GameSparks.Api.Messages;
using GameSparks.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GamePlayManager : MonoBehaviour
{
    /// <summary>
    /// There is one selection controller per board size. Every redraw path hides both, so neither
    /// stays open whichever board is active.
    /// </summary>
    public AlphabetSelectionController alphabetSelectController15x15;
    public AlphabetSelectionController alphabetSelectController15x21;
    public GamePanel gamePanel_15x15;
    public GamePanel gamePanel_15x21;
    /// <summary>
    /// Holds whichever of the two panels LoadGameDetails activated; every later UI call goes
    /// through it.
    /// </summary>
    public GamePanel gamePanel_Current;
    public LetterboxController letterboxController;

    /// <summary>
    /// These are static so they survive the scene load in SetGameAndStart, and Start reads
    /// currentChallengeId after that load.
    /// </summary>
    public static string currentChallengeId;
    public static PlayersInfo info;
    /// <summary>
    /// A value type holding both players' profile data. Code here writes into the static info field
    /// directly, so updates persist across reads. The Header and Space attributes only group the
    /// fields in the Unity inspector.
    /// </summary>
    public struct PlayersInfo
    {
        [Header("Player Vars")]
        [Space(5)]
        public string playerId;
        public string playersName;
        public string playerPicUrl;
        public int playerRank;
        public string playerCountry;
        public int playerRating;
        public string playerBracket;

        [Space(10)]
        [Header("Opponent Vars")]
        [Space(5)]
        public string opponentId;
        public string opponentsName;
        public string opponentPicUrl;
        public int opponentRank;
        public string opponentCountry;
        public int opponentRating;
        public string opponentBracket;
    }
    public Word word;
    public Game currentGame;
    public GameOverPanel gameOverScreen;
    public GridCreator gridCreator;
    public RackController rackController;
    public GamePlayAnimationController gameplayAnimationController;
    public PlayerState savedState;
    /// <summary>
    /// Set only by ProcessIngameMessage after end-of-game animations finish. Once true,
    /// OpponentPlayed, GameUpdated and OpponentChallenged messages are skipped.
    /// </summary>
    private bool gameOver;
    public bool GameOver
    {
        get
        {
            return gameOver;
        }
    }

    /// <summary>
    /// Becomes true as soon as a GameOver message arrives, before gameOver, so the coming end is
    /// visible while animations still run. StartGame resets it to false.
    /// </summary>
    public bool WillGameBeOver
    {
        get;
        private set;
    }

    /// <summary>
    /// Top letterbox height passed to ChangeTopLetterbox for each board size.
    /// </summary>
    private const int LetterboxSize15x15 = 90;
    private const int LetterboxSize15x21 = 90;
    /// <summary>
    /// Stops a second confirmation popup from opening, and PopupConfirmation from being subscribed
    /// twice, while one is showing. PopupConfirmation and StartGame clear it.
    /// </summary>
    bool waitForSubmit;

    /// <summary>
    /// The handler is subscribed before the request, so a reply raised during
    /// GetGameDataByChallengeId still reaches LoadGameDetails.
    /// </summary>
    void Start()
    {
        MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, true);
        GameManager.OnGameRecieved += LoadGameDetails;
        GameManager.GetGameManager().GetGameDataByChallengeId(currentChallengeId);
    }

    /// <summary>
    /// These subscriptions are paired with the removals in OnDisable. word must already be assigned
    /// when the object is enabled.
    /// </summary>
    void OnEnable()
    {
        word.WordSubmitAttempt += this.SubmitWordsResult;
        NotificationsManager.OnMessageRecieved += InGameMessageHandler;
        Game.WordSubmitted += WordSubmitted;
    }

    void OnDisable()
    {
        word.WordSubmitAttempt -= this.SubmitWordsResult;
        NotificationsManager.OnMessageRecieved -= InGameMessageHandler;
        Game.WordSubmitted -= WordSubmitted;
        PopupManager.Instance.pressedButton -= OnGameOverPopupOkClicked;
    }

    void OnDestroy()
    {
        // A reply to the opponent details request that comes after the scene closed finds no handler.
        UserRegistrationManager.OnUserReceived -= OpponentDetailsrecieved;
    }

    /// <summary>
    /// Values must be stored before LoadScene, because the new scene's Start reads
    /// currentChallengeId to fetch the game.
    /// </summary>
    public static void SetGameAndStart(string challengeId, PlayersInfo playersInfo)
    {
        info = playersInfo;
        currentChallengeId = challengeId;
        SceneManager.LoadScene("Scrabble");
    }

    // Game setup
    public void LoadGameDetails(Game receivedGame)
    {
        MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
        currentGame = receivedGame;
        GameManager.OnGameRecieved -= LoadGameDetails;

        if (info.opponentsName == null)
        {
            UserRegistrationManager.OnUserReceived += OpponentDetailsrecieved;
            MonoSingleton<UserRegistrationManager>.Instance.GetAnotheUserById(currentGame.players[currentGame.GetPlayerIndex(true)]);
        }

        // Select Grid Size
        if (currentGame.boardSize == "15x15")
        {
            // Only the exact string "15x15" takes this branch; any other boardSize value goes to
            // the 15x21 setup.
            letterboxController.ChangeTopLetterbox(LetterboxSize15x15);
            gamePanel_Current = gamePanel_15x15;
            gamePanel_15x15.gameObject.SetActive(true);
            gamePanel_15x21.gameObject.SetActive(false);
            rackController.InitializeBoardSize(GameData.BoardSize.size_15x15);
            gridCreator.CreateGrid(GameData.BoardSize.size_15x15);
        }
        else
        {
            letterboxController.ChangeTopLetterbox(LetterboxSize15x21);
            gamePanel_Current = gamePanel_15x21;
            gamePanel_15x15.gameObject.SetActive(false);
            gamePanel_15x21.gameObject.SetActive(true);
            rackController.InitializeBoardSize(GameData.BoardSize.size_15x21);
            gridCreator.CreateGrid(GameData.BoardSize.size_15x21);
        }

        //Set labels
        gamePanel_Current.gameIndicator.text = (currentGame.gameMode == "CHALLENGE" ? "Challenge" : "Dictionary");

        savedState = new PlayerState();
        // Runs after the grid exists, because StartGame may call CreateFixedTiles, which wipes and
        // fills that grid.
        StartGame();
    }

    /// <summary>
    /// In VOID mode, dictionary checking is turned on and the local player's tiles are drawn. Every
    /// other mode turns it off. In CHALLENGE mode, the opponent's tiles are drawn as well once both
    /// players have played. A mode other than VOID or CHALLENGE gets no tile redraw here.
    /// </summary>
    void StartGame()
    {
        if (currentGame.gameMode == "VOID")
        {
            word.useDictionary = true;
            CreateFixedTiles(false, true, true);
        }
        else
        {
            word.useDictionary = false;
        }

        if (currentGame.gameMode == "CHALLENGE")
        {
            if (currentGame.HaveBothPlayersPlayedTheirTurn())
            {
                CreateFixedTiles(true, true, true);
                gameplayAnimationController.ToggleTiles_ChallengeMode();
            }
            else
            {
                CreateFixedTiles(false, true, true);
            }
        }
        waitForSubmit = false;
        WillGameBeOver = false;
        UpdateGameUI();
    }

    /// <summary>
    /// A valid placement opens the confirmation popup. It is flagged as a power play when the
    /// letter count equals GameConstants.powerPlayLength. An invalid one shows the Word's own
    /// validity message in an OK popup.
    /// </summary>
    public void CheckWords()
    {
        if (word.CheckPlacementValidity())
        {
            if (word.lettersInWord.Count == GameConstants.powerPlayLength)
            {
                ShowSubmitConfirmationPopup(true);
            }
            else
            {
                ShowSubmitConfirmationPopup();
            }
        }
        else
        {
            PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, word.placementValidtyMessage, "OK", "No", "OK");
        }
    }

    /// <summary>
    /// Builds the confirmation text from word.wordList and word.score. For example, words CAT and
    /// AT scoring 7 give "Play the words CAT, AT scoring 7?", or "... scoring 7 + 40PP?" for a
    /// power play. When falseAttempt equals maxWrongAttempt, a forfeit warning replaces the text.
    /// When skips also equals maxTurnSkips, the skip-forfeit warning replaces that. An empty word
    /// list takes the multi-word branch with an empty word string.
    /// </summary>
    void ShowSubmitConfirmationPopup(bool powerPlay = false)
    {
        if (!waitForSubmit)
        {
            waitForSubmit = true;
            PopupManager.Instance.pressedButton += PopupConfirmation;
            // GetPlayerIndex(false) selects the local player's record, whose attempt and skip
            // counters decide the warning.
            Player player = currentGame.playerData[currentGame.GetPlayerIndex(false)];
            string words = string.Empty;
            string msg = string.Empty;
            PopupManager.PopupType pType = PopupManager.PopupType.YesNo;
            List<string> currentWords = word.wordList;

            if (currentWords.Count == 1)
            {
                words = currentWords[0];
                msg = "Play \"" + words + "\" scoring " + word.score;
                msg += powerPlay ? " + 40PP?" : "?";

                if (player.falseAttempt == GameConstants.maxWrongAttempt)
                {
                    pType = PopupManager.PopupType.Warning;
                    msg = "If \"" + words + "\" is invalid, you will forfeit your turn and your score will be zero!";

                    if (player.skips == GameConstants.maxTurnSkips)
                    {
                        msg = GameConstants.wrongWordForfeitWarning;
                    }
                }
            }
            else
            {
                for (int i = 0; i < currentWords.Count; i++)
                {
                    // Adds ", " after every word except the last.
                    words += (i < currentWords.Count - 1) ? currentWords[i] + ", " : currentWords[i];
                }

                msg = "Play the words " + words + " scoring " + word.score;
                msg+= powerPlay ? " + 40PP?" : "?";

                if (player.falseAttempt == GameConstants.maxWrongAttempt)
                {
                    pType = PopupManager.PopupType.Warning;
                    msg = "If one of " + words + " is invalid, you will forfeit your turn and your score will be zero!";

                    if (player.skips == GameConstants.maxTurnSkips)
                    {
                        msg = GameConstants.wrongWordForfeitWarning;
                    }
                }
            }
            PopupManager.Instance.ShowPopup(true, pType, msg, "Play", "Cancel", "OK", false);
        }
    }

    /// <summary>
    /// Any answer removes this handler and closes the popup, but only a yes submits. The outcome
    /// comes back through word.WordSubmitAttempt to SubmitWordsResult.
    /// </summary>
    private void PopupConfirmation(bool ans)
    {
        if (ans)
        {
            word.SubmitWords();
        }

        PopupManager.Instance.pressedButton -= PopupConfirmation;
        PopupManager.Instance.ShowPopup(false, PopupManager.PopupType.Ok, string.Empty, "Yes", "No", "OK");
        waitForSubmit = false;
    }

    /// <summary>
    /// Sends a SKIP turn with score 0, no letters or words, and the current rack letters. A false
    /// argument does nothing.
    /// </summary>
    public void SkipTurn(bool skip = true)
    {
        if (skip)
        {
            currentGame.SubmitPlayerTurn("SKIP", 0, null, rackController.GetRackLetters(), null);
        }
    }

    /// <summary>
    /// Ends the game by skip forfeit; a false argument does nothing.
    /// </summary>
    public void SkipTurnAndForfeit(bool skip = true)
    {
        if (skip)
        {
            currentGame.ForfeitGameBySkip();
        }
    }

    /// <summary>
    /// A failed attempt does nothing here, and message is not used. Tiles are removed from the rack
    /// before GetRackLetters is read, so the rack sent with the turn is taken after removal.
    /// </summary>
    void SubmitWordsResult(bool status, string message)
    {
        if (status)
        {
            MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Submitting your play");

            rackController.RemoveTilesFromRack();
            currentGame.SubmitPlayerTurn("PLAYED", word.score, word.lettersInWord, rackController.GetRackLetters(), word.wordList);
        }
    }

    /// <summary>
    /// Hides the loader shown by SubmitWordsResult, then updates the panel for the action the
    /// server confirmed.
    /// </summary>
    void WordSubmitted(string action)
    {
        MonoSingleton<LoadingManager>.Instance.ShowLoading(false);
        if (action == "PLAYED")
        {
            rackController.FixRackTilesToBoard();
            gamePanel_Current.DisableTurnButtons(true);
        }

        if (action == "SKIP")
        {
            gamePanel_Current.DisableTurnButtons(true);

            // After a skip, an open game menu is closed through Menu().
            if (gamePanel_Current.gameMenu.activeInHierarchy)
            {
                gamePanel_Current.Menu();
            }
        }

        // Any challenge result turns off both challenge panel states.
        if (action == "NO_CHALLENGE" ||
            action == "CHALLENGE_LOSS" ||
            action == "CHALLENGE_WON")
        {
            gamePanel_Current.SetChallengePanelState(false, false);
        }
    }

    /// <summary>
    /// maxAtt counts the attempt that ends in forfeit. For example, maxWrongAttempt 2 gives maxAtt
    /// 3, and falseAttempt 1 shows "2 out of 3 attempts left". An empty wrong-word list produces an
    /// empty popup message.
    /// </summary>
    void ShowWrongAttemptsLeft()
    {
        string msg = string.Empty;
        List<string> currentWords = word.listOfWrongWords;
        Player player = currentGame.playerData[currentGame.GetPlayerIndex(false)];
        int maxAtt = GameConstants.maxWrongAttempt + 1;

        if (currentWords.Count == 1)
        {
            Debug.Log("False attempt number: " + player.falseAttempt);
            msg = "\"" + currentWords[0] + "\" is invalid - play another word.\n" +
                         (maxAtt - player.falseAttempt) + " out of " + maxAtt + " attempts left!";
        }
        else if (currentWords.Count > 1)
        {
            for (int i = 0; i < currentWords.Count; i++)
            {
                msg += (i < currentWords.Count - 1) ? currentWords[i] + ", " : currentWords[i];
            }
            Debug.Log("False attempt number: " + player.falseAttempt);
            msg = msg + " are invalid - play another word.\n" + (maxAtt - player.falseAttempt) + " out of " + maxAtt + " attempts left.";
        }

        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, msg, "Yes", "No", "OK", false);
    }

    /// <summary>
    /// Reloads the scene after clearing the word. The static challenge id and info survive the
    /// reload, so Start fetches the same game again.
    /// </summary>
    public void Reset()
    {
        word.Reset();
        SceneManager.LoadScene("Scrabble");
    }

    /// <summary>
    /// Toggles dictionary checking: the button turns red when checking is off and green when it is
    /// on.
    /// </summary>
    public void UseDictionary(UIButton wordSprite)
    {
        if (word.useDictionary)
        {
            word.useDictionary = false;
            wordSprite.defaultColor = Color.red;
        }
        else
        {
            word.useDictionary = true;
            wordSprite.defaultColor = Color.green;
        }
    }

    // Messages
    public void InGameMessageHandler(Message message)
    {
        if (message.game.id != currentGame.id) return;

        StartCoroutine(ProcessIngameMessage(message));
    }

    IEnumerator ProcessIngameMessage(Message message)
    {
        if (message.messageType == "GameOver")
        {
            WillGameBeOver = true;
            // Waits for any running animation or message display to end; with none, goes straight on.
            yield return new WaitWhile(() => (gameplayAnimationController.IsWinAnimationRunning || gameplayAnimationController.IsLoseAnimationRunning || gamePanel_Current.showingMessages));
            gameOver = true;
        }

        // If the incoming copy has an older read time than the current one, the current value is
        // kept. For example, 300 incoming against 500 current becomes 500, so replacing
        // currentGame does not roll back the read state.
        var pIndex = currentGame.GetPlayerIndex(false);
        if (message.game.playerData[pIndex].messageReadTime < currentGame.playerData[pIndex].messageReadTime)
        {
            message.game.playerData[pIndex].messageReadTime = currentGame.playerData[pIndex].messageReadTime;
        }

        Debug.Log("MESSAGE: " + message.messageType);

        switch (message.messageType)
        {
            // This message also comes for the local player's own turns. Only turns owned by the
            // other user are checked for desync. After a failed check the popup offers a return to
            // the menu, but processing still continues below.
            case "OpponentPlayed":
                if (gameOver) break;

                if (message.owner != MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId)
                {
                    // Check for desync
                    if (!IsNewDataSafe(message.game))
                    {
                        PopupManager.Instance.pressedButton += InternetDownSendToMainMenu;
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, "Turn not submitted. Something went wrong");
                    }
                }

                currentGame = message.game;
                // When both turns are in during CHALLENGE mode, both players' tiles are drawn
                // without a rack refill or button check, and the challenge panel opens. If the
                // opponent skipped, the panel gets state (false, true).
                if (currentGame.HaveBothPlayersPlayedTheirTurn())
                {
                    if (currentGame.gameMode == "CHALLENGE")
                    {
                        CreateFixedTiles(true, false, false);
                        gamePanel_Current.ActivateChallengePanel(true);

                        if (currentGame.playerData[currentGame.GetPlayerIndex(true)].turnAction == "SKIP")
                            gamePanel_Current.SetChallengePanelState(false, true);

                        gamePanel_Current.DisableTurnButtons(true);
                        gameplayAnimationController.ToggleTiles_ChallengeMode();

                        alphabetSelectController15x15.ShowSelectionScreen(false);
                        alphabetSelectController15x21.ShowSelectionScreen(false);
                    }
                }
                else
                {
                    // Before both players have played, only the local player's own WRONG_ATTEMPT
                    // shows the attempts-left popup.
                    if (message.owner == MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId && message.action == "WRONG_ATTEMPT")
                    {
                        ShowWrongAttemptsLeft();
                    }
                }

                gamePanel_Current.ShowUnreadMessages();
                break;
            // A new round re-enables the turn buttons, closes the challenge panel in CHALLENGE
            // mode, and redraws the local tiles with a rack refill but no button check.
            case "GameUpdated":
                if (gameOver) break;

                currentGame = message.game;
                gamePanel_Current.DisableTurnButtons(false);

                if (currentGame.gameMode == "CHALLENGE")
                    gamePanel_Current.ActivateChallengePanel(false);
                    
                alphabetSelectController15x15.ShowSelectionScreen(false);
                alphabetSelectController15x21.ShowSelectionScreen(false);
                CreateFixedTiles(false, true, false);

                gamePanel_Current.ShowUnreadMessages();
                break;
            // The same desync check as OpponentPlayed applies here. A won or lost challenge
            // redraws both players' tiles. When the opponent lost their challenge, the panel gets
            // state (false, true).
            case "OpponentChallenged":
                if (gameOver) break;
                if (message.owner != MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId)
                {
                    // Check for desync
                    if (!IsNewDataSafe(message.game))
                    {
                        PopupManager.Instance.pressedButton += InternetDownSendToMainMenu;
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, "Turn not submitted. Something went wrong");
                    }
                }
                currentGame = message.game;

                alphabetSelectController15x15.ShowSelectionScreen(false);
                alphabetSelectController15x21.ShowSelectionScreen(false);
                if (message.action == "CHALLENGE_WON" || message.action == "CHALLENGE_LOSS")
                {
                    CreateFixedTiles(true, false, false);
                    gamePanel_Current.ShowUnreadMessages();
                }

                if (message.owner != MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId && message.action == "CHALLENGE_LOSS")
                {
                    gamePanel_Current.SetChallengePanelState(false, true);
                }

                break;
            // This case does not check gameOver, which the wait above has already set. A draw
            // shows the draw panel. NOT_STARTED shows a popup whose OK returns to the games tab. A
            // local winner by FORFEITED, SKIP_FORFEIT or SKIP_WON sees a popup first, and its OK
            // opens the win panel. Any other local win opens the win panel at once, and everything
            // else shows the lose panel.
            case "GameOver":
                currentGame = message.game;
                gamePanel_Current.DisableTurnButtons(true);

                if (currentGame.outcome == "DRAW")
                {
                    StartCoroutine(gameOverScreen.ShowGameOverPanel(GameOverPanel.GameOverType.Draw, currentGame, info));
                }
                else if (currentGame.outcome == "NOT_STARTED")
                {
                    string msg = "Match Over! No players have played a word.";
                    // With a winner recorded, the local winner reads opponentNoWordPlayed and the
                    // other player reads noWordPlayed.
                    if (!string.IsNullOrEmpty(currentGame.winnerPlayerId))
                        msg = currentGame.winnerPlayerId == MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId ? GameConstants.opponentNoWordPlayed : GameConstants.noWordPlayed;

                    PopupManager.Instance.pressedButton += OnGameOverExpiredEvent;
                    PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, msg, "OK", "No", "OK");
                }
                else if (currentGame.winnerPlayerId == MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId)
                {
                    string msg = GameConstants.winPopUpMessage;
                    if (currentGame.outcome == "FORFEITED")
                    {
                        msg = string.Format(GameConstants.opponentResignedPopUp, info.opponentsName);
                        PopupManager.Instance.pressedButton += OnGameOverPopupOkClicked;
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, msg, "OK", "No", "OK");
                    }
                    else if (currentGame.outcome == "SKIP_FORFEIT")
                    {
                        msg = string.Format(GameConstants.opponentSkipForfeitedPopup, info.opponentsName);
                        PopupManager.Instance.pressedButton += OnGameOverPopupOkClicked;
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, msg, "OK", "No", "OK");
                    }
                    else if (currentGame.outcome == "SKIP_WON")
                    {
                        msg = GameConstants.winPassPopupMessage;
                        PopupManager.Instance.pressedButton += OnGameOverPopupOkClicked;
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, msg, "OK", "No", "OK");
                    }
                    else
                    {
                        StartCoroutine(gameOverScreen.ShowGameOverPanel(GameOverPanel.GameOverType.Win, currentGame, info));
                    }
                }
                else
                {
                    StartCoroutine(gameOverScreen.ShowGameOverPanel(GameOverPanel.GameOverType.Lose, currentGame, info));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// In CHALLENGE mode with both turns in, both players' tiles are drawn and the challenge view
    /// is shown. When both players' turnAction values are challenge results, only the local tiles
    /// are redrawn. Otherwise only CheckTurnAvailability runs, without a redraw. Other modes redraw
    /// the local tiles. updateRack is passed through to CreateFixedTiles.
    /// </summary>
    private void UpdateGame(bool updateRack = false)
    {
        if (currentGame.gameMode == "CHALLENGE")
        {
            if (currentGame.HaveBothPlayersPlayedTheirTurn())
            {
                CreateFixedTiles(true, updateRack, true);
                gameplayAnimationController.ToggleTiles_ChallengeMode();

                alphabetSelectController15x15.ShowSelectionScreen(false);
                alphabetSelectController15x21.ShowSelectionScreen(false);
            }
            else if ((currentGame.playerData[0].turnAction == "CHALLENGE_LOSS" ||
                    currentGame.playerData[0].turnAction == "CHALLENGE_WON" ||
                    currentGame.playerData[0].turnAction == "NO_CHALLENGE"))
            {
                if ((currentGame.playerData[1].turnAction == "CHALLENGE_LOSS" ||
                    currentGame.playerData[1].turnAction == "CHALLENGE_WON" ||
                    currentGame.playerData[1].turnAction == "NO_CHALLENGE"))
                {
                    CreateFixedTiles(false, updateRack, true);
                    alphabetSelectController15x15.ShowSelectionScreen(false);
                    alphabetSelectController15x21.ShowSelectionScreen(false);
                }
                else
                {
                    CheckTurnAvailability();
                }
            }
            else
            {
                CheckTurnAvailability();
            }
        }
        else
        {
            alphabetSelectController15x15.ShowSelectionScreen(false);
            alphabetSelectController15x21.ShowSelectionScreen(false);
            CreateFixedTiles(false, updateRack, true);
        }
    }

    /// <summary>
    /// Compares the playerData entry at GetPlayerIndex(false) between the stored and incoming game.
    /// A lower incoming turnNumber fails, for example 3 against a stored 4. In CHALLENGE mode, an
    /// equal turnNumber with a different turnAction also fails, such as PLAYED against SKIP at turn
    /// 4.
    /// </summary>
    bool IsNewDataSafe(Game newState)
    {
        int opponentIndex = currentGame.GetPlayerIndex(false);
        int playerIndex = currentGame.GetPlayerIndex(true);
        /* Check if opponent sent old data */
        if (newState.playerData[opponentIndex].turnNumber < currentGame.playerData[opponentIndex].turnNumber)
        {
            return false;
        }

        /* Check if opponent sent the same turn number as existing, but with a different action */
        if (currentGame.gameMode == "CHALLENGE")
        {
            if (newState.playerData[opponentIndex].turnNumber == currentGame.playerData[opponentIndex].turnNumber &&
                !newState.playerData[opponentIndex].turnAction.Equals(currentGame.playerData[opponentIndex].turnAction))
            {
                return false;
            }
        }

        return true;
    }

    #region POPUP callbacks
    /// <summary>
    /// Removes itself, then shows the win panel whichever button was pressed. OnDisable also
    /// removes it in case the popup is still open.
    /// </summary>
    void OnGameOverPopupOkClicked(bool yes)
    {
        PopupManager.Instance.pressedButton -= OnGameOverPopupOkClicked;
        StartCoroutine(gameOverScreen.ShowGameOverPanel(GameOverPanel.GameOverType.Win, currentGame, info));
    }

    /// <summary>
    /// CurrentScreen is set before the tab bar scene loads, so that scene opens on the games
    /// screen.
    /// </summary>
    void OnGameOverExpiredEvent(bool yes)
    {
        PopupManager.Instance.pressedButton -= OnGameOverExpiredEvent;
        ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen;
        SceneManager.LoadScene((int)GameScreen.Tabbar);
    }
    #endregion

    /// <summary>
    /// Redraws the board from scratch. It resets animations, wipes the board and grid, and
    /// optionally refills the rack. It then places the local player's turn letters, the opponent's
    /// when otherPlayer is set, and every board letter marked won. Turn letters are placed only if
    /// that player's turnNumber equals activeTurnNumber: with activeTurnNumber 5, turn 5 is shown
    /// and turn 4 is not. A null turnBoardState is skipped. Scores, the timer and the pool count
    /// are refreshed each time.
    /// </summary>
    public void CreateFixedTiles(bool otherPlayer = false, bool updateRack = true, bool checkButtons = true)
    {
        gameplayAnimationController.Reset(true);
        int player = currentGame.GetPlayerIndex(false);
        int opponent = currentGame.GetPlayerIndex(true);
        rackController.WipeBoard();
        gridCreator.WipeGrid();

        if (updateRack)
        {
            rackController.ClearRack();
            rackController.FillRack();
        }

        if (currentGame.playerData[player].turnBoardState != null &&
            currentGame.playerData[player].turnNumber == currentGame.activeTurnNumber)
        {
            for (int i = 0; i < currentGame.playerData[player].turnBoardState.letters.Count; i++)
            {
                GameBoardLetter letter = currentGame.playerData[player].turnBoardState.letters[i];
                rackController.CreateFixedTiles(letter);
            }
        }
        if (otherPlayer && currentGame.playerData[opponent].turnBoardState != null &&
            currentGame.playerData[opponent].turnNumber == currentGame.activeTurnNumber)
        {
            for (int i = 0; i < currentGame.playerData[opponent].turnBoardState.letters.Count; i++)
            {
                GameBoardLetter letter = currentGame.playerData[opponent].turnBoardState.letters[i];
                rackController.CreateFixedTiles(letter);
            }
        }

        if (currentGame.board != null && currentGame.board.letters != null)
        {
            for (int i = 0; i < currentGame.board.letters.Count; i++)
            {
                GameBoardLetter letter = currentGame.board.letters[i];

                if (letter.won)
                {
                    rackController.CreateFixedTiles(letter);
                }
            }
        }

        if (checkButtons)
        {
            CheckTurnAvailability();
        }

        gamePanel_Current.UpdateScores();
        UpdateTime();
        gamePanel_Current.UpdatePoolCount();
    }

    /// <summary>
    /// Disables the turn buttons once the local turnNumber has reached activeTurnNumber; for
    /// example, both at 5 means this round is already played. In CHALLENGE mode with both turns in,
    /// the challenge panel opens. An opponent turnScore of 0 gives state (false, true), and a
    /// challenge result already recorded by the local player gives (false, false).
    /// </summary>
    void CheckTurnAvailability()
    {
        int player = currentGame.GetPlayerIndex(false);
        if (currentGame.playerData[player].turnNumber >= currentGame.activeTurnNumber)
        {
            gamePanel_Current.DisableTurnButtons();
        }

        if (currentGame.gameMode == "CHALLENGE")
        {
            if (currentGame.HaveBothPlayersPlayedTheirTurn())
            {
                gamePanel_Current.DisableTurnButtons();
                gamePanel_Current.ActivateChallengePanel(true);

                if (currentGame.playerData[currentGame.GetPlayerIndex(true)].turnScore == 0)
                    gamePanel_Current.SetChallengePanelState(false, true);

                if (currentGame.playerData[player].turnAction == "NO_CHALLENGE" ||
                    currentGame.playerData[player].turnAction == "CHALLENGE_LOSS" ||
                    currentGame.playerData[player].turnAction == "CHALLENGE_WON")
                {
                    gamePanel_Current.SetChallengePanelState(false, false);
                }
            }
            else
            {
                gamePanel_Current.ActivateChallengePanel(false);
            }
        }
    }

    /// <summary>
    /// The opponent HUD is loaded only when the name is known. Otherwise OpponentDetailsrecieved
    /// loads it when the user details arrive.
    /// </summary>
    private void UpdateGameUI()
    {
        gamePanel_Current.LoadPlayerHUD();
        if (info.opponentsName != null)
        {
            gamePanel_Current.LoadOpponentsHUD();
        }

        gamePanel_Current.ShowUnreadMessages();
    }

    /// <summary>
    /// Unsubscribes itself after one reply. It writes into the static info, so later game-over
    /// popups and panels that receive info see the opponent's name.
    /// </summary>
    private void OpponentDetailsrecieved(UserModel details)
    {
        UserRegistrationManager.OnUserReceived -= OpponentDetailsrecieved;
        info.opponentsName = details.displayName;
        info.opponentPicUrl = details.scriptData.profilePicURL;
        info.opponentBracket = details.leaderBoardBracket;

        gamePanel_Current.LoadOpponentsHUD();
    }

    /// <summary>
    /// Remaining seconds equal roundDuration minus elapsed time. The elapsed time is now, in epoch
    /// milliseconds, minus roundStartTime, divided by 1000. For example, a duration of 86400 with a
    /// start 1000 seconds ago gives 85400. The value goes negative once the round has run past its
    /// duration, and ShowTimer receives it as is.
    /// </summary>
    void UpdateTime()
    {
        double newTime = 0;
        // The Unix epoch in UTC, so the current time is in the same milliseconds-since-epoch unit
        // the division assumes for roundStartTime.
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        double currentEpochTime = (System.DateTime.UtcNow - epochStart).TotalMilliseconds;

        if (currentGame.activeTurnNumber <= 1)
        {
            newTime = currentGame.roundDuration - ((currentEpochTime - currentGame.roundStartTime) / 1000);
        }
        else
        {
            newTime = currentGame.roundDuration - ((currentEpochTime - currentGame.roundStartTime) / 1000);
        }

        gamePanel_Current.ShowTimer(newTime);
    }

    // Popup callbacks
    void InternetDownSendToMainMenu(bool buttonValue)
    {
        PopupManager.Instance.pressedButton -= InternetDownSendToMainMenu;
        ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen;
        SceneManager.LoadScene((int)GameScreen.Tabbar);
    }
}
