/*
 * Shows and hides one shared loading overlay, built from a prefab under the scene object named "UI
 * Root" the first time it is needed and reused after that. ShowLoading finds the root, then the
 * overlay and its LoadingController, and then switches it on or off. When showing, it sets
 * rotation, opacity, the message and matchmaking mode according to the loader type.
 */
using UnityEngine;
using MivoNor.Utils;

/// <summary>
/// Class for managing Loading screens in the game
/// </summary>
public class LoadingManager : MonoSingleton<LoadingManager> {

    public enum LoaderType { Game, Menu, Default, MatchMaking, Transparent };
    public GameObject loadingScreenPrefab;
    public LoadingController m_LoadingController;

    GameObject m_UiRoot;
    GameObject m_LoadingScreen;

    //Find the Parent of the loadingScreen
    void FindRoot() {
		if (m_UiRoot == null) {
			m_UiRoot = GameObject.Find("UI Root");
		}
	}

    //The the loadingController for the loadingPrefab 
    void FindLoader()
    {
        // Must run after FindRoot, because the overlay is parented to m_UiRoot. It is instantiated
        // once, and its controller is cached with it.
        if (m_LoadingScreen == null)
        {
            m_LoadingScreen = NGUITools.AddChild(m_UiRoot, loadingScreenPrefab);
            m_LoadingController = m_LoadingScreen.GetComponent<LoadingController>();
        }
    }

    //Show Loading
    public void ShowLoading(bool status, string message = "Please wait...", LoaderType loaderType = LoaderType.Default, bool forGameLoading = false, bool makeTransparent = false)
    {
        FindRoot();
        // This runs even when hiding, so a first call with status false still instantiates the
        // overlay before switching it off.
        FindLoader();

        if (!status)
        {
            m_LoadingScreen.SetActive(false);
            return;
        }
        else
        {
            m_LoadingScreen.SetActive(true);
            CheckForRotation();
            // Opacity is reset on every show so an earlier call's setting does not carry over.
            // Only Default sets it again, from forGameLoading.
            m_LoadingController.MakeOpaque(false);
            switch (loaderType)
            {
                // Game and Menu only show the overlay with the reset opacity. The message and
                // matchmaking state stay as the previous call left them.
                case LoaderType.Game:
                    break;
                case LoaderType.Menu:
                   
                    break;
                case LoaderType.Default:
                    m_LoadingController.MakeOpaque(forGameLoading);
                    m_LoadingController.ShowMessage(message);
                    m_LoadingController.ActivateMatchmakingLoading(false);
                    break;
                case LoaderType.MatchMaking:
                    m_LoadingController.ActivateMatchmakingLoading(true);
                    // Matchmaking passes an empty first text and puts the message in the second
                    // argument.
                    m_LoadingController.ShowMessage(string.Empty, message);
                    break;
                case LoaderType.Transparent:
                    m_LoadingController.MakeTransparent(true);
                    m_LoadingController.ShowMessage(message);
                    m_LoadingController.ActivateMatchmakingLoading(false);
                    break;
                default:
                    
                    break;
            }

        }
    }

    private void CheckForRotation()
    {
        GameObject gamePlayManagerObject = GameObject.Find("GamePlayManager");
        GameObject gameOverPanel = GameObject.Find("GameOver_Panel");
        GameObject userProfileNonFriend = GameObject.Find(ScreenPrefabNames.NonFriendProfileScreen);

        // Without a GamePlayManager in the scene, rotation is left as it was. On a 15x21 board the
        // parent is rotated unless the game-over panel or the non-friend profile screen is active.
        if (gamePlayManagerObject!=null)
        {
            GamePlayManager gamePlayManager = gamePlayManagerObject.GetComponent<GamePlayManager>();

            if (gamePlayManager.currentGame.boardSize == "15x21")
            {
                if (!NGUITools.GetActive(gameOverPanel) && !NGUITools.GetActive(userProfileNonFriend))
                {
                    m_LoadingController.RotateParent(true);
                }
                else
                {
                    m_LoadingController.RotateParent(false);
                }
            }
            else
            {
                m_LoadingController.RotateParent(false);
            }
        }
    }
}
