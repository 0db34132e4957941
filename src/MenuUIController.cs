/*
 * Drives the main menu's bottom tab bar and the purchase and friend prompts shown over it. Each
 * Activate method plays a sound, restyles the tab buttons through ToggleSprites, moves to that
 * tab's screen and shows the bar, but only if that tab is not already current. OnUpdatedStats
 * reads the purchase-prompt flags from PlayerPrefs, then ShowIAPModals requests user stats, and
 * OnGetUserStats decides on the challenge prompt. Regaining focus, or a stats result that opened
 * no prompt, goes to CheckFriendsAndInvites, which asks for friend requests and shows their count
 * in a popup.
 */
using System;
using MivoNor.Utils;
using UnityEngine;
using UnityEngine.Serialization;


public class MenuUIController : MonoSingleton<MenuUIController>
{
    public enum MenuTabs
    {
        None,
        Games_Tab,
        Leaderboard_Tab,
        Friends_Tab,
        Profile_Tab,
        Setting_Tab,
        MatchMaking_Tab,
        Store_Tab
    }

    public UIButton myGamesButton;
    public UIButton leaderboardButton;
    public UIButton profileButton;
    public UIButton friendsButton;
    public UIButton settingButton;
    public UIButton storeButton;
    /// <summary>
    /// Taken in Init, and fetched again by ShowIAPModals when still null.
    /// </summary>
    UserProfileManager userProfileManager;
    UserSocialDataManager m_userSocialDataManagerObject;
    bool showRankedModal, showChallengeModal;
    /// <summary>
    /// Set when a purchase prompt is shown during one ShowIAPModals pass, so that pass shows no
    /// second prompt and no friend popup.
    /// </summary>
    bool modalOpened;

