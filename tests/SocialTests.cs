// Social jobs: Facebook connect and disconnect, the friends tab, the player search,
// friend requests sent and answered.
using System.Linq;
using Facebook.Unity;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static UserConstants.UserType;

/// <summary>
/// These tests cover the social features: linking and unlinking Facebook, the friends tab, player
/// search and friend requests. Each one signs in through Social.Friends, which takes pages of
/// friend requests and pages of friends, or through Games, and then runs frames before reading the
/// cards as "name:action" strings.
/// </summary>
public class SocialTests
{
    /// <summary>
    /// These are shared players; Search takes them in this order, with u1 (the signed-in player)
    /// last.
    /// </summary>
    static readonly JObject Bob = Games.Player("u2", "Bob"), Cid = Games.Player("u3", "Cid"), Dan = Games.Player("u4", "Dan");
    /// <summary>
    /// An empty set of pages: no friend requests and no friends.
    /// </summary>
    static readonly JObject[][] None = new JObject[0][];

    /// <summary>
    /// The condition never holds, so this always runs the full time and lets replies and UI updates
    /// finish.
    /// </summary>
    static void Run(float seconds = 1f)
    {
        World.Until(() => false, seconds);
    }

    static SearchUserUIController Search(Server server, string name, params UserConstants.UserType[] relations)
    {
        // GetUsers answers at the requested offset, with a page count of 2, pairing the players in
        // order with the given relations. For example, relations (NonFriend, Friends) give u2 as
        // addable and u3 as a friend, and a single relation gives only u2.
        server.On("GetUsers", r => Social.Page((int)r.GetInt("offset"), 2,
            new[] { Bob, Cid, Dan, Games.Player("u1", "Ann") }.Take(relations.Length).ToArray(), relations));
        World.Find<FriendsTabUIController>().SearchUserButtonClicked();
        Run(0.5f);
        SearchUserUIController search = World.Find<SearchUserUIController>();
        search.searchFieldInput.value = name;
        search.SearchUserNameSubmit();
        Run();
        return search;
    }

    static string[] SearchRows(SearchUserUIController search)
    {
        // Reads every pooled row, so the count includes rows added by later pages.
        return search.gridHandler.itemList.Select(row => Social.Card(row.GetComponent<UserConainerPopulateUiController>())).ToArray();
    }

    // ---- 1. Facebook connect, disconnect ----

