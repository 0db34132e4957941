/*
 * Handles two screens chosen by ScreenName: the forced reset after login and the change-password
 * screen reached from settings. Both checks require a new password of valid length that matches
 * the confirmation. They then show the loader, check connectivity and send the request through the
 * registration manager. Its resetPasswordSuccess event runs PasswordChanged. On "ChangePassword"
 * that clears the fields and returns to settings; otherwise it clears the reset flag and loads the
 * Tabbar scene on the games screen. PerformLogout ends the GameSparks and Facebook sessions,
 * deletes cached profile images, clears social data and loads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MivoNor.Utils;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Facebook.Unity;

public class ResetPasswordController : MonoBehaviour {

	public UIInput confirmPasswordField, newPasswordField, currentPaswordField;
	public GameObject newPasswordInputObject, confirmPasswordInputObject;
	public GameObject newPasswordInitialObject, confirmPasswordInitialObject;
	public GameObject currentPasswordInitialObject, currentPasswordInputObject;
	public string ScreenName;
	public GameObject description;

	UserRegistrationManager userRegistrationManager;

	void OnEnable(){

		// The manager is fetched here, and OnDisable uses this field to unsubscribe.
		userRegistrationManager = MonoSingleton<UserRegistrationManager>.Instance;
		userRegistrationManager.resetPasswordSuccess += PasswordChanged;
		// Recentres the panel and anchors its widget to the parent each time it is shown.
		transform.localPosition = Vector3.zero;

		GetComponent<UIWidget>().SetAnchor (transform.parent);
}

	void OnDisable(){
		userRegistrationManager.resetPasswordSuccess -= PasswordChanged;
	}

	public void ResetUserPassword(){
		Debug.Log(" resetiing passwprd" + newPasswordField.value.Length);

		if(!Validations.CheckPasswordLength(newPasswordField.value)){
			MonoSingleton<PopupManager>.Instance.ShowPopup(true,PopupManager.PopupType.Ok, ErrorMessages.InvalidPassword, "Yes", "No", "OK", true, null);
			return;
		}

		if(!Validations.MatchPasswords(newPasswordField.value, confirmPasswordField.value)){
			MonoSingleton<PopupManager>.Instance.ShowPopup(true,PopupManager.PopupType.Ok, ErrorMessages.PasswordNotMatch, "Yes", "No", "OK", true, null);
			return;
		}

		MonoSingleton<LoadingManager>.Instance.ShowLoading (true, "Please wait...", LoadingManager.LoaderType.Default, false, false);


			// confirmPasswordField is sent because MatchPasswords has already checked that it
			// equals the new password.
			StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus)=>{
			if(internetStatus)
				MonoSingleton<UserRegistrationManager>.Instance.ResetPasswordRequest(confirmPasswordField.value);
				else
					MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
			}));
	}

	public void ChangeUserPassword(){

		if(!Validations.CheckPasswordLength(newPasswordField.value)){
			MonoSingleton<PopupManager>.Instance.ShowPopup(true,PopupManager.PopupType.Ok, ErrorMessages.InvalidPassword, "Yes", "No", "OK", true, null);
			return;
		}

		if(!Validations.MatchPasswords(newPasswordField.value, confirmPasswordField.value)){
			MonoSingleton<PopupManager>.Instance.ShowPopup(true,PopupManager.PopupType.Ok, ErrorMessages.PasswordNotMatch, "Yes", "No", "OK", true, null);
			return;
		}
		MonoSingleton<LoadingManager>.Instance.ShowLoading (true, "Please wait...", LoadingManager.LoaderType.Default, false, false);

			// The change request carries the confirmed new password and the current password.
			StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus)=>{
				if(internetStatus)
					MonoSingleton<UserRegistrationManager>.Instance.ChangePasswordRequest(confirmPasswordField.value, currentPaswordField.value);
				else
					MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
			}));
	}

	void PasswordChanged(){
		Debug.Log (" password is changed");
		// Any ScreenName other than "ChangePassword" takes the reset path.
		if(ScreenName.Equals("ChangePassword")){
			MonoSingleton<LoadingManager>.Instance.ShowLoading (false, "Please wait...", LoadingManager.LoaderType.Default, false, false);
			confirmPasswordField.value = string.Empty;
			newPasswordField.value = string.Empty;
			currentPaswordField.value = string.Empty;

			BackButtonPressed ();
		}
		else{
			userRegistrationManager.currentUser.scriptData.IsResetPassword = false;
			ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen; 
			// The starting screen for the Tabbar slot is set too, so the scene opens on the games
			// screen after the reset.
			ScreenTransitionManager.StartingScreenName [(int)GameScreen.Tabbar] = ScreenPrefabNames.GamesScreen;
			SceneManager.LoadScene ((int)GameScreen.Tabbar);
		}
	}

	public void PerformLogout(){
		GS.Reset ();
		FB.LogOut ();
		// Deletes every file under the profile images path, so no cached photos are left for the
		// next user.
		FileOperationsManager.CreateFileOperationsManager ().DeleAllFiles (FileOperationsManager.CreateFileOperationsManager ().ProfileImagesPath);
		UserSocialDataManager.GetUserSocialDataManager ().ClearData ();
		SceneManager.LoadScene (0);
	}

	public void InputLabelClicked(string inputType){

		// Any inputType other than "newpassword" or "currentpassword" opens the confirm field.
		if(inputType == "newpassword"){
			newPasswordInputObject.SetActive (true);
			newPasswordInitialObject.SetActive (false);
			newPasswordField.isSelected = true;
		}
		else if(inputType == "currentpassword"){
			currentPasswordInputObject.SetActive (true);
			currentPasswordInitialObject.SetActive (false);
			currentPaswordField.isSelected = true;
		}
		else{
			confirmPasswordInputObject.SetActive (true);
			confirmPasswordInitialObject.SetActive (false);
			confirmPasswordField.isSelected = true;
		}
	}

	public void BackButtonPressed(){
		ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.SettingScreen, true, false, false);
	}

}
