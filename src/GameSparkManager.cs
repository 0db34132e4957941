/*
 * Listens for the backend SDK's availability and authentication events, and shows a connecting
 * loader until availability is reported. When the service is unavailable, a connectivity check
 * runs, and a failed check shows an internet alert. Pressing the alert's button leaves the game
 * scene for the tab bar scene. CheckAppVersion separately asks the server for its app version and
 * shows a popup when it differs from the client constant.
 */
using MivoNor.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

public class GameSparkManager : MonoSingleton<GameSparkManager>
{
    /// <summary>
    /// Flags set by the callbacks. hasCheckedVersion turns true only after a version reply without
    /// errors.
    /// </summary>
    private bool hasCheckedVersion;
    private bool hasLoggedIn;
    private bool isAvailable;

    protected void Start()
    {
        GS.GameSparksAvailable += this.HandleGameSparksAvailable;
        GS.GameSparksAuthenticated += this.HandleGameSparksAuthenticated;

        MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Trying to connect to the internet");
    }

    protected void OnDestroy()
    {
        GS.GameSparksAvailable -= this.HandleGameSparksAvailable;
        GS.GameSparksAuthenticated -= this.HandleGameSparksAuthenticated;
    }

    private void HandleGameSparksAvailable(bool isGSAvailable)
    {
        isAvailable = isGSAvailable;
        MonoSingleton<LoadingManager>.Instance.ShowLoading(false);

        if (!isAvailable)
        {
            StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus) =>
                                                                                 {
                                                                                     if (!internetStatus)
                                                                                     {
                                                                                         Debug.LogError("gamesparks time out");
                                                                                         PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert);
                                                                                         // Removing before adding keeps repeated unavailable
                                                                                         // events from stacking the handler, so one press
                                                                                         // runs it once.
                                                                                         PopupManager.Instance.pressedButton -= HandleNoInternet;
                                                                                         PopupManager.Instance.pressedButton += HandleNoInternet;
                                                                                     }
                                                                                 }));
        }
    }

    void HandleNoInternet(bool state)
    {
        // Outside the game scene the handler stays subscribed and does nothing, so it also handles
        // later presses.
        if (SceneManager.GetActiveScene().name == "Scrabble")
        {
            PopupManager.Instance.pressedButton -= HandleNoInternet;
            SceneManager.LoadScene((int)GameScreen.Tabbar);
        }
    }

    private void HandleGameSparksAuthenticated(string obj)
    {
        hasLoggedIn = true;
    }

    public void CheckAppVersion()
    {
        new LogEventRequest_GetAppVersion().Send(
            (response) =>
            {
                if (!response.HasErrors)
                {
                    hasCheckedVersion = true;
                    string currentAppVersion = response.ScriptData.GetString("AppVersion");

                    // Uses exact string comparison, so any difference from serverCodeVersion shows
                    // the popup.
                    if (!currentAppVersion.Equals(GameConstants.serverCodeVersion))
                    {
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, "New version available");
                    }
                }
            });
    }
}