    /// <summary>
    /// Guards every Activate method, so pressing the current tab again does nothing until
    /// Show(false) sets this back to None.
    /// </summary>
    public MenuTabs currentActiveTab;

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            CheckFriendsAndInvites();
        }
    }

    protected override void Init()
    {
        base.Init();
        // Sets the games-tab look even when ActivateGamesTab below skips its body because
        // currentActiveTab is already Games_Tab.
        ToggleSprites("your_games_active", "leaderboard_inactive", "profile-inactive", "friends_Inactive", "store_inactive");
        ActivateGamesTab();
        userProfileManager = UserProfileManager.GetUserProfileManager();
        m_userSocialDataManagerObject = UserSocialDataManager.GetUserSocialDataManager();
    }
    /// <summary>
    /// ShowFriendPopup is subscribed once, however often a focus regain or stats callback calls
    /// this; OnDestroy releases it.
    /// </summary>
    public void CheckFriendsAndInvites()
    {
        GamesTabUIController.Instance.CheckLatestInvitationTime();
        m_userSocialDataManagerObject.friendsSearchCompleteEvent -= ShowFriendPopup;
        m_userSocialDataManagerObject.friendsSearchCompleteEvent += ShowFriendPopup;
        // ShowFriendPopup, subscribed above, runs when friendsSearchCompleteEvent fires.
        m_userSocialDataManagerObject.GetFriendRequest(1);
    }
    /// <summary>
    /// Both arguments are ignored, so the popup shows the current friendRequest count even when the
    /// search reported errors.
    /// </summary>
    void ShowFriendPopup(string requestType, bool hasErrors)
    {
        PopupManager.Instance.ShowFriendPopup(m_userSocialDataManagerObject.friendRequest.Count);
    }
    void OnDestroy()
    {
        UserSocialDataManager.GetUserSocialDataManager().friendsSearchCompleteEvent -= ShowFriendPopup;
    }
    public void ShowIAPModals()
    {
        // Cleared at the start of each pass, so a prompt from an earlier pass does not block this
        // one.
        modalOpened = false;
        UserStatsModel userStats = new UserStatsModel();
    if (userProfileManager == null)
        {
            userProfileManager = UserProfileManager.GetUserProfileManager();
       }
        userProfileManager.GetUserStats(UserRegistrationManager.Instance.currentUser, userStats, OnGetUserStats);
        // The ranked prompt needs the flag set by OnUpdatedStats and a current rating of at least
        // RatingBeforeRankPopup. Writing 0 to showRankIAP stops later OnUpdatedStats calls from
        // turning the flag back on.
        if (showRankedModal && UserRegistrationManager.Instance.currentUser.scriptData.rating >= PopupManager.Instance.RatingBeforeRankPopup)
        {
            PopupManager.Instance.ShowRankedPopup();
            PlayerPrefs.SetInt("showRankIAP", 0);
            showRankedModal = false;
            modalOpened = true;
        }
    }
    public void OnUpdatedStats(string status)
    {
        if (status == "success")
        {
            // A prompt is due only while it was never dismissed and its mode was never bought.
            // With neither key stored, the defaults 1 and 0 make both flags true. Any status other
            // than "success" keeps the flags from the last successful call.
            showChallengeModal = PlayerPrefs.GetInt("showChallengeIAP", 1) == 1 && PlayerPrefs.GetInt("ChallengeModePurchased", 0) == 0;
            showRankedModal = PlayerPrefs.GetInt("showRankIAP", 1) == 1 && PlayerPrefs.GetInt("RankedModePurchased", 0) == 0;
        }

        ShowIAPModals();
    }

    /// <summary>
    /// The bracket is copied from userStats only when the request succeeded.
    /// </summary>
    void OnGetUserStats(UserStatsModel userStats, string status)
    {
        if (status == "success")
            UserRegistrationManager.Instance.PlayerLeaderboardBracket = userStats.leaderBoardBracket;

        // A ranked prompt already opened in this pass blocks this one. Otherwise the challenge
        // prompt needs at least WinsBeforeChallengePopup games won, and writing 0 to
        // showChallengeIAP keeps it from coming back.
        if (!modalOpened && showChallengeModal && userStats.gamesWon >= PopupManager.Instance.WinsBeforeChallengePopup)
        {
            PopupManager.Instance.ShowChallengePopup();
            PlayerPrefs.SetInt("showChallengeIAP", 0);
            showChallengeModal = false;
            modalOpened = true;
        }

        // The friend-request check runs only when no purchase prompt was opened, so the two popups
        // are not stacked.
        if (!modalOpened)
        {
            CheckFriendsAndInvites();
        }
    }
    public void ActivateGamesTab()
    {
        if (currentActiveTab != MenuTabs.Games_Tab)
        {
            SoundManager.instance.PlaySound(13);
            currentActiveTab = MenuTabs.Games_Tab;
            ToggleSprites("your_games_active", "leaderboard_inactive", "profile-inactive", "friends_Inactive", "store_inactive");
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.GamesScreen);
            Show(true);
        }
        
    }
    public void ActivateLeaderboardTab()
    {
        if (currentActiveTab != MenuTabs.Leaderboard_Tab)
        {
            SoundManager.instance.PlaySound(14);
            leaderboardButton.normalSprite = "leaderboard_active";
            ToggleSprites("your_games_Inactive", "leaderboard_active", "profile-inactive", "friends_Inactive", "store_inactive");
            currentActiveTab = MenuTabs.Leaderboard_Tab;
            
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.LeaderboardScreen);
            Show(true);
        }

    }
    public void ActivateFriendsTab()
    {
        if (currentActiveTab != MenuTabs.Friends_Tab)
        {
            SoundManager.instance.PlaySound(15);
            currentActiveTab = MenuTabs.Friends_Tab;
            ToggleSprites("your_games_Inactive", "leaderboard_inactive", "profile-inactive", "friends_active", "store_inactive");
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.UserFriendScreen);
            Show(true);
        }

    }
    public void ActivateProfileTab()
    {
        if (currentActiveTab != MenuTabs.Profile_Tab)
        {
            SoundManager.instance.PlaySound(16);
            currentActiveTab = MenuTabs.Profile_Tab;
            ToggleSprites("your_games_Inactive", "leaderboard_inactive", "profile_active", "friends_Inactive", "store_inactive");
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.ProfileScreen);
            Show(true);
        }

    }
    public void ActivateSettingTab()
    {
        if (currentActiveTab != MenuTabs.Setting_Tab)
        {
            SoundManager.instance.PlaySound(17);
            currentActiveTab = MenuTabs.Setting_Tab;
            ToggleSprites("your_games_Inactive", "leaderboard_inactive", "profile-inactive", "friends_Inactive", "settings_active");
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.SettingScreen);
            Show(true);
        }
    }

    public void ActivateStoreTab()
    {
        if (currentActiveTab != MenuTabs.Store_Tab)
        {
            SoundManager.instance.PlaySound(17);
            currentActiveTab = MenuTabs.Store_Tab;
            ToggleSprites("your_games_Inactive", "leaderboard_inactive", "profile-inactive", "friends_Inactive", "store_active");
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.StoreScreen);
            Show(true);
        }
    }

    /// <summary>
    /// The fifth name goes to the store button and the setting button is never restyled here, so
    /// ActivateSettingTab's "settings_active" lands on storeButton.
    /// </summary>
    public void ToggleSprites(string myGameSpriteName, string leaderboardSpriteName, string profileSpriteName, string friendSpriteName, string storeSpriteName)
    {
        myGamesButton.normalSprite = myGameSpriteName;
        leaderboardButton.normalSprite = leaderboardSpriteName;
        profileButton.normalSprite = profileSpriteName;
        friendsButton.normalSprite = friendSpriteName;
        storeButton.normalSprite = storeSpriteName;
    }

    /// <summary>
    /// Hiding resets the current tab to None, so after the bar is shown again the first Activate
    /// call works even for the tab that was last open.
    /// </summary>
    public void Show(bool show)
    {
        gameObject.SetActive(show);
        if (!show)
        {
            currentActiveTab = MenuTabs.None;
        }
    }
}
