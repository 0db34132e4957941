// Menu jobs: matchmaking, the versus screen, the tab bar with its focus checks and
// offers, the server's script messages (NotificationsManager), and the web demo (DemoView over WWW).
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// These tests drive the menu scene against a scripted server and world. Each test signs a player
/// in, scripts server answers with On, presses UI handlers or pushes server messages, waits with
/// World.Until, then checks the requests the server got, the labels, and the active screen, loader
/// or popup. Push wraps fields as a pushed message; Matchmaking and Versus are shared steps that
/// reach the matchmaking screen and wait for the versus screen. Most tests end by asserting
/// Engine.Exceptions is empty, so an exception logged anywhere during the run fails them.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// An expression-bodied property, so each read builds a fresh player object and a test can
    /// change its scriptData without touching other tests.
    /// </summary>
    static JObject Ann => Games.Player("u1", "Ann");
    /// <summary>
    /// The 610 rating and the country come back later as the opponent's "610 Rating" and "Sweden"
    /// labels on the versus screen.
    /// </summary>
    static JObject Bob => Games.Player("u2", "Bob", 610, "Sweden");

    /// <summary>A message as the server pushes it: its class and fields.</summary>
    static void Push(string cls, object fields = null)
    {
        // With no fields the message is an empty object; anonymous objects are turned into JSON
        // properties by JObject.FromObject.
        JObject message = fields == null ? new JObject() : JObject.FromObject(fields);
        // Set after the fields, so "@class" always names the message type even if the fields
        // carried a key of that name.
        message["@class"] = cls;
        // The JSON text is parsed again, so the message goes through the same parsing a wire
        // message would.
        GSServer.Push(GSServer.Parse(message.ToString()));
    }

    /// <summary>Signed in as Ann (Bob known to the server), on the matchmaking screen from "create game".</summary>
    static Server Matchmaking(JObject user = null)
    {
        // Every matchmaking set-up answers GetPlayerRating with 640; the search later sends that
        // value as its Rank.
        Server server = Games.SignedIn(user ?? Ann, s => s.On("GetPlayerRating", r => Server.ScriptData(new { rating = 640 })));
        // Registers the opponent so server lookups of u2 find a player.
        server.Users["u2"] = Bob;
        GamesTabUIController.Instance.GotoCreateGame();
        // Both the rating request and a cleared loader are awaited, so a test never acts on a
        // half-loaded screen.
        World.Until(() => server.Sent("GetPlayerRating").Any() && Show.Loader() == null);
        return server;
    }

    static VersusScreenController Versus(string opponent = "Bob")
    {
        // The null-conditional covers frames where no versus screen exists yet; the wait ends only
        // once the expected opponent's name is shown.
        World.Until(() => World.Find<VersusScreenController>()?.opponentName.text == opponent);
        return World.Find<VersusScreenController>();
    }

    // ---- 4. matchmaking ----

    [Fact]
    public void MatchmakingSearchesThenOffersAnotherGameThenFindsOne()
    {
        // Ann prefers the 15x21 board, challenge mode and ranked games, none of them bought: each falls back.
        JObject ann = Ann;
        ((JObject)ann["scriptData"]).Merge(JObject.FromObject(new { userBoardPref = 1, userGameMode = 1, userGameType = 0 }));
        // The stored preferences are 15x21 board (userBoardPref 1), challenge mode (userGameMode
        // 1) and ranked (userGameType 0).
        Server server = Matchmaking(ann);
        // Registered before any search, so the alternate-game step later gets challenge c9 against
        // u2.
        server.On("FindPreferedGameType", r => Server.ScriptData(new { challengeId = "c9", opponentId = "u2" }));
        MatchMakingPanelController match = World.Find<MatchMakingPanelController>();
        Assert.Equal("MatchMakingScreen", Show.ActiveScreen());
        // The menu object is switched off while matchmaking is shown.
        Assert.False(MenuUIController.Instance.gameObject.activeSelf);
        // None of the three preferences is bought, so the screen falls back to 15x15, dictionary
        // and unranked.
        Assert.Equal(new[] { true, true, false }, new[] { match.board15x15, match.dictionary, match.ranked });
        Assert.Equal(new[] { true, true, true }, new[] { match.board15x21Locked.activeSelf, match.challengeLocked.activeSelf, match.rankedLocked.activeSelf });

        // Pressing start shows the searching loader at once, before SearchForGame is even sent.
        match.PressedStartGameButton();
        Assert.Equal("POW is searching for an opponent . . . ", Show.Loader());
        World.Until(() => server.Sent("SearchForGame").Any());
        GSData search = server.Sent("SearchForGame").Single();
        // The dictionary mode goes out as "VOID"; the rating fetched at set-up rides along as
        // Rank.
        Assert.Equal(new[] { "15x15", "VOID", "UNRANKED" }, new[] { search.GetString("BoardSize"), search.GetString("GameMode"), search.GetString("GameType") });
        // The rating GetPlayerRating answered.
        Assert.Equal(640, search.GetInt("Rank"));

        // A not-found message clears the loader and opens both the not-found panel and the
        // alternate-game offer.
        Push(".MatchNotFoundMessage");
        World.Until(() => match.searchforAlternateGamePanel.activeSelf);
        Assert.True(match.matchNotFoundPanel.activeSelf);
        Assert.Null(Show.Loader());

        // The second search relaxes the mode to "ANY" and uses its own loader text.
        match.PressedSearchForDifferentGame();
        Assert.Equal("Finding opponent ...", Show.Loader());
        World.Until(() => server.Sent("SearchForGame").Count == 2);
        Assert.Equal("ANY", server.Sent("SearchForGame")[1].GetString("GameMode"));
        // A second not-found ends the search with a FindPreferedGameType request, whose answer
        // opens the versus screen.
        Push(".MatchNotFoundMessage");
        VersusScreenController versus = Versus();

        GSData find = server.Sent("FindPreferedGameType").Single();
        // This request uses lowercase keys in a different order from SearchForGame but carries the
        // same fallback values.
        Assert.Equal(new[] { "UNRANKED", "VOID", "15x15" }, new[] { find.GetString("gameType"), find.GetString("gameMode"), find.GetString("boardSize") });
        Assert.Equal("c9", VersusScreenController.challengeId);
        Assert.Equal("Sweden", versus.oppponentCountry.text);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// An InGameMessage is an accepted invite, so the screen shows the invite subtext; both
    /// ChallengeStarted forms count as a matchmaking match.
    /// </summary>
    [Theory]
    [InlineData("InGameMessage", false)]
    [InlineData("ChallengeStarted", true)]
    [InlineData("ChallengeStartedWithoutGame", true)]
    public void MatchMadeOpensTheVersusScreen(string message, bool matched)
    {
        Server server = Matchmaking();
        JObject game = Games.Game("c7", "u2", "u1");
        // Only used when the started message lacks game data, which the final assert checks.
        server.On("GetGameByChallengeId", r => Server.ScriptData(new { GameData = game }));

        if (message == "InGameMessage")
            Push(".ScriptMessage", new { extCode = "InGameMessage", data = new { challengeInstanceId = "c7", opponent = Bob } });
        else
            Push(".ChallengeStartedMessage", new
            {
                challenge = new { challengeId = "c7", shortCode = "GameChallenge", scriptData = message == "ChallengeStarted" ? (object)new { gameData = game } : new { } }
            });
        VersusScreenController versus = Versus();

        Assert.Equal("c7", VersusScreenController.challengeId);
        Assert.Equal(matched, VersusScreenController.fromMatchMakingScreen);
        Assert.Equal(matched ? GameConstants.versusScreenMatchSubtext : GameConstants.versusScreenInviteSubtext, versus.subText.text);
        Assert.Equal(message == "ChallengeStartedWithoutGame", server.Sent("GetGameByChallengeId").Any());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// A "timeout" error maps to the connection popup; any other error text maps to the generic
    /// one.
    /// </summary>
    [Theory]
    [InlineData("timeout", "Please check your internet connection")]
    [InlineData("refused", "Something went wrong.")]
    public void SearchRefusedShowsThePopup(string error, string popup)
    {
        Server server = Matchmaking();
        server.On("SearchForGame", r => Server.Error(new { error }));

        World.Find<MatchMakingPanelController>().PressedStartGameButton();
        World.Until(() => Show.Popup() != null);

        // The popup reads as its text and its buttons joined by " | ".
        Assert.Equal(popup + " | OK", Show.Popup());
        Assert.Null(Show.Loader());
    }

    [Fact]
    public void InviteAChosenFriendOpensTheVersusScreen()
    {
        Server server = Games.SignedIn(Ann, s =>
        {
            // Only the "Friends" list holds the opponent (friendTypeData 2); every other list
            // request gets zero pages.
            s.On("GetFriends", r => Server.ScriptData(r.GetString("dataType") == "Friends"
                ? (object)new { userList = new[] { Bob }, friendTypeData = new[] { 2 }, totalPages = 1, currentPage = 1 }
                : new { totalPages = 0 }));
            s.On("SendGameInvite", r => Server.ScriptData(new { challengeId = "c5" }));
        });
        MenuUIController.Instance.ActivateFriendsTab();
        // Waits until a friend card exists and the list's loader has gone.
        World.Until(() => World.Find<UserConainerPopulateUiController>() != null && Show.Loader() == null);

        // Play on a friend card opens matchmaking in invite mode, so start sends SendGameInvite
        // and no search.
        World.Find<UserConainerPopulateUiController>().OnPlayClicked();
        World.Until(() => World.Find<MatchMakingPanelController>() != null);
        World.Find<MatchMakingPanelController>().PressedStartGameButton();
        Versus();

        GSData invite = server.Sent("SendGameInvite").Single();
        // The opponent ids sit in an "opponents" list nested under UserIds.
        Assert.Equal(new[] { "u2" }, invite.GetGSData("UserIds").GetStringList("opponents"));
        Assert.Equal(new[] { "VOID", "UNRANKED", "15x15" }, new[] { invite.GetString("GameMode"), invite.GetString("GameType"), invite.GetString("BoardSize") });
        // The invite path never asks for the player's rating.
        Assert.Empty(server.Sent("GetPlayerRating"));
        Assert.Equal("c5", VersusScreenController.challengeId);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 5. versus screen ----

    [Fact]
    public void VersusShowsBothPlayersThenStartsTheGame()
    {
        // A small valid PNG, used as the answer to every picture download.
        byte[] png = new Texture2D(4, 4).EncodeToPNG();
        var asked = new List<string>();
        JObject ann = Ann;
        ann["scriptData"]["profilePicURL"] = "http://pics/ann.png";
        Server server = Matchmaking(ann);
        // A new temporary folder per run, so the picture cache starts empty and both pictures must
        // be downloaded.
        Engine.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "versus-" + System.Guid.NewGuid());
        // Records every requested address and answers each with the PNG bytes.
        WWW.Responder = www => { asked.Add(www.url); return (null, png, null); };
        // Rank 3 is shown as "3" for the player; rank 0 is shown as "Unranked" for the opponent.
        server.On("GetPlayersRank", r => Server.ScriptData(new { ranks = new[] { 3, 0 } }));
        JObject bob = Bob;
        bob["scriptData"]["profilePicURL"] = "http://pics/bob.png";

        Push(".ScriptMessage", new { extCode = "InGameMessage", data = new { challengeInstanceId = "c7", opponent = bob } });
        VersusScreenController versus = Versus();
        // The downloaded texture is named after the user id, which is how the opponent's photo is
        // known to have loaded.
        World.Until(() => versus.opponentRank.text == "Unranked" && versus.opponentPhoto.mainTexture.name == "u2");

        Assert.Equal(new[] { "u1", "u2" }, server.Sent("GetPlayersRank").Single().GetGSData("players").GetStringList("ids"));
        Assert.Equal(new[] { "Ann", "Norway", "3", "640 Rating" }, new[] { versus.playerName.text, versus.playerCountry.text, versus.playerRank.text, versus.playerRating.text });
        Assert.Equal(new[] { "Bob", "Sweden", "Unranked", "610 Rating" }, new[] { versus.opponentName.text, versus.oppponentCountry.text, versus.opponentRank.text, versus.opponentRating.text });
        // The two downloads may finish in any order, so the addresses are sorted before comparing.
        Assert.Equal(new[] { "http://pics/ann.png", "http://pics/bob.png" }, asked.OrderBy(u => u));
        Assert.Equal("u1", versus.playerPhoto.mainTexture.name);

        // With no further input the versus screen moves on: it loads the Scrabble scene and
        // fetches game c7.
        World.Until(() => server.Sent("GetGameByChallengeId").Any());
        Assert.Equal("Scrabble", SceneManager.GetActiveScene().name);
        Assert.Equal("c7", server.Sent("GetGameByChallengeId").Single().GetString("challengeId"));
        Assert.Equal("Bob", GamePlayManager.info.opponentsName);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("timeout", "Please check your internet connection")]
    [InlineData("refused", "Something went wrong.")]
    public void RanksRefusedShowThePopup(string error, string popup)
    {
        Server server = Matchmaking();
        // The ranks request fails, so the opponent's rank label keeps "0" instead of "Unranked".
        server.On("GetPlayersRank", r => Server.Error(new { error }));

        Push(".ScriptMessage", new { extCode = "InGameMessage", data = new { challengeInstanceId = "c7", opponent = Bob } });
        VersusScreenController versus = Versus();
        // A 2-second limit lets the popup appear after the versus screen's own start-up work.
        World.Until(() => Show.Popup() != null, 2f);

        Assert.Equal(popup + " | OK", Show.Popup());
        Assert.Equal("0", versus.opponentRank.text);
    }

    // ---- 6. menu ----

    [Fact]
    public void TabsSwitchScreens()
    {
        Games.SignedIn(Ann);
        MenuUIController menu = MenuUIController.Instance;
        // Each entry pairs a tab's open action with the screen it should show and the tab the menu
        // should record.
        var tabs = new (System.Action open, string screen, MenuUIController.MenuTabs tab)[]
        {
            (menu.ActivateLeaderboardTab, "LeaderBoardScreen", MenuUIController.MenuTabs.Leaderboard_Tab),
            (menu.ActivateFriendsTab, "UserFriendsScreen", MenuUIController.MenuTabs.Friends_Tab),
            (menu.ActivateProfileTab, "ProfileScreen", MenuUIController.MenuTabs.Profile_Tab),
            (menu.ActivateSettingTab, "SettingScreen", MenuUIController.MenuTabs.Setting_Tab),
            (menu.ActivateStoreTab, "StoreScreen", MenuUIController.MenuTabs.Store_Tab),
            (menu.ActivateGamesTab, "GamesScreen", MenuUIController.MenuTabs.Games_Tab)
        };
        foreach (var t in tabs)
        {
            t.open();
            // Each tab may load for up to 2 seconds before its screen becomes active.
            World.Until(() => Show.ActiveScreen() == t.screen, 2f);
            Assert.Equal(t.screen, Show.ActiveScreen());
            Assert.Equal(t.tab, menu.currentActiveTab);
        }
        // The loop ends on the games tab, so its button shows the active sprite and the
        // leaderboard's the inactive one.
        Assert.Equal("your_games_active", menu.myGamesButton.normalSprite);
        Assert.Equal("leaderboard_inactive", menu.leaderboardButton.normalSprite);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(1, false, "You have 1 friend request. Please go to the Friends Tab | Go to Friends | Close", "UserFriendsScreen")]
    [InlineData(0, true, "You have 1 game invitation. Please go to the Invitations Tab | Go to Invites | Close", "GamesScreen")]
    public void FocusRegainedChecksFriendRequestsAndInvitations(int requests, bool invited, string popup, string screen)
    {
        Server server = Games.SignedIn(Ann);
        // Web requests get empty text, so picture loads started by the menu do not fail.
        WWW.Responder = www => ("", null, null);
        Assert.Null(Show.Popup());
        // One request from a third player is listed only for "FriendRequest" when the row asks for
        // requests; all else is empty.
        server.On("GetFriends", r => Server.ScriptData(r.GetString("dataType") == "FriendRequest" && requests > 0
            ? (object)new { userList = new[] { Games.Player("u3", "Cy") }, friendTypeData = new[] { 1 }, totalPages = 1, currentPage = 1 }
            : new { totalPages = 0 }));
        server.On("GetLatestInvitationTime", r => Server.ScriptData(new { invitationAvailable = invited }));
        // One invite card backs the "1 game invitation" count in the second row.
        server.On("GetGamesByState", r => Server.ScriptData(new { inviteCards = new[] { Games.Invite("c1", Bob) } }));

        // Losing focus, waiting half a second, then regaining it starts the friend-request and
        // invitation checks again.
        Engine.SetFocus(false);
        World.Until(() => false, 0.5f);
        Engine.SetFocus(true);
        World.Until(() => Show.Popup() != null, 2f);

        Assert.Equal(popup, Show.Popup());
        // The start's check and the focus regain leave one friend popup handler.
        Assert.Single(UserSocialDataManager.GetUserSocialDataManager().friendsSearchCompleteEvent.GetInvocationList(), h => h.Target is MenuUIController);
        // Yes goes to the friends screen or the games screen; the invitations list opens only in
        // the invitation row.
        PopupManager.Instance.PressedButton(PopupManager.ButtonAction.Yes);
        World.Until(() => false, 0.5f);
        Assert.Equal(screen, Show.ActiveScreen());
        Assert.Equal(invited, GamesTabUIController.Instance.isInvitationsOpen);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// 550 rating is enough for the ranked offer; below it, 2 wins give the challenge offer; 549
    /// with 1 win gives none. 550 with 2 wins still shows ranked, so ranked comes first.
    /// </summary>
    [Theory]
    [InlineData(550, 0, "RankedModePopup")]
    [InlineData(549, 2, "ChallengeModePopup")]
    [InlineData(550, 2, "RankedModePopup")]
    [InlineData(549, 1, null)]
    public void EnoughRatingOrWinsOfferRankedOrChallenge(int rating, int wins, string offer)
    {
        // GetUserStats answers with the row's win count for whichever user is asked.
        Server server = Games.SignedIn(Games.Player("u1", "Ann", rating), s => s.On("GetUserStats", r => Games.Stats(r.GetString("userId"), wins)));

        // Collects every object under the UI root whose name ends in "ModePopup", shown or not.
        string[] shown = GameObject.Find("UI Root").GetComponentsInChildren<Transform>()
            .Select(t => t.name).Where(n => n.EndsWith("ModePopup")).ToArray();
        Assert.Equal(offer == null ? new string[0] : new[] { offer }, shown);
        // A shown offer stores 0; reading with default 1 treats a never-written key like 1.
        Assert.Equal(offer == "RankedModePopup" ? 0 : 1, PlayerPrefs.GetInt("showRankIAP", 1));
        Assert.Equal(offer == "ChallengeModePopup" ? 0 : 1, PlayerPrefs.GetInt("showChallengeIAP", 1));
        // With no offer shown, the friend requests are checked instead.
        Assert.Equal(offer == null, server.Sent("GetFriends").Any());
        // The offer's close button takes it away.
        if (offer != null)
            GameObject.Find(offer).SendMessage("Close");
        // A tenth of a second lets the close message remove the offer.
        World.Until(() => false, 0.1f);
        Assert.Null(GameObject.Find(offer ?? "none"));
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 7. server messages ----

    [Fact]
    public void ScriptMessageReachesItsListenerOnlyWhileInFocus()
    {
        Games.SignedIn(Ann);
        WWW.Responder = www => ("", null, null);
        var got = new List<Message>();
        // Every message the notifications manager raises is collected into the list.
        NotificationsManager.OnMessageRecieved += got.Add;
        // Game c1 with scores 12 and 30; the second player's 30 is checked after parsing.
        object played = new
        {
            extCode = "GameMessage",
            data = new { messageType = "OpponentPlayed", action = "PLAYED", owner = "u2", gameId = "c1", game = Games.Game("c1", "u1", "u2", 12, 30) }
        };

        Push(".ScriptMessage", played);
        World.Until(() => got.Any(), 1f);
        Message message = got.Single();
        // The message's fields are read from the data object of the pushed script message.
        Assert.Equal(new[] { "OpponentPlayed", "PLAYED", "u2", "c1" }, new[] { message.messageType, message.action, message.owner, message.gameId });
        Assert.Equal(new[] { "u1", "u2" }, message.game.players);
        Assert.Equal(30, message.game.playerData[1].score);

        // Focus lost: disconnected, a message pushed meanwhile is not received; regained: reconnected.
        Engine.SetFocus(false);
        // Pushed while focus is lost, when GS reports unavailable; the list still holds one
        // message afterwards.
        Push(".ScriptMessage", played);
        World.Until(() => false, 0.5f);
        Assert.False(GS.Available);
        Assert.Single(got);
        Engine.SetFocus(true);
        World.Until(() => GS.Available, 1f);
        // After focus returns and GS is available again, a new push is delivered, making the count
        // two.
        Push(".ScriptMessage", played);
        World.Until(() => got.Count == 2, 1f);
        Assert.Equal(2, got.Count);
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 8. demo ----

    static DemoView Demo()
    {
        // A fresh world is started and run until a demo view exists, with no sign-in.
        World.Fresh();
        World.Start(() => World.Find<DemoView>() != null);
        return World.Find<DemoView>();
    }

    [Fact]
    public void DemoShowsTheFetchedExample()
    {
        DemoView demo = Demo();
        var asked = new List<WWW>();
        // Every request gets a 200 status header and a JSON body with exampleName and text.
        WWW.Responder = www =>
        {
            asked.Add(www);
            www.responseHeaders["Status"] = "HTTP/1.1 200 OK";
            return ("{\"exampleName\":\"greeting\",\"text\":\"Hello there\"}", null, null);
        };

        demo.HitApiForDummyData();
        // The loading text is set at once, before any response arrives.
        Assert.Equal("Fetcing data from server", demo.message.text);
        World.Until(() => asked.Any() && demo.message.text != "Fetcing data from server", 2f);

        // The shown text is built from the body's text field.
        Assert.Equal("Response Received is Hello there", demo.message.text);
        Assert.Equal("http://www.mocky.io/v2/585ba3b81200007a0556416b", asked.Single().url);
        // No post data: the demo request has no form fields.
        Assert.Null(asked.Single().postData);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(false, "Error in Connection...Please try again later! ")]
    [InlineData(true, "Error in Connection...Please try again later! ")]
    public void DemoFailureReachesTheAlert(bool answered, string shown)
    {
        DemoView demo = Demo();
        // Answered: a body with a status other than 200.
        if (answered)
            WWW.Responder = www => { www.responseHeaders["Status"] = "HTTP/1.1 500 Internal Server Error"; return ("{}", null, null); };

        demo.HitApiForDummyData();
        World.Until(() => demo.message.text != "Fetcing data from server", 2f);

        Assert.Equal(shown, demo.message.text);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A request with fields, made while another is in flight, goes out once that one is
    /// answered, even by a body that does not read.</summary>
    [Fact]
    public void RequestMadeWhileAnotherRunsIsSentAfterIt()
    {
        DemoView demo = Demo();
        var asked = new List<string>();
        // Each request is recorded and answered with a 200 status but a body that is not JSON.
        WWW.Responder = www => { asked.Add(www.url); www.responseHeaders["Status"] = "HTTP/1.1 200 OK"; return ("not json", null, null); };
        // Form fields make these requests carry post data.
        var fields = new System.Collections.Hashtable { ["q"] = "1" };

        ApiRequestHandler.instance.HitApi<DemoResponseModel>(fields, DemoManager.InstantiateDemoManager(), "http://api.test/a");
        // One frame lets the first request start before the second is made.
        Engine.RunFrames(1);
        ApiRequestHandler.instance.HitApi<DemoResponseModel>(fields, DemoManager.InstantiateDemoManager(), "http://api.test/b");
        World.Until(() => asked.Count == 2, 2f);
        // Half a second more shows nothing is sent after the two.
        World.Until(() => false, 0.5f);

        Assert.Equal(new[] { "http://api.test/a", "http://api.test/b" }, asked);
        // The unreadable body ends in the demo's connection error text.
        Assert.Equal("Error in Connection...Please try again later! ", demo.message.text);
        Assert.Empty(Engine.Exceptions);
    }
}
