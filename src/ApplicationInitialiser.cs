/*
 * Sends the app to its first screen according to the GameSparks login state. Awake caps the frame
 * rate, and OnEnable listens for GameSparks authentication. A non-empty user id makes
 * UserRegistrationManager fetch that user, and its userRegisterdEvent then picks profile editing,
 * password reset, or the tab bar scene. An empty id, or GameSparks being available but
 * unauthenticated (polled in Update), leads to ShowNextScreen, which opens the tutorial or
 * boarding screen once. OnDisable removes both subscriptions and resets the first starting screen
 * name.
 */
using MivoNor.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

//this class acts as Entry point for the application
public class ApplicationInitialiser : MonoBehaviour
{
    bool tokenSent;
    /// <summary>
    /// Set by the first ShowNextScreen call, so Update's per-frame polling and the empty-id
    /// callback cause at most one transition.
    /// </summary>
    bool nextScreenShown;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void OnEnable()
    {
        GameSparks.Core.GS.GameSparksAuthenticated += GamesparkInitializedCallback;
    }

    void Update()
    {
        // This is checked every frame; ShowNextScreen acts once, while GameSparks is available but
        // not authenticated.
        if (GameSparks.Core.GS.Available && !GameSparks.Core.GS.Authenticated)
        {
            ShowNextScreen();
        }
    }

    void OnDisable()
    {
        GameSparks.Core.GS.GameSparksAuthenticated -= GamesparkInitializedCallback;
        MonoSingleton<UserRegistrationManager>.Instance.userRegisterdEvent -= UserAuthenticatedCallback;
        // Index 0 of the static starting-screen list is put back to the boarding screen whenever
        // this component is disabled.
        ScreenTransitionManager.StartingScreenName[0] = ScreenPrefabNames.BoardingScreen;
    }

    void GamesparkInitializedCallback(string userId)
    {
        if (userId != null && !userId.Equals(string.Empty))
        {
           
            MonoSingleton<UserRegistrationManager>.Instance.GetUserById(userId);            
            
            // Removing before adding keeps exactly one subscription even if GameSparks reports
            // authentication more than once.
            MonoSingleton<UserRegistrationManager>.Instance.userRegisterdEvent -= UserAuthenticatedCallback;
            MonoSingleton<UserRegistrationManager>.Instance.userRegisterdEvent += UserAuthenticatedCallback;
        }
        else
        {
            Debug.Log("GamesparkInitializedCallback ");
            ShowNextScreen();
        }
    }

    void UserAuthenticatedCallback()
    {
        // The empty display name is checked before the reset flag, so a user with both goes to
        // profile editing first. Each screen branch also triggers the app version check, but the
        // tab bar branch does not.
        if (MonoSingleton<UserRegistrationManager>.Instance.currentUser.displayName.Equals(string.Empty))
        {
            string nextScreenName = ScreenPrefabNames.ProfileEditScreen;
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(nextScreenName);

            MonoSingleton<GameSparkManager>.Instance.CheckAppVersion();
        }
        else if (MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.IsResetPassword)
        {
            string nextScreenName = ScreenPrefabNames.ResetPasswordScreen;
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(nextScreenName);
            MonoSingleton<GameSparkManager>.Instance.CheckAppVersion();
        }
        else
        {
            // CurrentScreen is set before the scene loads; the scene is chosen by the build index
            // that GameScreen.Tabbar casts to.
            ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen;
            SceneManager.LoadScene((int)GameScreen.Tabbar);
        }
    }

    void ShowNextScreen()
    {
        if (nextScreenShown)
            return;
        nextScreenShown = true;
        // Only the presence of the key matters, not its stored value; the tutorial transition
        // passes true as the extra argument.
        if (PlayerPrefs.HasKey("TutorialDisplayed"))
        {
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.BoardingScreen);
        }
        else
        {
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.TutorialScreen, true);
        }
    }

    void DebugUnlockPurchases(int state)
    {
        // Writes the same state value to all five purchase keys.
        PlayerPrefs.SetInt("AdsPurchased", state);
        PlayerPrefs.SetInt("Board15x21Purchased", state);
        PlayerPrefs.SetInt("ChallengeModePurchased", state);
        PlayerPrefs.SetInt("RankedModePurchased", state);
        PlayerPrefs.SetInt("PackagePurchased", state);
    }
}
