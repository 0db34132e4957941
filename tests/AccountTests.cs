// Start and account jobs: the start's routing of a saved session, the tutorial,
// register, log in, forgot password, the reset after a temporary password, and the profile's name.
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test starts from World.Fresh, directly or through a helper. It scripts the server's answers
/// with server.On, calls controller methods as the buttons would, and finishes by checking that
/// Engine.Exceptions stayed empty.
/// </summary>
public class AccountTests
{
    /// <summary>A returning player (tutorial seen, no session) on the sign-in screen; the web answers.</summary>
    static Server Boarding()
    {
        Server server = World.Fresh().AnswersMenu();
        // Every web request gets an answer with no error. SignUpRefusedIsNeverSent clears this
        // responder to reach the "Please check your internet connection" popup.
        WWW.Responder = www => ("", null, null);
        // With the flag at 1 the tutorial is skipped. Without it, as in the tutorial tests, the
        // tutorial is the first screen shown.
        PlayerPrefs.SetInt("TutorialDisplayed", 1);
        World.Start(() => Show.ActiveScreen() == "BoardingScreen");
        return server;
    }

    /// <summary>Types into the sign-in fields and presses button ("SignupButton" or "LoginButton").</summary>
    static void Press(string button, string email, string password, string confirm = "")
    {
        // Only log-in switches tabs before pressing. Sign-up presses its button on the tab already
        // showing.
        LandingScreenUIController landing = World.Find<LandingScreenUIController>();
        if (button == "LoginButton")
            landing.ToogleAuthenticationTabs("LoginTab");
        landing.emailId.value = email;
        landing.password.value = password;
        // Confirm is filled on every press, even for log-in, where it stays empty and is not
        // compared.
        landing.confirmpassword.value = confirm;
        // The button's name picks the request: "SignupButton" sends .RegistrationRequest and
        // "LoginButton" sends .AuthenticationRequest, as the tests' sent requests show.
        landing.AuthenticateUser(button);
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    // ---- 1. start routing of a saved session ----

    [Theory]
    [InlineData("", false, "LoginScene", "ProfileEditScreen")]
    [InlineData("Ann", true, "LoginScene", "ResetPasswordScreen")]
    [InlineData("Ann", false, "MenuScene", "GamesScreen")]
    public void SavedSessionFetchesTheUserAndRoutesOn(string name, bool reset, string scene, string screen)
    {
        Server server = World.Fresh();
        PlayerPrefs.SetInt("TutorialDisplayed", 1);
        // The saved session makes the start fetch user "u1" with GetUserById instead of stopping
        // on the sign-in screen.
        GSServer.SaveSession("u1");
        // The three rows trace the routing. An empty name goes to ProfileEditScreen. A name with
        // IsResetPassword true goes to ResetPasswordScreen, still in LoginScene. A name without
        // the flag goes to GamesScreen in MenuScene.
        server.Users["u1"] = Server.User("u1", name, new { IsResetPassword = reset });
        server.AnswersMenu();

        World.Start(() => Scene() == scene && Show.ActiveScreen() == screen);
        // The condition is never true, so this waits the whole second. A later reroute or popup
        // would then show up in the asserts below.
        World.Until(() => false, 1f);

        Assert.Equal(scene, Scene());
        Assert.Equal(screen, Show.ActiveScreen());
        // Single also proves the user was fetched exactly once.
        Assert.Equal("u1", server.Sent("GetUserById").Single().GetString("userId"));
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 2. tutorial ----

    [Fact]
    public void TutorialPagesOnThenGotItShowsBoarding()
    {
        // No TutorialDisplayed flag is set here, so the start shows the tutorial.
        World.Fresh();
        World.Start(() => Show.ActiveScreen() == "OnboardingTutorial");
        TutorialUIController tutorial = World.Find<TutorialUIController>();

        tutorial.ShowNextScreen();
        Assert.Equal(new[] { false, true, false }, tutorial.tutorialScreens.Select(p => p.activeSelf));
        // Moving to the second of three pages does not yet store the flag.
        Assert.False(PlayerPrefs.HasKey("TutorialDisplayed"));

        tutorial.ShowNextScreen();
        Assert.Equal(new[] { false, false, true }, tutorial.pageIndicators.Select(p => p.activeSelf));
        Assert.Equal("Got it", tutorial.nextButtonLabel.text);
        Assert.False(tutorial.skipButton.activeSelf);
        // Reaching the last page is what counts as seen. The flag is stored, Next reads "Got it"
        // and Skip is hidden.
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialDisplayed"));

        tutorial.ShowNextScreen();
        World.Until(() => false, 0.5f);
        Assert.Equal("BoardingScreen", Show.ActiveScreen());
        // Leaving destroys the tutorial object rather than only hiding it.
        Assert.Null(GameObject.Find("OnboardingTutorial"));
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TutorialSkipStoresItSeenAndShowsBoarding()
    {
        World.Fresh();
        World.Start(() => Show.ActiveScreen() == "OnboardingTutorial");

        // Skipping from the first page stores the flag just as reaching the last page does.
        World.Find<TutorialUIController>().SkipTutorial();
        World.Until(() => false, 0.5f);

        Assert.Equal(1, PlayerPrefs.GetInt("TutorialDisplayed"));
        Assert.Equal("BoardingScreen", Show.ActiveScreen());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 3. register, 4. log in ----

    [Fact]
    public void RegisterSendsTheEmailAndTheNewUserMakesAProfile()
    {
        Server server = Boarding();
        // The registration answer is a user with an empty name, which routes to ProfileEditScreen
        // like the first start row.
        server.On(".RegistrationRequest", r => Server.User("u9", ""));

        Press("SignupButton", "Ann@Mail.Test", "secret123", "secret123");
        // The loader is checked right after the press, while the request is still unanswered, and
        // is gone once the profile screen shows.
        Assert.Equal("Please wait...", Show.Loader());
        World.Until(() => Show.ActiveScreen() == "ProfileEditScreen");

        GSData sent = server.Sent(".RegistrationRequest").Single();
        Assert.Equal("ann@mail.test", sent.GetString("userName"));
        Assert.Equal("secret123", sent.GetString("password"));
        // No name is sent on registering; it is set later on the profile screen.
        Assert.Equal("", sent.GetString("displayName"));
        // currentUser takes its id from the registration answer.
        Assert.Equal("u9", UserRegistrationManager.Instance.currentUser.userId);
        Assert.Null(Show.Loader());
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LogInSendsTheDetailsAndOpensTheGames()
    {
        Server server = Boarding();
        server.Users["u1"] = Server.User("u1", "Ann");
        // The answer is a named user with no reset flag, so log-in routes to the games like the
        // third start row.
        server.On(".AuthenticationRequest", r => server.Users["u1"]);

        // The confirm field is left empty: log-in does not compare it.
        Press("LoginButton", "u1@mail.test", "secret123");
        World.Until(() => Scene() == "MenuScene" && Show.ActiveScreen() == "GamesScreen");

        GSData sent = server.Sent(".AuthenticationRequest").Single();
        Assert.Equal("u1@mail.test", sent.GetString("userName"));
        Assert.Equal("secret123", sent.GetString("password"));
        Assert.Equal("MenuScene", Scene());
        Assert.Equal("GamesScreen", Show.ActiveScreen());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Each row breaks one rule and keeps the rest valid. "secret1" has 7 characters, one under the
    /// 8 allowed. "secret124" differs from "secret123" by its last digit. The last row is valid
    /// input sent with no connection.
    /// </summary>
    [Theory]
    [InlineData("annmail.test", "secret123", "secret123", true, "Please enter a valid email")]
    [InlineData("ann@mail.test", "secret1", "secret1", true, "Password can't be less than 8 characters")]
    [InlineData("ann@mail.test", "secret123", "secret124", true, "The entered passwords don't match")]
    [InlineData("ann@mail.test", "secret123", "secret123", false, "Please check your internet connection")]
    public void SignUpRefusedIsNeverSent(string email, string password, string confirm, bool online, string message)
    {
        Server server = Boarding();
        if (!online)
            WWW.Responder = null;

        Press("SignupButton", email, password, confirm);
        World.Until(() => false, 1f);

        // Show.Popup reads as the message followed by " | OK", the popup's single button.
        Assert.Equal(message + " | OK", Show.Popup());
        Assert.Null(Show.Loader());
        Assert.Empty(server.Sent(".RegistrationRequest"));
        Assert.Equal("BoardingScreen", Show.ActiveScreen());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Each row answers with a one-entry error. The key and value pick the message, so "DETAILS"
    /// with "LOCKED" gives the lock-out text, while "DETAILS" with "OTHER", matching nothing
    /// listed, gives "Something went wrong.".
    /// </summary>
    [Theory]
    [InlineData("SignupButton", ".RegistrationRequest", "USERNAME", "TAKEN", "This email has already been used. Kindly try to login.")]
    [InlineData("LoginButton", ".AuthenticationRequest", "DETAILS", "UNRECOGNISED", "Incorrect Username or Password.")]
    [InlineData("LoginButton", ".AuthenticationRequest", "DETAILS", "LOCKED", "Too many incorrect login attempts. You are temporarily locked out from this account.")]
    [InlineData("LoginButton", ".AuthenticationRequest", "error", "timeout", "Please check your internet connection")]
    [InlineData("LoginButton", ".AuthenticationRequest", "DETAILS", "OTHER", "Something went wrong.")]
    public void SignInErrorShowsItsPopup(string button, string request, string key, string value, string message)
    {
        Server server = Boarding();
        server.On(request, r => Server.Error(new Dictionary<string, string> { [key] = value }));

        Press(button, "ann@mail.test", "secret123", "secret123");
        World.Until(() => Show.Popup() != null);

        Assert.Equal(message + " | OK", Show.Popup());
        // Single also shows the failed request was not retried.
        Assert.Single(server.Sent(request));
        Assert.Equal("BoardingScreen", Show.ActiveScreen());

        // Pressing OK closes the popup and leaves the player on the sign-in screen.
        World.Find<PopupController>().OkButtonPressed();
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 5. forgot password ----

    static ForgotPasswordController ForgotPassword(Server server, string answer)
    {
        // Password recovery travels as an .AuthenticationRequest. The server answers with an error
        // whose action text decides what the screen shows.
        server.On(".AuthenticationRequest", r => Server.Error(new { action = answer }));
        World.Find<LandingScreenUIController>().ForgotPasswordClicked();
        World.Until(() => Show.ActiveScreen() == "ForgotPasswordScreen");
        ForgotPasswordController forgot = World.Find<ForgotPasswordController>();
        forgot.emailInput.value = "ann@mail.test";
        forgot.SendForgotPasswordRequest();
        // It first waits until the request has gone out once, then half a second more so the
        // answer is handled before the caller asserts.
        World.Until(() => server.Sent(".AuthenticationRequest").Count == 1);
        World.Until(() => false, 0.5f);
        return forgot;
    }

    [Fact]
    public void ForgotPasswordSentShowsTheRequestReceived()
    {
        Server server = Boarding();

        ForgotPasswordController forgot = ForgotPassword(server, "Password sent to email");

        GSData sent = server.Sent(".AuthenticationRequest").Single();
        Assert.Equal("ann@mail.test", sent.GetString("userName"));
        Assert.Equal("", sent.GetString("password"));
        // The recovery request is told apart from a log-in by its empty password and the
        // "passwordRecoveryRequest" action in scriptData.
        Assert.Equal("passwordRecoveryRequest", sent.GetGSData("scriptData").GetString("action"));
        Assert.Equal("Request received", forgot.headingLabel.text);
        Assert.True(forgot.loginButton.activeSelf);
        // On success the heading changes and the submit button gives way to a login button.
        Assert.False(forgot.submitButton.activeSelf);
        Assert.Null(Show.Popup());
        Assert.Null(Show.Loader());

        forgot.ChangeToBoardingScreen();
        Assert.Equal("BoardingScreen", Show.ActiveScreen());
        // The screen was destroyed on leaving: opening it again shows the request form afresh.
        World.Find<LandingScreenUIController>().ForgotPasswordClicked();
        World.Until(() => Show.ActiveScreen() == "ForgotPasswordScreen");
        Assert.Equal("Forgot password?", World.Find<ForgotPasswordController>().headingLabel.text);
        Assert.True(World.Find<ForgotPasswordController>().submitButton.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ForgotPasswordUnknownEmailShowsItsPopup()
    {
        Server server = Boarding();

        ForgotPasswordController forgot = ForgotPassword(server, "Incorrect email id passed");

        // An unknown email keeps the form: the heading stays "Forgot password?" and the screen
        // stays open behind the popup.
        Assert.Equal("The email address that you entered is not valid. | OK", Show.Popup());
        Assert.Equal("Forgot password?", forgot.headingLabel.text);
        Assert.Equal("ForgotPasswordScreen", Show.ActiveScreen());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 6. reset after a temporary password ----

    static Server ResetPassword()
    {
        Server server = Boarding();
        // Logging in with a temporary password returns a user whose IsResetPassword is true. That
        // flag sends the player to ResetPasswordScreen instead of the games.
        server.Users["u1"] = Server.User("u1", "Ann", new { IsResetPassword = true });
        server.On(".AuthenticationRequest", r => server.Users["u1"]);
        Press("LoginButton", "u1@mail.test", "temporary");
        World.Until(() => Show.ActiveScreen() == "ResetPasswordScreen");
        return server;
    }

    [Fact]
    public void ResetPasswordSendsTheNewOneAndOpensTheGames()
    {
        Server server = ResetPassword();
        // An empty answer carries no error, so the change counts as accepted.
        server.On(".ChangeUserDetailsRequest", r => new { });
        ResetPasswordController reset = World.Find<ResetPasswordController>();
        reset.newPasswordField.value = "newsecret1";
        reset.confirmPasswordField.value = "newsecret1";

        reset.ResetUserPassword();
        World.Until(() => Scene() == "MenuScene" && Show.ActiveScreen() == "GamesScreen");

        GSData sent = server.Sent(".ChangeUserDetailsRequest").Single();
        Assert.Equal("newsecret1", sent.GetString("newPassword"));
        // After a temporary password only the new password is sent.
        // ChangePasswordSendsBothAndGoesBackToSettings shows the settings path sending both.
        Assert.Null(sent.GetString("oldPassword"));
        // The local flag is cleared on success, so the user is no longer sent to the reset screen.
        Assert.False(UserRegistrationManager.Instance.currentUser.scriptData.IsResetPassword);
        Assert.Equal("GamesScreen", Show.ActiveScreen());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The first two rows fail before sending, so error is null and the handler below never runs.
    /// The third row is sent and refused with DETAILS "OTHER".
    /// </summary>
    [Theory]
    [InlineData("newsecret1", "newsecret2", null, "The entered passwords don't match")]
    [InlineData("short", "short", null, "Password can't be less than 8 characters")]
    [InlineData("newsecret1", "newsecret1", "OTHER", "Something went wrong.")]
    public void ResetPasswordRefusedStaysOnTheScreen(string password, string confirm, string error, string message)
    {
        Server server = ResetPassword();
        server.On(".ChangeUserDetailsRequest", r => Server.Error(new { DETAILS = error }));
        ResetPasswordController reset = World.Find<ResetPasswordController>();
        reset.newPasswordField.value = password;
        reset.confirmPasswordField.value = confirm;

        reset.ResetUserPassword();
        World.Until(() => false, 1f);

        Assert.Equal(message + " | OK", Show.Popup());
        // A worked example: the rows with a null error expect 0 requests, and the "OTHER" row
        // expects 1.
        Assert.Equal(error == null ? 0 : 1, server.Sent(".ChangeUserDetailsRequest").Count);
        Assert.Equal("ResetPasswordScreen", Show.ActiveScreen());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Changing a password from settings reuses ResetPasswordController, but through
    /// ChangeUserPassword, which also reads currentPaswordField.
    /// </summary>
    static ResetPasswordController ChangePassword(Server server, object answer)
    {
        server.On(".ChangeUserDetailsRequest", r => answer);
        WWW.Responder = www => ("", null, null);
        MenuUIController.Instance.ActivateSettingTab();
        World.Find<SettingUIController>().ChangePassword();
        // The change screen is checked straight after the tap, with no wait in between.
        Assert.Equal("ChangePasswordScreen", Show.ActiveScreen());
        ResetPasswordController change = World.Find<ResetPasswordController>();
        change.currentPaswordField.value = "secret123";
        change.newPasswordField.value = "newsecret1";
        change.confirmPasswordField.value = "newsecret1";
        change.ChangeUserPassword();
        // Until returns whether its condition was met, so the assert fails if the request never
        // goes out.
        Assert.True(World.Until(() => server.Sent(".ChangeUserDetailsRequest").Count == 1));
        World.Until(() => false, 0.5f);
        return change;
    }

    [Fact]
    public void ChangePasswordSendsBothAndGoesBackToSettings()
    {
        Server server = Games.SignedIn(Server.User("u1", "Ann"));

        ChangePassword(server, new { });

        GSData sent = server.Sent(".ChangeUserDetailsRequest").Single();
        Assert.Equal("newsecret1", sent.GetString("newPassword"));
        Assert.Equal("secret123", sent.GetString("oldPassword"));
        Assert.Equal("SettingScreen", Show.ActiveScreen());
        // On success the player is back on SettingScreen with passwordChangedAlert showing, and
        // the change screen object is destroyed.
        Assert.True(World.Find<SettingUIController>().passwordChangedAlert.activeSelf);
        Assert.Null(GameObject.Find("ChangePasswordScreen"));
        Assert.Null(Show.Loader());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ChangePasswordWrongCurrentOneShowsItsPopup()
    {
        Server server = Games.SignedIn(Server.User("u1", "Ann"));

        ChangePassword(server, Server.Error(new { DETAILS = "UNRECOGNISED" }));

        // The same DETAILS "UNRECOGNISED" that gives "Incorrect Username or Password." on log-in
        // reads here as a wrong current password.
        Assert.Equal("Incorrect current password | OK", Show.Popup());
        Assert.Equal("ChangePasswordScreen", Show.ActiveScreen());
        Assert.Empty(Engine.Exceptions);
    }

    // ---- 7. the profile's name ----

    static Server NewProfile()
    {
        Server server = Boarding();
        // Registering as a user with an empty name leaves the new player on ProfileEditScreen.
        server.On(".RegistrationRequest", r => Server.User("u9", ""));
        Press("SignupButton", "ann@mail.test", "secret123", "secret123");
        World.Until(() => Show.ActiveScreen() == "ProfileEditScreen");
        return server;
    }

    [Fact]
    public void ProfileNameAcceptedIsSetAndMovesOn()
    {
        Server server = NewProfile();
        // The answer echoes the sent name inside userObject. That object becomes currentUser,
        // which is why its displayName reads "Ann99".
        server.On("SetDisplayName", r => Server.ScriptData(new { userObject = Server.User("u9", r.GetString("displayName")) }));
        CreateProfileUIController profile = World.Find<CreateProfileUIController>();
        profile.username.value = "Ann99";

        profile.SetDisplayName();
        // An accepted name moves on to FacebookConnectScreen.
        World.Until(() => Show.ActiveScreen() == "FacebookConnectScreen");

        Assert.Equal("Ann99", server.Sent("SetDisplayName").Single().GetString("displayName"));
        Assert.Equal("Ann99", UserRegistrationManager.Instance.currentUser.displayName);
        Assert.Equal("FacebookConnectScreen", Show.ActiveScreen());
        Assert.Null(Show.Popup());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// "Annabelle99" has 11 characters, one over the 10 allowed. The underscore in "Ann_99" counts
    /// as a special character. An empty name gets the valid-username message.
    /// </summary>
    [Theory]
    [InlineData("Annabelle99", "Username can't be greater than 10 characters")]
    [InlineData("Ann_99", "Username should not contain special characters")]
    [InlineData("", "Please enter a valid username")]
    public void ProfileNameRefusedIsNeverSent(string name, string message)
    {
        Server server = NewProfile();
        CreateProfileUIController profile = World.Find<CreateProfileUIController>();
        profile.username.value = name;

        profile.SetDisplayName();
        World.Until(() => false, 1f);

        Assert.Equal(message + " | OK", Show.Popup());
        // Every refusal happens on the device, so SetDisplayName is never sent.
        Assert.Empty(server.Sent("SetDisplayName"));
        Assert.Equal("ProfileEditScreen", Show.ActiveScreen());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ProfileNameTakenShowsItsPopup()
    {
        Server server = NewProfile();
        // The server refuses with ErrorMessage "name already exists", which the popup turns into
        // the "Username already exists" text.
        server.On("SetDisplayName", r => Server.Error(new { ErrorMessage = "name already exists" }));
        CreateProfileUIController profile = World.Find<CreateProfileUIController>();
        profile.username.value = "Bob";

        profile.SetDisplayName();
        // The wait ends when the popup appears, since the answer arrives asynchronously.
        World.Until(() => Show.Popup() != null);

        Assert.Equal("Username already exists. Please choose another. | OK", Show.Popup());
        Assert.Equal("ProfileEditScreen", Show.ActiveScreen());
        Assert.Empty(Engine.Exceptions);
    }
}
