// Game lists: the ongoing games' cards and the game a card opens, the completed games'
// cards and the results panel a card opens, the invitations (accept, the store offer for a mode not bought,
// decline) and the new-invitation check.
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameListTests
{
    static JObject Ann => Games.Player("u1", "Ann");
    static JObject Bob => Games.Player("u2", "Bob");
    static JObject Cy => Games.Player("u3", "Cy");

    /// <summary>GetGamesByState: the invitations when RECEIVED is asked, else the ongoing games' cards.</summary>
    static void Lists(Server server, JObject[] cards = null, JObject[] invites = null)
    {
        // The handler branches on the request's States list. A request naming RECEIVED gets the
        // invitations under inviteCards, and any other request gets the ongoing cards under
        // gameCards. A null array becomes an empty one, so the reply always carries its list key.
        // For example, the ongoing list's ["RUNNING", "ISSUED"] gets gameCards.
        server.On("GetGamesByState", r => r.GetGSData("States").GetStringList("states").Contains("RECEIVED")
            ? Server.ScriptData(new { inviteCards = invites ?? new JObject[0] })
            : Server.ScriptData(new { gameCards = cards ?? new JObject[0] }));
    }

    /// <summary>The list's cards in the order shown.</summary>
    static T[] Cards<T>() where T : Component
    {
        // Only cards active in the hierarchy count, so hidden cards are ignored. Sibling index
        // gives the on-screen order, and the name breaks ties when two cards share an index.
        return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy)
            .OrderBy(c => c.transform.GetSiblingIndex()).ThenBy(c => c.name).ToArray();
    }

    // ---- 1. ongoing games ----

    [Fact]
    public void OngoingGamesShowAsCards()
    {
        // Ann holds seat 0 in c1 and c3 and seat 1 in c2. Only c1 is flagged for her move, only c2
        // sets its own times, and c3 has the ISSUED status.
        Server server = Games.SignedIn(Ann, s => Lists(s, cards: new[]
        {
            Games.Card("c1", new[] { "u1", "u2" }, new[] { 12, 30 }, Bob, true),
            Games.Card("c2", new[] { "u3", "u1" }, new[] { 8, 5 }, Cy, false, remaining: 90000, sinceLastTurn: 40),
            Games.Card("c3", new[] { "u1", "u2" }, new[] { 0, 0 }, Bob, false, "ISSUED")
        }));
        // The ongoing list asks for RUNNING then ISSUED. The invitations list asks only for
        // RECEIVED, which is the branch the Lists handler keys on.
        Assert.Equal(new[] { "RUNNING", "ISSUED" }, server.Sent("GetGamesByState").Last().GetGSData("States").GetStringList("states"));

        GameCard[] cards = Cards<GameCard>();
        Assert.Equal(new[] { "Bob", "Cy", "Bob" }, cards.Select(c => c.playerName.text));
        // My score first, whichever seat I hold.
        Assert.Equal(new[] { "12 vs 30", "5 vs 8", "0 vs 0" }, cards.Select(c => c.scoresLabel.text));
        // Only the first two cards are checked for times. c2's remaining 90000 reads "1d" and its
        // 40 reads "40s", so each label keeps one whole unit. c1's values come from Games.Card's
        // defaults.
        Assert.Equal(new[] { "2h remaining", "1d remaining" }, cards.Take(2).Select(c => c.timeRemaining.text));
        Assert.Equal(new[] { "5m since last turn", "40s since last turn" }, cards.Take(2).Select(c => c.timeSinceLastTurn.text));
        // The your-move marker shows only on c1. Otherwise the theirMove label reads "Their Play"
        // on a running game and "Pending" on the ISSUED one.
        Assert.Equal(new[] { true, false, false }, cards.Select(c => c.yourMove.activeSelf));
        Assert.Equal("Their Play", cards[1].theirMove.text);
        Assert.Equal("Pending", cards[2].theirMove.text);
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// An empty list shows the placeholder and no popup. A timeout shows the connection message,
    /// and any other error ("refused") shows the generic one.
    /// </summary>
    [Theory]
    [InlineData(null, null)]
    [InlineData("timeout", "Please check your internet connection")]
    [InlineData("refused", "Something went wrong.")]
    public void NoOngoingGamesShowThePlaceholderOrThePopup(string error, string popup)
    {
        Games.SignedIn(Ann, s => s.On("GetGamesByState", r => error == null
            ? Server.ScriptData(new { gameCards = new JObject[0] }) : Server.Error(new { error })));

        Assert.Empty(Cards<GameCard>());
        // The placeholder appears only when the request succeeds with no cards, not when it fails.
        Assert.Equal(error == null, World.Find<OnGoingGamesController>().defaultContent.activeSelf);
        // The popup text joins its message and buttons with " | ", and only the message is
        // compared. Show.Popup() is null when no popup is open, which matches the success row.
        Assert.Equal(popup, Show.Popup()?.Split(" | ")[0]);
        Assert.Null(Show.Loader());
    }

    [Fact]
    public void CardOpensItsGame()
    {
        Server server = Games.SignedIn(Ann, s => Lists(s, cards: new[] { Games.Card("c1", new[] { "u1", "u2" }, new[] { 12, 30 }, Bob, true) }));

        // A click requests the game by its challenge id, switches to the Scrabble scene and fills
        // GamePlayManager.info from the card: Bob as the opponent and Ann's id as the player.
        Cards<GameCard>()[0].OnCardClicked();
        // The click's effects are awaited by polling for the request before anything is asserted.
        World.Until(() => server.Sent("GetGameByChallengeId").Any());

        Assert.Equal("Scrabble", SceneManager.GetActiveScene().name);
        Assert.Equal("c1", server.Sent("GetGameByChallengeId").Single().GetString("challengeId"));
        Assert.Equal("Bob", GamePlayManager.info.opponentsName);
        Assert.Equal("u1", GamePlayManager.info.playerId);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 2. completed games ----

    static Server Completed(params JObject[] records)
    {
        // The handler answers GetCompletedGames with the given records. The helper opens the
        // completed tab and waits until there is one card per record and the loader is gone, so
        // callers start from a settled list.
        Server server = Games.SignedIn(Ann, s => s.On("GetCompletedGames", r => Server.ScriptData(new { completedGames = records })));
        GamesTabUIController.Instance.ShowCompletedGames();
        World.Until(() => Cards<CompletedGameCard>().Length == records.Length && Show.Loader() == null);
        return server;
    }

    [Fact]
    public void CompletedGamesShowAsCards()
    {
        // g1 is a win for Ann, g2 a loss already marked read, and g3 a DRAW with Bob's id in the
        // winner slot.
        Completed(Games.Record("g1", "u1", 40, "u2", 20, Bob),
            Games.Record("g2", "u3", 50, "u1", 10, Cy, read: true),
            Games.Record("g3", "u2", 30, "u1", 30, Bob, "DRAW"));

        CompletedGameCard[] cards = Cards<CompletedGameCard>();
        Assert.Equal(new[] { "Bob", "Cy", "Bob" }, cards.Select(c => c.opponentName.text));
        // The won label also shows for the draw, with its text changed to "Draw". The lost label
        // shows only on g2, the game Ann lost.
        Assert.Equal(new[] { true, false, true }, cards.Select(c => c.wonLabelObject.activeSelf));
        Assert.Equal(new[] { false, true, false }, cards.Select(c => c.lostLabelObject.activeSelf));
        Assert.Equal("Draw", cards[2].wonLabel.text);
        // Unread: the marker of my side (winner or loser) of the record.
        Assert.Equal(new[] { true, false, true }, cards.Select(c => c.indicator.activeSelf));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The screen shown and focus regained together, then focus regained while the
    /// cards are still being built (in batches of 5): each fetch's cards replace the last's.</summary>
    [Fact]
    public void CompletedGamesShowOnceWhateverFetchesOverlap()
    {
        // Seven records span two batches of 5, so the later fetch arrives while the earlier cards
        // are still being built.
        JObject[] records = Enumerable.Range(1, 7).Select(i => Games.Record("g" + i, "u1", 40, "u2", 20, Bob)).ToArray();
        Server server = Games.SignedIn(Ann, s => s.On("GetCompletedGames", r => Server.ScriptData(new { completedGames = records })));
        GamesTabUIController.Instance.ShowCompletedGames();
        // Regaining focus right after opening the tab starts a second fetch, and regaining it
        // again after one second starts a third. That makes the three requests counted below.
        Engine.SetFocus(true);
        World.Until(() => false, 1f);
        Engine.SetFocus(true);
        World.Until(() => false, 6f);

        Assert.Equal(3, server.Sent("GetCompletedGames").Count);
        // There are seven cards rather than 14 or 21, because each fetch's cards replace the
        // previous ones.
        Assert.Equal(7, Cards<CompletedGameCard>().Length);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The rows are Ann won, Ann lost, a draw, an unfinished game that opens no panel, and a win
    /// whose read call fails.
    /// </summary>
    [Theory]
    [InlineData("WON", "u1", false, "win")]
    [InlineData("WON", "u2", false, "lose")]
    [InlineData("DRAW", "u2", false, "draw")]
    [InlineData("NOT_COMPLETED", "u2", false, null)]
    [InlineData("WON", "u1", true, "win")]
    public void CardMarksReadAndShowsTheResults(string outcome, string winner, bool readFails, string shown)
    {
        // The loser is whichever of u1 and u2 is not the winner. In the draw row the winner slot
        // holds u2, so Bob's side comes first.
        string loser = winner == "u1" ? "u2" : "u1";
        Server server = Completed(Games.Record("g1", winner, 40, loser, 20, Bob, outcome));
        // The handler is replaced only after Completed, so the listing itself succeeds and only
        // the read request fails.
        if (readFails)
            server.On("SetReadOnCompletedGame", r => Server.Error(new { error = "refused" }));

        Cards<CompletedGameCard>()[0].OnCardClicked();
        World.Until(() => server.Sent("SetReadOnCompletedGame").Any() && Show.Loader() == null);
        // After the read request and the loader settle, a further 0.3 seconds passes so the panel
        // and indicator updates can land.
        World.Until(() => false, 0.3f);

        Assert.Equal("g1", server.Sent("SetReadOnCompletedGame").Single().GetString("recordId"));
        // The unread marker is cleared only when the read call succeeds, and a failed call leaves
        // it showing.
        Assert.Equal(readFails, Cards<CompletedGameCard>()[0].indicator.activeSelf);
        GameOverPanel panel = World.Find<CompletedGamesController>().gameOverPanel;
        // NOT_COMPLETED opens no panel, so the remaining checks run only for the three finished
        // outcomes.
        Assert.Equal(shown != null, panel.gameObject.activeSelf);
        if (shown == null)
            return;
        Assert.Equal(new[] { shown == "win", shown == "lose", shown == "draw" },
            new[] { panel.winPanel.activeSelf, panel.losePanel.activeSelf, panel.drawPanel.activeSelf });
        // The winner's side first (mine when I won), with each side's name and score.
        string[] names = winner == "u1" ? new[] { "Ann", "Bob" } : new[] { "Bob", "Ann" };
        Assert.Equal(names, new[] { panel.gameOverDataContainer1.nameLabel.text, panel.gameOverDataContainer2.nameLabel.text });
        // The winner is always given 40 and the loser 20, so the scores read 40 then 20 in every
        // shown case.
        Assert.Equal(new[] { "40", "20" }, new[] { panel.gameOverDataContainer1.scoreLabel.text, panel.gameOverDataContainer2.scoreLabel.text });
        // The lose title reads "Bob Won!" in every shown row, wins and draws included, so it is
        // filled from the opponent's name whatever the outcome.
        Assert.Equal("Bob Won!", panel.opponentNameTitleLabel_Lose.text);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 3. invitations ----

    static Server Invitations(params JObject[] invites)
    {
        // This helper mirrors Completed, but it goes through the RECEIVED branch of Lists and
        // opens the invitations tab.
        Server server = Games.SignedIn(Ann, s => Lists(s, invites: invites));
        GamesTabUIController.Instance.ShowInvitations();
        World.Until(() => Cards<InviteCard>().Length == invites.Length && Show.Loader() == null);
        return server;
    }

    [Fact]
    public void InvitationsShowAsCardsAndAcceptOpensTheVersusScreen()
    {
        // c2 asks for CHALLENGE mode, RANKED play, a 15x21 board and 3000 remaining. c1 takes
        // every default of Games.Invite.
        Server server = Invitations(Games.Invite("c1", Bob), Games.Invite("c2", Cy, "CHALLENGE", "RANKED", "15x21", 3000));
        Assert.Equal(new[] { "RECEIVED" }, server.Sent("GetGamesByState").Last().GetGSData("States").GetStringList("states"));

        InviteCard[] cards = Cards<InviteCard>();
        Assert.Equal(new[] { "Bob", "Cy" }, cards.Select(c => c.playerName.text));
        Assert.Equal(new[] { "Dictionary", "Challenge" }, cards.Select(c => c.gameMode.text));
        Assert.Equal(new[] { "Unranked", "Ranked" }, cards.Select(c => c.gameType.text));
        // c2's 3000 reads "50m remaining", and c1's default reads "1d".
        Assert.Equal(new[] { "1d remaining", "50m remaining" }, cards.Select(c => c.timeRemaining.text));
        // c2 reads "Locked" because it needs the ranked, 15x21 and challenge purchases, which the
        // store test's last row shows Ann lacks.
        Assert.Equal(new[] { "Play", "Locked" }, cards.Select(c => c.playButtonLabel.text));

        // Accepting sends .AcceptChallengeRequest with the invitation's id and opens the versus
        // screen on Bob. It also stores the id in VersusScreenController.challengeId and hides the
        // menu.
        cards[0].OnCardClicked();
        World.Until(() => World.Find<VersusScreenController>()?.opponentName.text == "Bob");

        Assert.Equal("c1", server.Sent(".AcceptChallengeRequest").Single().GetString("challengeInstanceId"));
        Assert.Equal("Bob", World.Find<VersusScreenController>().opponentName.text);
        Assert.Equal("c1", VersusScreenController.challengeId);
        Assert.False(MenuUIController.Instance.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Each row gives the purchases missing and the store page offered: ranked alone gives 2, the
    /// 15x21 board alone 4 and challenge mode alone 3. When all three are missing the offer names
    /// each, joined with commas and "and", and opens page 0.
    /// </summary>
    [Theory]
    [InlineData("RANKED", "15x15", "VOID", "Ranked Mode.", 2)]
    [InlineData("UNRANKED", "15x21", "VOID", "15x21 board.", 4)]
    [InlineData("UNRANKED", "15x15", "CHALLENGE", "Challenge Mode.", 3)]
    [InlineData("RANKED", "15x21", "CHALLENGE", "Ranked Mode, 15x21 board and Challenge Mode.", 0)]
    public void AcceptingAModeNotBoughtOffersTheStore(string type, string board, string mode, string missing, int page)
    {
        Server server = Invitations(Games.Invite("c1", Bob, mode, type, board));

        Cards<InviteCard>()[0].OnCardClicked();
        World.Until(() => Show.Popup() != null);
        Assert.Equal("You have not yet purchased " + missing + " | Go to Store | Cancel", Show.Popup());
        // The store page is already chosen while the popup is open, before any button is pressed.
        Assert.Equal(page, StoreScreenController.centeredPanelIndex);

        PopupManager.Instance.PressedButton(PopupManager.ButtonAction.Yes);
        World.Until(() => Show.ActiveScreen() == "StoreScreen");
        Assert.Equal("StoreScreen", Show.ActiveScreen());
        // Going to the store never accepts the invitation.
        Assert.Empty(server.Sent(".AcceptChallengeRequest"));
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("timeout", "Please check your internet connection")]
    [InlineData("refused", "Something went wrong.")]
    public void AcceptRefusedShowsThePopup(string error, string popup)
    {
        Server server = Invitations(Games.Invite("c1", Bob));
        // Accept's handler is overridden only after the list has loaded, so only the accept fails.
        server.On(".AcceptChallengeRequest", r => Server.Error(new { error }));

        Cards<InviteCard>()[0].OnCardClicked();
        World.Until(() => Show.Popup() != null);

        // A failed accept shows its message with a single OK. The screen stays on the games and
        // the loader is hidden.
        Assert.Equal(popup + " | OK", Show.Popup());
        Assert.Equal("GamesScreen", Show.ActiveScreen());
        Assert.Null(Show.Loader());
    }

    /// <summary>Focus regained on the invitations reloads them; a decline still removes one card.</summary>
    [Fact]
    public void DeclineRemovesTheCard()
    {
        Server server = Invitations(Games.Invite("c1", Bob), Games.Invite("c2", Cy));
        // Focus reloads the list before the decline, so the decline must still remove exactly one
        // card from the reloaded cards.
        Engine.SetFocus(true);
        World.Until(() => false, 0.5f);

        Cards<InviteCard>()[0].OnDeclineClicked();
        // Decline asks for confirmation first. The popup is checked at once, with no wait before
        // it.
        Assert.Equal(GameConstants.confirmGameRequestDecline + " | Yes | No", Show.Popup());
        PopupManager.Instance.PressedButton(PopupManager.ButtonAction.Yes);
        World.Until(() => Cards<InviteCard>().Length == 1);

        // Single proves that only c1 was declined and the request went out once.
        Assert.Equal("c1", server.Sent(".DeclineChallengeRequest").Single().GetString("challengeInstanceId"));
        Assert.Equal("Cy", Cards<InviteCard>()[0].playerName.text);

        Cards<InviteCard>()[0].OnDeclineClicked();
        PopupManager.Instance.PressedButton(PopupManager.ButtonAction.Yes);
        World.Until(() => Cards<InviteCard>().Length == 0);
        // Declining the last invitation shows the empty placeholder and clears the tab's
        // invitations indicator.
        Assert.True(World.Find<InvitesViewController>().defaultContent.activeSelf);
        Assert.False(GamesTabUIController.Instance.invitationsIndicator.activeSelf);
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The invitations refused, or answered without a list: the loader goes.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void InvitationsRefusedHideTheLoader(bool refused)
    {
        Server server = Games.SignedIn(Ann, s => Lists(s));
        // This handler overrides the one set through Lists. It answers with either a timeout error
        // or a reply with no inviteCards key at all.
        server.On("GetGamesByState", r => refused ? Server.Error(new { error = "timeout" }) : Server.ScriptData(new { }));
        GamesTabUIController.Instance.ShowInvitations();
        // Nothing is expected to appear, so the test waits a fixed half second instead of polling
        // for a condition.
        World.Until(() => false, 0.5f);

        Assert.Empty(Cards<InviteCard>());
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The rows cover two invitations (plural text), one invitation (singular text), and none
    /// available, which gives no popup and no indicator.
    /// </summary>
    [Theory]
    [InlineData(true, 2, "You have 2 game invitations. Please go to the Invitations Tab")]
    [InlineData(true, 1, "You have 1 game invitation. Please go to the Invitations Tab")]
    [InlineData(false, 1, null)]
    public void NewInvitationsShowTheInvitePopup(bool available, int count, string popup)
    {
        JObject[] invites = Enumerable.Range(1, count).Select(i => Games.Invite("c" + i, Bob)).ToArray();
        Server server = Games.SignedIn(Ann, s =>
        {
            // GetLatestInvitationTime's invitationAvailable drives both the tab indicator and the
            // popup. The card count in the text comes from the RECEIVED list.
            s.On("GetLatestInvitationTime", r => Server.ScriptData(new { invitationAvailable = available }));
            Lists(s, invites: invites);
        });

        Assert.Equal(available, GamesTabUIController.Instance.invitationsIndicator.activeSelf);
        Assert.Equal(popup == null ? null : popup + " | Go to Invites | Close", Show.Popup());
        if (popup == null)
            return;
        // Yes opens the invitations tab, sets isInvitationsOpen, loads count cards and closes the
        // popup.
        PopupManager.Instance.PressedButton(PopupManager.ButtonAction.Yes);
        World.Until(() => Cards<InviteCard>().Length == count);
        Assert.True(GamesTabUIController.Instance.isInvitationsOpen);
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }
}
