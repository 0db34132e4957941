/*
 * Runs the profile-creation screen, where the user picks a display name and a profile picture.
 * OnEnable subscribes to registration, upload, Facebook-status and image-download events. If the
 * user has a Facebook id and the Facebook-image flag is set, it also starts downloading that
 * Facebook picture. A picture can come from the camera, the gallery or Facebook. Facebook pictures
 * are shown when the download event fires and are then uploaded through UploadFile. Setting the
 * display name validates it, checks connectivity and calls the registration manager; the
 * registration event then moves the user on to the friends scene or to the Facebook connect
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using MivoNor.Utils;

public class CreateProfileUIController : MonoBehaviour {

	public UIInput username;
	public UITexture profileTexture;

	public GameObject usernameInputObject;
	public GameObject usernameInitialObject;
	public GameObject uploadObject;

	public Texture defaultImageTexture;

	public UIButton uploadButton;

	UserRegistrationManager m_UserRegistrationManager;
	UserFacebookConnectManager m_UserFacebookConnectManager;

	/// <summary>
	/// Awake runs before OnEnable, so both managers are cached before OnEnable subscribes to their
	/// events.
	/// </summary>
	void Awake(){
		m_UserRegistrationManager = UserRegistrationManager.Instance;
		m_UserFacebookConnectManager = UserFacebookConnectManager.GetUserFacebookConnectManager ();
	}

	void OnEnable(){
		
		m_UserRegistrationManager.userRegisterdEvent += DisplayNameSet;

		UploadFile.instance.fileUploaded += ShowProfilePicture;
		m_UserFacebookConnectManager.facebookStatusChanged += FacebookConnectedEvent;
		DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownload;

		// An empty facebookId means no Facebook link, so the Facebook picture is fetched only for
		// linked users who chose it. The download URL is built from the Graph API picture path and
		// the user's Facebook id.
		if (!m_UserRegistrationManager.currentUser.scriptData.facebookId.Equals (string.Empty) && m_UserRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded) {
			string imageDownloadURL = "https://graph.facebook.com/" + m_UserRegistrationManager.currentUser.scriptData.facebookId + "/picture?type=normal";
			ImageData model = new ImageData (string.Empty, m_UserRegistrationManager.currentUser.userId);
			StartCoroutine (DownloadAndCacheImages.instance.DownloadImageFromServer (model, imageDownloadURL));
		}
	}

	void OnDisable(){
		m_UserRegistrationManager.userRegisterdEvent -= DisplayNameSet;
		DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownload;
		m_UserFacebookConnectManager.facebookStatusChanged -= FacebookConnectedEvent;
		UploadFile.instance.fileUploaded -= ShowProfilePicture;
	}

	/// <summary>
	/// The userId argument is not checked; any download event reloads the current user's picture
	/// and hides the loader that FacebookButtonPressed showed.
	/// </summary>
	void OnImageDownload(string userId){

		MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...", LoadingManager.LoaderType.Default, false, false);
		string downloadURL = m_UserRegistrationManager.currentUser.scriptData.profilePicURL;
		ShowProfilePicture (downloadURL);

		if (!m_UserRegistrationManager.currentUser.scriptData.facebookId.Equals (string.Empty)  && m_UserRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded) {
			// Re-uploads the texture that ShowProfilePicture has just put on profileTexture, but
			// only while the Facebook-image flag is still set.
			UploadFile.instance.UploadScreenShot (profileTexture.mainTexture as Texture2D);
		}

		// After a picture is shown, the upload button is switched to the edit sprite in both its
		// normal state and its current sprite.
		uploadButton.normalSprite = "edit_profile";
		uploadButton.GetComponent<UISprite> ().spriteName = "edit_profile";

	}
	
	public void FbConnect()
	{
		SoundManager.instance.PlaySound (26);
		MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);
		m_UserFacebookConnectManager.FbConnect();
	}

	/// <summary>
	/// Acts as a toggle: a second press hides the upload options panel that the first press opened.
	/// </summary>
	public void UploadPicture(){

		if (uploadObject.activeInHierarchy) {
			HideUploadOptions ();
		} else
			uploadObject.SetActive (true);
	}

	public void HideUploadOptions(){
		uploadObject.SetActive (false);
	}

	public void CameraButtonPressed(){
		uploadObject.SetActive (false);
		UploadFile.instance.profileTexture = profileTexture;
		// Camera and gallery give UploadFile the texture to fill and clear the Facebook flag. This
		// keeps OnEnable and OnImageDownload from fetching or re-uploading the Facebook picture
		// over the user's own choice.
		m_UserRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded = false;
		UploadFile.instance.CameraSelect (UploadFile.instance.localName(m_UserRegistrationManager.currentUser.userId));
	}

	public void GalleryButtonPressed(){
		uploadObject.SetActive (false);
		UploadFile.instance.profileTexture = profileTexture;
		m_UserRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded = false;
		UploadFile.instance.GallerySelect (UploadFile.instance.localName(m_UserRegistrationManager.currentUser.userId));
	}

	public void FacebookButtonPressed(){
		uploadObject.SetActive (false);
		MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);

		// With no Facebook id yet, it connects first. When the status-change event fires off the
		// connect screen, FacebookConnectedEvent calls this method again and the download branch
		// runs.
		if (m_UserRegistrationManager.currentUser.scriptData.facebookId.Length > 0) {
			m_UserRegistrationManager.currentUser.scriptData.IsFacebookImageUploaded = true;
			string imageDownloadURL = "https://graph.facebook.com/" + m_UserRegistrationManager.currentUser.scriptData.facebookId + "/picture?type=normal";
			ImageData model = new ImageData (string.Empty, m_UserRegistrationManager.currentUser.userId);
			StartCoroutine (DownloadAndCacheImages.instance.DownloadImageFromServer (model, imageDownloadURL));
		} else {
			m_UserFacebookConnectManager.FbConnect ();
		}

	}

	public void SetDisplayName(){

		// The validity code is 0 for a valid name, and 1 to 3 select InvalidUsername[0] to [2].
		// Any other code shows nothing.
		switch (Validations.CheckUsernameValidity (username.value)) {
		case 0:
			MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Default, false, false);
			// The name is sent only after the connectivity coroutine reports true; otherwise the
			// internet alert popup is shown.
			StartCoroutine(MonoSingleton<InternetCheck>.Instance.CheckConnectivity((bool internetStatus)=>{
				if(internetStatus)
					m_UserRegistrationManager.SetDisplayName(username.value);
				else
					MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
				}));
			break;
		case 1:
			MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InvalidUsername[0] , "Yes", "No", "OK", true, null);
			break;
		case 2:
			MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InvalidUsername[1] , "Yes", "No", "OK", true, null);
			break;
		case 3:
			MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InvalidUsername[2] , "Yes", "No", "OK", true, null);
			break;
		}
	}

	/// <summary>
	/// Raised by userRegisterdEvent once the name is set. Users with a Facebook id go straight to
	/// the friends scene, and others go to the Facebook connect screen.
	/// </summary>
	void DisplayNameSet(){
		
		if(!m_UserRegistrationManager.currentUser.scriptData.facebookId.Equals(string.Empty)){
			ShowFriendsScreen ();
		}
		else{
			ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.FacebookConnectScreen, false, false, false);
		}

	}

	public void ShowProfilePicture (string downloadURL){
		DownloadAndCacheImages.instance.LoadImageFromFile (profileTexture, defaultImageTexture, downloadURL, m_UserRegistrationManager.currentUser.userId, "DefaultUserImage");
	}

	/// <summary>
	/// One event serves two screens: on the Facebook connect screen it finishes onboarding, and
	/// anywhere else it resumes the Facebook picture flow.
	/// </summary>
	public void FacebookConnectedEvent(){
		
		if (ScreenTransitionManager.CurrentScreen.Equals (ScreenPrefabNames.FacebookConnectScreen)) {
			SoundManager.instance.PlaySound (2);
			ShowFriendsScreen ();
		} else {
			FacebookButtonPressed ();
		}
	}

	void ShowFriendsScreen(){
		// CurrentScreen is set before the Tabbar scene is loaded by its build index, so that scene
		// can read which screen to open.
		ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.UserFriendScreen;
		SceneManager.LoadScene ((int)GameScreen.Tabbar);
	}

	/// <summary>
	/// Swaps the placeholder object for the live input and gives it focus.
	/// </summary>
	public void InputLabelClicked(){

		usernameInputObject.SetActive (true);
		usernameInitialObject.SetActive (false);
		username.isSelected = true;

	}
}
