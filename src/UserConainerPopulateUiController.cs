/*
 * Fills one user card in a list. PopulateUserContainer stores the user and its list index, loads
 * the picture, name, country and bracket, and uses the user type to choose which single action
 * control to show. The add and respond buttons call the shared UserSocialDataManager. Each call
 * first subscribes a handler to that call's result event, and the handler removes itself. On a
 * result the handler updates the manager's lists at m_index and redraws the card. Play and card
 * clicks pass the user to matchmaking or a profile screen. When disabled, the card destroys a
 * non-default picture texture and drops its handlers.
 */
using System;
using System.Collections.Generic;
using MivoNor.Utils;
using UnityEngine;
public class UserConainerPopulateUiController : MonoBehaviour
{
    public UITexture profilePic;
    public ProfileFrame profileFrame;
    public Texture defaultImage;
    public UILabel userName;
    public UILabel userCountry;
    public UILabel userBracket;
    public GameObject addButton;
    public GameObject playButton;
    public GameObject sentRequestText;
    public GameObject respondRequest;
    public GameObject viewProfile;
    /// <summary>
    /// When present, its index is kept equal to the card's list index.
    /// </summary>
    public ScrollItemPositionTracker scrollItemPositionTrackerObject;
    public string defaultImageName;
    public CsvReader csvReader;
    public GameObject bracketDivider;

    UserSocialDataManager m_userSocialDataManagerObject;
    public UserModel m_userObject;
    /// <summary>
    /// Position of this user in the list the card was built from; used to index searchedUsersType
    /// and passed to RespondFriendRequest.
    /// </summary>
    int m_index;
    UserConstants.UserType m_userType;

    void Awake()
    {
        m_userSocialDataManagerObject = UserSocialDataManager.GetUserSocialDataManager();
        // Looked up by object name on Awake, so any value set in the inspector is replaced.
        csvReader = GameObject.Find("CsvReader").GetComponent<CsvReader>();
    }

    void OnEnable()
    {
        // Every enabled card hears every image download; OnImageDownload filters by user id.
        DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownload;
    }

    void OnDisable()
    {
        DestroyTexture();
        DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownload;
        m_userSocialDataManagerObject.requestSentEvent -= OnFriendRequestSent;
        m_userSocialDataManagerObject.friendRequestRespondEvent -= OnFriendRequestResponded;
    }

    void OnImageDownload(string userId)
    {
        // Reloads from the cache once this card's user picture has been downloaded.
        if (userId.Equals(m_userObject.userId))
        {
            DownloadAndCacheImages.instance.LoadImageFromFile(profilePic, defaultImage, m_userObject.scriptData.profilePicURL, m_userObject.userId, defaultImageName);
        }
    }

    public void PopulateUserContainer(UserModel userModel, UserConstants.UserType userType, int index)
    {
        // A card can be refilled with another user, and this stops a pending send result from
        // changing the refilled card.
        m_userSocialDataManagerObject.requestSentEvent -= OnFriendRequestSent;
        if (scrollItemPositionTrackerObject != null)
        {
            scrollItemPositionTrackerObject.index = index;
        }

        m_index = index;
        m_userObject = userModel;

        DownloadAndCacheImages.instance.LoadImageFromFile(profilePic, defaultImage, userModel.scriptData.profilePicURL, userModel.userId, defaultImageName);

        userName.text = userModel.displayName;
        userCountry.text = userModel.scriptData.location.country;

        // The frame receives the raw bracket string, even when it is "null" or empty.
        profileFrame.SetFrame(userModel.leaderBoardBracket);
        // The literal "null" or an empty string hides the bracket label and divider. Otherwise the
        // string is parsed as a number; for example "3" gives the name for bracket 3.
        if (userModel.leaderBoardBracket != "null" && !String.IsNullOrEmpty(userModel.leaderBoardBracket))
        {
            userBracket.text = GameConstants.GetBracketNameFromNumber(int.Parse(userModel.leaderBoardBracket));
            NGUITools.SetActive(userBracket.gameObject, true);
            NGUITools.SetActive(bracketDivider, true);
        }
        else
        {
            NGUITools.SetActive(userBracket.gameObject, false);
            NGUITools.SetActive(bracketDivider, false);
        }

        ChangeUiBasedOnUserType(userType);
    }

    void ChangeUiBasedOnUserType(UserConstants.UserType userType)
    {
        m_userType = userType;

        // Each known type shows exactly one control: Friends shows play, FriendRequest shows
        // respond, RequestSent shows the sent text, NonFriend shows add and CurrentUser shows view
        // profile. Other values leave the controls unchanged.
        switch (userType)
        {
            case UserConstants.UserType.Friends:
                ToggleSelectionOptions(false, true, false, false, false);
                break;
            case UserConstants.UserType.FriendRequest:
                ToggleSelectionOptions(false, false, true, false, false);
                break;
            case UserConstants.UserType.RequestSent:
                ToggleSelectionOptions(false, false, false, true, false);
                break;
            case UserConstants.UserType.NonFriend:
                ToggleSelectionOptions(true, false, false, false, false);
                break;
            case UserConstants.UserType.CurrentUser:
                ToggleSelectionOptions(false, false, false, false, true);
                break;
            default:
                break;
        }
    }

