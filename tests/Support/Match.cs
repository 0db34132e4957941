// For the game-play tests: a game opened in the game scene as the menu opens it (Ann signed in,
// GetGameByChallengeId answered with the test's game), rack tiles dropped on board squares as the player
// drags them, the popup answered, and the last turn the server got.
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public static class Match
{
    /// <summary>Ann (u1), signed in with the web answering, opens game (players u1 and u2) against Bob.</summary>
    public static GamePlayManager Open(JObject game, out Server server)
    {
        server = Games.SignedIn(Games.Player("u1", "Ann"));
        WWW.Responder = www => ("", null, null);
        server.On("GetGameByChallengeId", r => Server.ScriptData(new { GameData = game }));
        GamePlayManager.SetGameAndStart((string)game["id"], new GamePlayManager.PlayersInfo
        {
            playerId = "u1", playersName = "Ann", opponentId = "u2", opponentsName = "Bob", opponentBracket = "3",
            // As GameCard passes the users' profilePicURL (none: ""); GameOverPanel.ShowRecordData reads them.
            playerPicUrl = "", opponentPicUrl = ""
        });
        Assert.True(World.Until(() => World.Find<GamePlayManager>().currentGame.id == (string)game["id"]), Show.Text() + World.Errors());
        World.Until(() => false, 0.2f);
        return World.Find<GamePlayManager>();
    }

    /// <summary>Letters won on the board, e.g. "C7,6 A7,7" (each letter, its row and column), scored as tiles.</summary>
    public static JObject[] Board(string squares)
    {
        return Squares(squares).Select(s => Games.Letter(s.letter, s.row, s.column,
            score: Alphabets.alphabets[Alphabets.GetAlphabetIndexByLetter(s.letter)].score)).ToArray();
    }

    /// <summary>Drags rack tiles onto squares, e.g. "C7,6 A7,7", in that order; returns the last.</summary>
    public static RackTile Drop(string squares)
    {
        RackController rack = World.Find<RackController>();
        RackTile tile = null;
        foreach (var s in Squares(squares))
        {
            tile = rack.rackTiles.First(t => t.rackLetter.letter == s.letter && !rack.rackTilesOnBoard.Contains(t));
            tile.SendMessage("OnDragStart");
            tile.transform.position = World.Find<GridCreator>().tiles[s.row, s.column].transform.position;
            tile.SendMessage("OnPress", false);
            World.Until(() => false, 0.2f);
        }
        return tile;
    }

    static (string letter, int row, int column)[] Squares(string squares)
    {
        return squares.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)
            .Select(s => (s.Substring(0, 1), int.Parse(s.Substring(1).Split(',')[0]), int.Parse(s.Split(',')[1]))).ToArray();
    }

    /// <summary>Runs a game panel button (Play, Pass, Resign...) until its popup shows; returns the popup's message.</summary>
    public static string Tap(System.Action button)
    {
        button();
        Assert.True(World.Until(() => Show.Popup() != null, 2f), "no popup; " + World.Errors());
        return World.Find<PopupController>().messageLabel.text;
    }

    /// <summary>Presses the popup's Yes (or No, or its OK); returns the message of the popup that shows next, or null.</summary>
    public static string Answer(bool yes = true)
    {
        PopupController popup = World.Find<PopupController>();
        if (popup.okButton.activeSelf)
            popup.OkButtonPressed();
        else if (yes)
            popup.YesButtonPressed();
        else
            popup.NoButtonPressed();
        World.Until(() => false, 0.5f);
        return Show.Popup() == null ? null : World.Find<PopupController>().messageLabel.text;
    }

    /// <summary>The turns the server got, e.g. "PlayerTurn SKIP" or "UpdateGameTurn FORFEIT".</summary>
    public static string[] Turns(Server server)
    {
        return server.Requests.Where(r => r.GetString("eventKey") == "PlayerTurn" || r.GetString("eventKey") == "UpdateGameTurn")
            .Select(r => r.GetString("eventKey") + " " + r.GetString("Action")).ToArray();
    }

    /// <summary>The last turn the server got, and its data.</summary>
    public static string LastTurn(Server server, out JObject turn)
    {
        GSData sent = server.Requests.LastOrDefault(r => r.GetString("eventKey") == "PlayerTurn" || r.GetString("eventKey") == "UpdateGameTurn");
        turn = sent == null ? null : JObject.Parse(sent.JSON);
        return Turns(server).LastOrDefault();
    }
}
