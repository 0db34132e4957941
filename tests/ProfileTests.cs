// Profile jobs: another player's profile, my profile, profile pictures, the
// leaderboard and my rank, the ranked player, push.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Device;
using Facebook.Unity;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using static UserConstants.UserType;

/// <summary>
/// These tests cover profile screens, profile pictures, the leaderboard, ranked-mode ownership and
/// push notifications, using the same scripted server and world as the menu tests. Run waits a
/// fixed time, since its condition is never true; Stats scripts the GetUserStats answer; MyProfile
/// opens the profile tab and finds its controller; Updated reads back the user object from the last
/// UpdateUser the server got; Buy makes the next purchase of a product succeed and performs it
/// through the store screen. Tests that change a player's scriptData build their own player object
/// rather than touching the shared ones.
/// </summary>
public class ProfileTests
{
    /// <summary>
    /// Shared read-only fields hold one object per player for the whole class, so no test here
    /// changes them.
    /// </summary>
    static readonly JObject Ann = Games.Player("u1", "Ann"), Cid = Games.Player("u3", "Cid");
    /// <summary>
    /// An empty list of pages, for a friend list with no entries.
    /// </summary>
    static readonly JObject[][] None = new JObject[0][];

    static void Run(float seconds = 1f)
    {
        World.Until(() => false, seconds);
    }

    static void Stats(Server server, object stats)
    {
        // The stats are wrapped under userStatsObject, which is the shape the profile screens
        // read.
        server.On("GetUserStats", r => Server.ScriptData(new { userStatsObject = stats }));
    }

    static string[] Labels(params UILabel[] labels)
    {
        return labels.Select(l => l.text).ToArray();
    }

    static MyProfileController MyProfile()
    {
        MenuUIController.Instance.ActivateProfileTab();
        Run();
        return World.Find<MyProfileController>();
    }

    /// <summary>The user object of the last UpdateUser the server got.</summary>
    static JObject Updated(Server server)
    {
        // UserObj is a JSON string, so it is parsed to reach its scriptData.
        return JObject.Parse(server.Sent("UpdateUser").Last().GetString("UserObj"));
    }

    /// <summary>The store's own purchase of product, let through by the billing stand-in.</summary>
    static void Buy(string product)
    {
        // The purchase is allowed first, then the store tab opens and has half a second to load
        // before the pack is bought.
        StoreStandIn.ApproveNextPurchase(product);
        MenuUIController.Instance.ActivateStoreTab();
        Run(0.5f);
        World.Find<StoreScreenController>().PurchasePack(product);
        Run();
    }

    // ---- 5. another player's profile ----

