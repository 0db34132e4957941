// Store, purchases and ads: the store's prices and purchases, remove ads from the
// settings, interstitial ads and the no-ads offer, the purchase flags synced with the server, and the
// locks that open the store at their page. Billing answers unpaid: only StoreStandIn.ApproveNextPurchase,
// called here, lets one purchase through.
using System.Linq;
using ChartboostSDK;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test signs in through Menu, drives the store, settings, ad or lock flow from the menu
/// controllers, and then reads back PlayerPrefs flags, UpdateUser requests and which GameObjects
/// are active. Those results are turned into digit strings so that each test ends in compact
/// equality checks.
/// </summary>
public class StoreTests
{
    /// <summary>Product ids in NonConsumablesIAP order (the store's pages).</summary>
    static readonly string[] Ids =
    {
        StoreScreenController.PackageId, StoreScreenController.AdsId, StoreScreenController.RankedId,
        StoreScreenController.ChallengeId, StoreScreenController.BoardId
    };

    /// <summary>The purchase flags in PlayerPrefs, and the same order in the user's scriptData.</summary>
    static readonly string[] Prefs = { "AdsPurchased", "Board15x21Purchased", "ChallengeModePurchased", "RankedModePurchased", "PackagePurchased" };
    /// <summary>
    /// These four match the first four Prefs in order: removedAds with AdsPurchased, purchasedBoard
    /// with Board15x21Purchased, purchasedChallenge with ChallengeModePurchased and purchasedRank
    /// with RankedModePurchased. Package has no server flag, so tests compare SentFlags with the
    /// first four digits of a prefs string.
    /// </summary>
    static readonly string[] UserFlags = { "removedAds", "purchasedBoard", "purchasedChallenge", "purchasedRank" };

    /// <summary>The signed-in player on the games screen; the server holds u1 with these scriptData flags;
    /// before sets the server's answers and the device's saved state.</summary>
    static Server Menu(object flags = null, System.Action<Server> before = null)
    {
        // The user object is built before SignedIn, which stores it on the server before the app
        // starts, so the flags are already there when the app reads the user.
        return Games.SignedIn(User(flags), before);
    }

    /// <summary>u1 as the server keeps it, with the given scriptData flags.</summary>
    static JObject User(object flags = null)
    {
        // Games.Player gives the user a scriptData object; without it the cast below would fail.
        JObject user = Games.Player("u1", "Ann");
        // Merge adds or overwrites keys, so new { removedAds = 1 } sets scriptData.removedAds to 1
        // and leaves the other keys alone.
        if (flags != null)
            ((JObject)user["scriptData"]).Merge(JObject.FromObject(flags));
        return user;
    }

    static StoreScreenController OpenStore()
    {
        MenuUIController.Instance.ActivateStoreTab();
        // A condition that is never true makes World.Until just run the clock for 0.3 seconds,
        // here and throughout the file, so the tab switch can finish.
        World.Until(() => false, 0.3f);
        return World.Find<StoreScreenController>();
    }

    static string Actives(StoreScreenController store, string field)
    {
        // Reads a GameObject array field of the store through Kit.Get and writes one digit per
        // object in field order. For example, five visible buttons give "11111".
        return string.Concat(((GameObject[])Kit.Get(store, field)).Select(g => g.activeSelf ? "1" : "0"));
    }

    static string PrefFlags()
    {
        // A key that was never set reads as 0. Digits follow the Prefs order, so "10010" means Ads
        // and Ranked are set.
        return string.Concat(Prefs.Select(k => PlayerPrefs.GetInt(k, 0).ToString()));
    }

    static string SentFlags(GSData request)
    {
        // An UpdateUser request carries the whole user as a JSON string under UserObj; only its
        // scriptData is kept.
        JToken data = JObject.Parse(request.GetString("UserObj"))["scriptData"];
        // Each flag is converted to its text and the texts are joined, so flags 1, 1, 0, 0 give
        // "1100". A missing flag converts to null, which Concat treats as empty.
        return string.Concat(UserFlags.Select(f => (string)data[f]));
    }

