/*
 * Runs the signed-in user's own profile screen. On enable it subscribes to a user refresh,
 * requests one, turns the loader on and sets the lock overlays from stored purchase flags. When
 * the refresh arrives, CurrentUserDetailsReceived turns the loader off and subscribes to
 * preference-save and upload results. The picture comes from Facebook when the user has a Facebook
 * id and chose that picture, and from the stored URL otherwise. Option buttons write game type,
 * mode and board size into m_selectedUser, and OnDisable sends those preferences to the server.
 * Lock buttons open a store popup and set which store panel to center.
 */
using System;
using MivoNor.Utils;
using UnityEngine;

public class MyProfileController : ProfileUIController
{
    public UIButton uploadButton;
    public UIButton dictionaryButton;
    public UIButton challengeButton;
    public UIButton rankedButton;
    public UIButton unrankedButton;
    public UIButton button15;
    public UIButton button21;
    public UISprite dictionaryBg;
    public UISprite challengeBg;
    public UISprite rankedBg;
    public UISprite unrankedBg;
    public UISprite Bg15;
    public UISprite Bg21;
    /// <summary>
    /// Hidden as soon as any picture is known, so the "add picture" hint shows only while the user
    /// has none.
    /// </summary>
    public UISprite plusProfilePicOption;
    /// <summary>
    /// Picture-source panel: UploadPicture toggles it, each source button closes it, and OnDisable
    /// hides it.
    /// </summary>
    public GameObject uploadObject;
    /// <summary>
    /// Each lock overlay is active while its PlayerPrefs purchase flag is 0; see SetLocks.
    /// </summary>
    public GameObject rankedLocked;
    public GameObject challengeLocked;
    public GameObject board15x21Locked;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed before RefreshUser so an early reply is still handled; the handler removes
        // itself on the first call.
        m_userRegistrationManager.userRefereshed += CurrentUserDetailsReceived;
        m_userRegistrationManager.RefreshUser();
        MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);
        SetLocks();
    }

    public override void GetProfilePicture(UserModel selectedUser)
    {
        // After FbConnect succeeds, this event calls FacebookButtonPressed again, which then finds
        // the id and downloads the picture.
        m_userFacebookConnectManager.facebookStatusChanged += FacebookConnectedEvent;

        // Both a Facebook id and the IsFacebookImageUploaded flag are needed; otherwise the stored
        // URL is loaded, falling back to the default texture.
        if (m_userRegistrationManager.currentUser.scriptData.facebookId != null &&
            m_userRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded)
        {
            DownloadImageFromFacebook(m_userRegistrationManager.currentUser);
            plusProfilePicOption.gameObject.SetActive(false);
        }
        else
        {
            string profilePicURL = m_userRegistrationManager.currentUser.scriptData.profilePicURL;
            DownloadAndCacheImages.instance.LoadImageFromFile(profileTexture, defaultImageTexture, profilePicURL,
                m_userRegistrationManager.currentUser.userId, "DefaultUserImage");
            // An empty URL means only the default image is shown, so the plus option stays
            // visible.
            if (!profilePicURL.Equals(string.Empty))
            {
                plusProfilePicOption.gameObject.SetActive(false);
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        m_userFacebookConnectManager.facebookStatusChanged -= FacebookConnectedEvent;
        // Click handlers only change m_selectedUser in memory; this call is what saves them when
        // the screen closes.
        m_userProfileManagerObject.UpdatePreferencesOnGS(m_selectedUser);
        m_userRegistrationManager.userRefereshed -= CurrentUserDetailsReceived;
        uploadObject.SetActive(false);
        // Removes the handlers added in CurrentUserDetailsReceived, so they never stack across
        // visits.
        UploadFile.instance.fileUploaded -= ShowProfilePicture;
        m_userProfileManagerObject.updatedUserPrefsOnGS -= OnUpdatedUserPrefsOnGS;
    }

    void OnUpdatedUserPrefsOnGS(string status)
    {
        // Any status other than "success" is only logged; the screen is left as it is.
        if (!status.Equals("success"))
        {
            Debug.LogWarning("Something went wrong! Preferences not updated");
        }
    }

    /// <summary>
    /// The chosen Facebook picture, once downloaded and shown, is uploaded so its address goes
    /// to the server with the user.
    /// </summary>
    public override void OnImageDownload(string userId)
    {
        base.OnImageDownload(userId);
        // Uploads only for the shown user and only when the Facebook flag is set; camera and
        // gallery choices clear that flag, so their downloads are not uploaded again here.
        if (userId.Equals(m_selectedUser.userId) && m_userRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded)
        {
            UploadFacebookPicture();
        }
    }

    void UploadFacebookPicture()
    {
        // UploadFile is handed the same texture so it can update it, then uploads what is
        // currently shown.
        UploadFile.instance.profileTexture = profileTexture;
        UploadFile.instance.UploadScreenShot(profileTexture.mainTexture as Texture2D);
    }

    public override void ShowProfilePicture(string downloadURL)
    {
        base.ShowProfilePicture(downloadURL);

        if (!downloadURL.Equals(string.Empty))
        {
            plusProfilePicOption.gameObject.SetActive(false);
        }
    }

    void FacebookConnectedEvent()
    {
        // Reached after a Facebook connect; the repeat call now takes the download branch.
        FacebookButtonPressed();
    }

    public void UploadPicture()
    {
        if (!uploadObject.activeInHierarchy)
        {
            uploadObject.SetActive(true);
        }
        else
        {
            uploadObject.SetActive(false);
        }
    }

    public void CameraButtonPressed()
    {
        uploadObject.SetActive(false);
        UploadFile.instance.profileTexture = profileTexture;
        // Clearing the flag stops OnImageDownload from uploading, and makes GetProfilePicture use
        // the stored URL next time.
        m_userRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded = false;
        // The local file name is derived from the user id.
        UploadFile.instance.CameraSelect(UploadFile.instance.localName(m_userRegistrationManager.currentUser.userId));
    }

    public void GalleryButtonPressed()
    {
        uploadObject.SetActive(false);
        UploadFile.instance.profileTexture = profileTexture;
        m_userRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded = false;
        UploadFile.instance.GallerySelect(UploadFile.instance.localName(m_userRegistrationManager.currentUser.userId));
    }

    public void FacebookButtonPressed()
    {
        uploadObject.SetActive(false);
        MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);
        if (!string.IsNullOrEmpty(m_userRegistrationManager.currentUser.scriptData.facebookId))
        {
            // Set before the download so OnImageDownload, when the image arrives, uploads it.
            m_userRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded = true;
            DownloadImageFromFacebook(m_userRegistrationManager.currentUser);
        }
        else
        {
            // With no Facebook id, a connect is started; FacebookConnectedEvent repeats this
            // method on success.
            m_userFacebookConnectManager.FbConnect();
        }
    }

    void DownloadImageFromFacebook(UserModel currentUser)
    {
        // Facebook Graph picture address for this Facebook id, at normal size.
        string url = "https://graph.facebook.com/" + currentUser.scriptData.facebookId + "/picture?type=normal";
        // Keyed by the user id, which is what OnImageDownload compares with the shown user.
        ImageData imdata = new ImageData(string.Empty, currentUser.userId);
        StartCoroutine(DownloadAndCacheImages.instance.DownloadImageFromServer(imdata, url));
    }

    public override void UpdatePreferences(UserModel user)
    {
        // A flag of 1 means purchased; a missing key reads as 0, so unset means locked.
        bool isRankedUnlocked = PlayerPrefs.GetInt("RankedModePurchased", 0) == 1;
        bool isBoard15x21Unlocked = PlayerPrefs.GetInt("Board15x21Purchased", 0) == 1;
        bool isChallengeModeUnlocked = PlayerPrefs.GetInt("ChallengeModePurchased", 0) == 1;

        // Ranked is type 0. If it is not purchased, a stored 0 becomes 1 (unranked). Example:
        // userGameType 0 with flag 0 ends as 1, and unranked is highlighted.
        if (!isRankedUnlocked)
        {
            if (user.scriptData.userGameType == 0)
            {
                user.scriptData.userGameType = 1;
            }
        }
        switch (user.scriptData.userGameType)
        {
            case 0:
                HighlightOption(rankedBg, true);
                HighlightOption(unrankedBg, false);
                break;
            case 1:
                HighlightOption(rankedBg, false);
                HighlightOption(unrankedBg, true);
                break;
            // Values other than 0 or 1 leave both highlights as they were.
            default:
                break;
        }

        // Challenge is mode 1. Without the purchase it falls back to 0 (dictionary).
        if (!isChallengeModeUnlocked)
        {
            if (user.scriptData.userGameMode == 1)
            {
                user.scriptData.userGameMode = 0;
            }
        }

        switch (user.scriptData.userGameMode)
        {
            case 0:
                HighlightOption(dictionaryBg, true);
                HighlightOption(challengeBg, false);
                break;
            case 1:
                HighlightOption(dictionaryBg, false);
                HighlightOption(challengeBg, true);
                break;
            default:
                break;
        }

        // The 21-wide board is preference 1. Without the purchase it falls back to 0 (15).
        if (!isBoard15x21Unlocked)
        {
            if (user.scriptData.userBoardPref == 1)
            {
                user.scriptData.userBoardPref = 0;
            }
        }

        switch (user.scriptData.userBoardPref)
        {
            case 0:
                HighlightOption(Bg15, true);
                HighlightOption(Bg21, false);
                break;
            case 1:
                HighlightOption(Bg15, false);
                HighlightOption(Bg21, true);
                break;
            default:
                break;
        }
    }

    public void OnDictionaryClicked()
    {
        // Writes straight into m_selectedUser; the value reaches the server only in OnDisable.
        m_selectedUser.scriptData.userGameMode = 0;
        HighlightOption(dictionaryBg, true);
        HighlightOption(challengeBg, false);
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.responseclick);
    }

    public void OnChallengeClicked()
    {
        m_selectedUser.scriptData.userGameMode = 1;
        HighlightOption(dictionaryBg, false);
        HighlightOption(challengeBg, true);
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.responseclick);
    }

    public void OnRankedClicked()
    {
        // Type 0 is ranked and 1 is unranked, the same codes that UpdatePreferences reads.
        m_selectedUser.scriptData.userGameType = 0;
        HighlightOption(rankedBg, true);
        HighlightOption(unrankedBg, false);
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.unsettle);
    }

    public void OnUnrankedClicked()
    {
        m_selectedUser.scriptData.userGameType = 1;
        HighlightOption(rankedBg, false);
        HighlightOption(unrankedBg, true);
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.unsettle);
    }

    public void On15Clicked()
    {
        m_selectedUser.scriptData.userBoardPref = 0;
        HighlightOption(Bg15, true);
        HighlightOption(Bg21, false);
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.heightreduction);
    }

    public void On21Clicked()
    {
        m_selectedUser.scriptData.userBoardPref = 1;
        HighlightOption(Bg15, false);
        HighlightOption(Bg21, true);
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.heightreduction);
    }

    public void CurrentUserDetailsReceived()
    {
        // One-shot: removed on the first refresh, so later refreshes don't run this again.
        m_userRegistrationManager.userRefereshed -= CurrentUserDetailsReceived;
        MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...", LoadingManager.LoaderType.Default, false, false);
        GetCurrentUserObjects(true);
        // Subscribed only after the user data is in; OnDisable removes both.
        m_userProfileManagerObject.updatedUserPrefsOnGS += OnUpdatedUserPrefsOnGS;
        UploadFile.instance.fileUploaded += ShowProfilePicture;
    }

    void SetLocks()
    {
        // The overlay is shown when the flag is 0, meaning not purchased.
        NGUITools.SetActive(board15x21Locked, PlayerPrefs.GetInt("Board15x21Purchased", 0) == 0);
        NGUITools.SetActive(challengeLocked, PlayerPrefs.GetInt("ChallengeModePurchased", 0) == 0);
        NGUITools.SetActive(rankedLocked, PlayerPrefs.GetInt("RankedModePurchased", 0) == 0);
    }

    public void GotoSettings()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.clickpositive);
        MonoSingleton<MenuUIController>.Instance.Show(false);
        ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.SettingScreen, false, false);
    }

    void StorePopupConfirmation(bool yes)
    {
        // Yes opens the store tab at the panel index set by the lock button; No resets that index
        // to 0.
        if (yes)
        {
            MonoSingleton<MenuUIController>.Instance.ActivateStoreTab();
        }
        else
        {
            StoreScreenController.centeredPanelIndex = 0;
        }
        // Closes the popup in both cases and removes this handler, so the next lock press
        // subscribes it exactly once.
        MonoSingleton<PopupManager>.Instance.ShowPopup(false, PopupManager.PopupType.Ok, string.Empty, "Yes", "No", "OK", true, null);
        MonoSingleton<PopupManager>.Instance.pressedButton -= StorePopupConfirmation;
    }

    public void PressedRankLock()
    {
        string text = "You have not yet purchased the Ranked mode yet. Please go to the store to purchase.";
        // Subscribed before the popup opens. The index set afterwards is 2 for ranked, 3 for
        // challenge and 4 for board.
        MonoSingleton<PopupManager>.Instance.pressedButton += StorePopupConfirmation;
        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, text, "Go to Store", "Cancel", "OK", true, null);
        StoreScreenController.centeredPanelIndex = 2;
    }

    public void PressedChallengeLock()
    {
        string text = "You have not yet purchased the Challenge mode yet. Please go to the store to purchase.";
        MonoSingleton<PopupManager>.Instance.pressedButton += StorePopupConfirmation;
        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, text, "Go to Store", "Cancel", "OK", true, null);
        StoreScreenController.centeredPanelIndex = 3;
    }

    public void PressedBoardLock()
    {
        string text = "You have not yet purchased the 15x21 board yet. Please go to the store to purchase.";
        MonoSingleton<PopupManager>.Instance.pressedButton += StorePopupConfirmation;
        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, text, "Go to Store", "Cancel", "OK", true, null);
        StoreScreenController.centeredPanelIndex = 4;
    }
}
