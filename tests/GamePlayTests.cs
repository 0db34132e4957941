// Game-play jobs: open a game on both board sizes, place tiles (the score shown, a
// refused placement, clear, shuffle), the blank tile, play a word, pass and resign, and the challenge mode.
// Ann (u1, seat 0) plays Bob (u2); the rack is CATSDOG unless a test says otherwise.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class GamePlayTests
{
    // ---- 1. open a game: board, rack, scores, whose turn, the round timer ----

    [Theory]
    [InlineData("15x15", true)]
    [InlineData("15x21", false)]
    public void OpenGameShowsBoardRackScoresTurnAndTimer(string size, bool played)
    {
        // The middle column is 7 on 15x15 and 10 on 15x21. The board has 15 rows and 2*middle+1
        // columns, which is 15 or 21.
        int middle = size == "15x15" ? 7 : 10;
        // Ann has 12 and Bob 30. A sits on the centre square and T one column to its right, and
        // Ann is listed as having played only in the played row.
        JObject game = Games.Game("c1", "u1", "u2", 12, 30, turn: 2, played: played ? new[] { "u1" } : null,
            board: Match.Board("A7," + middle + " T7," + (middle + 1)));
        // The second letter, T, is given owner 1 (Bob's seat), so it shows blue while A stays
        // orange.
        game["board"]["letters"][1]["owner"] = 1;
        game["boardSize"] = size;
        // The round starts now and lasts 65, so the label first reads "1 Minutes left". Once fewer
        // than 60 remain, within about 5 seconds, it switches to "Seconds left".
        game["roundStartTime"] = (DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds;
        game["roundDuration"] = 65;
        // In the played row Ann's turn 0 is PLAYED for 6 with CAT, leaving SDOG, and C is placed
        // just left of A.
        if (played)
            Games.Turn(game, 0, "PLAYED", 6, new[] { "CAT" }, "SDOG", Match.Board("C7," + (middle - 1)));
        GamePanel panel = Match.Open(game, out Server server).gamePanel_Current;
        GamePlayManager gpm = World.Find<GamePlayManager>();

        Assert.Equal("GamePanel_" + size, panel.name);
        Assert.Equal(new[] { 15, 2 * middle + 1 }, new[] { gpm.gridCreator.tiles.GetLength(0), gpm.gridCreator.tiles.GetLength(1) });
        // The centre square shows the plus sprite on both sizes.
        Assert.Equal("plus", gpm.gridCreator.tiles[7, middle].GetComponent<UISprite>().spriteName);
        // Ann's letters orange, Bob's blue; the rack from what Ann kept, or the round's rack (15x21: 4 + 3).
        Assert.Equal(played ? "C:Orange_1 A:Orange_1 T:Blue_1" : "A:Orange_1 T:Blue_1", string.Join(" ", gpm.rackController.rackTilesOnBoard
            .OrderBy(t => t.rackLetter.columnIndex).Select(t => t.letterLabel.text + ":" + t.bgSprite.spriteName)));
        // The played row (15x15) shows one grid holding SDOG. The 15x21 row splits CATSDOG into
        // grids of 4 and 3, compared as sorted letters.
        Assert.Equal(played ? new[] { "DGOS" } : new[] { "ACST", "DGO" }, panel.GetComponentsInChildren<UIGrid>()
            .Select(g => string.Concat(g.GetChildList().Select(t => t.GetComponent<RackTile>().letterLabel.text).OrderBy(l => l))));
        Assert.Equal(new[] { "Ann", "12", "Bob", "30" },
            new[] { panel.playerNameLabel.text, panel.playerScoreLabel.text, panel.opponentNameLabel.text, panel.opponentScoreLabel.text });
        // Once Ann has played this round, the Play button is disabled and labelled "Played".
        // Before that it is enabled and blank.
        Assert.Equal(!played, panel.playButtonSprite.GetComponent<UIButton>().enabled);
        Assert.Equal(played ? "Played" : "", panel.playButtonText.text);
        Assert.Equal("1 Minutes left", panel.timeValueLabel.text + " " + panel.timeDescriptionLabel.text);
        // If the switch never comes within 10 seconds, the failure message shows the current value
        // label.
        Assert.True(World.Until(() => panel.timeDescriptionLabel.text == "Seconds left", 10f), panel.timeValueLabel.text);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The server refuses or never answers the game's load: its popup, then OK back to the games.</summary>
    [Theory]
    [InlineData("timeout", "Please check your internet connection")]
    [InlineData("unknown", "Something went wrong.")]
    public void RefusedLoadSendsThePlayerBackToTheGames(string error, string popup)
    {
        Server server = Games.SignedIn(Games.Player("u1", "Ann"));
        server.On("GetGameByChallengeId", r => Server.Error(new { error }));
        // Here the game starts directly through SetGameAndStart, with no card involved. The load's
        // error raises the popup within 2 seconds, and OK returns to MenuScene's games screen with
        // the loader hidden.
        GamePlayManager.SetGameAndStart("c1", new GamePlayManager.PlayersInfo { playerId = "u1", opponentId = "u2" });
        Assert.True(World.Until(() => Show.Popup() != null, 2f), Show.Text());
        Assert.Equal(popup, World.Find<PopupController>().messageLabel.text);
        World.Find<PopupController>().OkButtonPressed();
        Assert.True(World.Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MenuScene" && Show.ActiveScreen() == "GamesScreen" && Show.Loader() == null), Show.Text());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 2. place tiles: the score shown, a placement refused, clear, shuffle ----

    [Fact]
    public void PlacedTilesShowTheScoreAStrayTileIsRefusedClearAndShuffleTheRack()
    {
        GamePlayManager gpm = Match.Open(Games.Game("c1", "u1", "u2"), out Server server);
        GamePanel panel = gpm.gamePanel_Current;
        // Drop places one rack tile on a row,column square. Only the last tile placed shows the
        // running score, here 6 for CAT across row 7.
        RackTile c = Match.Drop("C7,6"), a = Match.Drop("A7,7"), t = Match.Drop("T7,8");
        Assert.Equal(new[] { false, false, true }, new[] { c, a, t }.Select(x => x.scoreSprite.gameObject.activeSelf));
        Assert.Equal("6", t.scoreLabel.text);

        // D at 9,9 is off CAT's line, so Play is refused with a popup and no PlayerTurn is sent.
        Match.Drop("D9,9");
        Assert.Equal("Invalid Letter Placement!\nLetters must be in one straight line!", Match.Tap(panel.Play));
        Match.Answer();
        Assert.Empty(server.Sent("PlayerTurn"));

        // Clear returns all 7 tiles to the rack and leaves no board square filled.
        panel.Clear();
        World.Until(() => false, 0.5f);
        Assert.Equal(7, gpm.rackController.rackParent_15x15.GetChildList().Count);
        Assert.DoesNotContain(gpm.gridCreator.tiles.Cast<Tile>(), square => square.CheckIfFilled());

        Func<string> rack = () => string.Concat(gpm.rackController.rackParent_15x15.GetChildList().Select(x => x.GetComponent<RackTile>().letterLabel.text));
        string before = rack();
        // Seeding Unity's random makes the shuffle repeatable, so the new order differs from the
        // old one. The sorted letters stay the same.
        UnityEngine.Random.InitState(7);
        panel.Shuffle();
        World.Until(() => false, 0.2f);
        Assert.NotEqual(before, rack());
        Assert.Equal(before.OrderBy(l => l), rack().OrderBy(l => l));
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 3. the blank tile ----

    [Fact]
    public void BlankTakesTheChosenLetterAndScoresAsABlank()
    {
        // The rack holds a blank, written "?", in place of S.
        GamePlayManager gpm = Match.Open(Games.Game("c1", "u1", "u2", rack: "CAT?DOG"), out Server server);
        Match.Drop("C7,6 A7,7 T7,8");
        // Dropping the blank opens the letter picker for the 15x15 board.
        RackTile blank = Match.Drop("?7,9");
        AlphabetSelectionController picker = gpm.alphabetSelectController15x15;
        Assert.True(picker.selectionScreen.activeSelf);

        picker.SelectLetter("S");
        World.Until(() => false, 0.2f);
        Assert.False(picker.selectionScreen.activeSelf);
        // The blank shows S with 0 on top and a total of 6, the same as CAT alone, so the blank
        // adds nothing to the score.
        Assert.Equal(new[] { "S", "0", "6" }, new[] { blank.letterLabel.text, blank.topScoreLabel.text, blank.scoreLabel.text });
        Assert.Equal("Play \"CATS\" scoring 6?", Match.Tap(gpm.gamePanel_Current.Play));
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 4. play a word: confirmation, then PlayerTurn PLAYED ----

    [Fact]
    public void PlayedWordSendsScoreLettersRackLeftAndWords()
    {
        GamePlayManager gpm = Match.Open(Games.Game("c1", "u1", "u2"), out Server server);
        // D, O and G go down column 7 through the centre, rows 6 to 8.
        Match.Drop("D6,7 O7,7 G8,7");
        Assert.Equal("Play \"DOG\" scoring 5?", Match.Tap(gpm.gamePanel_Current.Play));
        Match.Answer();

        // LastTurn gives the last turn request as "<event> <type>" and passes out its data.
        Assert.Equal("PlayerTurn PLAYED", Match.LastTurn(server, out JObject turn));
        Assert.Equal(5, (int)turn["Score"]);
        Assert.Equal("D6,7 O7,7 G8,7", string.Join(" ", turn["TurnBoardState"]["letters"]
            .Select(l => (string)l["letter"] + l["rowIndex"] + "," + l["columnIndex"])));
        // The rack left after DOG is CATS, sent as Games.Rack encodes it.
        Assert.Equal(Games.Rack("CATS"), turn["TurnRack"]["turnRack"].ToObject<int[]>());
        Assert.Equal(new[] { "DOG" }, turn["TurnWordsMade"]["turnWordsMade"].ToObject<string[]>());
        Assert.Equal("Played", gpm.gamePanel_Current.playButtonText.text);
        // After the play, every placed tile is fixed on the board.
        Assert.All(gpm.rackController.rackTilesOnBoard, t => Assert.True(t.isFixedOnBoard));
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 5. pass and resign ----

    [Fact]
    public void PassSendsSkipWithTheRackAndResignForfeits()
    {
        GamePanel panel = Match.Open(Games.Game("c1", "u1", "u2"), out Server server).gamePanel_Current;
        Assert.Equal("If you pass, your score will be zero.  Are you sure you want to pass?", Match.Tap(panel.Pass));
        Match.Answer();
        Assert.Equal("PlayerTurn SKIP", Match.LastTurn(server, out JObject turn));
        // A pass sends SKIP with the whole rack, CATSDOG.
        Assert.Equal(Games.Rack("CATSDOG"), turn["TurnRack"]["turnRack"].ToObject<int[]>());

        Assert.Equal("If you resign, your opponent will win the game. Are you sure you want to resign?", Match.Tap(panel.Resign));
        Match.Answer();
        // Resigning sends UpdateGameTurn FORFEIT with the challenge id.
        Assert.Equal("UpdateGameTurn FORFEIT", Match.LastTurn(server, out turn));
        Assert.Equal("c1", (string)turn["ChallengeId"]);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Both passed this round: the draw names each player once; a game read back from the
    /// form a turn sends it in keeps its unset arrays unset.</summary>
    [Fact]
    public void BothPassedIsADrawForEachPlayerOnceAndTheGameReadsBack()
    {
        JObject game = Games.Game("c1", "u1", "u2", played: new[] { "u1", "u2" });
        Games.Turn(game, 0, "SKIP", 0, new string[0], "CATSDOG");
        Games.Turn(game, 1, "SKIP", 0, new string[0], "CATSDOG");
        Game current = Match.Open(game, out Server server).currentGame;
        // Both turns are SKIP for 0, so CalculateTurnWinner sends a DRAW that lists u1 and u2 once
        // each.
        current.CalculateTurnWinner();
        World.Until(() => Match.Turns(server).Length > 0, 2f);
        Assert.Equal("UpdateGameTurn DRAW", Match.LastTurn(server, out JObject turn));
        Assert.Equal(new[] { "u1", "u2" }, turn["PlayerIds"]["ids"].ToObject<string[]>());

        // The game is converted to GSData and back. id and activeTurnNumber survive, and the unset
        // players and pool stay null rather than turning into empty arrays.
        Game back = (Game)GameManager.GSDataToObject(GameManager.ObjectToGSData(new Game { id = "c1", activeTurnNumber = 2 }));
        Assert.Equal(new object[] { "c1", 2, null, null }, new object[] { back.id, back.activeTurnNumber, back.players, back.pool });
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 6. challenge mode: both have played; Ann challenges Bob's word, or goes on ----

    [Theory]
    [InlineData("GDO", true, "PlayerTurn CHALLENGE_WON", "GDO")]
    [InlineData("GOD", true, "PlayerTurn CHALLENGE_LOSS", "CAT")]
    [InlineData("GOD", false, "PlayerTurn NO_CHALLENGE", "")]
    public void ChallengeChecksTheOpponentsWords(string bobsWord, bool challenge, string sent, string removed)
    {
        JObject game = Games.Game("c1", "u1", "u2", played: new[] { "u1", "u2" });
        // Challenge mode shows the challenge button once both players have played.
        game["gameMode"] = "CHALLENGE";
        Games.Turn(game, 0, "PLAYED", 6, new[] { "CAT" }, "SDOG", Match.Board("C7,6 A7,7 T7,8"));
        // Bob's word runs down column 7 from row 6. GDO makes the challenge win and removes Bob's
        // letters, while GOD makes it lose and marks Ann's CAT removed.
        Games.Turn(game, 1, "PLAYED", 5, new[] { bobsWord }, "CATS", Match.Board(string.Join(" ", bobsWord.Select((l, i) => l + "" + (6 + i) + ",7"))));
        GamePanel panel = Match.Open(game, out Server server).gamePanel_Current;
        Assert.True(panel.challengeButton_15x15.gameObject.activeSelf);

        if (challenge)
        {
            Assert.Equal("Challenge " + bobsWord + "?\nIf you lose the challenge, you will pass your turn!", Match.Tap(panel.ChallengeButton));
            Match.Answer();
        }
        else
        {
            // NextButton goes on without a challenge, and the test waits up to 2 seconds for the
            // NO_CHALLENGE turn.
            panel.NextButton();
            World.Until(() => Match.Turns(server).Length > 0, 2f);
        }
        Assert.Equal(sent, Match.LastTurn(server, out JObject turn));
        JToken letters = turn["TurnBoardState"]["letters"];
        // A turn with no board letters counts as nothing removed, which is the NO_CHALLENGE row's
        // "".
        Assert.Equal(removed, letters == null ? "" : string.Concat(letters.Where(l => (bool)l["removedByChallenge"]).Select(l => (string)l["letter"])));
        // Whichever way the test goes, the challenge button hides and the waiting-for-opponent
        // label shows.
        Assert.False(panel.challengeButton_15x15.gameObject.activeSelf);
        Assert.True(panel.waitingForOpponentPlayLabel.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