    [Fact]
    public void ConnectFacebookFromFriendsLinksTheAccountAndReloadsFriends()
    {
        Server server = Social.Friends(None, None);
        FriendsTabUIController tab = World.Find<FriendsTabUIController>();
        Assert.Equal("No friends yet?", tab.noFriendsMessageLabel.text);
        Assert.True(tab.facebookConnectGameobject.activeSelf);
        // Counting the loads before connecting lets the test check that a link loads friends
        // exactly once more.
        int friendLoads = server.Sent("GetFriends").Count;

        // The next Facebook login succeeds with id fb9 and token tok9.
        FB.NextLoginResult = StandInResult.SignedIn("fb9", "tok9");
        tab.ConnectFacebook();
        Run();

        // The token goes in accessToken and the Facebook id inside scriptData; the current user
        // keeps the id only after success.
        GSData sent = server.Sent(".FacebookConnectRequest").Single();
        Assert.Equal("tok9", sent.GetString("accessToken"));
        Assert.Equal("fb9", sent.GetGSData("scriptData").GetString("facebookId"));
        Assert.Equal("fb9", UserRegistrationManager.Instance.currentUser.scriptData.facebookId);
        Assert.Equal(friendLoads + 1, server.Sent("GetFriends").Count);
        Assert.False(tab.facebookConnectGameobject.activeSelf);
        Assert.StartsWith("Don’t worry", tab.connectFacebookMessageLabel.text);
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("errorOnSwitch", "ACCOUNT_SWITCH", "This Facebook id has already been linked to another account.")]
    [InlineData("error", "timeout", "Please check your internet connection")]
    [InlineData("error", "UNKNOWN", "Something went wrong.")]
    public void ConnectRefusedSignsOutOfFacebookAndSaysWhy(string key, string value, string message)
    {
        Server server = Social.Friends(None, None);
        // The rows differ in the error key: errorOnSwitch reports an id already linked elsewhere,
        // while error carries a timeout or an unknown error.
        server.On(".FacebookConnectRequest", r => Server.Error(new JObject { [key] = value }));

        FB.NextLoginResult = StandInResult.SignedIn("fb9", "tok9");
        World.Find<FriendsTabUIController>().ConnectFacebook();
        Run();

        Assert.Equal(message + " | OK", Show.Popup());
        // A refused link also logs out of Facebook and leaves the stored id empty.
        Assert.False(FB.IsLoggedIn);
        Assert.Equal("", UserRegistrationManager.Instance.currentUser.scriptData.facebookId);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DisconnectFromSettingsUnlinksFacebook()
    {
        JObject me = Games.Player("u1", "Ann");
        // The player signs in already linked, so settings offers to disconnect.
        me["scriptData"]["facebookId"] = "fb9";
        Server server = Social.Friends(None, None, me);
        MenuUIController.Instance.ActivateSettingTab();
        Run(0.5f);
        SettingUIController settings = World.Find<SettingUIController>();
        Assert.Equal("Disconnect from Facebook", settings.facebookButtonText.text);

        settings.ChangeFacebookStatus();
        Assert.Equal("Are you sure you want to disconnect your Facebook account? | Disconnect | Cancel", Show.Popup());
        // Yes is pressed through PopupManager itself rather than the popup's button.
        PopupManager.Instance.PressedButton(PopupManager.ButtonAction.Yes);
        World.Until(() => server.Sent(".SocialDisconnectRequest").Count > 0);
        // After the request has gone out, the extra run lets its reply update the user and the
        // button label.
        Run(0.5f);

        Assert.Equal("FB", server.Sent(".SocialDisconnectRequest").Single().GetString("systemId"));
        Assert.Equal("", UserRegistrationManager.Instance.currentUser.scriptData.facebookId);
        Assert.Equal("Connect with Facebook", settings.facebookButtonText.text);
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 2. friends tab ----

    [Fact]
    public void FriendsTabListsRequestsThenFriendsByName()
    {
        // One page holds one request and one holds two friends; friends are listed by name, so the
        // second friend on the page comes first.
        Server server = Social.Friends(new[] { new[] { Bob } }, new[] { new[] { Dan, Cid } });

        Assert.Equal(new[] { "requests", "Bob:respond", "friends", "Cid:play", "Dan:play" }, Social.FriendRows());
        UserConainerPopulateUiController bob = Social.FriendCard("Bob");
        Assert.Equal("Norway", bob.userCountry.text);
        Assert.Equal("Bronze", bob.userBracket.text);
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NextPagesLoadTheRequestsFirstThenTheFriends()
    {
        // Two pages of requests and two of friends; only the first request page is loaded at the
        // start.
        Server server = Social.Friends(new[] { new[] { Bob }, new[] { Games.Player("u5", "Eve") } }, new[] { new[] { Cid }, new[] { Dan } });
        int sent = server.Requests.Count;
        FriendsTabUIController tab = World.Find<FriendsTabUIController>();
        // Page 1 of 2 requests: the friends wait for the last page of requests.
        Assert.Equal(new[] { "requests", "Bob:respond" }, Social.FriendRows());

        // Three loads fetch request page 2, then friend pages 1 and 2; friends are not asked for
        // until the requests are exhausted.
        tab.LoadNextPage();
        Run();
        tab.LoadNextPage();
        Run();
        tab.LoadNextPage();
        Run();

        // Each request reads as dataType followed by its offset, which here is a page number
        // starting at 1.
        var pages = server.Requests.Skip(sent).Select(r => r.GetString("dataType") + r.GetInt("offset"));
        Assert.Equal(new[] { "FriendRequest2", "Friends1", "Friends2" }, pages);
        Assert.Equal(new[] { "requests", "Bob:respond", "Eve:respond", "friends", "Cid:play", "Dan:play" }, Social.FriendRows());
        Assert.Empty(Engine.Exceptions);
    }


    // ---- 3. search ----

    [Fact]
    public void SearchShowsEachPlayerWithItsRelationPageByPage()
    {
        Server server = Social.Friends(None, None);
        // Four relations give four rows: add, play, respond and, for the signed-in player,
        // profile.
        SearchUserUIController search = Search(server, "a", NonFriend, Friends, FriendRequest, CurrentUser);

        GSData sent = server.Sent("GetUsers").Single();
        Assert.Equal("a", sent.GetString("nameToSearch"));
        // Offsets count pages from 1, not rows.
        Assert.Equal(1, sent.GetInt("offset"));
        Assert.Equal(new[] { "Bob:add", "Cid:play", "Dan:respond", "Ann:profile" }, SearchRows(search));
        Assert.Equal("Done", search.cancelButtonText.text);

        // With a page count of 2, only the first of these loads sends a request; the second finds
        // no further page.
        search.LoadNextPage();
        Run();
        search.LoadNextPage();
        Run();

        // Page 2 of 2 is the last one asked for.
        Assert.Equal(new[] { 1, 2 }, server.Sent("GetUsers").Select(r => (int)r.GetInt("offset")));
        // Two pages of four rows each.
        Assert.Equal(8, SearchRows(search).Length);
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 4. friend requests ----

    [Fact]
    public void FriendRequestSentMarksTheCard()
    {
        Server server = Social.Friends(None, None);
        SearchUserUIController search = Search(server, "bo", NonFriend);

        // The first row is u2, shown as a player to add.
        search.gridHandler.itemList[0].GetComponent<UserConainerPopulateUiController>().SendFriendRequest();
        Run();

        GSData sent = server.Sent("SendFriendRequest").Single();
        Assert.Equal("Bob", sent.GetString("friendName"));
        Assert.Equal("u2", sent.GetString("friendUserId"));
        // After a successful request the card shows that it was sent.
        Assert.Equal(new[] { "Bob:sent" }, SearchRows(search));
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// An "already exists" error raises no popup and searches again (two GetUsers calls); a timeout
    /// or unknown error raises a popup and searches only once.
    /// </summary>
    [Theory]
    [InlineData("Error", "Request already exist", null, 2)]
    [InlineData("error", "timeout", "Please check your internet connection | OK", 1)]
    [InlineData("Error", "UNKNOWN", "Something went wrong. | OK", 1)]
    public void FriendRequestRefused(string key, string value, string popup, int searches)
    {
        Server server = Social.Friends(None, None);
        server.On("SendFriendRequest", r => Server.Error(new JObject { [key] = value }));
        SearchUserUIController search = Search(server, "bo", NonFriend);

        search.gridHandler.itemList[0].GetComponent<UserConainerPopulateUiController>().SendFriendRequest();
        Run();

        // "Already Exists" searches again, so the card shows the relation the server now holds.
        Assert.Equal(popup, Show.Popup());
        Assert.Equal(searches, server.Sent("GetUsers").Count);
        // In every row the card stays addable, because the repeated search still answers
        // NonFriend.
        Assert.Equal(new[] { "Bob:add" }, SearchRows(search));
    }

    /// <summary>
    /// Accepting sends code 0 and turns the card into a friend you can play; declining sends code 1
    /// and turns it back into a player to add.
    /// </summary>
    [Theory]
    [InlineData("AcceptRequest", 0, "Bob:play", 1)]
    [InlineData("DeclineRequest", 1, "Bob:add", 0)]
    public void FriendRequestAnswered(string button, int code, string card, int friends)
    {
        Server server = Social.Friends(new[] { new[] { Bob } }, None);

        // The button name passed in selects the answer.
        Social.FriendCard("Bob").RespondFriendRequest(button);
        Run();

        GSData sent = server.Sent("AnswerFriendRequest").Single();
        Assert.Equal("u2", sent.GetString("friendUserId"));
        Assert.Equal(code, sent.GetInt("friendRequestReplyCode"));
        Assert.Equal(card, Social.Card(Social.FriendCard("Bob")));
        UserSocialDataManager social = UserSocialDataManager.GetUserSocialDataManager();
        // Either answer removes the request from the social data.
        Assert.Empty(social.friendRequest);
        Assert.Equal(friends, social.friends.Count);
        Assert.Empty(Engine.Exceptions);
    }
}
