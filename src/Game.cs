/*
 * Client-side model of one two-player match and the network calls that drive its turns. Game holds
 * the match state, with players and playerData as parallel arrays at seats 0 and 1. GetPlayerIndex
 * maps a user id to a seat, and most methods go through it. A turn goes out through
 * SubmitPlayerTurn, either directly or via ChallengeOpponent. Once both players' turn numbers
 * reach activeTurnNumber, CalculateTurnWinner merges both boards, picks the winner and sends the
 * board and kept rack. GameOver ends the match. Failed requests show a popup, and some of those
 * popups return the user to the games screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using MivoNor.Utils;
using UnityEngine.SceneManagement;

[Serializable]
public class Player
{
    public string id;
    public string turnAction = string.Empty;
    public int falseAttempt;
    public int score;
    public int skips;
    public bool forfeited;
    /// <summary>
    /// Letters this player placed. CalculateTurnWinner merges them into Game.board, and
    /// ChallengeOpponent flags them.
    /// </summary>
    public LettersContainer turnBoardState;
    public int turnScore;
    public int turnNumber;
    /// <summary>
    /// Breaks a turn-score tie between the two players; the smaller value wins.
    /// </summary>
    public double turnPlayedTime;
    /// <summary>
    /// Rack left after the turn. CalculateTurnWinner removes matched entries from the second
    /// player's list in place.
    /// </summary>
    public List<int> turnRack;
    public List<string> turnWordsMade;
    public List<GameMessage> messages;
    /// <summary>
    /// Messages with a timeOfMessage above this value count as unread. SetMessagesReciept sets it
    /// from the server's reply.
    /// </summary>
    public long messageReadTime;
    public bool rankedUnlocked;
}

[Serializable]
public class PlayerState
{
    public int turnNumber;
    public string turnAction;
    public int gameTrunNumber;
}

[Serializable]
public class Game
{
    public string id;
    public string gameType;
    public string gameMode;
    public string boardSize;
    /// <summary>
    /// Player ids in seat order; index i matches playerData[i].
    /// </summary>
    public string[] players;
    public Player[] playerData;
    public double roundStartTime;
    public int[] pool;
    public int poolCount;
    /// <summary>
    /// Shared rack. It is sent back as the kept rack when both players skip.
    /// </summary>
    public List<int> rack;
    public LettersContainer board;
    public int activeTurnNumber;
    public string outcome;
    public string winnerPlayerId;
    public int roundSkips;
    public double roundDuration;
    public string previousMatch = string.Empty;

    public static event Action<string> WordSubmitted;


    /// <summary>
    /// Sends one player's turn as a PlayerTurn event. The letters are wrapped in a LettersContainer
    /// and converted with GameManager.ObjectToGSData. The remaining rack and the words made go as a
    /// number list and a string list. The loading indicator is hidden for every response. On error,
    /// a popup whose button returns the user to the games screen is shown.
    /// </summary>
    public void SubmitPlayerTurn(string action, int score = 0, List<GameBoardLetter> letters = null, List<int> rackLeft = null, List<string> words = null)
    {
        WordSubmitted(action);
        LettersContainer lettersContainer = new LettersContainer();
        lettersContainer.letters = letters;
        GSRequestData turnRackRequestData = new GSRequestData();
        turnRackRequestData.AddNumberList("turnRack",rackLeft);
        GSRequestData turnWordMadeRequestData = new GSRequestData();
        turnWordMadeRequestData.AddStringList("turnWordsMade",words);

        new LogEventRequest_PlayerTurn()
            .Set_ChallengeId(id)
            .Set_Action(action)
            .Set_Score(score)
            .Set_TurnBoardState(GameManager.ObjectToGSData(lettersContainer))
            .Set_TurnRack(turnRackRequestData)
            .Set_TurnWordsMade(turnWordMadeRequestData)
            .Set_FromDevice("YES")
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.LogError("Internet Fail Code Here" + response.Errors);
                    if (response.Errors.GetString("error") == "timeout")
                    {
                        // The handler is subscribed before the popup is shown so that pressing its
                        // button triggers the return. The handler then unsubscribes itself.
                        MonoSingleton<PopupManager>.Instance.pressedButton += InternetDownSendToMainMenu;
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
                    }
                    else
                    {
                        MonoSingleton<PopupManager>.Instance.pressedButton += InternetDownSendToMainMenu;
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
                    }
                }
                MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
            });

    }

    /// <summary>
    /// Settles a round once both players have played it. It decides the winner, merges both
    /// players' letters into board, works out the rack carried forward and sends all of it in one
    /// UpdateGameTurn event. It does nothing until both turnNumber values equal activeTurnNumber.
    /// </summary>
    public void CalculateTurnWinner()
    {
        if (playerData[0].turnNumber == playerData[1].turnNumber && playerData[1].turnNumber == activeTurnNumber)
        {
            string gameAction = "WON";
            List<string> ids = new List<string>();
            int score = 0;
            if (board == null)
            {
                board = new LettersContainer();
            }
            // The higher turnScore wins. On a tie, the player with the smaller turnPlayedTime
            // wins: scores 12 and 12 with times 50 and 40 give winnerIndex 1.
            int winnerIndex = 0;
            if (playerData[0].turnScore > playerData[1].turnScore)
            {
                winnerIndex = 0;
            }
            else if (playerData[0].turnScore == playerData[1].turnScore)
            {
                winnerIndex = playerData[0].turnPlayedTime > playerData[1].turnPlayedTime ? 1 : 0;
            }
            else
            {
                winnerIndex = 1;
            }
            ids.Add(players[winnerIndex]);
            score = playerData[winnerIndex].turnScore;
            // Each player's letters are tagged won or not before being appended, so the merged
            // board keeps which placements belonged to the round's winner.
            for (int p = 0; p < playerData.Length; p++)
            {
                if (playerData[p].turnBoardState != null)
                {
                    if (playerData[p].turnBoardState.letters != null)
                    {
                        bool won = (winnerIndex == p) ? true : false;
                        foreach (GameBoardLetter letter in playerData[p].turnBoardState.letters)
                        {
                            letter.won = won;
                        }
                        board.letters.AddRange(playerData[p].turnBoardState.letters);
                    }
                }
            }
            List<int> rackValues = new List<int>();
            // When both players skip, the winner is discarded and the round becomes a DRAW listing
            // both ids and keeping the game rack. If only one player skips, the other player's
            // turnRack is kept.
            if (playerData[0].turnAction == "SKIP" && playerData[1].turnAction == "SKIP") // both players skipped
            {
                ids.Clear();
                ids.Add(players[0]);
                ids.Add(players[1]);
                gameAction = "DRAW";
                rackValues = rack;
            }
            else if (playerData[0].turnAction == "SKIP") //First player skipped
            {
                rackValues = playerData[1].turnRack;
            }
            else if(playerData[1].turnAction == "SKIP")// second player skipped
            {
                rackValues = playerData[0].turnRack;
            }
            else // both players finished their moves.
            {
                // When neither player skipped, the kept rack is the values found in both racks,
                // counted as often as they appear in both: [1,2,2,5] and [2,5,5] give [2,5]. Each
                // match is removed from the second rack so that one value cannot match twice.
                for (int k = 0; k < playerData[0].turnRack.Count; k++)
                {
                    int curLookingValue = playerData[0].turnRack[k];
                    for (int j = 0; j < playerData[1].turnRack.Count; j++)
                    {
                        int otherLookingValue = playerData[1].turnRack[j];
                        if (curLookingValue == otherLookingValue)
                        {
                            rackValues.Add(curLookingValue);
                            playerData[1].turnRack.RemoveAt(j);
                            break;
                        }
                    }
                }
            }

            GSRequestData rackRequestData = new GSRequestData();
            rackRequestData.AddNumberList("gameRack",rackValues);
            GSRequestData idsRequestData = new GSRequestData();
            idsRequestData.AddStringList("ids", ids);

            new LogEventRequest_UpdateGameTurn()
                .Set_ChallengeId(id)
                .Set_Action(gameAction)
                .Set_NumOfLettersToReplace(GameConstants.maxRackLength - rackValues.Count)
                .Set_Board(GameManager.ObjectToGSData(board))
                .Set_Rack(rackRequestData)
                .Set_Score(playerData[GetPlayerIndex(false, ids[0])].turnScore)
                .Set_PlayerIds(idsRequestData)
                .SetDurable(true)
                .Send((response) =>
                {
                    // Errors here only show a popup; no handler for returning to the games screen
                    // is attached.
                    if (response.HasErrors)
                    {
                        Debug.LogError("Internet Fail Code Here" + response.Errors);
                        if (response.Errors.GetString("error") == "timeout")
                        {
                            MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
                        }
                        else
                        {
                            MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Ends the match by sending an UpdateGameTurn event with the given action and empty board,
    /// rack and id data. ForfeitGame and ForfeitGameBySkip call it with their own action names.
    /// </summary>
    public void GameOver(string action = "GAME_OVER")
    {
        var emptyData = new GSRequestData();
        new LogEventRequest_UpdateGameTurn()
            .Set_ChallengeId(id)
            .Set_Action(action)
            .Set_NumOfLettersToReplace(0)
            .Set_Board(emptyData)
            .Set_Rack(emptyData)
            .Set_Score(0)
            .Set_PlayerIds(emptyData)
            .SetDurable(true)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    // An error reporting the challenge as ISSUED sends the user straight to the
                    // games screen without a popup.
                    if(response.Errors.GetString("challengeInstanceId") == "ISSUED")
                    {
                        ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen;
                        SceneManager.LoadScene((int)GameScreen.Tabbar);
                    }
                    else if (response.Errors.GetString("error") == "timeout")
                    {
                        MonoSingleton<PopupManager>.Instance.pressedButton += InternetDownSendToMainMenu;
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
                    }
                    else
                    {
                        MonoSingleton<PopupManager>.Instance.pressedButton += InternetDownSendToMainMenu;
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
                    }
                    Debug.LogError("Internet Fail Code Here" + response.Errors);
                }
            });
    }

    public void ForfeitGame()
    {
        GameOver("FORFEIT");
    }

    public void ForfeitGameBySkip()
    {
        GameOver("SKIP_FORFEIT");
    }

    /// <summary>
    /// Returns the seat (0 or 1) of the current user, or of id when one is given; other flips the
    /// result to the opponent's seat. Any id not equal to players[0] counts as seat 1, so an id
    /// equal to players[1] with other set to true returns 0.
    /// </summary>
    public int GetPlayerIndex(bool other = false, string id = "")
    {
        string playerId = UserRegistrationManager.Instance.currentUser.userId;
        if (id != string.Empty)
        {
            playerId = id;
        }
        if (playerId == players[0])
        {
            return other ? 1 : 0;
        }
        else
        {
            return other ? 0 : 1;
        }
    }

    /// <summary>
    /// Collects the current player's unread messages, newest first. It walks back from the end and
    /// stops at the first message that is not newer than messageReadTime, so it relies on messages
    /// being stored in ascending time order. An empty list gives an empty result.
    /// </summary>
    public List<GameMessage> GetUnreadMessages()
    {
        List<GameMessage> unreadMessages = new List<GameMessage>();
        List<GameMessage> allMessages = playerData[GetPlayerIndex()].messages;
        int length = allMessages.Count;
        for (int i = length - 1; i >= 0; i--)
        {
            if (allMessages[i].timeOfMessage > playerData[GetPlayerIndex()].messageReadTime)
            {
                unreadMessages.Add(allMessages[i]);
            }
            else
            {
                break;
            }
        }

        return unreadMessages;
    }

    /// <summary>
    /// Returns a list holding at most one message: the newest of type EVENT_TEXTBOX among the
    /// current player's messages.
    /// </summary>
    public List<GameMessage> GetLastMessage()
    {
        List<GameMessage> unreadMessages = new List<GameMessage>();
        List<GameMessage> allMessages = playerData[GetPlayerIndex()].messages;
        int length = allMessages.Count;
        for (int i = length - 1; i >= 0; i--)
        {
            if (allMessages[i].type == "EVENT_TEXTBOX")
            {
                unreadMessages.Add(allMessages[i]);
                break;
            }
        }

        return unreadMessages;
    }

    /// <summary>
    /// Reports the last message read. On success, messageReadTime takes the readTime returned by
    /// the server, not the value sent, and that changes what GetUnreadMessages treats as unread.
    /// </summary>
    public void SetMessagesReciept(long lastReadMessageTime)
    {
        new LogEventRequest_ReadGameMesssages()
            .Set_ChallengeId(id)
            .Set_LastMessageRead(lastReadMessageTime)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.LogError("Internet Fail Code Here" + response.Errors);
                    if (response.Errors.GetString("error") == "timeout")
                    {
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
                    }
                    else
                    {
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
                    }
                }
                else
                {
                    long serverTime = response.ScriptData.GetLong("readTime").Value;
                    playerData[GetPlayerIndex()].messageReadTime = serverTime;
                }
            });
    }

    /// <summary>
    /// Resolves the challenge step after the opponent's move, always submitting with score 0. When
    /// challenging, the opponent's words are checked by the scene's GamePlayManager. If the words
    /// are invalid, the opponent's letters from that turn are flagged and CHALLENGE_WON is sent
    /// with them. If they are valid, the challenger's own letters from this turn are flagged and
    /// CHALLENGE_LOSS is sent. Declining sends NO_CHALLENGE.
    /// </summary>
    public void ChallengeOpponent(bool challengeOpponent)
    {
        if (challengeOpponent)
        {
            GamePlayManager gamePlayManager = GameObject.Find("GamePlayManager").GetComponent<GamePlayManager>();
            bool validate = gamePlayManager.word.IfWordsAreValid(playerData[GetPlayerIndex(other: true)].turnWordsMade);
            if (!validate) // current player is wrong
            {
                foreach (GameBoardLetter letter in playerData[GetPlayerIndex(true)].turnBoardState.letters)
                {
                    if (letter.turnNumber == playerData[GetPlayerIndex(true)].turnNumber)
                    {
                        letter.removedByChallenge = true;
                    }
                }
                SubmitPlayerTurn("CHALLENGE_WON", 0, playerData[GetPlayerIndex(true)].turnBoardState.letters);
                SoundManager.instance.PlaySound(56);
            }
            else
            {
                // Without a board state of its own, the player sends CHALLENGE_LOSS with no
                // letters.
                if (playerData[GetPlayerIndex()].turnBoardState != null)
                {
                    foreach (GameBoardLetter letter in playerData[GetPlayerIndex()].turnBoardState.letters)
                    {
                        if (letter.turnNumber == playerData[GetPlayerIndex()].turnNumber)
                        {
                            letter.removedByChallenge = true;
                        }
                    }
                    SubmitPlayerTurn("CHALLENGE_LOSS", 0, playerData[GetPlayerIndex()].turnBoardState.letters);
                }
                else
                {
                    SubmitPlayerTurn("CHALLENGE_LOSS", 0);
                }
                SoundManager.instance.PlaySound(57);
            }
        }
        else
        {
            SubmitPlayerTurn("NO_CHALLENGE", 0);
        }
    }

    /// <summary>
    /// Uses the same test that guards CalculateTurnWinner.
    /// </summary>
    public bool HaveBothPlayersPlayedTheirTurn()
    {
        return playerData[0].turnNumber == playerData[1].turnNumber && playerData[1].turnNumber == activeTurnNumber;
    }

    /// <summary>
    /// Popup callback that unsubscribes itself first so one press navigates once. It then opens the
    /// games screen in the Tabbar scene, whichever button was pressed.
    /// </summary>
    void InternetDownSendToMainMenu(bool buttonValue)
    {
        MonoSingleton<PopupManager>.Instance.pressedButton -= InternetDownSendToMainMenu;
        ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen;
        SceneManager.LoadScene((int)GameScreen.Tabbar);
    }
}
