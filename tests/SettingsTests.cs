// Settings: sound, notifications, contact, log out, and a session ended by
// another login.
using System.IO;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test signs in player u1, opens the settings screen through Settings() and then drives its
/// buttons, popups and server pushes. It checks what ends up in PlayerPrefs, in the requests the
/// scripted server received, in the active scene and screen, and in the GameSparks session.
/// Settings() must run first in every test because it sets the server field that the later handler
/// overrides and sent-request checks use.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// The scripted server of the running test, set by Settings(); tests add handlers to it and
    /// read the requests it received.
    /// </summary>
    Server server;

    /// <summary>A signed-in player (u1, with friend Bob) on the settings screen; the web answers.</summary>
    SettingUIController Settings()
    {
        // GetFriends answers by dataType: "Friends" returns friend u2 on a single page, and any
        // other type returns an empty list with zero pages, so the social data ends with one
        // friend and no requests.
        server = Games.SignedIn(Server.User("u1", "Ann"), s => s.On("GetFriends", r => Server.ScriptData(r.GetString("dataType") == "Friends"
            ? new { userList = new[] { Server.User("u2", "Bob") }, totalPages = 1, currentPage = 1 }
            : new { userList = new object[0], totalPages = 0, currentPage = 1 })));
        // Every web request gets an empty answer with no error, so log out sees a connection; the
        // offline theory row sets the responder to null and then gets the connection popup
        // instead.
        WWW.Responder = www => ("", null, null);
        MenuUIController.Instance.ActivateSettingTab();
        // Until returns whether its condition came true, so a settings screen that never opens
        // fails here rather than in a later, less clear assert.
        Assert.True(World.Until(() => Show.ActiveScreen() == "SettingScreen"));
        return World.Find<SettingUIController>();
    }

    static string SavedPicture()
    {
        // Builds the same profile images folder the app stores pictures in; CreateDirectory does
        // nothing when it already exists.
        string folder = Application.persistentDataPath + "/" + FileOperationsManager.CreateFileOperationsManager().ProfileImagesPath;
        Directory.CreateDirectory(folder);
        // One byte is enough: the log out tests only check that the file is gone afterwards.
        File.WriteAllBytes(folder + "/u2.png", new byte[] { 1 });
        return folder + "/u2.png";
    }

    [Fact]
    public void SoundOffThenOnIsStoredAndMutes()
    {
        SettingUIController settings = Settings();

        // Sound starts on, so the first toggle turns it off: the pref goes to 0, the volume to 0
        // and the off icon is shown.
        settings.ToggleMusic();
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.Equal(0f, SoundManager.instance.audioSource.volume);
        Assert.True(settings.soundOff.activeSelf);
        Assert.False(settings.soundOn.activeSelf);

        // A second toggle restores the pref and full volume and raises no popup.
        settings.ToggleMusic();
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.Equal(1f, SoundManager.instance.audioSource.volume);
        Assert.True(settings.soundOn.activeSelf);
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NotificationsOffThenOnAreSentWithTheUser()
    {
        SettingUIController settings = Settings();

        // Each toggle sends UpdateUser with the whole user as JSON in UserObj, and the
        // notification flag travels inside it.
        settings.ToggleNotification();
        // The request goes out asynchronously, so the test waits for it before reading it.
        World.Until(() => server.Sent("UpdateUser").Count == 1);
        Assert.Contains("\"IsNotificationOn\":false", server.Sent("UpdateUser")[0].GetString("UserObj"));
        Assert.Equal(0, PlayerPrefs.GetInt("notification"));
        Assert.True(settings.notificationOff.activeSelf);
        Assert.False(settings.notificationOn.activeSelf);

        settings.ToggleNotification();
        // Waiting for a count of 2 keeps the second toggle's request apart from the first.
        World.Until(() => server.Sent("UpdateUser").Count == 2);
        Assert.Contains("\"IsNotificationOn\":true", server.Sent("UpdateUser")[1].GetString("UserObj"));
        Assert.True(settings.notificationOn.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ContactOpensTheMail()
    {
        Settings().ContactAdmin();

        Assert.Equal("mailto:admin@feedback.example?subject=POW Feedback", Application.LastOpenedURL);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LogOutForgetsTheSessionAndShowsSignIn()
    {
        SettingUIController settings = Settings();
        // Waiting until one friend has loaded means the empty friend list checked after log out
        // was cleared by the log out, not simply never filled.
        Assert.True(World.Until(() => UserSocialDataManager.GetUserSocialDataManager().friends.Count == 1));
        string picture = SavedPicture();

        // Log out first asks for confirmation; nothing is cleared until Yes is pressed.
        settings.PerformLogout();
        Assert.Equal("Are you sure you want to logout? | Logout | Cancel", Show.Popup());
        World.Find<PopupController>().YesButtonPressed();
        // The wait needs both the scene load and the boarding screen; the scene name alone could
        // match before the screen is shown.
        World.Until(() => SceneManager.GetActiveScene().name == "LoginScene" && Show.ActiveScreen() == "BoardingScreen");

        Assert.Equal("BoardingScreen", Show.ActiveScreen());
        Assert.False(GS.Authenticated);
        // Log out deletes the stored profile pictures as well as ending the session.
        Assert.False(File.Exists(picture));
        Assert.Empty(UserSocialDataManager.GetUserSocialDataManager().friends);
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Row one cancels while online and row two confirms while offline; in both the session, scene
    /// and screen stay as they were, and only the offline row leaves a popup.
    /// </summary>
    [Theory]
    [InlineData(false, true, null)]
    [InlineData(true, false, "Please check your internet connection | OK")]
    public void LogOutCancelledOrOfflineKeepsTheSession(bool confirm, bool online, string popup)
    {
        SettingUIController settings = Settings();
        if (!online)
            WWW.Responder = null;

        settings.PerformLogout();
        if (confirm)
            World.Find<PopupController>().YesButtonPressed();
        else
            World.Find<PopupController>().NoButtonPressed();
        // Runs a full second so that any late scene change or popup would show up in the asserts
        // below.
        World.Until(() => false, 1f);

        Assert.Equal(popup, Show.Popup());
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Equal("SettingScreen", Show.ActiveScreen());
        Assert.True(GS.Authenticated);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A cancelled log out is not done by the OK of a later popup.</summary>
    [Fact]
    public void LogOutCancelledThenAnotherPopupsOkKeepsTheSession()
    {
        SettingUIController settings = Settings();
        // A failing UpdateUser makes the notification toggle raise an error popup, so the OK
        // pressed below belongs to a popup opened after the cancelled log out.
        server.On("UpdateUser", r => Server.Error(new { error = "UNKNOWN" }));
        settings.PerformLogout();
        World.Find<PopupController>().NoButtonPressed();

        settings.ToggleNotification();
        World.Until(() => Show.Popup() != null);
        Assert.Equal("Something went wrong. | OK", Show.Popup());
        World.Find<PopupController>().OkButtonPressed();
        World.Until(() => false, 1f);

        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.True(GS.Authenticated);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SessionEndedElsewhereSignsOutOnOk()
    {
        SettingUIController settings = Settings();
        Assert.True(World.Until(() => UserSocialDataManager.GetUserSocialDataManager().friends.Count == 1));
        string picture = SavedPicture();

        // Pushes a session-terminated message as if the server had sent it.
        GSServer.Push(GSServer.Parse("{\"@class\":\".SessionTerminatedMessage\"}"));
        World.Until(() => Show.Popup() != null);
        Assert.Equal("Another user logged in with the same credentials | OK", Show.Popup());
        // The player stays in the menu until the popup is answered.
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);

        // Only OK signs out, and it clears the same things an ordinary log out does.
        World.Find<PopupController>().OkButtonPressed();
        World.Until(() => SceneManager.GetActiveScene().name == "LoginScene" && Show.ActiveScreen() == "BoardingScreen");

        Assert.Equal("BoardingScreen", Show.ActiveScreen());
        Assert.False(GS.Authenticated);
        Assert.False(File.Exists(picture));
        Assert.Empty(UserSocialDataManager.GetUserSocialDataManager().friends);
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }
}
