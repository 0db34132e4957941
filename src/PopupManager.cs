/*
 * Owns one reusable popup, built under "UI Root" the first time it is needed, plus IAP and rank
 * modals that are instantiated fresh on each request. Callers open the popup with ShowPopup(true,
 * ...) and may pass a callback, which is added to pressedButton. The popup's buttons call
 * PressedButton, which raises that event with true for Yes and Ok and false for No. The invite and
 * friend callbacks close the popup through ShowPopup(false, ...) with themselves as the callback,
 * which removes them again. Invite and friend popups are skipped when the count is unchanged or
 * the player is already viewing that list.
 */
using MivoNor.Utils;
using System;
using UnityEngine;


public class PopupManager : MonoSingleton<PopupManager> {

    public GameObject popupPrefab;
    public enum PopupType { YesNo, Ok, Warning, Blocker }
    public enum ButtonAction { Yes, No, Ok}

    public event Action<bool> pressedButton;


    /// <summary>
    /// Thresholds set in the inspector and exposed read-only; the defaults are 4, 30, 2 and 550.
    /// </summary>
    [Header("Settings")]
    [SerializeField]int adsBeforeFirstNoAds=4;
    public int AdsBeforeFirstNoAds
    {
        get
        {
            return adsBeforeFirstNoAds;
        }
    }

    [SerializeField] int adsBeforeNoAdsPopup=30;
    public int AdsBeforeNoAdsPopUp
    {
        get
        {
            return adsBeforeNoAdsPopup;
        }
    }

    [SerializeField] int winsBeforeChallengePopup=2;
    public int WinsBeforeChallengePopup
    {
        get
        {
            return winsBeforeChallengePopup;
        }
    }

    [SerializeField] int ratingBeforeRankPopup = 550;
    public int RatingBeforeRankPopup
    {
        get
        {
            return ratingBeforeRankPopup;
        }
    }

    /// <summary>
    /// Holds the last invite count that produced a popup, so a repeated count shows nothing. After
    /// a popup for 3, another 3 is ignored, while 4 shows a new popup.
    /// </summary>
    public int PrevGameInvites { get; set; }

    
    public int PrevFriendInvites { get; set; }

 


    [Header("IAP Modals")]
    [SerializeField] GameObject NoAdsIAPModal;
    [SerializeField] GameObject ChallengeModeIAPModal;
    [SerializeField] GameObject RankedModeIAPModal;

    GameObject m_Popup;
	GameObject m_UiRoot ;

    GameObject m_IAPPopup;
    PopupController m_PopupController;


	void FindRoot(){
		if (m_UiRoot == null) {
			m_UiRoot = GameObject.Find ("UI Root");
		}
	}

	void FindPopup(){
		if (m_Popup == null) {
			// Created once and left inactive, so the first ShowPopup(true) passes the
			// activeInHierarchy check and fills in the contents.
			m_Popup = NGUITools.AddChild(m_UiRoot.gameObject,popupPrefab);
			m_PopupController = m_Popup.GetComponent<PopupController> ();
            NGUITools.SetActive(m_Popup, false);
        }

	}

    public void ShowAdsPopup()
    {
        SoundManager.instance.PlaySound(60);
        
        FindRoot();
        // Each call instantiates a new modal; m_IAPPopup keeps only the latest one.
        m_IAPPopup = NGUITools.AddChild(m_UiRoot.gameObject, NoAdsIAPModal);
    }

    public void ShowChallengePopup()
    {
        SoundManager.instance.PlaySound(60);
        FindRoot();
        m_IAPPopup = NGUITools.AddChild(m_UiRoot.gameObject, ChallengeModeIAPModal);
    }

    public void ShowRankedPopup()
    {
        SoundManager.instance.PlaySound(60);
        FindRoot();
        m_IAPPopup = NGUITools.AddChild(m_UiRoot.gameObject, RankedModeIAPModal);
    }

    [SerializeField] GameObject MyRankModal;

    public void ShowMyRankPopup(int rank)
    {
        FindRoot();
        m_IAPPopup = NGUITools.AddChild(m_UiRoot.gameObject, MyRankModal);
        // The rank is passed to the new instance's MyRankModal component right after it is
        // created.
        MyRankModal myRankModal = m_IAPPopup.GetComponent<MyRankModal>();
        myRankModal.Show(rank);
    }

    public void ShowInvitePopup(int inviteCount)
    {
        if (inviteCount>0 && PrevGameInvites != inviteCount)
        {
            // This amounts to: not on the games screen, or on it with the invitations list closed.
            if (!ScreenTransitionManager.CurrentScreen.Equals(ScreenPrefabNames.GamesScreen) || 
                (ScreenTransitionManager.CurrentScreen.Equals(ScreenPrefabNames.GamesScreen) && !GamesTabUIController.Instance.isInvitationsOpen))
            {
                SoundManager.instance.PlaySound(60);
                FindRoot();

                string message = inviteCount == 1 ? string.Format("You have {0} game invitation. Please go to the Invitations Tab", inviteCount)
                                                  : string.Format("You have {0} game invitations. Please go to the Invitations Tab", inviteCount);
                // The count is recorded only when the popup is requested. A count skipped while
                // invitations were open will still show on a later call if it is new then.
                PrevGameInvites = inviteCount;
                ShowPopup(true, PopupType.YesNo, message, "Go to Invites", "Close", "OK", true, GoToInvites);
            }
           
        }
    }

