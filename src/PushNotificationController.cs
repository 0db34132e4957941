/*
 * Connects OneSignal push notifications to the game's user and game flow. Once the user
 * registration manager raises its registered event, the OneSignal ids are fetched. After the menu
 * scene is active, the registration id is stored in PlayerPrefs and handed to that manager as the
 * push token. Opening a notification outside the Scrabble scene that names both a game and an
 * opponent starts that game, with the ids kept in two fields between the check and the start. A
 * notification for the game already on screen is kept from showing while the app is in focus.
 */
using UnityEngine;
using MivoNor.Utils;
using System.Collections;
using UnityEngine.SceneManagement;

public class PushNotificationController : MonoSingleton<PushNotificationController>
{
    private bool wasTokenSent;
    private string challengeId;
    private string opponentId;

    // Use this for initialization
    protected void Start()
    {
        // The handler has to be subscribed before the registration event is raised, or no token is
        // fetched for that registration.
        MonoSingleton<UserRegistrationManager>.Instance.userRegisterdEvent += HandleUserAuthenticated;

        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
            .HandleNotificationOpened(HandleNotificationOpened)
            .HandleNotificationReceived(HandleNotificationReceived)
            .EndInit();
    }

    private void HandleUserAuthenticated()
    {
        FetchPNToken();
    }

    private void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        if (CheckNotificationForGame(result))
            GoToGame();
    }

    private void HandleNotificationReceived(OSNotification notification)
    {
        Debug.Log("PNC::HandleNotificationReceived");

        if (notification.isAppInFocus)
        {
            Debug.Log("PNC::App is in focus");

            if (SceneManager.GetActiveScene().name == "Scrabble")
            {
                Debug.Log("PNC::App is in game scene");

                if (notification.payload.additionalData.ContainsKey("gameId"))
                {
                    string gameId = (string)notification.payload.additionalData["gameId"];
                    Debug.Log("PNC::Notification has gameId: " + gameId);

                    // Both checks are needed: an empty id never suppresses a notification, and
                    // only the challenge currently being played is silenced, so any other game's
                    // notice shows normally.
                    if (!string.IsNullOrEmpty(gameId) && GamePlayManager.currentChallengeId == gameId)
                    {
                        Debug.Log("PNC::gameId matches current");

                        // All three flags are set so the notification is marked as neither
                        // displayed nor shown.
                        notification.displayType = OSNotification.DisplayType.None;
                        notification.silentNotification = true;
                        notification.shown = false;
                    }
                }
            }
        }
    }

    private void FetchPNToken()
    {
        OneSignal.IdsAvailable((userId, registrationId) => {
            Debug.Log(string.Format("User Id: {0} Reg Id: {1}", userId, registrationId));
            StartCoroutine(CR_WaitForRegistrationManager(registrationId));
        });
    }

    IEnumerator CR_WaitForRegistrationManager(string token)
    {
        // Polled every frame until the menu scene is active, so a token that arrives while another
        // scene is loaded is held until then.
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "MenuScene");

        // A null or empty registration id leaves the stored token and the manager untouched.
        if (!string.IsNullOrEmpty(token))
        {
            PlayerPrefs.SetString("deviceToken", token);
            MonoSingleton<UserRegistrationManager>.Instance.SetPushToken("FCM");
        }
    }

    /// <summary>
    /// Also fills challengeId and opponentId, which GoToGame reads, so it has to be called first.
    /// Inside the Scrabble scene it returns false before touching the fields; otherwise it returns
    /// true only when the payload carried non-empty values for both "gameId" and "opponentId".
    /// </summary>
    public bool CheckNotificationForGame(OSNotificationOpenedResult result)
    {
        if (SceneManager.GetActiveScene().name == "Scrabble")
            return false;

        challengeId = string.Empty;
        opponentId = string.Empty;

        foreach (var additionalData in result.notification.payload.additionalData)
        {
            if (additionalData.Key == "gameId")
                challengeId = (string)additionalData.Value;
            else if (additionalData.Key == "opponentId")
                opponentId = (string)additionalData.Value;
        }
        if (!string.IsNullOrEmpty(challengeId) && !string.IsNullOrEmpty(opponentId))
            return true;

        return false;
    }

    public void GoToGame()
    {
        // Copied to a local because the field is cleared below; the copy keeps the id for
        // SetGameAndStart.
        string challengeId = this.challengeId;
        GamePlayManager.PlayersInfo gameInfo = new GamePlayManager.PlayersInfo();
        gameInfo.opponentId = this.opponentId;
        gameInfo.playerId = MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId;
        gameInfo.playersName = MonoSingleton<UserRegistrationManager>.Instance.currentUser.displayName;
        gameInfo.playerPicUrl = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.profilePicURL;
        gameInfo.playerRating = MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.rating;

        // Clearing both fields means a later GoToGame without a fresh check starts with empty ids.
        this.opponentId = string.Empty;
        this.challengeId = string.Empty;

        GamePlayManager.SetGameAndStart(challengeId, gameInfo);
    }
}
