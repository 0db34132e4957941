/*
 * Runs the settings screen. Sound and notification choices are stored in PlayerPrefs as 0/1 ints
 * and shown by toggling paired on/off GameObjects; the notification choice is also written to the
 * current user and sent to the server profile. Facebook unlink and logout share one Yes/No popup:
 * the requesting method records m_settingState, and PopupButtonPressed, which is subscribed only
 * while the screen is enabled, acts on that state once the user answers and then resets it to
 * None. Both confirmed actions run inside a connectivity-check coroutine and show an internet
 * alert when offline.
 */
using System;
using UnityEngine;
using GameSparks.Core;
using UnityEngine.SceneManagement;
using MivoNor.Utils;
using System.Runtime.InteropServices;
public class SettingUIController: MonoBehaviour
{
	public RemoveAdsPurchase removeAds;
	public UILabel priceLabel;
	/// <summary>
	/// Static, so the value is shared across instances and survives screen reloads; it defaults to
	/// true until Awake finds a stored "sound" key.
	/// </summary>
	public static bool isSoundOn = true;
	public static bool isNotificationOn = true;
	UserSocialDataManager userSocialDataManagerObject;
	UserRegistrationManager userRegistrationManagerObject;
	UserFacebookConnectManager userFacebookConnectManager;

	public enum eSettingStates
	{
		None,
		Logout,
		FbUnlink
	}
	/// <summary>
	/// Records which confirmation the shared popup is showing, so PopupButtonPressed knows whether
	/// a "yes" means unlink or logout.
	/// </summary>
	public eSettingStates m_settingState = eSettingStates.None;
	public UILabel facebookButtonText;
	public GameObject passwordChangedAlert;
	public GameObject soundOn;
	public GameObject soundOff;

	public GameObject notificationOn;
	public GameObject notificationOff;

	public GameObject shopScreen;
	public GameObject purchaseContainer;
	public GameObject purchasedContainer;

	/// <summary>
	/// Lets HidePasswordAlert run more than once without effect, because both the 4 s timer and the
	/// tween-completed 3 s timer call it.
	/// </summary>
	bool m_isPasswordAlertHidden = true;


	/// <summary>
	/// "__Internal" binds to a function linked into the player itself rather than to a separate
	/// native library.
	/// </summary>
	[DllImport("__Internal")]
 	public static extern void ShowNativeEmail(string mailSubject, string mailBody, string mailReceipient);

	/// <summary>
	/// The stored notification pref is read first but then overwritten by the current user's
	/// scriptData, so the profile value wins. ShowPasswordAlert is subscribed for the object's
	/// whole lifetime and removed only in OnDestroy, unlike the handlers added in OnEnable.
	/// </summary>
	void Awake() {
		if (PlayerPrefs.HasKey("sound")) {
			isSoundOn = GetBoolValue(PlayerPrefs.GetInt("sound"));
		}
		if (PlayerPrefs.HasKey("notification")) {
			isNotificationOn = GetBoolValue(PlayerPrefs.GetInt("notification"));
		}
		userSocialDataManagerObject = UserSocialDataManager.GetUserSocialDataManager();
		userFacebookConnectManager = UserFacebookConnectManager.GetUserFacebookConnectManager();
		userRegistrationManagerObject = MonoSingleton<UserRegistrationManager>.Instance;
		isNotificationOn = userRegistrationManagerObject.currentUser.scriptData.IsNotificationOn;
		NotificationOnOffAction ();
		userRegistrationManagerObject.resetPasswordSuccess += ShowPasswordAlert;
	}

	/// <summary>
	/// Calls FacebookStatusChanged once directly, so the button label matches the current link
	/// state without waiting for a status event.
	/// </summary>
	void OnEnable() {
		HideAdsScreen ();
		userFacebookConnectManager.facebookStatusChanged += FacebookStatusChanged;
		userRegistrationManagerObject.resetPasswordSuccess += PasswordChanged;
		FacebookStatusChanged();
		MonoSingleton<PopupManager>.Instance.pressedButton += PopupButtonPressed;
		CheckSound ();
	}

	/// <summary>
	/// Removes exactly the handlers OnEnable added, so repeated enable/disable cycles do not stack
	/// subscriptions.
	/// </summary>
	void OnDisable() {
		passwordChangedAlert.SetActive(false);
		userFacebookConnectManager.facebookStatusChanged -= FacebookStatusChanged;
		userRegistrationManagerObject.resetPasswordSuccess -= PasswordChanged;
		MonoSingleton<PopupManager>.Instance.pressedButton -= PopupButtonPressed;
	}
	void OnDestroy(){
		userRegistrationManagerObject.resetPasswordSuccess -= ShowPasswordAlert;

	}
	/// <summary>
	/// Any nonzero value counts as on: 0 gives false, while 1 or 2 give true.
	/// </summary>
	bool GetBoolValue(int intValue)
	{
		if (intValue == 0) {
			return false;
		} else
			return true;
	}