    void GoToInvites(bool buttonValue)
    {
        if (buttonValue)
        {
            MenuUIController.Instance.ActivateGamesTab();
            GamesTabUIController.Instance.ShowInvitations();
        }
        // Closing with the same method that was subscribed removes it from pressedButton, so it
        // does not fire for later popups.
        ShowPopup(false, PopupType.Ok, string.Empty, "Yes", "No", "OK", true, GoToInvites);
    }


    public void ShowFriendPopup(int inviteCount)
    {
        // Friend requests are suppressed only on the friends screen, and the count must differ
        // from the last one shown.
        if (inviteCount > 0 && inviteCount != PrevFriendInvites && !ScreenTransitionManager.CurrentScreen.Equals(ScreenPrefabNames.UserFriendScreen))
        {
            PrevFriendInvites = inviteCount;
            SoundManager.instance.PlaySound(60);
            FindRoot();
        
            string message = inviteCount == 1 ? string.Format("You have {0} friend request. Please go to the Friends Tab", inviteCount)
                                              : string.Format("You have {0} friend requests. Please go to the Friends Tab", inviteCount);
            ShowPopup(true, PopupType.YesNo, message, "Go to Friends", "Close", "OK", true, GoToFriends);
        }
    }

    void GoToFriends(bool buttonValue)
    {
        if (buttonValue)
        {
            MenuUIController.Instance.ActivateFriendsTab();
        }
        ShowPopup(false, PopupType.Ok, string.Empty, "Yes", "No", "OK", true, GoToFriends);
    }





    public void ShowPopup (bool status, PopupType popupType = PopupType.Ok, string message = "", string yesText = "Yes", string noText = "No", string okText = "OK", bool playSound = true, Action<bool> onPressedButton = null)
	{
		FindRoot ();
		FindPopup ();

        if (status)
        {
            if (playSound)
            {
                // This exact message text selects sound 62 instead of 60; any change to the text
                // falls back to 60.
                if (message == "Congrats on your POWer Play!\nYou scored 40 bonus points!")
                {
                    SoundManager.instance.PlaySound(62);
                }
                else
                {
                    SoundManager.instance.PlaySound(60);
                }
                
            }

            // If the popup is already open, the new message and callback are ignored and the open
            // popup stays unchanged.
            if (!m_Popup.activeInHierarchy)
            {
                m_Popup.SetActive(true);
                CheckForRotation();
                // Opening a popup hides the loading overlay, so error paths elsewhere rely on the
                // popup alone to clear the loader.
                LoadingManager.Instance.ShowLoading(false);

                if (onPressedButton!=null)
                {
                    pressedButton += onPressedButton;
                }
                m_PopupController.UpdateContents(popupType, message, yesText, noText, okText);
            }
        }
        else if (!status)
        {
            // Only the callback passed here is removed; ShowPopup(false) without a callback leaves
            // subscribers attached.
            if (onPressedButton != null)
            {
                pressedButton -= onPressedButton;
            }
            m_Popup.SetActive(false);
        }
       

	}

    public void PressedButton(ButtonAction buttonAction)
    {
        switch (buttonAction)
        {
            // Yes and No leave the popup open, and closing it is up to the subscribed callback. Ok
            // hides it here after notifying listeners.
            case ButtonAction.Yes:
                pressedButton(true);
                break;
            case ButtonAction.No:
                SoundManager.instance.PlaySound(20);
                pressedButton(false);
                break;
            case ButtonAction.Ok:
                if (pressedButton!=null)
                {
                    pressedButton(true);
                }
                ShowPopup(false);
                break;
            default:
                break;
        }
    }


    private void CheckForRotation()
    {
        GameObject gamePlayManagerObject = GameObject.Find("GamePlayManager");
        GameObject gameOverPanel = GameObject.Find("GameOver_Panel");

        if (gamePlayManagerObject != null)
        {
            GamePlayManager gamePlayManager = gamePlayManagerObject.GetComponent<GamePlayManager>();

            // Rotated on a 15x21 board unless the game-over panel is active; with no
            // GamePlayManager in the scene, rotation is not touched.
            if(gamePlayManager.currentGame.boardSize == "15x21")
            {
                if (gameOverPanel!=null && gameOverPanel.activeInHierarchy)
                {
                    m_PopupController.RotateParent(false);
                }
                else
                {
                    m_PopupController.RotateParent(true);
                }
                
            }
            else
            {
                m_PopupController.RotateParent(false);
            }

        }

    }
}
