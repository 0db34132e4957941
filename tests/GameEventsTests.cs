// The server's messages during a game (GamePlayManager.InGameMessageHandler), the
// game's own messages and their read receipt, the results panel and rematch, sharing a result to
// Facebook, the board's zoom and the coach marks. Ann (u1, seat 0) plays Bob (u2, seat 1); messages
// arrive as the server pushes them: a ScriptMessage "InGameMessage" whose data is a Message.
using System.Linq;
using Facebook.Unity;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameEventsTests
{
    /// <summary>The server pushes an in-game message about game, sent by owner's action.</summary>
    static void Push(string type, JObject game, string owner = "u2", string action = "PLAYED")
    {
        JObject data = new JObject { ["messageType"] = type, ["action"] = action, ["owner"] = owner, ["gameId"] = game["id"], ["game"] = game };
        GSServer.Push(GSServer.Parse(new JObject { ["@class"] = ".ScriptMessage", ["extCode"] = "InGameMessage", ["data"] = data }.ToString()));
    }

    /// <summary>Seat's messages (type, text), the i-th sent at time 100 + i.</summary>
    static JObject Messages(JObject game, int seat, params string[] typeAndText)
    {
        game["playerData"][seat]["messages"] = new JArray(typeAndText.Select((m, i) =>
            JObject.FromObject(new { type = m.Split(':')[0], text = m.Split(':')[1], timeOfMessage = 100L + i })));
        return game;
    }

    /// <summary>
    /// Round 1 resolved, round 2 begun: Ann's CAT (row 7) won, Bob's DOG (row 3) lost; Ann 5, Bob 0; the new
    /// rack; Ann told to run the turn's animation and shown the round's text.
    /// </summary>
    static JObject RoundOne()
    {
        JObject game = Games.Game("g1", "u1", "u2", 5, 0, 2, "PLAYSBE", null,
            Games.Letter("C", 7, 6, 1, 0, 3), Games.Letter("A", 7, 7, 1, 0), Games.Letter("T", 7, 8, 1, 0),
            Games.Letter("D", 3, 3, 1, 1, 2), Games.Letter("O", 3, 4, 1, 1), Games.Letter("G", 3, 5, 1, 1, 2));
        foreach (JToken lost in game["board"]["letters"].Skip(3))
            lost["won"] = false;
        foreach (int seat in new[] { 0, 1 })
        {
            game["playerData"][seat]["turnNumber"] = 1;
            game["playerData"][seat]["turnAction"] = "PLAYED";
            game["playerData"][seat]["turnScore"] = 5;
        }
        return Messages(game, 0, "CODE_MESSAGE:ANIMATE_TURN", "EVENT_TEXTBOX:Ann won the round with CAT");
    }

    static GamePlayManager Open(JObject game, out Server server)
    {
        GamePlayManager gpm = Match.Open(game, out server);
        server.On("ReadGameMesssages", r => Server.ScriptData(new { readTime = r.GetLong("LastMessageRead") }));
        server.On("GetGameRecord", r => Server.ScriptData(new { gameRecord = Games.Record("g1", "u1", 30, "u2", 9, Games.Player("u2", "Bob")) }));
        return gpm;
    }

    /// <summary>The last round's update and the game's end, pushed together as the server ends a game.</summary>
    static void End(string outcome, string winner)
    {
        JObject last = RoundOne();
        Push("GameUpdated", last);
        Push("GameOver", Over(last, outcome, winner), "u2", "GAME_OVER");
    }

    static JObject Over(JObject game, string outcome, string winner)
    {
        game["outcome"] = outcome;
        game["winnerPlayerId"] = winner;
        return game;
    }

    static bool Animating(GamePlayManager gpm)
    {
        GamePlayAnimationController a = gpm.gameplayAnimationController;
        return a.IsToggleAnimationRunning || a.IsWinAnimationRunning || a.IsLoseAnimationRunning;
    }

    // ---- the server's messages during a game ----

    [Fact]
    public void OpponentPlaysThenTheRoundEnds()
    {
        GamePlayManager gpm = Open(Games.Game("g1", "u1", "u2"), out Server server);
        GamePanel panel = gpm.gamePanel_Current;

        Push("OpponentPlayed", Games.Game("g1", "u1", "u2", played: new[] { "u2" }));
        World.Until(() => gpm.currentGame.playerData[1].turnNumber == 1, 2f);
        Assert.Null(Show.Popup());

        Push("GameUpdated", RoundOne());
        Assert.True(World.Until(() => Animating(gpm), 2f));
        Assert.Equal("5", panel.playerScoreLabel.text);
        Assert.Equal("0", panel.opponentScoreLabel.text);
        Assert.Equal("PLAYSBE", string.Concat(gpm.rackController.rackTiles.Select(t => t.rackLetter.letter)));
        Assert.True(World.Until(() => !Animating(gpm) && !panel.showingMessages, 15f));
        // Ann's word stays on the board, Bob's flew off; the round's text shows and Ann plays on.
        Assert.Equal("CAT", string.Concat(gpm.rackController.rackTilesOnBoard.Select(t => t.rackLetter.letter)));
        Assert.Equal(3, gpm.rackController.boardContainer_Current.GetComponentsInChildren<RackTile>().Length);
        Assert.Equal("Ann won the round with CAT", panel.inGameMessagesLabel.text);
        Assert.Equal("Play", panel.playButtonText.text);
        Assert.False(gpm.gameOverScreen.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The last round's update and the game's end arrive together; each outcome the code tells apart
    /// ends on its panel (win, lose, draw) or on its popup first, whose OK leads on.</summary>
    [Theory]
    [InlineData("WON", "u1", null, "win")]
    [InlineData("WON", "u2", null, "lose")]
    [InlineData("DRAW", "", null, "draw")]
    [InlineData("FORFEITED", "u1", "Bob resigned!\nCongrats - YOU WIN!", "win")]
    [InlineData("SKIP_FORFEIT", "u1", "Bob could not play a word and forfeited. Congrats - YOU WIN!", "win")]
    [InlineData("SKIP_WON", "u1", "Both players passed twice.\nCongrats, YOU WIN!", "win")]
    [InlineData("NOT_STARTED", "", "Match Over! No players have played a word.", "menu")]
    [InlineData("NOT_STARTED", "u1", "Match over! Your opponent didn't play a word in time.", "menu")]
    [InlineData("NOT_STARTED", "u2", "Match over! You didn't play a word in time.", "menu")]
    // The game's end pushed alone, with nothing running on the board.
    [InlineData("FORFEITED", "u1", "Bob resigned!\nCongrats - YOU WIN!", "win", true)]
    [InlineData("WON", "u2", null, "lose", true)]
    public void GameOverEndsOnItsOutcome(string outcome, string winner, string popup, string ending, bool alone = false)
    {
        GamePlayManager gpm = Open(Games.Game("g1", "u1", "u2", played: new[] { "u1", "u2" }), out Server server);
        GameOverPanel results = gpm.gameOverScreen;
        if (alone)
            Push("GameOver", Over(Games.Game("g1", "u1", "u2", played: new[] { "u1", "u2" }), outcome, winner), "u2", "GAME_OVER");
        else
            End(outcome, winner);

        if (popup != null)
        {
            Assert.True(World.Until(() => Show.Popup() != null, 15f), Show.Text() + World.Errors());
            Assert.False(Animating(gpm));
            Assert.Equal(popup, World.Find<PopupController>().messageLabel.text);
            World.Find<PopupController>().OkButtonPressed();
        }
        if (ending == "menu")
        {
            Assert.True(World.Until(() => Show.ActiveScreen() == "GamesScreen" && SceneManager.GetActiveScene().name == "MenuScene"));
        }
        else
        {
            Assert.True(World.Until(() => results.gameObject.activeSelf, 15f), Show.Text() + World.Errors());
            Assert.False(Animating(gpm));
            Assert.Equal(ending, new[] { "win", "lose", "draw" }.Single(p => ((GameObject)Kit.Get(results, p + "Panel")).activeSelf));
            Assert.True(gpm.GameOver);
        }
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Ann resigns; the server's GameOver that follows shows her the results.</summary>
    [Fact]
    public void OwnResignThenGameOverShowsTheResults()
    {
        GamePlayManager gpm = Open(Games.Game("g1", "u1", "u2"), out Server server);
        Match.Tap(gpm.gamePanel_Current.Resign);
        Match.Answer();
        Assert.Equal("UpdateGameTurn FORFEIT", Match.LastTurn(server, out _));
        Push("GameOver", Over(Games.Game("g1", "u1", "u2"), "FORFEITED", "u2"), "u1", "FORFEIT");
        Assert.True(World.Until(() => gpm.gameOverScreen.gameObject.activeSelf, 5f), Show.Text() + World.Errors());
        Assert.True(((GameObject)Kit.Get(gpm.gameOverScreen, "losePanel")).activeSelf);
        Assert.True(World.Until(() => server.Sent("GetGameRecord").Count == 1, 2f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OpponentChallengedAndLost()
    {
        JObject game = Games.Game("g1", "u1", "u2", played: new[] { "u1", "u2" });
        game["gameMode"] = "CHALLENGE";
        Games.Turn(game, 0, "PLAYED", 5, new[] { "CAT" }, "SDOG", Games.Letter("C", 7, 6, 1, 0, 3), Games.Letter("A", 7, 7, 1, 0), Games.Letter("T", 7, 8, 1, 0));
        Games.Turn(game, 1, "PLAYED", 5, new[] { "GOD" }, "CATS", Games.Letter("G", 3, 3, 1, 1, 2), Games.Letter("O", 3, 4, 1, 1), Games.Letter("D", 3, 5, 1, 1, 2));
        GamePlayManager gpm = Open(game, out Server server);
        GamePanel panel = gpm.gamePanel_Current;
        Assert.True(panel.challengeButton_15x15.gameObject.activeSelf);

        // Bob challenged CAT and lost: his own word goes, in the same round (same turn number, new action).
        JToken bob = game["playerData"][1];
        bob["turnAction"] = "CHALLENGE_LOSS";
        foreach (JToken letter in bob["turnBoardState"]["letters"])
            letter["removedByChallenge"] = true;
        Messages(game, 0, "CODE_MESSAGE:ANIMATE_CHALLENGE", "EVENT_TEXTBOX:Bob's challenge failed");
        game["playerData"][0]["messages"][0]["lettersToAnimate"] = bob["turnBoardState"].DeepClone();
        Push("OpponentChallenged", game, "u2", "CHALLENGE_LOSS");

        Assert.True(World.Until(() => gpm.gameplayAnimationController.IsLoseAnimationRunning, 2f));
        Assert.True(World.Until(() => !Animating(gpm) && !panel.showingMessages, 10f));
        Assert.Null(Show.Popup());
        // No second tile was laid under a letter that flew off.
        Assert.Equal("GOD", string.Concat(gpm.rackController.rackTilesOnBoard.Select(t => t.rackLetter.letter).Where("GOD".Contains)));
        Assert.False(panel.challengeButton_15x15.gameObject.activeSelf);
        Assert.True(panel.nextMoveButton_15x15.gameObject.activeSelf);
        Assert.Equal("Bob's challenge failed", panel.inGameMessagesLabel.text);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>An opponent's update whose copy of Ann's turn is older than hers: her turn did not reach the
    /// server (IsNewDataSafe); OK takes her back to her games.</summary>
    [Fact]
    public void UpdateWithoutAnnsTurnSendsHerBack()
    {
        Open(Games.Game("g1", "u1", "u2", turn: 2, played: new[] { "u1" }), out Server server);
        Push("OpponentPlayed", Games.Game("g1", "u1", "u2", turn: 2, played: new[] { "u2" }));
        Assert.True(World.Until(() => Show.Popup() != null, 2f));
        Assert.Equal("Turn not submitted. Something went wrong", World.Find<PopupController>().messageLabel.text);
        World.Find<PopupController>().OkButtonPressed();
        Assert.True(World.Until(() => SceneManager.GetActiveScene().name == "MenuScene" && Show.ActiveScreen() == "GamesScreen"));
    }

    // ---- the game's messages and their read receipt ----

    [Fact]
    public void UnreadMessagesShowOnceAndAreMarkedRead()
    {
        GamePlayManager gpm = Open(Games.Game("g1", "u1", "u2"), out Server server);
        GamePanel panel = gpm.gamePanel_Current;
        JObject game = Games.Game("g1", "u1", "u2", played: new[] { "u2" });
        game["outcome"] = "PLAYING";
        Messages(game, 0, "EVENT_TEXTBOX:Game on", "POPUP:Bob played a word", "EVENT_TEXTBOX:Your turn, Ann");
        game["playerData"][0]["messageReadTime"] = 100;
        Push("OpponentPlayed", game);

        // Oldest unread first: the popup, then the text; the receipt names the newest.
        Assert.True(World.Until(() => Show.Popup() != null, 2f));
        Assert.Equal("Bob played a word", World.Find<PopupController>().messageLabel.text);
        Assert.True(World.Until(() => !panel.showingMessages, 6f));
        Assert.Equal("Your turn, Ann", panel.inGameMessagesLabel.text);
        Assert.Equal(102, server.Sent("ReadGameMesssages").Single().GetLong("LastMessageRead"));
        Assert.Equal(102, gpm.currentGame.playerData[0].messageReadTime);
        World.Find<PopupController>().OkButtonPressed();

        // The server's next copy still says read up to 100: nothing shows or is marked again.
        Push("OpponentPlayed", game);
        World.Until(() => false, 5f);
        Assert.Null(Show.Popup());
        Assert.Single(server.Sent("ReadGameMesssages"));
        Assert.Equal("Your turn, Ann", panel.inGameMessagesLabel.text);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A POPUP message shows only while the game is on (outcome "PLAYING").</summary>
    [Fact]
    public void PopupMessageNotShownOnceTheGameIsDecided()
    {
        GamePlayManager gpm = Open(Games.Game("g1", "u1", "u2"), out Server server);
        JObject game = Games.Game("g1", "u1", "u2", played: new[] { "u2" });
        game["outcome"] = "WON";
        Push("OpponentPlayed", Messages(game, 0, "POPUP:Bob played a word"));
        Assert.True(World.Until(() => server.Sent("ReadGameMesssages").Count == 1, 2f));
        World.Until(() => false, 3f);
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- the results and the rematch ----

    /// <summary>Ann won 30 to 9 (rank 12 to 9, rating 500 to 516), Bob lost (rank 9 to 12, 500 to 484).</summary>
    static JObject Record(string winner, string type = "RANKED", string board = "15x15", string mode = "VOID")
    {
        string loser = winner == "u1" ? "u2" : "u1";
        JObject record = Games.Record("g1", winner, winner == "u1" ? 30 : 9, loser, winner == "u1" ? 9 : 30, Games.Player("u2", "Bob"));
        record["gameType"] = type;
        record["boardSize"] = board;
        record["gameMode"] = mode;
        JToken ann = record[winner == "u1" ? "winner" : "looser"], bob = record[winner == "u1" ? "looser" : "winner"];
        ann["rankBefore"] = 12; ann["rankAfter"] = 9; ann["ratingAfter"] = 516;
        bob["rankBefore"] = 9; bob["rankAfter"] = 12; bob["ratingAfter"] = 484;
        return record;
    }

    /// <summary>Ends the game with the record's winner and waits for the results with the record.</summary>
    static GameOverPanel Results(JObject record, out Server server)
    {
        GamePlayManager gpm = Open(Games.Game("g1", "u1", "u2", played: new[] { "u1", "u2" }), out server);
        server.On("GetGameRecord", r => Server.ScriptData(new { gameRecord = record }));
        End("WON", (string)record["winnerId"]);
        GameOverPanel results = gpm.gameOverScreen;
        Assert.True(World.Until(() => results.gameOverDataContainer1.nameLabel.text != "", 15f), Show.Text() + World.Errors());
        return results;
    }

    /// <summary>The winner's side comes first (WinnerPanelClicked opens the record's winner), Ann's side in
    /// the player's colour.</summary>
    [Theory]
    [InlineData("u1")]
    [InlineData("u2")]
    public void ResultsShowBothPlayers(string winner)
    {
        GameOverPanel results = Results(Record(winner), out Server server);
        Assert.Equal("g1", server.Sent("GetGameRecord").Single().GetString("GameId"));
        GameOverDataContainer first = results.gameOverDataContainer1, second = results.gameOverDataContainer2;
        GameOverDataContainer ann = winner == "u1" ? first : second, bob = winner == "u1" ? second : first;
        Assert.Equal(new[] { "Ann", "30", "12 > 9", "516 (+16)", "5" }, new[] { ann.nameLabel.text, ann.scoreLabel.text, ann.rankLabel.text, ann.ratingLabel.text, ann.roundsLabel.text });
        Assert.Equal(new[] { "Bob", "9", "9 > 12", "484 (-16)" }, new[] { bob.nameLabel.text, bob.scoreLabel.text, bob.rankLabel.text, bob.ratingLabel.text });
        Assert.Equal((Color)results.playerColor, (Color)ann.bgSprite.color);
        Assert.Equal((Color)results.opponentcolor, (Color)bob.bgSprite.color);
        Assert.Equal(516, GamePlayManager.info.playerRating);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Rematch: Ann's invite answered with the new game, or Bob's accepted challenge pushed while the
    /// results show; either way the versus screen counts down into the new game.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RematchOpensTheNewGame(bool acceptedByBob)
    {
        GameOverPanel results = Results(Record("u1", "UNRANKED"), out Server server);
        server.On("SendRematchInvite", r => Server.ScriptData(new { challengeId = "g2" }));
        if (acceptedByBob)
            GSServer.Push(GSServer.Parse("{\"@class\":\".ChallengeStartedMessage\",\"challenge\":{\"challengeId\":\"g2\"}}"));
        else
        {
            results.RematchButton();
            results.RematchButton();
            World.Until(() => false, 0.5f);
            GSData sent = server.Sent("SendRematchInvite").Single();
            Assert.Equal("{\"opponents\":[\"u2\"]}", sent.GetGSData("UserIds").JSON);
            Assert.Equal(new[] { "VOID", "UNRANKED", "15x15", "g1" }, new[] { "GameMode", "GameType", "BoardSize", "PreviousMatch" }.Select(sent.GetString));
        }
        Assert.True(World.Until(() => World.Find<VersusScreenController>()?.gameTypeLabel.text == "Unranked", 2f));
        Assert.Equal("Bob", World.Find<VersusScreenController>().opponentName.text);
        Assert.True(World.Until(() => server.Sent("GetGameByChallengeId").Any(r => r.GetString("challengeId") == "g2"), 8f));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A rematch in a mode Ann has not bought offers the store on that product's page.</summary>
    [Theory]
    [InlineData("RANKED", "15x15", "VOID", "Ranked Mode", "Ranked")]
    [InlineData("UNRANKED", "15x21", "VOID", "15x21 board", "Board15x21")]
    [InlineData("UNRANKED", "15x15", "CHALLENGE", "Challenge Mode", "Challenge")]
    [InlineData("RANKED", "15x21", "CHALLENGE", "Ranked Mode, 15x21 board and Challenge Mode", "Package")]
    public void RematchNotBoughtOffersTheStore(string type, string board, string mode, string missing, string page)
    {
        GameOverPanel results = Results(Record("u1", type, board, mode), out Server server);
        results.RematchButton();
        Assert.Equal("You have not yet purchased " + missing + ".", World.Find<PopupController>().messageLabel.text);
        Assert.Empty(server.Sent("SendRematchInvite"));
        World.Find<PopupController>().YesButtonPressed();
        Assert.True(World.Until(() => Show.ActiveScreen() == "StoreScreen" && World.Find<StoreScreenController>().centerOnChild.centeredObject != null));
        Assert.Equal(page, World.Find<StoreScreenController>().centerOnChild.centeredObject.name);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- share a result to Facebook ----

    /// <summary>Share signs in with publish permission, uploads the screen unpublished and shares the photo;
    /// a cancelled sign-in or a failed upload stops there.</summary>
    [Theory]
    [InlineData(true, true)]
    [InlineData(false, false)]
    [InlineData(true, false)]
    public void ShareUploadsTheScreenThenShares(bool signIn, bool uploaded)
    {
        GameOverPanel results = Results(Record("u1"), out Server server);
        FB.NextLoginResult = signIn ? StandInResult.SignedIn("fb1", "token") : StandInResult.Cancel();
        string query = null;
        WWWForm form = null;
        FB.GraphResponder = (q, method, f) =>
        {
            query = method + " " + q;
            form = f;
            return uploaded ? StandInResult.Succeeded("{\"id\":\"p1\"}") : StandInResult.Failed("upload refused");
        };
        FB.NextShareResult = StandInResult.Succeeded("{\"postId\":\"post1\"}");

        results.ShareOnFacebookButton();
        World.Until(() => false, 1f);
        Assert.Equal(signIn ? "POST me/photos?published=false" : null, query);
        if (signIn)
        {
            Assert.Equal("image", form.BinaryFields.Single().name);
            Assert.StartsWith("POW_", form.BinaryFields.Single().fileName);
            Assert.NotEmpty(form.BinaryFields.Single().data);
        }
        // The share dialog took its answer only after the upload.
        Assert.Equal(uploaded, FB.NextShareResult == null);
        Assert.Equal(uploaded, Engine.Log.Contains("share result is {\"postId\":\"post1\"}"));
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- zoom and coach marks ----

    [Fact]
    public void DoubleTapZoomsAndPinchZoomsFurther()
    {
        GamePlayManager gpm = Open(Games.Game("g1", "u1", "u2"), out Server server);
        BoardExpander expander = gpm.gamePanel_Current.boardExpander;
        BoardContainer board = World.Find<BoardContainer>();
        UICamera.currentTouch.pos = new Vector2(Screen.width / 2f, Screen.height / 2f);

        board.SendMessage("OnDoubleClick");
        World.Until(() => false, 1f);
        Assert.Equal(new Vector3(2f, 2f, 1f), board.transform.localScale);
        Assert.True(expander.boardScroll.enabled);
        Assert.False(expander.gameMessage.activeSelf);

        board.SendMessage("OnDoubleClick");
        World.Until(() => false, 1f);
        Assert.Equal(Vector3.one, board.transform.localScale);
        Assert.False(expander.boardScroll.enabled);
        Assert.True(expander.gameMessage.activeSelf);

        // Two fingers pressed on the board move apart: twice the tap's zoom.
        board.SendMessage("OnPress");
        Input.SetTouches(new Touch { position = new Vector2(100, 100), deltaPosition = new Vector2(-10, 0) },
            new Touch { fingerId = 1, position = new Vector2(300, 100), deltaPosition = new Vector2(10, 0) });
        World.Until(() => false, 1f);
        Input.SetTouches();
        Assert.Equal(4f, board.transform.localScale.x);

        // Disabled and enabled again after the pinch, a tap zooms as before.
        expander.enabled = false;
        expander.enabled = true;
        board.SendMessage("OnDoubleClick");
        World.Until(() => false, 1f);
        Assert.Equal(new Vector3(2f, 2f, 1f), board.transform.localScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CoachMarksStepThroughOnce()
    {
        GamePlayManager gpm = Open(Games.Game("g1", "u1", "u2"), out Server server);
        CoachMarksController marks = gpm.gamePanel_Current.coachMarks;
        for (int shown = 0; shown <= 3; shown++)
        {
            Assert.Equal(new[] { shown }, Enumerable.Range(0, 5).Where(i => marks.coachMarks[i].activeSelf));
            Assert.True(marks.backGround.activeSelf);
            marks.PressedGotItButton();
        }
        Assert.DoesNotContain(marks.coachMarks, m => m.activeSelf);
        Assert.False(marks.backGround.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("IntroCoachmarks"));

        // Seen once: the next game opens without them.
        GamePlayManager.SetGameAndStart("g1", GamePlayManager.info);
        Assert.True(World.Until(() => World.Find<GamePlayManager>() != gpm && World.Find<GamePlayManager>()?.currentGame.id == "g1"));
        World.Until(() => false, 0.5f);
        Assert.DoesNotContain(World.Find<GamePlayManager>().gamePanel_Current.coachMarks.coachMarks, m => m.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