    [Fact]
    public void FriendsProfileShowsTheirStatsAndChallengesThem()
    {
        // One friend page holding the third player, whose card is clicked next.
        Server server = Social.Friends(None, new[] { new[] { Cid } });
        // Draws come from the totals: 12 played minus 6 won, 3 lost and 2 hidden gives 1 draw; win
        // percentage is 6 of 6+3+1 = 60%.
        Stats(server, new { userId = "u3", gamesWon = 6, gamesLost = 3, totalGamesPlayed = 12, hiddenGames = 2,
            bestScoringWord = "quiz", bestWordScore = 22, longestWord = "words", leaderBoardBracket = "1" });

        Social.FriendCard("Cid").OnCardClicked();
        Run(2f);

        UserProfileController profile = World.Find<UserProfileController>();
        Assert.Equal("u3", server.Sent("GetUserStats").Last().GetString("userId"));
        Assert.Equal(new[] { "Cid", "Norway", "Won: 6", "Lost: 3", "Draw: 1", "Win percentage: 60%", "Rank: [b]Gold[/b]", "Challenge" },
            Labels(profile.displayName, profile.country, profile.gamesWonLabel, profile.gamesLostLabel, profile.gamesDrawnLabel,
                profile.winPercentLabel, profile.bracketSubtitle, profile.profileButtonLabel));
        // Each letter of the best word sits in its own label, shown in upper case.
        Assert.Equal("QUIZ", string.Concat(profile.bestScoringWordGrid.GetComponentsInChildren<UILabel>().Where(l => l.name == "Letter").Select(l => l.text)));
        Assert.Null(Show.Loader());

        // For a friend the button reads "Challenge" and opens matchmaking in invite mode with that
        // friend selected.
        EventDelegate.Execute(profile.profileButton.onClick);
        Run(0.5f);

        Assert.NotNull(GameObject.Find("MatchMakingScreen"));
        Assert.True(MatchMakingPanelController.invite);
        Assert.Equal("u3", MatchMakingPanelController.selectedUser.userId);
        Assert.False(MenuUIController.Instance.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ProfileFromTheResultsFetchesThePlayerThenTheirRelation()
    {
        Server server = Games.SignedIn(Ann);
        server.Users["u3"] = Cid;
        server.On("GetUserRelation", r => Server.ScriptData(new { userRelation = (int)NonFriend }));
        // The game-over panel is switched on directly, without playing a game.
        GameObject.Find("UI Root").transform.Find("GameOver_Panel").gameObject.SetActive(true);
        Run(0.5f);
        // The request count before the click, so only the click's own requests are checked.
        int sent = server.Requests.Count;

        World.Find<GameOverPanel>().ImageClickedShowProfile("u3");
        Run(2f);

        // Requests about the player name them either as userId or as otherPlayerId.
        var asked = server.Requests.Skip(sent).Where(r => r.GetString("userId") == "u3" || r.GetString("otherPlayerId") == "u3");
        // The player is fetched first, then the relation, then the stats.
        Assert.Equal(new[] { "GetUserById", "GetUserRelation", "GetUserStats" }, asked.Select(r => r.GetString("eventKey")));
        UserProfileController profile = World.Find<UserProfileController>();
        // NonFriend shows "Send friend request"; with no bracket in the stats the subtitle shows
        // Bronze.
        Assert.Equal(new[] { "Cid", "Send friend request", "Rank: [b]Bronze[/b]" }, Labels(profile.displayName, profile.profileButtonLabel, profile.bracketSubtitle));
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A player the server does not know is asked for once, not again and again.</summary>
    [Fact]
    public void ProfileOfAPlayerTheServerLacksIsAskedForOnce()
    {
        Server server = Games.SignedIn(Ann);
        GameObject.Find("UI Root").transform.Find("GameOver_Panel").gameObject.SetActive(true);
        Run(0.5f);

        // No user u9 is registered on the server, so the lookup finds nothing.
        World.Find<GameOverPanel>().ImageClickedShowProfile("u9");
        Run(2f);

        // The missing player is asked for once only.
        Assert.Single(server.Sent("GetUserById"), r => r.GetString("userId") == "u9");
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 6. my profile ----

    [Fact]
    public void MyPreferencesAreSentWhenTheProfileIsLeft()
    {
        Server server = Games.SignedIn(Ann);
        WWW.Responder = www => ("", null, null);
        // Buying the board pack unlocks the 15x21 option; challenge stays locked.
        Buy(StoreScreenController.BoardId);

        MyProfileController profile = MyProfile();
        Assert.Equal(new[] { "Ann", "Norway", "500", "Rank: [b]Bronze[/b]" },
            Labels(profile.displayName, profile.country, profile.userRating, profile.bracketSubtitle));
        Assert.False(profile.board15x21Locked.activeSelf);
        Assert.True(profile.challengeLocked.activeSelf);

        // The choice is not sent at once; leaving for the games tab sends it in UpdateUser.
        profile.On21Clicked();
        MenuUIController.Instance.ActivateGamesTab();
        Run(0.5f);

        Assert.Equal(1, (int)Updated(server)["scriptData"]["userBoardPref"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void UnboughtPreferencesGoBackToTheFreeOnes()
    {
        JObject me = Games.Player("u1", "Ann");
        // Ranked (type 0), challenge (mode 1) and 15x21 (board 1), none of them bought.
        me["scriptData"]["userGameType"] = 0;
        me["scriptData"]["userGameMode"] = 1;
        me["scriptData"]["userBoardPref"] = 1;
        Server server = Games.SignedIn(me);

        MyProfileController profile = MyProfile();
        // An option counts as selected when its first child is active: unranked, dictionary and 15
        // are chosen.
        Assert.Equal(new[] { false, true, true, false, true, false },
            new[] { profile.rankedBg, profile.unrankedBg, profile.dictionaryBg, profile.challengeBg, profile.Bg15, profile.Bg21 }
                .Select(option => option.transform.GetChild(0).gameObject.activeSelf));
        MenuUIController.Instance.ActivateGamesTab();
        Run(0.5f);

        JToken sent = Updated(server)["scriptData"];
        // The fallback is saved as type 1, mode 0, board 0, the free unranked, dictionary and
        // 15x15 values.
        Assert.Equal(new[] { 1, 0, 0 }, new[] { (int)sent["userGameType"], (int)sent["userGameMode"], (int)sent["userBoardPref"] });
    }

    [Theory]
    [InlineData(true, "StoreScreen", 3)]
    [InlineData(false, "ProfileScreen", 0)]
    public void LockedOptionOffersTheStoreAtItsPage(bool yes, string screen, int page)
    {
        Games.SignedIn(Ann);
        MyProfileController profile = MyProfile();

        profile.PressedChallengeLock();
        Assert.Equal("You have not yet purchased the Challenge mode yet. Please go to the store to purchase. | Go to Store | Cancel", Show.Popup());
        // Yes goes to the store; No only closes the popup and stays on the profile.
        PopupManager.Instance.PressedButton(yes ? PopupManager.ButtonAction.Yes : PopupManager.ButtonAction.No);
        Run(0.5f);

        Assert.Null(Show.Popup());
        Assert.Equal(screen, Show.ActiveScreen());
        if (yes)
            Assert.Equal("Challenge", World.Find<StoreScreenController>().centerOnChild.centeredObject.name);
        Assert.Equal(page, StoreScreenController.centeredPanelIndex);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 7. profile pictures ----

    [Fact]
    public void CameraPictureIsCroppedCachedShownAndUploaded()
    {
        Server server = Games.SignedIn(Ann);
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
        WWW upload = null;
        // Only the upload request is kept, but every request is answered with the same uri body.
        WWW.Responder = www =>
        {
            if (www.url == UploadFile.instance.uploadURL)
                upload = www;
            return ("{\"uri\":\"https://pics.test/u1.png\"}", null, null);
        };
        MyProfileController profile = MyProfile();

        // A 400x200 picture, so the cached result shows it was reshaped to a 256x256 square.
        DevicePicker.Picture = new Texture2D(400, 200).EncodeToPNG();
        profile.UploadPicture();
        // UploadPicture opens the choice of source, then the camera button takes the picture.
        profile.CameraButtonPressed();
        Run();

        // The upload is a multipart form whose image field is named after the user id.
        Assert.Contains("name=\"image\"; filename=\"u1.png\"", Encoding.UTF8.GetString(upload.postData));
        Texture2D cached = new Texture2D(2, 2);
        // The cache file sits in a Profile folder under the persistent path, named by user id.
        cached.LoadImage(File.ReadAllBytes(Path.Combine(Engine.PersistentDataPath, "Profile", "u1")));
        Assert.Equal((256, 256), (cached.width, cached.height));
        Assert.Equal((256, 256), (profile.profileTexture.mainTexture.width, profile.profileTexture.mainTexture.height));
        // The address from the upload answer is saved to the user's profilePicURL.
        Assert.Equal("https://pics.test/u1.png", (string)Updated(server)["scriptData"]["profilePicURL"]);
        Assert.False(profile.plusProfilePicOption.gameObject.activeSelf);
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A fresh picture cache; the web answers Facebook's picture and the upload; the addresses asked.</summary>
    static List<string> FacebookAndUpload()
    {
        // A new cache folder; Facebook picture requests get a 100x100 PNG, all others the upload's
        // uri JSON.
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
        var urls = new List<string>();
        WWW.Responder = www =>
        {
            urls.Add(www.url);
            return www.url.Contains("graph.facebook.com") ? (null, new Texture2D(100, 100).EncodeToPNG(), null) : ("{\"uri\":\"https://pics.test/u1.png\"}", null, null);
        };
        return urls;
    }

    [Fact]
    public void FacebookPictureOnANewProfileIsDownloadedThenUploaded()
    {
        Server server = World.Fresh().AnswersMenu();
        List<string> urls = FacebookAndUpload();
        PlayerPrefs.SetInt("TutorialDisplayed", 1);
        // A saved session for u1 with an empty name, so the start leads to profile editing.
        GSServer.SaveSession("u1");
        server.Users["u1"] = Games.Player("u1", "");
        World.Start(() => Show.ActiveScreen() == "ProfileEditScreen");

        // Not linked yet: the button connects Facebook first, then fetches its picture.
        FB.NextLoginResult = StandInResult.SignedIn("fb9", "tok9");
        World.Find<CreateProfileUIController>().FacebookButtonPressed();
        Run(2f);

        // The token from the login goes to the server in FacebookConnectRequest.
        Assert.Equal("tok9", server.Sent(".FacebookConnectRequest").Single().GetString("accessToken"));
        // The picture is downloaded first and uploaded after, in that order.
        Assert.Equal(new[] { "https://graph.facebook.com/fb9/picture?type=normal", UploadFile.instance.uploadURL }, urls);
        Assert.Equal("u1", World.Find<CreateProfileUIController>().profileTexture.mainTexture.name);
        JToken user = Updated(server)["scriptData"];
        // The Facebook id, the uploaded address and the uploaded flag are all saved in one user
        // object.
        Assert.Equal(("fb9", "https://pics.test/u1.png", true), ((string)user["facebookId"], (string)user["profilePicURL"], (bool)user["IsFacebookImageUploaded"]));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>On My Profile, a Facebook-linked player's Facebook picture is downloaded, shown
    /// and uploaded, and the upload's address goes to the server.</summary>
    [Fact]
    public void FacebookPictureOnMyProfileIsDownloadedThenUploaded()
    {
        JObject ann = Games.Player("u1", "Ann");
        // The player is already linked, so the button fetches the picture without a connect step.
        ann["scriptData"]["facebookId"] = "fb9";
        Server server = Games.SignedIn(ann);
        List<string> urls = FacebookAndUpload();
        MyProfileController profile = MyProfile();

        profile.UploadPicture();
        profile.FacebookButtonPressed();
        Run();

        Assert.Equal(new[] { "https://graph.facebook.com/fb9/picture?type=normal", UploadFile.instance.uploadURL }, urls);
        Assert.Equal("u1", profile.profileTexture.mainTexture.name);
        JToken user = Updated(server)["scriptData"];
        Assert.Equal(("https://pics.test/u1.png", true), ((string)user["profilePicURL"], (bool)user["IsFacebookImageUploaded"]));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CardPicturesAreDownloadedOnceThenLoadedFromTheCache()
    {
        JObject cid = Games.Player("u3", "Cid");
        // An own copy, so the shared third player keeps no picture address.
        cid["scriptData"]["profilePicURL"] = "https://pics.test/u3.png";
        Server server = Games.SignedIn(Ann);
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
        var urls = new List<string>();
        WWW.Responder = www => { urls.Add(www.url); return (null, new Texture2D(64, 64).EncodeToPNG(), null); };

        // The friends list is opened twice, with the games tab in between, to show the same card
        // again.
        server.OpenFriends(None, new[] { new[] { cid } });
        Assert.Equal("u3", Social.FriendCard("Cid").profilePic.mainTexture.name);
        MenuUIController.Instance.ActivateGamesTab();
        server.OpenFriends(None, new[] { new[] { cid } });

        Assert.Equal("u3", Social.FriendCard("Cid").profilePic.mainTexture.name);
        // The second showing reads the cached file, so only one download is made.
        Assert.Single(urls, "https://pics.test/u3.png");
        Assert.True(File.Exists(Path.Combine(Engine.PersistentDataPath, "Profile", "u3")));
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 8. leaderboard, my rank ----

    static object Entry(JObject player, int rank, int bracket)
    {
        // The entry's shape: user id, rank, bracket and the full player object.
        return new { userId = (string)player["userId"], rank, bracketNumber = bracket, player };
    }

    static Server Leaderboard()
    {
        Server server = Games.SignedIn(Ann);
        // Every bracket lists the third player at rank 1 and the signed-in player at rank 2, who
        // is also the player's own entry.
        server.On("GetLeaderBoardEntriesByBracket", r =>
        {
            int bracket = (int)r.GetInt("BracketNumber");
            return Server.ScriptData(new { leaderboardEntries = new[] { Entry(Cid, 1, bracket), Entry(Ann, 2, bracket) }, playerLeaderboardEntry = Entry(Ann, 2, bracket) });
        });
        // Opening the tab asks for bracket 0 first.
        MenuUIController.Instance.ActivateLeaderboardTab();
        Run(0.5f);
        return server;
    }

    [Fact]
    public void LeaderboardShowsTheChosenBracketsEntries()
    {
        Server server = Leaderboard();
        LeaderboardViewController board = World.Find<LeaderboardViewController>();

        board.ToggleBracketsDropDown();
        // Gold is bracket 1, so the two requests ask for brackets 0 and 1.
        board.SelectBracket("Gold");
        Run(0.5f);

        Assert.Equal(new[] { 0, 1 }, server.Sent("GetLeaderBoardEntriesByBracket").Select(r => (int)r.GetInt("BracketNumber")));
        Assert.Equal("Gold", board.subtitleDropdownLabel.text);
        Assert.Equal(new[] { "1 Cid", "2 Ann" }, board.leaderboardGrid.GetComponentsInChildren<LeaderboardItem>().Select(i => i.rankLabel.text + " " + i.nameLabel.text));
        // The player's own card under the list stays hidden while their row shows in it.
        Assert.Equal("2", board.playerLeaderboardCard.rankLabel.text);
        Assert.False(board.playerLeaderboardCard.gameObject.activeSelf);
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>From a bracket that ranks Ann (out of its list: her card shows) to one where her rank
    /// is 0 or she has no entry: her card goes and the list takes its room.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LeaderboardHidesThePlayersCardInABracketWithoutTheirRank(bool rankZero)
    {
        Server server = Games.SignedIn(Ann);
        server.On("GetLeaderBoardEntriesByBracket", r =>
        {
            int bracket = (int)r.GetInt("BracketNumber");
            // Bracket 0 ranks the player 9th, outside the list, so the card shows; Gold gives rank
            // 0 or no entry.
            object mine = bracket == 0 ? Entry(Ann, 9, 0) : rankZero ? Entry(Ann, 0, bracket) : null;
            return Server.ScriptData(new { leaderboardEntries = new[] { Entry(Cid, 1, bracket) }, playerLeaderboardEntry = mine });
        });
        MenuUIController.Instance.ActivateLeaderboardTab();
        Run(0.5f);
        LeaderboardViewController board = World.Find<LeaderboardViewController>();
        Assert.True(board.playerLeaderboardCard.gameObject.activeSelf);

        board.SelectBracket("Gold");
        Run(0.5f);

        Assert.False(board.playerLeaderboardCard.gameObject.activeSelf);
        // With the card gone the list's bottom anchor becomes 94.
        Assert.Equal(94, board.leaderboardScrollPanel.bottomAnchor.absolute);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(Friends, "Challenge")]
    [InlineData(FriendRequest, "Request pending")]
    [InlineData(RequestSent, "Request sent")]
    [InlineData(NonFriend, "Send friend request")]
    public void LeaderboardEntryOpensThePlayersProfileWithTheirRelation(UserConstants.UserType relation, string button)
    {
        Server server = Leaderboard();
        server.On("GetUserRelation", r => Server.ScriptData(new { userRelation = (int)relation }));

        // The first row is the rank-1 entry, the third player.
        World.Find<LeaderboardViewController>().leaderboardGrid.GetComponentsInChildren<LeaderboardItem>()[0].OnItemClicked();
        Run();

        Assert.Equal("u3", server.Sent("GetUserRelation").Single().GetString("otherPlayerId"));
        UserProfileController profile = World.Find<UserProfileController>();
        Assert.Equal(new[] { "Cid", button }, Labels(profile.displayName, profile.profileButtonLabel));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A refused friend request gives the button back; the same profile shown later as a
    /// friend's challenges only, and the request's handler is held once.</summary>
    [Fact]
    public void ProfileButtonDoesWhatTheShownRelationOffers()
    {
        Server server = Leaderboard();
        // The lambda captures this variable, so changing it later changes the server's answer.
        UserConstants.UserType relation = NonFriend;
        server.On("GetUserRelation", r => Server.ScriptData(new { userRelation = (int)relation }));
        // Every friend request is refused with an UNKNOWN error.
        server.On("SendFriendRequest", r => Server.Error(new JObject { ["error"] = "UNKNOWN" }));
        World.Find<LeaderboardViewController>().leaderboardGrid.GetComponentsInChildren<LeaderboardItem>()[0].OnItemClicked();
        Run();
        UserProfileController profile = World.Find<UserProfileController>();

        EventDelegate.Execute(profile.profileButton.onClick);
        Run();
        // Closing the error popup leaves the button enabled again.
        World.Find<PopupController>().OkButtonPressed();
        Assert.True(profile.profileButton.isEnabled);

        profile.GoBack();
        Run(0.5f);
        // The same profile is reopened, now as a friend's.
        relation = Friends;
        World.Find<LeaderboardViewController>().leaderboardGrid.GetComponentsInChildren<LeaderboardItem>()[0].OnItemClicked();
        Run();
        EventDelegate.Execute(profile.profileButton.onClick);
        Run(0.5f);

        // Only the refused request was sent; the friend's button opened matchmaking.
        Assert.Single(server.Sent("SendFriendRequest"));
        Assert.NotNull(GameObject.Find("MatchMakingScreen"));
        // Opening the profile twice leaves one handler on the request-sent event.
        Assert.Single(UserSocialDataManager.GetUserSocialDataManager().requestSentEvent.GetInvocationList());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Bracket "3" is Bronze with Silver next; "0" is Platinum with no next; no bracket opens no
    /// rank modal.
    /// </summary>
    [Theory]
    [InlineData("3", "You're in Bronze Rank! | Next rank: [b]Silver[/b]")]
    [InlineData("0", "You're in Platinum Rank!")]
    [InlineData(null, null)]
    public void MyRankButtonShowsMyBracketAndTheNext(string bracket, string rank)
    {
        Server server = Games.SignedIn(Ann);
        Stats(server, new { userId = "u1", leaderBoardBracket = bracket });
        MyProfileController profile = MyProfile();

        EventDelegate.Execute(((UIButton)Kit.Get(profile, "rankButton")).onClick);
        Run(0.2f);

        MyRankModal modal = World.Find<MyRankModal>();
        // All the modal's label texts joined by " | ", or null with no modal.
        Assert.Equal(rank, modal == null ? null : string.Join(" | ", modal.GetComponentsInChildren<UILabel>().Select(l => l.text)));
        // Unranked: the ranked mode's offer instead.
        Assert.Equal(bracket == null, World.Find<RankedModePopup>() != null);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 9. rank ----

    [Fact]
    public void BuyingRankedMakesANewRankedPlayer()
    {
        Server server = Games.SignedIn(Ann);
        // Rank 0 in the ranked leaderboard means the buyer has no ranked entry yet.
        server.On(".GetLeaderboardEntriesRequest", r => new { RankLeaderboard = new { userId = "u1", rank = 0, RankingValue = 0 } });

        Buy(StoreScreenController.RankedId);

        // The purchase asks for the RankLeaderboard entry.
        Assert.Equal(new List<string> { "RankLeaderboard" }, server.Sent(".GetLeaderboardEntriesRequest").Last().GetStringList("leaderboards"));
        // Rank 0 leads to one SetNewRankedPlayer.
        Assert.Single(server.Sent("SetNewRankedPlayer"));
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(3, 1)]
    [InlineData(0, 0)]
    public void RankedPlayerSigningInGetsRankedMode(int rank, int ranked)
    {
        // The rank is answered at sign-in; rank 3 is above 0.
        Server server = Games.SignedIn(Ann, s => s.On(".GetLeaderboardEntriesRequest",
            r => new { RankLeaderboard = new { userId = "u1", rank, RankingValue = 0 } }));

        // Rank 3 grants ranked mode in the saved pref and sends an UpdateUser with purchasedRank
        // 1; rank 0 grants nothing.
        Assert.Equal(ranked, PlayerPrefs.GetInt("RankedModePurchased", 0));
        Assert.Equal(ranked == 1, server.Sent("UpdateUser").Any(u => (int)JObject.Parse(u.GetString("UserObj"))["scriptData"]["purchasedRank"] == 1));
        // Sign-in never sends SetNewRankedPlayer, even for rank 0.
        Assert.Empty(server.Sent("SetNewRankedPlayer"));
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 10. push ----

    [Fact]
    public void PushTokenIsRegisteredOnceSignedIn()
    {
        Server server = World.Fresh().AnswersMenu();
        WWW.Responder = www => ("", null, null);
        PlayerPrefs.SetInt("TutorialDisplayed", 1);
        server.Users["u1"] = Ann;
        // The sign-in request is answered with the stored player.
        server.On(".AuthenticationRequest", r => server.Users["u1"]);
        World.Start(() => Show.ActiveScreen() == "BoardingScreen");
        // The push ids arrive before sign-in; nothing is registered until the player signs in.
        OneSignal.GiveIds("os1", "tok-77");
        Run(0.5f);
        Assert.Empty(server.Sent(".PushRegistrationRequest"));

        LandingScreenUIController landing = World.Find<LandingScreenUIController>();
        landing.ToogleAuthenticationTabs("LoginTab");
        landing.emailId.value = "u1@mail.test";
        landing.password.value = "secret123";
        // Login completes and the saved token is then registered.
        landing.AuthenticateUser("LoginButton");
        World.Until(() => server.Sent(".PushRegistrationRequest").Count > 0);

        GSData sent = server.Sent(".PushRegistrationRequest").Single();
        // The token is registered for FCM and saved to PlayerPrefs under deviceToken.
        Assert.Equal(("FCM", "tok-77"), (sent.GetString("deviceOS"), sent.GetString("pushId")));
        Assert.Equal("tok-77", PlayerPrefs.GetString("deviceToken"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OpeningAGamesNotificationOpensThatGame()
    {
        Server server = Games.SignedIn(Ann);
        server.Users["u3"] = Cid;
        server.On("GetGameByChallengeId", r => Server.ScriptData(new { GameData = Games.Game("g1", "u1", "u3") }));

        // A notification with a game id and an opponent id fetches that game and loads the
        // Scrabble scene.
        OneSignal.OpenNotification(new Dictionary<string, object> { ["gameId"] = "g1", ["opponentId"] = "u3" });
        World.Until(() => SceneManager.GetActiveScene().name == "Scrabble");
        Run();

        Assert.Null(Show.Loader());

        Assert.Equal("g1", server.Sent("GetGameByChallengeId").Single().GetString("challengeId"));
        Assert.Equal("Scrabble", SceneManager.GetActiveScene().name);
        Assert.Equal("g1", World.Find<GamePlayManager>().currentGame.id);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NotificationWithoutItsOpponentOpensNothing()
    {
        Server server = Games.SignedIn(Ann);

        // No opponentId in the data, so the notification is ignored.
        OneSignal.OpenNotification(new Dictionary<string, object> { ["gameId"] = "g1" });
        Run(0.5f);

        // The menu scene stays and no game is fetched.
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Empty(server.Sent("GetGameByChallengeId"));
    }
}