	int GetIntValue(bool boolValue)
	{
		if (boolValue) {
			return 1;
		} else
			return 0;
	}

	void PasswordChanged()
	{
		Debug.Log(" password changed successfully ");
	}

	public void RemoveAds() {
		SoundManager.instance.PlaySound((int)SoundManager.eSoundId.SettingsButtonPress);
		ShowAdsScreen ();
	}

	public void PressedRestoreButton() {
        SoundManager.instance.PlaySound((int)SoundManager.eSoundId.SettingsButtonPress);
		removeAds.RestorePurchases ();
	}

	public void BuyAds() {
		removeAds.BuyNonConsumable ();
	}

	/// <summary>
	/// The new state is persisted before CheckSound runs, because CheckSound reads the icons' state
	/// from PlayerPrefs rather than from isSoundOn.
	/// </summary>
	public void ToggleMusic()
	{
		isSoundOn = (!isSoundOn);
		PlayerPrefs.SetInt("sound", GetIntValue(isSoundOn));
		SoundOnOffAction ();
		Debug.Log (" sound is "+isSoundOn);
        SoundManager.instance.PlaySound((int)SoundManager.eSoundId.ToggleSoundButtonPress);
		CheckSound ();
	}

	/// <summary>
	/// A missing "sound" key shows the "on" icon, which matches isSoundOn's default of true.
	/// </summary>
	void CheckSound() {
		if (PlayerPrefs.HasKey("sound")) {
			if ((PlayerPrefs.GetInt("sound")) == 0) {
				soundOn.SetActive (false);
				soundOff.SetActive (true);
			} else {
				soundOn.SetActive (true);
				soundOff.SetActive (false);
			}
		} else {
			soundOn.SetActive (true);
			soundOff.SetActive (false);
		}
	}

	void SoundOnOffAction()
	{
		if (!isSoundOn) {
			SoundManager.instance.MuteSound(true);
		}
		else
			SoundManager.instance.MuteSound(false);
	}

	/// <summary>
	/// The flag is saved locally, written onto the current user's scriptData, and then the whole
	/// user model is sent through UpdatePreferencesOnGS.
	/// </summary>
	public void ToggleNotification()
	{
		isNotificationOn = (!isNotificationOn);
		PlayerPrefs.SetInt("notification", GetIntValue(isNotificationOn));
		NotificationOnOffAction ();
		Debug.Log (" notification is "+isNotificationOn);
		MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.IsNotificationOn = isNotificationOn;
		Debug.Log ("ToggleNotification");
		UserProfileManager.GetUserProfileManager().UpdatePreferencesOnGS(MonoSingleton<UserRegistrationManager>.Instance.currentUser);

		SoundManager.instance.PlaySound((int)SoundManager.eSoundId.ToggleNotificationButtonPress);
	}

	void NotificationOnOffAction()
	{
		if (!isNotificationOn) {
			notificationOn.SetActive(false);
			notificationOff.SetActive(true);
		}
		else {
			notificationOn.SetActive(true);
			notificationOff.SetActive(false);
		}
	}

	public void ChangePassword()
	{
        SoundManager.instance.PlaySound((int)SoundManager.eSoundId.CloseSideBar);
		Debug.Log (" open change pass");
		ScreenTransitionManager.screenTransitionManager.GotoNextScreen (ScreenPrefabNames.ChangePasswordScreen,false,false,false);
	}

	public void ContactAdmin()
	{
        SoundManager.instance.PlaySound((int)SoundManager.eSoundId.ContactAdminButtonPress);
		Application.OpenURL(string.Format("mailto:{0}?subject={1}", "admin@feedback.example", MiscConstants.EmailSubject));
	}