    void ToggleSelectionOptions(bool isAddButtonActive, bool isPlayButtonActive, bool isRespondRequestActive, bool isSentRequestActive, bool isViewProfileActive)
    {
        addButton.SetActive(isAddButtonActive);
        playButton.SetActive(isPlayButtonActive);
        respondRequest.SetActive(isRespondRequestActive);
        sentRequestText.SetActive(isSentRequestActive);
        viewProfile.SetActive(isViewProfileActive);
    }

    public void SendFriendRequest()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.responseclick);
        // The handler is subscribed just before the send so only this card reacts; it removes
        // itself on the result.
        m_userSocialDataManagerObject.requestSentEvent += OnFriendRequestSent;
        m_userSocialDataManagerObject.SendFriendRequest(m_userObject.displayName, m_userObject.userId);
    }

    public void RespondFriendRequest(string buttonName)
    {
        // Subscribed on each press; OnFriendRequestResponded removes it after handling the result.
        m_userSocialDataManagerObject.friendRequestRespondEvent += OnFriendRequestResponded;
        List<UserModel> userList = null;
        // On the friend screen m_index points into friendRequest; on any other screen it points
        // into searchedUsers.
        if (ScreenTransitionManager.CurrentScreen.Equals(ScreenPrefabNames.UserFriendScreen))
        {
            userList = m_userSocialDataManagerObject.friendRequest;
        }
        else
        {
            userList = m_userSocialDataManagerObject.searchedUsers;
        }

        // "AcceptRequest" sends response 0; any other button name sends 1.
        if (buttonName.Equals("AcceptRequest"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundEffectId.medals);
            m_userSocialDataManagerObject.RespondFriendRequest(m_userObject, 0, userList, m_index);
        }
        else
        {
            SoundManager.instance.PlaySound(SoundManager.SoundEffectId.countdownsuddendeath2);
            m_userSocialDataManagerObject.RespondFriendRequest(m_userObject, 1, userList, m_index);
        }
    }

    void OnFriendRequestSent(string status)
    {
        m_userSocialDataManagerObject.requestSentEvent -= OnFriendRequestSent;
        // A failed send leaves the card unchanged, so the add button stays.
        if (status.Equals("success"))
        {
            if (ScreenTransitionManager.CurrentScreen.Equals(ScreenPrefabNames.SearchUserScreen))
            {
                // On the search screen the new state is stored at m_index, so a card rebuilt from
                // that list shows the sent state.
                m_userSocialDataManagerObject.searchedUsersType[m_index] = (int)UserConstants.UserType.RequestSent;
            }
            ChangeUiBasedOnUserType(UserConstants.UserType.RequestSent);
        }
    }

    void OnFriendRequestResponded(UserConstants.UserType userType)
    {
        Debug.Log("OnFriendRequestResponded userType" + userType);
        if (ScreenTransitionManager.CurrentScreen.Equals(ScreenPrefabNames.SearchUserScreen))
        {
            m_userSocialDataManagerObject.searchedUsersType[m_index] = (int)userType;
        }

        //Remove the answered request from the friend request list
        if (m_userSocialDataManagerObject.friendRequest.Contains(m_userObject))
        {
            m_userSocialDataManagerObject.friendRequest.Remove(m_userObject);
            Debug.Log("Object removed from friend request");
            PopupManager.Instance.PrevFriendInvites--;

            //Add the object to friends list if the user is accepted
            if (userType == UserConstants.UserType.Friends)
            {
                m_userSocialDataManagerObject.friends.Add(m_userObject);
            }
        }
        ChangeUiBasedOnUserType(userType);

        m_userSocialDataManagerObject.friendRequestRespondEvent -= OnFriendRequestResponded;
    }

    public void OnPlayClicked()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.clickpositive);

        // Static fields are set before the screen changes, so the matchmaking screen can read
        // them.
        MatchMakingPanelController.invite = true;
        MatchMakingPanelController.selectedUser = m_userObject;
        ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.MatchMakingScreen, false, true);
        MenuUIController.Instance.Show(false);
    }

    public void OnCardClicked()
    {
        Debug.Log("Card Clicked and user type is " + m_userType);

        // Your own card opens your profile tab. Any other card stores the user and type for
        // NonFriendProfileScreen.
        if(m_userType == UserConstants.UserType.CurrentUser)
        {
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.ProfileScreen, false, true);
            MenuUIController.Instance.ActivateProfileTab();            
        }
        else
        {
            m_userSocialDataManagerObject.selectedUserObject = m_userObject;
            m_userSocialDataManagerObject.selectedUserType = m_userType;
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.NonFriendProfileScreen, false, true);
        }
    }

    void DestroyTexture()
    {
        // A texture named defaultImageName is never destroyed, so the shared default survives;
        // other picture textures are freed.
        if (profilePic != null && profilePic.mainTexture != null && !profilePic.mainTexture.name.Equals(defaultImageName))
        {
            DestroyImmediate(profilePic.mainTexture);
        }
    }
}
