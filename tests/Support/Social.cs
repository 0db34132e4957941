// For the social and profile tests: pages of players as GetFriends and GetUsers answer them
// (GetUsersResponse), a signed-in start on the friends tab, and a player's card as the player sees it.
using System.Linq;
using Newtonsoft.Json.Linq;

public static class Social
{
    /// <summary>Page current of total: the users, and for a search each one's relation.</summary>
    public static object Page(int current, int total, JObject[] users, params UserConstants.UserType[] relations)
    {
        return Server.ScriptData(new { currentPage = current, totalPages = total, userList = users, friendTypeData = relations.Select(t => (int)t) });
    }

    /// <summary>Signed in as me (Ann, u1, by default; the web answers) on the friends tab; the server holds
    /// these friend requests and friends, an array a page.</summary>
    public static Server Friends(JObject[][] requests, JObject[][] friends, JObject me = null)
    {
        Server server = Games.SignedIn(me ?? Games.Player("u1", "Ann"));
        UnityEngine.WWW.Responder = www => ("", null, null);
        return server.OpenFriends(requests, friends);
    }

    public static Server OpenFriends(this Server server, JObject[][] requests, JObject[][] friends)
    {
        server.On("GetFriends", r =>
        {
            JObject[][] pages = r.GetString("dataType") == "FriendRequest" ? requests : friends;
            int page = (int)r.GetInt("offset");
            return Page(page, pages.Length, page <= pages.Length ? pages[page - 1] : new JObject[0]);
        });
        MenuUIController.Instance.ActivateFriendsTab();
        World.Until(() => false, 1f);
        return server;
    }

    /// <summary>A card: the name, then the action its relation offers (add, play, respond, sent, profile).</summary>
    public static string Card(UserConainerPopulateUiController card)
    {
        string action = card.addButton.activeSelf ? "add" : card.playButton.activeSelf ? "play"
            : card.respondRequest.activeSelf ? "respond" : card.sentRequestText.activeSelf ? "sent"
            : card.viewProfile.activeSelf ? "profile" : "-";
        return card.userName.text + ":" + action;
    }

    /// <summary>The friends tab's rows in order: "requests" (header), "friends" (separator) or a card.</summary>
    public static string[] FriendRows()
    {
        return World.Find<FriendsTabUIController>().tableHandler.itemList.Select(row => row.GetComponent<FriendsContainerUIController>())
            .Select(row => row.friendRequestText.activeSelf ? "requests" : row.friendSeparatorSection.activeSelf ? "friends"
                : Card(row.userContainer.GetComponent<UserConainerPopulateUiController>())).ToArray();
    }

    public static UserConainerPopulateUiController FriendCard(string name)
    {
        return World.Find<FriendsTabUIController>().GetComponentsInChildren<UserConainerPopulateUiController>().First(c => c.userName.text == name);
    }
}