	/// <summary>
	/// A non-empty facebookId means an account is linked, so the popup asks to disconnect and the
	/// actual unlink waits for PopupButtonPressed. An empty id goes straight to FbConnect after the
	/// connectivity check. The loading indicator is shown before either branch.
	/// </summary>
	public void ChangeFacebookStatus()
	{
		MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);
        if (!userRegistrationManagerObject.currentUser.scriptData.facebookId.Equals(string.Empty) ) {
			m_settingState = eSettingStates.FbUnlink;
            SoundManager.instance.PlaySound((int)SoundManager.eSoundId.SquareButtonPress);
			MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, AlertMessages.FbDisconnect, "Disconnect", "Cancel", "OK");
		} else
			StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((internetStatus) => {
                if (internetStatus)
                {
                    userFacebookConnectManager.FbConnect();
                }
                else
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
            }));
    }
	
	/// <summary>
	/// An empty facebookId string selects the "Connect" label; any other value selects
	/// "Disconnect".
	/// </summary>
	void FacebookStatusChanged()
	{
		if (userRegistrationManagerObject.currentUser.scriptData.facebookId.Equals(string.Empty)) {
			facebookButtonText.text = "Connect with Facebook";
		} else
			facebookButtonText.text = "Disconnect from Facebook";
	}
	/// <summary>
	/// Only arms the Logout state and asks for confirmation; the logout itself runs in
	/// PopupButtonPressed.
	/// </summary>
	public void PerformLogout()
	{
        SoundManager.instance.PlaySound((int)SoundManager.eSoundId.LogoutButtonPress);
		m_settingState = eSettingStates.Logout;
		MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.YesNo, AlertMessages.Logout, "Logout", "Cancel", "OK");
	}

	/// <summary>
	/// The popup is hidden first for either answer. A "no" answer, or a None state, does nothing
	/// except reset the state. The reset to None happens right after a coroutine is started, which
	/// is fine because the lambdas never read m_settingState.
	/// </summary>
	public void PopupButtonPressed(bool popupResponse)
	{
		MonoSingleton<PopupManager>.Instance.ShowPopup(false,PopupManager.PopupType.Ok, string.Empty, "Yes", "No", "OK");
		if (popupResponse) {
			switch (m_settingState) {
				case eSettingStates.FbUnlink:
						string socialNetworkId = "FB";
					MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);
					StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((internetStatus) => {
						if (internetStatus)
						{
							userFacebookConnectManager.UnlinkSocialNetwork (socialNetworkId);
						}
						else
							MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
					}));
					break;
				case eSettingStates.Logout:
					MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);
					StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((internetStatus) => {
					if (internetStatus)
					{
						// Logout order: reset GameSparks, log out of Facebook if it is
						// initialised, delete cached profile images, clear social data, hide the
						// loader, set the start screen to BoardingScreen, then reload scene 0.
						GS.Reset ();
						if (Facebook.Unity.FB.IsInitialized) {
							Facebook.Unity.FB.LogOut ();
						}
						FileOperationsManager.CreateFileOperationsManager ().DeleAllFiles (FileOperationsManager.CreateFileOperationsManager ().ProfileImagesPath);
						userSocialDataManagerObject.ClearData ();
						MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...", LoadingManager.LoaderType.Default, false, false);
						ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.BoardingScreen;
						SceneManager.LoadScene (0);
					} else
						MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");

				}));
					break;
			}

		}
		m_settingState = eSettingStates.None;
	}



	/// <summary>
	/// The 3 s timer races the 4 s timer set in ShowPasswordAlert; whichever fires first hides the
	/// alert, and the later call is ignored by the flag check.
	/// </summary>
	public void PasswordChangedAlertTweenCompleted()
	{
		Invoke("HidePasswordAlert", 3.0f);
	}
	void ShowPasswordAlert()
	{
		m_isPasswordAlertHidden = false;
		passwordChangedAlert.SetActive(true);
		Invoke("HidePasswordAlert", 4.0f);
	}
	void HidePasswordAlert()
	{
		if(!m_isPasswordAlertHidden)
		{
			m_isPasswordAlertHidden = true;
			passwordChangedAlert.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the purchased panel only when "AdsPurchased" equals 1; a missing key defaults to 0 and
	/// shows the purchase panel.
	/// </summary>
	public void ShowAdsScreen() {
		shopScreen.SetActive (true);
		if (PlayerPrefs.GetInt ("AdsPurchased", 0) == 1) {
			purchaseContainer.SetActive (false);
			purchasedContainer.SetActive (true);
		} else {
            purchaseContainer.SetActive (true);
			purchasedContainer.SetActive (false);
		}
	}

	public void HideAdsScreen() {
		shopScreen.SetActive (false);
	}

    public void PressedRemoveAdsButton()
    {
        SoundManager.instance.PlaySound((int)SoundManager.eSoundId.SettingsButtonPress);
    }

	public void GoBack()
	{
        MonoSingleton<MenuUIController>.Instance.ActivateProfileTab();
	}
}
