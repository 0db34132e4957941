/*
 * Runs the landing screen's signup and login tabs, which share one email and one password input.
 * The confirm-password row appears only on the signup tab. The chosen tab is kept in a static
 * field, so it survives the screen being disabled and enabled again. AuthenticateUser validates
 * the input, checks connectivity and then registers or logs in the user. HandleUserAuthenticated
 * reacts to the registration event by sending the user to profile edit, to password reset or to
 * the menu scene. OnDisable puts every input back to its placeholder state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MivoNor.Utils;

public class LandingScreenUIController : MonoBehaviour{

	public GameObject loginUI,signupUi,loginTabIndicator,signupTabIndicator;
	public UIInput emailId;
	public UIInput password;
	public UIInput confirmpassword;
	public UILabel signupLabel,loginLabel;

	public GameObject emailInputObject;
	public GameObject passwordInputObject;
	public GameObject confirmPasswordInputObject;
	public GameObject confirmPasswordObject;
	public GameObject emailErrorObject;
	public GameObject passwordErrorObject;
	public GameObject confirmPasswordErrorObject;

	public GameObject emailInitialObject;
	public GameObject passwordInitialObject;
	public GameObject confirmPasswordInitialObject;


	/// <summary>
	/// The alpha of 138 out of 255 dims the inactive tab's label to about 54% opacity.
	/// </summary>
	Color32 m_tabDeactiveColor = new Color32 (255, 255, 255, 138);

	/// <summary>
	/// Static, so every instance shares it and it keeps its value for the session; it starts true,
	/// so the signup tab shows first.
	/// </summary>
	static bool ifSignUpTabActive = true;

	protected void OnEnable(){
		MonoSingleton<UserRegistrationManager>.Instance.userRegisterdEvent+= HandleUserAuthenticated;

		// Email and password are cleared on every enable; the confirm-password value is left as it
		// was.
		emailId.value = string.Empty;
		password.value = string.Empty;

		ActivateAuthTabs ();
	}

	protected void OnDisable(){
		MonoSingleton<UserRegistrationManager>.Instance.userRegisterdEvent-= HandleUserAuthenticated;

		ActivateInputInitialValues ();


	}

	void HandleUserAuthenticated(){

		string nextScreen = string.Empty;	
		// The order matters: a user with an empty display name goes to profile edit even if the
		// reset-password flag is also set.
		if (MonoSingleton<UserRegistrationManager>.Instance.currentUser.displayName.Equals(string.Empty)) {
			nextScreen = ScreenPrefabNames.ProfileEditScreen;
			ScreenTransitionManager.screenTransitionManager.GotoNextScreen(nextScreen, false, false, false);
		}
		else if(MonoSingleton<UserRegistrationManager>.Instance.currentUser.scriptData.IsResetPassword){
			nextScreen = ScreenPrefabNames.ResetPasswordScreen;
			ScreenTransitionManager.screenTransitionManager.GotoNextScreen(nextScreen, false, false, false);
		}
		else{
			ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen;
			SceneManager.LoadScene ("MenuScene");
		}
	}

	/// <summary>
	/// The string "SignupTab" selects signup, and any other value selects login.
	/// </summary>
	public void ToogleAuthenticationTabs(string buttonName){
		if(buttonName.Equals("SignupTab")){
			ifSignUpTabActive = true;
			SoundManager.instance.PlaySound(4);
		}
		else{
			ifSignUpTabActive = false;
			SoundManager.instance.PlaySound(5);
		}

		ActivateAuthTabs ();
	}

	void ActivateAuthTabs(){

		if (ifSignUpTabActive){
			signupUi.SetActive (true);
			signupTabIndicator.SetActive (true);
			signupLabel.color = Color.white;
			confirmPasswordObject.SetActive(true);

			loginUI.SetActive (false);
			loginTabIndicator.SetActive (false);
			loginLabel.color = m_tabDeactiveColor;

		} else {

			signupUi.SetActive (false);
			signupTabIndicator.SetActive (false);
			signupLabel.color = m_tabDeactiveColor;
			confirmPasswordObject.SetActive(false);

			loginUI.SetActive (true);
			loginTabIndicator.SetActive (true);
			loginLabel.color = Color.white;
		}
	}

	public void AuthenticateUser(string buttonName)
	{
		// The email is read from the input's label text and lowercased before it is validated and
		// sent, while the password is read from the input's value.
		string email = emailId.label.text.ToLower();
		MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);

		if (!Validations.IsValidEmailAddress(email)) {
			MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InvalidEmail, "Yes", "No", "OK", true, null);
			SoundManager.instance.PlaySound(SoundManager.SoundEffects.Reload);
			return;
		}

		if (!Validations.CheckPasswordLength (password.value)) {
			MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InvalidPassword, "Yes", "No", "OK", true, null);
			SoundManager.instance.PlaySound(SoundManager.SoundEffects.Reload);
			return;
		}

		// Only "SignupButton" needs matching passwords; any other button name takes the login
		// path.
		if(buttonName.Equals("SignupButton") && !Validations.MatchPasswords(password.value, confirmpassword.value))
		{
			MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.PasswordNotMatch, "Yes", "No", "OK", true, null);
			SoundManager.instance.PlaySound(SoundManager.SoundEffects.Reload);
			return;
		}

		if(buttonName.Equals("SignupButton"))
			SoundManager.instance.PlaySound(4);
		else
			SoundManager.instance.PlaySound(5);

		// The captured buttonName chooses register or login only after the connectivity check
		// completes.
		StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus)=>{
			if(internetStatus){
			if(buttonName.Equals("SignupButton"))
				MonoSingleton<UserRegistrationManager>.Instance.RegisterUser(email, password.value);
			else
				MonoSingleton<UserRegistrationManager>.Instance.LoginUser(email, password.value);
			}
			else
				MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
		}));
	}

	public void ForgotPasswordClicked(){
		SoundManager.instance.PlaySound (6);
		ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.ForgotPasswordScreen, false, false, false);
	}

	/// <summary>
	/// Any inputType other than "email" or "confirmpassword" opens the password field.
	/// </summary>
	public void InputLabelClicked(string inputType){

		if(inputType == "email"){
			emailInputObject.SetActive (true);
			emailInitialObject.SetActive (false);
			emailId.isSelected = true;
		}
		else if(inputType == "confirmpassword"){
			confirmPasswordInputObject.SetActive (true);
			confirmPasswordInitialObject.SetActive (false);
			confirmpassword.isSelected = true;
		}
		else{
			passwordInputObject.SetActive (true);
			passwordInitialObject.SetActive (false);
			password.isSelected = true;
		}
	}

	/// <summary>
	/// Returns all three inputs to their unfocused placeholder state and hides their error objects.
	/// </summary>
	void ActivateInputInitialValues(){

		emailInputObject.SetActive (false);
		emailInitialObject.SetActive (true);
		emailId.isSelected = false;
		DeactivateErrorObject (emailErrorObject);

		passwordInputObject.SetActive (false);
		passwordInitialObject.SetActive (true);
		password.isSelected = false;
		DeactivateErrorObject (passwordErrorObject);

		confirmPasswordInputObject.SetActive (false);
		confirmPasswordInitialObject.SetActive (true);
		confirmpassword.isSelected = false;
		DeactivateErrorObject (confirmPasswordErrorObject);

	}

	void DeactivateErrorObject(GameObject errorObject){
		errorObject.SetActive (false);
		// Besides being hidden, each error object is left with a y scale of 0.
		errorObject.transform.localScale = new Vector3 (1, 0, 1);
	}
}
