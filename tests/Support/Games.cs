// Games as the server sends them, shaped as the code parses them: a card of an ongoing
// game (GameCardModel, in GetGamesByState's "gameCards"), an invitation (InviteCardModel, "inviteCards"),
// a finished game (GameRecord, GetCompletedGames' "completedGames"), and a game (Game: GetGameByChallengeId's
// "GameData", a ChallengeStartedMessage's "gameData", a script message's "game"). Each builder returns a
// JObject that a test may change further (e.g. game["gameMode"] = "CHALLENGE").
using System;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Games
{
    /// <summary>A user as cards, invitations and records carry it (UserModel), with a country; brackets are
    /// numbers (GameConstants: 0 Platinum to 5 Zinc), as ProfileFrame.SetFrame parses them.</summary>
    public static JObject Player(string id, string name, int rating = 500, string country = "Norway")
    {
        JObject user = Server.User(id, name, new { rating, location = new { city = "", country } });
        user["leaderBoardBracket"] = "3";
        return user;
    }

    /// <summary>A signed-in start (saved session, menu on the games screen) whose user is the given player.
    /// The server answers the app version and each user's stats (Stats), then answers sets the test's own
    /// routes; lists not routed come back empty.</summary>
    public static Server SignedIn(JObject user, Action<Server> answers = null)
    {
        Server server = World.Fresh().AnswersMenu();
        server.On("GetUserStats", r => Stats(r.GetString("userId")));
        answers?.Invoke(server);
        string id = (string)user["userId"];
        server.Users[id] = user;
        PlayerPrefs.SetInt("TutorialDisplayed", 1);
        GSServer.SaveSession(id);
        World.Start(() => SceneManager.GetActiveScene().name == "MenuScene" && Show.ActiveScreen() == "GamesScreen");
        World.Until(() => false, 0.5f);
        return server;
    }

    /// <summary>GetUserStats' answer (UserStatsModel): bracket 3, the games won.</summary>
    public static object Stats(string userId, int gamesWon = 0)
    {
        return Server.ScriptData(new { userStatsObject = new { userId, leaderBoardBracket = "3", gamesWon } });
    }

    /// <summary>An ongoing game's card: players and scores by seat, the opponent, whose turn, the times in
    /// seconds.</summary>
    public static JObject Card(string challengeId, string[] players, int[] scores, JObject opponent, bool yourTurn,
        string state = "RUNNING", long remaining = 7200, long sinceLastTurn = 300)
    {
        return JObject.FromObject(new
        {
            challengeId, challengeState = state, gameType = "RANKED", gameMode = "VOID", boardSize = "15x15",
            players, playerScores = scores, yourTurn, opponent,
            timeSinceLastTurn = sinceLastTurn, timeRemainingInRound = remaining
        });
    }

    /// <summary>An invitation from opponent.</summary>
    public static JObject Invite(string challengeId, JObject opponent, string mode = "VOID", string type = "UNRANKED",
        string board = "15x15", long timeLeft = 86400)
    {
        return JObject.FromObject(new { challengeId, gameType = type, gameMode = mode, boardSize = board, opponent, timeLeft });
    }

    /// <summary>A finished game: winner and loser (id, score, ratings), the outcome ("WON", "DRAW"...),
    /// the opponent as seen by the current user.</summary>
    public static JObject Record(string challengeId, string winnerId, int winnerScore, string loserId, int loserScore,
        JObject opponent, string outcome = "WON", bool read = false)
    {
        return JObject.FromObject(new
        {
            challengeId, date = 0L, gameType = "RANKED", gameMode = "VOID", boardSize = "15x15",
            winner = Side(winnerId, winnerScore, read), looser = Side(loserId, loserScore, read),
            winnerId, outcome, turnNumber = 5, opponentData = opponent
        });
    }

    static object Side(string id, int score, bool read)
    {
        return new { id, score, ratingBefore = 500, ratingAfter = 500, rankBefore = 0, rankAfter = 0, read, rankedUnlocked = true };
    }

    /// <summary>
    /// A game between two players in round (activeTurnNumber) turn: players[0] and players[1] with their
    /// scores; each player in played has sent this round's turn, the others still have to play. rack is
    /// the round's letters ("CATSDOG", "?" a blank), the board the letters already won.
    /// </summary>
    public static JObject Game(string id, string player0, string player1, int score0 = 0, int score1 = 0,
        int turn = 1, string rack = "CATSDOG", string[] played = null, params JObject[] board)
    {
        played = played ?? new string[0];
        return JObject.FromObject(new
        {
            id, gameType = "RANKED", gameMode = "VOID", boardSize = "15x15",
            players = new[] { player0, player1 },
            playerData = new[] { PlayerData(player0, score0, turn, played), PlayerData(player1, score1, turn, played) },
            roundStartTime = 0d, roundDuration = 86400d,
            pool = new int[0], poolCount = 80,
            rack = Rack(rack),
            board = new { letters = board },
            activeTurnNumber = turn, outcome = "", winnerPlayerId = "", roundSkips = 0
        });
    }

    static object PlayerData(string id, int score, int turn, string[] played)
    {
        bool done = played.Contains(id);
        return new
        {
            id, score, skips = 0, falseAttempt = 0, forfeited = false,
            turnNumber = done ? turn : turn - 1, turnAction = done ? "PLAYED" : "",
            turnScore = 0, turnPlayedTime = 0d, turnRack = new int[0], turnWordsMade = new string[0],
            messages = new object[0], messageReadTime = 0L
        };
    }

    /// <summary>A letter on the board (GameBoardLetter), placed in turn by the player of seat owner.</summary>
    public static JObject Letter(string letter, int row, int column, int turn = 1, int owner = 0, int score = 1)
    {
        return JObject.FromObject(new
        {
            letter, score, isBlank = false, rowIndex = row, columnIndex = column, turnNumber = turn, owner,
            won = true, removedByChallenge = false
        });
    }

    /// <summary>Seat's turn this round as the server keeps it: the action, score and words, the rack
    /// left, the letters placed.</summary>
    public static JObject Turn(JObject game, int seat, string action, int score, string[] words, string rackLeft, params JObject[] letters)
    {
        JToken data = game["playerData"][seat];
        data["turnNumber"] = game["activeTurnNumber"];
        data["turnAction"] = action;
        data["turnScore"] = score;
        data["turnWordsMade"] = JArray.FromObject(words);
        data["turnRack"] = JArray.FromObject(Rack(rackLeft));
        data["turnBoardState"] = new JObject { ["letters"] = new JArray(letters) };
        return game;
    }

    /// <summary>Letters as the rack's indexes: A 0 ... Z 25, "?" (a blank) 26.</summary>
    public static int[] Rack(string letters)
    {
        return letters.Select(c => c == '?' ? 26 : char.ToUpperInvariant(c) - 'A').ToArray();
    }
}