    static void Moves(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Switching between two tabs makes every pass one screen change, so count equals the
            // number of screen moves.
            if (i % 2 == 0)
                MenuUIController.Instance.ActivateLeaderboardTab();
            else
                MenuUIController.Instance.ActivateGamesTab();
            World.Until(() => false, 0.1f);
        }
    }

    // ---- 1. store ----

    [Fact]
    public void StoreShowsPricesAndUnpaidPurchasesUnlockNothing()
    {
        // The prices are listed in Ids order, so the labels can be compared with this array as it
        // stands.
        string[] prices = { "$4.99", "$0.99", "$1.99", "$1.49", "$0.79" };
        Server server = Menu(before: s =>
        {
            // This runs inside before, ahead of the app's start, so the prices are in place before
            // the store screen fills its labels.
            for (int i = 0; i < Ids.Length; i++)
                StoreStandIn.LocalizedPrices[Ids[i]] = prices[i];
        });
        StoreScreenController store = OpenStore();

        Assert.Equal("StoreScreen", Show.ActiveScreen());
        Assert.Equal(prices, ((UILabel[])Kit.Get(store, "priceLabels")).Select(l => l.text));

        // No purchase is approved, so each of the five is answered unpaid.
        foreach (string id in Ids)
            store.PurchasePack(id);
        World.Until(() => false, 0.3f);

        Assert.Null(Show.Loader());
        // An unpaid purchase changes nothing: no flag, no request, every button still shown and no
        // owned image.
        Assert.Equal("00000", PrefFlags());
        Assert.Empty(server.Sent("UpdateUser"));
        Assert.Equal("11111", Actives(store, "purchaseButtons"));
        Assert.Equal("00000", Actives(store, "purchasedImages"));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>prefs: Ads, Board, Challenge, Ranked, Package; the user's flags are the first four;
    /// owned: the purchased images in page order.</summary>
    [Theory]
    [InlineData(StoreScreenController.NonConsumablesIAP.Package, "11111", "11111")]
    [InlineData(StoreScreenController.NonConsumablesIAP.RemoveAds, "10000", "01000")]
    [InlineData(StoreScreenController.NonConsumablesIAP.Ranked, "10010", "01100")]
    [InlineData(StoreScreenController.NonConsumablesIAP.Challenge, "10100", "01010")]
    [InlineData(StoreScreenController.NonConsumablesIAP.Board15x21, "11000", "01001")]
    public void ApprovedPurchaseSetsItsFlagsRemovesAdsAndSendsUpdateUser(StoreScreenController.NonConsumablesIAP product, string prefs, string owned)
    {
        Server server = Menu();
        StoreScreenController store = OpenStore();

        // The approval must come before PurchasePack, and it lets through only this product id.
        StoreStandIn.ApproveNextPurchase(Ids[(int)product]);
        store.PurchasePack(Ids[(int)product]);
        // First wait for the request, then give the screen 0.3 seconds to redraw.
        World.Until(() => server.Sent("UpdateUser").Any());
        World.Until(() => false, 0.3f);

        // Trace of the Ranked row: prefs "10010" sets Ads and Ranked, the sent flags "1001" are
        // removedAds and purchasedRank, and owned "01100" marks the RemoveAds and Ranked pages in
        // Ids order. Buying any product also removes ads.
        Assert.Equal(prefs, PrefFlags());
        Assert.Equal(prefs.Substring(0, 4), SentFlags(server.Sent("UpdateUser").Single()));
        Assert.Equal(owned, Actives(store, "purchasedImages"));
        // The buttons are expected to be the complement of the owned images, so "01100" gives
        // "10011".
        Assert.Equal(new string(owned.Select(c => c == '1' ? '0' : '1').ToArray()), Actives(store, "purchaseButtons"));
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);

        // One purchase only: the next one is unpaid.
        store.PurchasePack(Ids[(int)StoreScreenController.NonConsumablesIAP.Package]);
        // No approval precedes this purchase, so the flags stay as they were.
        Assert.Equal(prefs, PrefFlags());
    }

    /// <summary>
    /// With a false answer the store fails and a popup shows; with a true answer there is no popup
    /// and the loader waits.
    /// </summary>
    [Theory]
    [InlineData(false, "Request Failed. | OK")]
    [InlineData(true, null)]
    public void RestoreWaitsForTheStoreAndAFailureShowsAPopup(bool answer, string popup)
    {
        Menu();
        StoreScreenController store = OpenStore();
        // Set before the call, because the restore reads the answer when it starts.
        StoreStandIn.RestoreAnswer = answer;

        store.RestorePurchase();
        World.Until(() => false, 0.3f);

        Assert.Equal(popup, Show.Popup());
        // A restore that goes on waits behind the loader until the app comes back from the store's dialog.
        Assert.Equal(answer ? "Please wait..." : null, Show.Loader());
        // Losing focus and getting it back stands for the return from the store's dialog; after it
        // the loader is gone in both rows.
        Engine.SetFocus(false);
        Engine.SetFocus(true);
        Assert.Null(Show.Loader());
        // The store holds no receipt, so even a true answer restores no flag.
        Assert.Equal("00000", PrefFlags());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 2. remove ads from the settings ----

    /// <summary>The settings tab with its remove-ads screen open.</summary>
    static SettingUIController RemoveAdsScreen()
    {
        MenuUIController.Instance.ActivateSettingTab();
        World.Until(() => false, 0.3f);
        SettingUIController settings = World.Find<SettingUIController>();
        // RemoveAds opens the sub-screen that holds the purchase and purchased containers the
        // tests check.
        settings.RemoveAds();
        return settings;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RemoveAdsInSettingsBuysTheNoAdsProduct(bool approved)
    {
        Server server = Menu();
        SettingUIController settings = RemoveAdsScreen();
        // activeInHierarchy also requires every parent to be active, so this proves the container
        // is really visible.
        Assert.True(settings.purchaseContainer.activeInHierarchy);

        if (approved)
            StoreStandIn.ApproveNextPurchase(StoreScreenController.AdsId);
        settings.BuyAds();
        World.Until(() => false, 0.5f);

        Assert.Null(Show.Loader());
        // Approved: AdsPurchased is 1 and one UpdateUser is sent with "1000", only removedAds.
        // Unapproved: the flag stays 0 and nothing is sent.
        Assert.Equal(approved ? 1 : 0, PlayerPrefs.GetInt("AdsPurchased"));
        Assert.Equal(approved ? new[] { "1000" } : new string[0], server.Sent("UpdateUser").Select(SentFlags));
        // The open screen shows the purchase at once.
        Assert.Equal(approved, settings.purchasedContainer.activeSelf);
        Assert.Equal(!approved, settings.purchaseContainer.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(false, "Request Failed. | OK")]
    [InlineData(true, null)]
    public void RestoreInSettingsShowsAPopupOnlyWhenItFails(bool answer, string popup)
    {
        Menu();
        SettingUIController settings = RemoveAdsScreen();
        StoreStandIn.RestoreAnswer = answer;

        settings.PressedRestoreButton();
        World.Until(() => false, 0.3f);

        Assert.Equal(popup, Show.Popup());
        Assert.Null(Show.Loader());
        // The store holds nothing to restore, so AdsPurchased stays 0 even when the restore
        // succeeds.
        Assert.Equal(0, PlayerPrefs.GetInt("AdsPurchased"));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A restore from settings brings back the ranked product bought on another install:
    /// it is flagged, sent, and matchmaking's ranked lock goes.</summary>
    [Fact]
    public void RestoreInSettingsFlagsEachProductThatComesBack()
    {
        Server server = Menu();
        // Buy Ranked, then clear every pref: the device forgets its flags while the store still
        // keeps the receipt, as a new install would.
        StoreStandIn.ApproveNextPurchase(StoreScreenController.RankedId);
        OpenStore().PurchasePack(StoreScreenController.RankedId);
        World.Until(() => server.Sent("UpdateUser").Any());
        foreach (string key in Prefs)
            PlayerPrefs.SetInt(key, 0);
        SettingUIController settings = RemoveAdsScreen();
        StoreStandIn.RestoreAnswer = true;

        settings.PressedRestoreButton();
        // The first UpdateUser came from the purchase; the second comes from the restore.
        World.Until(() => server.Sent("UpdateUser").Count == 2);

        // The restore sets the same "10010" as the purchase: Ranked plus the removed ads.
        Assert.Equal("10010", PrefFlags());
        Assert.Equal("1001", SentFlags(server.Sent("UpdateUser").Last()));
        Assert.True(settings.purchasedContainer.activeSelf);
        GamesTabUIController.Instance.GotoMatchMaking();
        World.Until(() => World.Find<MatchMakingPanelController>() != null);
        // The restored flag reaches matchmaking, whose ranked lock is hidden.
        Assert.False(World.Find<MatchMakingPanelController>().rankedLocked.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 3. interstitial ads ----

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnAdShowsOnTheEleventhScreenMoveUnlessAdsAreBought(bool bought)
    {
        Menu();
        if (bought)
        {
            StoreStandIn.ApproveNextPurchase(StoreScreenController.AdsId);
            // Opening the store is itself a screen change, so the bought row makes one move fewer
            // and both rows reach the same count.
            OpenStore().PurchaseAds();
            World.Until(() => false, 0.3f);
        }
        // The menu's first screen was the first attempt.
        Moves(bought ? 8 : 9);
        Assert.Empty(Chartboost.Shown);

        Moves(3);

        // Three more moves pass the 11th attempt. Exactly one ad shows when ads are not bought and
        // none when they are; adCounter counts the ads shown.
        Assert.Equal(bought ? 0 : 1, Chartboost.Shown.Count);
        Assert.Equal(bought ? 0 : 1, PlayerPrefs.GetInt("adCounter"));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Counts kept from earlier runs: the menu's first screen is the 11th attempt and shows an ad.</summary>
    [Theory]
    [InlineData(1, 3, true)]
    [InlineData(0, 29, true)]
    [InlineData(0, 3, false)]
    public void TheNoAdsOfferFollowsTheSetNumberOfAds(int firstOffer, int adsSeen, bool offered)
    {
        Menu(before: s =>
        {
            // With 10 attempts saved, the menu's first screen is the 11th attempt, so one ad shows
            // at sign-in in every row.
            PlayerPrefs.SetInt("adAttempts", 10);
            PlayerPrefs.SetInt("adCounter", adsSeen);
            // showAdIAP marks a pending first offer. With it set, the offer shows after 3 ads
            // seen; without it, the offer shows with 29 ads seen but not with 3.
            PlayerPrefs.SetInt("showAdIAP", firstOffer);
        });

        Assert.Single(Chartboost.Shown);
        NoAdsPopup offer = World.Find<NoAdsPopup>();
        Assert.Equal(offered, offer != null);
        // showAdIAP is 0 afterwards in all three rows, so a pending first offer is used up once.
        Assert.Equal(0, PlayerPrefs.GetInt("showAdIAP"));
        if (offered)
        {
            // The offer opens the store centred on the RemoveAds page and closes itself.
            offer.ViewInStore();
            World.Until(() => false, 0.3f);
            Assert.Equal("StoreScreen", Show.ActiveScreen());
            Assert.Equal("RemoveAds", World.Find<StoreScreenController>().centerOnChild.centeredObject.name);
            Assert.Null(World.Find<NoAdsPopup>());
        }
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 4. purchase sync ----

    /// <summary>The server's flags for u1 against a store that holds no receipt.</summary>
    [Theory]
    [InlineData(-1, true)]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void SignInReconcilesTheServersFlagsWithTheStore(int serverFlag, bool sent)
    {
        // All four flags take the same value against a store with no receipt. A value of -1 or 1
        // differs from the store and makes the app send "0000"; a value of 0 agrees, and nothing
        // is sent.
        Server server = Menu(new { removedAds = serverFlag, purchasedRank = serverFlag, purchasedChallenge = serverFlag, purchasedBoard = serverFlag });

        Assert.Equal(sent ? new[] { "0000" } : new string[0], server.Sent("UpdateUser").Select(SentFlags));
        // Kept in PlayerPrefs when nothing had to be sent.
        Assert.Equal(!sent, PlayerPrefs.HasKey("RankedModePurchased"));
        Assert.Equal("00000", PrefFlags());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AReceiptWinsOverTheServersFlagWhenTheUserIsFetchedAgain()
    {
        Server server = Menu();
        StoreStandIn.ApproveNextPurchase(StoreScreenController.BoardId);
        // The board purchase sends the first UpdateUser. The server's record is then replaced by a
        // user with no flags.
        OpenStore().PurchaseBoard15x21();
        World.Until(() => server.Sent("UpdateUser").Any());
        // The server's record loses the flags.
        server.Users["u1"] = User();

        // Opening the profile fetches the user again, and the device's receipt makes the app send
        // its flags a second time.
        MenuUIController.Instance.ActivateProfileTab();
        World.Until(() => server.Sent("UpdateUser").Count == 2);
        World.Until(() => false, 0.3f);

        // Both requests carry "1100": the board purchase sets purchasedBoard and also removedAds.
        Assert.Equal(new[] { "1100", "1100" }, server.Sent("UpdateUser").Select(SentFlags));
        // The second request puts purchasedBoard back on the server's record.
        Assert.Equal(1, (int)server.Users["u1"]["scriptData"]["purchasedBoard"]);
        Assert.Equal("11000", PrefFlags());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 5. locks ----

    static void Press(string entry)
    {
        // Maps each entry name to the taps that reach its lock. The two invite entries take the
        // same path and differ only in the invitation the test routes.
        switch (entry)
        {
            case "invite":
            case "invite15x21Challenge":
                GamesTabUIController.Instance.ShowInvitations();
                World.Until(() => World.Find<InviteCard>() != null);
                World.Find<InviteCard>().OnCardClicked();
                break;
            case "matchmakingBoard":
            case "matchmakingRanked":
            case "matchmakingChallenge":
                GamesTabUIController.Instance.GotoMatchMaking();
                World.Until(() => World.Find<MatchMakingPanelController>() != null);
                // Each matchmaking entry presses its own lock on the same panel.
                if (entry == "matchmakingBoard")
                    World.Find<MatchMakingPanelController>().PressedBoardLock();
                else if (entry == "matchmakingChallenge")
                    World.Find<MatchMakingPanelController>().PressedChallengeLock();
                else
                    World.Find<MatchMakingPanelController>().PressedRankLock();
                break;
            case "profileChallenge":
                MenuUIController.Instance.ActivateProfileTab();
                World.Until(() => World.Find<MyProfileController>() != null);
                World.Find<MyProfileController>().PressedChallengeLock();
                break;
            case "rematch":
                // Rematch goes from a completed game's card to its game-over panel and presses
                // rematch there.
                GamesTabUIController.Instance.ShowCompletedGames();
                World.Until(() => World.Find<CompletedGameCard>() != null);
                World.Find<CompletedGameCard>().OnCardClicked();
                World.Until(() => World.Find<GameOverPanel>() != null);
                World.Find<GameOverPanel>().RematchButton();
                break;
        }
        // Every path ends with the same wait, so popups and store screens have appeared before the
        // test checks them.
        World.Until(() => false, 0.3f);
    }

    [Theory]
    [InlineData("invite", "You have not yet purchased Ranked Mode. | Go to Store | Cancel", "Ranked")]
    [InlineData("invite15x21Challenge", "You have not yet purchased 15x21 board and Challenge Mode. | Go to Store | Cancel", "Package")]
    [InlineData("matchmakingBoard", "You have not yet purchased 15x21 board. Please go to the store to purchase. | Go to Store | Cancel", "Board15x21")]
    [InlineData("matchmakingRanked", null, "Ranked")]
    [InlineData("matchmakingChallenge", null, "Challenge")]
    [InlineData("profileChallenge", "You have not yet purchased the Challenge mode yet. Please go to the store to purchase. | Go to Store | Cancel", "Challenge")]
    [InlineData("rematch", "You have not yet purchased Ranked Mode, 15x21 board. | Go to Store | Cancel", "Package")]
    public void ALockedModeOpensTheStoreAtItsPage(string entry, string popup, string page)
    {
        // The challenge invite is a 15x21 Challenge game and the other one is Ranked. The record's
        // 15x21 board makes a rematch need both Ranked and the board, so the popup lists both and
        // the store opens at Package.
        bool challenge = entry == "invite15x21Challenge";
        JObject bob = Games.Player("u2", "Bob");
        JObject invite = challenge ? Games.Invite("c1", bob, "CHALLENGE", "UNRANKED", "15x21") : Games.Invite("c1", bob, "DICTIONARY", "RANKED");
        JObject record = Games.Record("c9", "u1", 120, "u2", 80, bob);
        record["boardSize"] = "15x21";
        Server server = Menu(before: s =>
        {
            // GetGamesByState is answered by its first requested state: RECEIVED gets the
            // invitation, any other state an empty list of game cards.
            s.On("GetGamesByState", r => r.GetGSData("States").GetStringList("states")[0] == "RECEIVED"
                ? Server.ScriptData(new { inviteCards = new[] { invite } })
                : Server.ScriptData(new { gameCards = new object[0] }));
            s.On("GetCompletedGames", r => Server.ScriptData(new { completedGames = new[] { record } }));
        });

        Press(entry);
        // Rows with a popup press its Yes button, "Go to Store". The two matchmaking rows without
        // one open their own mode popup and use its ViewInStore.
        if (popup != null)
        {
            Assert.Equal(popup, Show.Popup());
            PopupManager.Instance.PressedButton(PopupManager.ButtonAction.Yes);
        }
        else if (entry == "matchmakingChallenge")
            World.Find<ChallengeModePopup>().ViewInStore();
        else
            World.Find<RankedModePopup>().ViewInStore();
        World.Until(() => false, 0.3f);

        Assert.Equal("StoreScreen", Show.ActiveScreen());
        // The page is the name of the object the store's scroll view is centred on.
        Assert.Equal(page, World.Find<StoreScreenController>().centerOnChild.centeredObject.name);
        Assert.Null(Show.Popup());
        // The lock stops the flow before the app accepts the invitation or sends a rematch invite.
        Assert.Empty(server.Sent(".AcceptChallengeRequest"));
        Assert.Empty(server.Sent("SendRematchInvite"));
        Assert.Empty(Engine.Exceptions);
    }
}
