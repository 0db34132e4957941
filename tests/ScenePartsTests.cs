// The small parts the scenes carry, each running where its scene puts it: analytics and
// the connection check's view in the boot scene; the ad hook, letterbox, tab bar scaler, bar colours and
// store page scaling in the menu; the letterbox and frame-rate readout in the game; the pooled lists'
// recycling and paging (ScrollItemPositionTracker with GenericGridHandler and GenericTableHandler).
// UnityAdsManager is a plain class no code calls: its RemoveAds is entered directly.
// SpringEffectScroll is not a component and nothing calls it: nothing to test.
using System.Linq;
using GameAnalyticsSDK;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ScenePartsTests
{
    [Fact]
    public void BootSceneStartsAnalyticsOnceAndShowsTheConnectionCheck()
    {
        World.Fresh();
        PlayerPrefs.SetInt("TutorialDisplayed", 1);
        World.Start(() => Show.ActiveScreen() == "BoardingScreen");
        World.Until(() => false, 0.5f);

        Assert.Equal(new[] { "Initialize" }, GameAnalytics.Calls);

        InternetCheckTest check = World.Find<InternetCheckTest>();
        check.CheckConnection();
        Assert.Equal("Checking connection", check.messageLabel.text);
        check.InternetResponse(false, "No connection");
        Assert.Equal("No connection", check.messageLabel.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(null, "success", null)]
    [InlineData("UNKNOWN", "failure", "Something went wrong. | OK")]
    [InlineData("timeout", "failure", "Please check your internet connection | OK")]
    public void RemoveAdsSendsTheUserAndReportsItsStatus(string error, string status, string popup)
    {
        Server server = Games.SignedIn(Games.Player("u1", "Ann"));
        if (error != null)
            server.On("UpdateUser", r => Server.Error(new { error }));
        string reported = null;
        UnityAdsManager ads = UnityAdsManager.GetUnityAdsManager();
        ads.RemoveAdsUpdated = s => reported = s;

        ads.RemoveAds(UserRegistrationManager.Instance.currentUser);
        World.Until(() => reported != null);

        JObject sent = JObject.Parse(server.Sent("UpdateUser").Single().GetString("UserObj"));
        Assert.Equal("u1", (string)sent["userId"]);
        Assert.True((bool)sent["scriptData"]["IsRemovedAdsPurchased"]);
        Assert.Equal(status, reported);
        Assert.Equal(popup, Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MenuScenePartsHoldTheBarsTheTabBarAndTheStorePages()
    {
        Games.SignedIn(Games.Player("u1", "Ann"));
        LetterboxController letterbox = LetterboxController.Instance;

        // The ad hook sits on the menu's UI Root, the scene where ads show.
        Assert.True(World.Find<ShowAdDemo>().isActiveAndEnabled);
        // The games screen keeps the bars in its colours, even after something else changes them.
        Assert.Equal(Color.white, letterbox.TopLetterbox.color);
        letterbox.ChangeBottomLetterboxColour(Color.black);
        World.Until(() => false, 0.1f);
        Assert.Equal(Color.white, letterbox.BottomLetterbox.color);
        // The tab bar spans the bottom bar.
        UIWidget tabbar = MenuUIController.Instance.GetComponent<UIWidget>();
        Assert.Equal(letterbox.BottomLetterbox.transform, tabbar.leftAnchor.target);
        Assert.Equal(new[] { 0f, 1f }, new[] { tabbar.leftAnchor.relative, tabbar.rightAnchor.relative });

        // Store pages (200 apart) scale down with their distance from the clip centre over the clip
        // width (ScaleScroll, 1080): the centred page full size, on the first page (centre 0) too.
        MenuUIController.Instance.ActivateStoreTab();
        World.Until(() => false, 0.2f);
        System.Func<float[]> widths = () => World.Find<StoreScreenController>().GetComponentsInChildren<ScaleScroll>()
            .Select(page => (float)System.Math.Round(page.transform.localScale.x * 1080)).ToArray();
        Assert.Equal(new[] { 1080f, 880f, 680f, 480f, 280f }, widths());
        World.Find<StoreScreenController>().GoRight();
        World.Until(() => false, 0.1f);
        Assert.Equal(new[] { 880f, 1080f, 880f, 680f, 480f }, widths());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GameSceneShowsTheFrameRateAndLetterboxesANarrowScreen()
    {
        Server server;
        Match.Open(Games.Game("g1", "u1", "u2"), out server);
        LetterboxController letterbox = LetterboxController.Instance;

        // The readout's average settles on the frame time (30 frames a second).
        World.Until(() => false, 2f);
        Assert.Equal(new[] { "33.3 ms (30 fps)" }, Engine.Labels);
        // 9:16 needs no bars.
        Assert.Equal(0, letterbox.TopLetterbox.bottomAnchor.absolute);

        Screen.height = 2340;
        World.Until(() => false, 0.1f);

        // The game's top bar (90) pushes the top of the screen down.
        Assert.Equal(-90, letterbox.TopLetterbox.bottomAnchor.absolute);
        Assert.Equal(0, letterbox.BottomLetterbox.topAnchor.absolute);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- pooled lists ----

    /// <summary>The player drags the list up by dy (as NGUI moves it: the panel up, its clip offset down)
    /// and it keeps moving up while frames run.</summary>
    static void DragUp(UIScrollView view, float dy)
    {
        view.transform.localPosition += new Vector3(0f, dy, 0f);
        view.panel.clipOffset -= new Vector2(0f, dy);
        view.currentMomentum = new Vector3(0f, 1f, 0f);
        World.Until(() => false, 0.3f);
    }

    static JObject[] Players(int count)
    {
        return Enumerable.Range(0, count).Select(i => Games.Player("p" + i, "P" + i)).ToArray();
    }

    [Fact]
    public void ASearchGridRecyclesRowsDraggedOutAndAsksForTheNextPage()
    {
        Server server = Games.SignedIn(Games.Player("u1", "Ann"), s => s.On("GetUsers", r => Social.Page((int)r.GetInt("offset"), 2,
            Players(10), Enumerable.Repeat(UserConstants.UserType.NonFriend, 10).ToArray())));
        MenuUIController.Instance.ActivateFriendsTab();
        World.Until(() => false, 0.3f);
        World.Find<FriendsTabUIController>().SearchUserButtonClicked();
        World.Until(() => false, 0.3f);
        SearchUserUIController search = World.Find<SearchUserUIController>();
        search.searchFieldInput.value = "p";
        search.SearchUserNameSubmit();
        World.Until(() => false, 0.5f);
        Assert.Equal(8, search.gridHandler.itemList.Count);
        // A start position set on the grid moves no recycled row off its slot.
        search.gridHandler.startPosition = new Vector3(30f, 40f, 0f);

        // Rows 0 and 1 leave the top: they come back as rows 8 and 9, the last, so page 2 is asked for.
        DragUp(search.gridHandler.scrollView, 320f);

        Assert.Equal(new[] { "item_8", "item_9" }, search.gridHandler.itemList.Take(2).Select(row => row.name));
        Assert.Equal(search.gridHandler.itemList[7].transform.localPosition - new Vector3(0f, 150f, 0f), search.gridHandler.itemList[0].transform.localPosition);
        Assert.Equal("P8", search.gridHandler.itemList[0].GetComponent<UserConainerPopulateUiController>().userName.text);
        Assert.Equal(new[] { 1, 2 }, server.Sent("GetUsers").Select(r => (int)r.GetInt("offset")));
        Assert.Equal(20, search.gridHandler.listSize);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Drags the list up a card at a time until shown holds; false after 60 cards.</summary>
    static bool DragUntil(UIScrollView view, System.Func<bool> shown)
    {
        for (int i = 0; i < 60 && !shown(); i++)
            DragUp(view, 250f);
        return shown();
    }

    /// <summary>The server's list in pages of 40, as GetGamesByState asks for them.</summary>
    static object Page(GameSparks.Core.GSData request, string key, JObject[] all)
    {
        return Server.ScriptData(new JObject { [key] = new JArray(all.Skip(40 * (int)request.GetInt("PageNumber")).Take(40)) });
    }

    /// <summary>52 ongoing games; the end of the first 40 asks for page 1, and every game is reached.</summary>
    [Fact]
    public void AGamesTableRecyclesCardsDraggedOutAndPagesOn()
    {
        JObject[] cards = Enumerable.Range(0, 52).Select(i => Games.Card("c" + i, new[] { "u1", "u2" }, new[] { i, 0 },
            Games.Player("u2", "Bob"), true)).ToArray();
        cards[1]["gameMode"] = "CHALLENGE";
        cards[1]["gameType"] = "UNRANKED";
        cards[1]["boardSize"] = "15x21";
        Server server = Games.SignedIn(Games.Player("u1", "Ann"), s => s.On("GetGamesByState", r => Page(r, "gameCards", cards)));
        GenericTableHandler table = World.Find<OnGoingGamesController>().gridHandler;
        Assert.Equal(8, table.itemList.Count);

        DragUp(table.scrollView, 520f);

        GameObject recycled = table.itemList[1];
        Assert.Equal("item_9", recycled.name);
        Assert.Equal("9 vs 0", recycled.GetComponent<GameCard>().scoresLabel.text);
        // Game 9's labels, none of game 1's (a challenge, unranked, 15x21) that the card showed.
        GameCard card = recycled.GetComponent<GameCard>();
        Assert.Equal(new[] { "Dictionary", "Ranked", "15x15" }, new[] { card.gameMode.text, card.gameType.text, card.boardSize.text });
        // Under the card before it: one card height lower.
        Assert.Equal(table.itemList[0].transform.localPosition.y - 250f, recycled.transform.localPosition.y);

        Assert.True(DragUntil(table.scrollView, () => table.itemList.Any(c => c.GetComponent<GameCard>().scoresLabel.text == "51 vs 0")));
        Assert.Equal(new[] { 0, 1 }, server.Sent("GetGamesByState").Take(2).Select(r => (int)r.GetInt("PageNumber")));
        Assert.Equal(52, table.listSize);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>45 invitations, more than the pool of 8 and than a page: every one is reached.</summary>
    [Fact]
    public void AnInvitationsGridRecyclesCardsDraggedOutAndPagesOn()
    {
        JObject[] invites = Enumerable.Range(0, 45).Select(i => Games.Invite("c" + i, Games.Player("p" + i, "P" + i))).ToArray();
        Server server = Games.SignedIn(Games.Player("u1", "Ann"), s => s.On("GetGamesByState", r => Page(r, "inviteCards", invites)));
        GamesTabUIController.Instance.ShowInvitations();
        World.Until(() => false, 0.5f);
        GenericGridHandler grid = World.Find<InvitesViewController>().gridHandler;
        Assert.Equal(8, grid.itemList.Count);

        Assert.True(DragUntil(grid.scrollView, () => grid.itemList.Any(c => c.GetComponent<InviteCard>().playerName.text == "P44")));
        Assert.Equal(new[] { 0, 1 }, server.Sent("GetGamesByState").Where(r => r.GetGSData("States").GetStringList("states").Contains("RECEIVED"))
            .Take(2).Select(r => (int)r.GetInt("PageNumber")));
        Assert.Empty(Engine.Exceptions);
    }
}
