using MivoNor.Utils;
using GameSparks.Api.Messages;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class for managing Sessions in the game
/// </summary>
public class SessionManager : MonoSingleton<SessionManager>
{
    bool m_isSessionTerminated = false;

    /// <summary>
    /// The termination listener is added once and never removed.
    /// </summary>
    protected override void Init()
    {
        SubscribeToEvents();
    }

    /// <summary>
    /// Subscribe to listen to session termination from Gamesparks
    /// </summary>
    void SubscribeToEvents()
    {
        SessionTerminatedMessage.Listener += SessionTerminated;
    }

    void SessionTerminated(SessionTerminatedMessage message)
    {
        Debug.LogError(" session termination message is "+message.BaseData.JSON);
        m_isSessionTerminated = true;
        // Subscribed before showing so the Ok press reaches PopupButtonPressed.
        PopupManager.Instance.pressedButton += PopupButtonPressed;
        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.SessionTerminationAlert);
    }

    public void PopupButtonPressed(bool yes)
    {
        // Removed first so the teardown runs once per termination message.
        PopupManager.Instance.pressedButton -= PopupButtonPressed;
        Debug.Log(" session termination ok pressed");
        // The flag limits the teardown to presses that follow a termination.
        if (m_isSessionTerminated)
        {
            m_isSessionTerminated = false;
            PopupManager.Instance.ShowPopup(false);
            GS.Reset();

            // Log out from Facebook as well, to prevent relink issues across multiple users.
            Facebook.Unity.FB.LogOut();
            FileOperationsManager.CreateFileOperationsManager().DeleAllFiles(FileOperationsManager.CreateFileOperationsManager().ProfileImagesPath);
            UserSocialDataManager.GetUserSocialDataManager().ClearData();

            // Scene 0 is reloaded only after GameSparks, Facebook, cached profile images and
            // social data have been cleared.
            SceneManager.LoadScene(0);
        }
    }


 }
