/*
 * Shows one leaderboard row: rank, name, a frame chosen by bracket number, and a profile picture
 * loaded through DownloadAndCacheImages. While enabled, it listens for finished downloads and
 * reloads the picture when the user id matches. A click opens the non-friend profile screen for
 * that player, except on the current user's own row.
 */
using UnityEngine;
using MivoNor.Utils;

public class LeaderboardItem : MonoBehaviour 
{
    public UILabel rankLabel;
    public UITexture profilePic;
    public ProfileFrame profileFrame;
    public UILabel nameLabel;
    
    public UserModel user;
    public Texture defaultTexture;
    public string defaultImageName;

    public LeaderboardEntryModel entryData;

    private UserConstants.UserType m_userType;
    private UserSocialDataManager m_userSocialDataManagerObject;

    void Awake()
    {
        m_userSocialDataManagerObject = UserSocialDataManager.GetUserSocialDataManager();
    }

    void OnEnable()
    {
        DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownloaded;
    }

    void OnDisable()
    {
        DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownloaded;
    }

    public void PopulateCard(LeaderboardEntryModel entry)
    {
        entryData = entry;
        rankLabel.text = entry.rank.ToString();
        nameLabel.text = entry.player.displayName;
        profileFrame.SetFrame(entry.bracketNumber);
        user = entry.player;

        // With a null URL no load is requested, so the texture keeps whatever it showed before.
        if (user.scriptData.profilePicURL != null)
            DownloadAndCacheImages.instance.LoadImageFromFile(profilePic, defaultTexture, user.scriptData.profilePicURL, user.userId, defaultImageName);
    }

    void OnImageDownloaded(string uId) 
    {
        // Downloads for any user raise this event; only a matching id triggers a reload from the
        // cache.
        if (user.userId.Equals(uId)) 
        {
            DownloadAndCacheImages.instance.LoadImageFromFile(profilePic, defaultTexture, user.scriptData.profilePicURL, user.userId, defaultImageName);
        }
    }

    public void OnItemClicked()
    {
        // Clicking your own row does nothing.
        if (user.userId == MonoSingleton<UserRegistrationManager>.Instance.currentUser.userId)
            return;

        m_userSocialDataManagerObject.selectedUserObject = user;
        m_userSocialDataManagerObject.selectedUserType = UserConstants.UserType.Unkown;
        // The bracket is stored statically so the profile screen opened next can read it.
        LeaderboardViewController.bracket = entryData.bracketNumber;
        ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.NonFriendProfileScreen, false, true);
    }
}
