/*
 * Handles account actions against GameSparks (registration, login, password recovery and change,
 * display-name setting, user fetches and push-token registration) and reconciles purchase flags
 * between the server user record, the store and PlayerPrefs. Most request methods set
 * currentProcessingRequest before sending, and the shared callback RegistrationResponseReturn
 * reads that field to decide how to parse the reply; the field only holds the latest request's
 * type, so each reply is handled according to whichever request was sent last. A successful reply
 * that leaves currentUser set starts SetIAPSettings. That coroutine waits for the store, then
 * either uploads corrected purchase flags or copies them into PlayerPrefs, and finally asks
 * UserProfileManager to update the leaderboard rank. Results reach callers through the public
 * Action fields and the static OnUserReceived event.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MivoNor.Utils;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

public class UserRegistrationManager : MonoSingleton<UserRegistrationManager>
{
    /// <summary>
    /// Tags the request in flight for RegistrationResponseReturn. ForgotPasswordRequest and
    /// FacebookConnectRequest have no case in its switch, so a successful reply for them only
    /// reaches the currentUser check that follows the switch.
    /// </summary>
    private enum ApiRequestType
    {
        Registration_Request,
        Login_Request,
        SetDisplayName_Request,
        ForgotPasswordRequest,
        FacebookConnectRequest,
        GetPlayerDetails_Request}

    ;

    /// <summary>
    /// Raised through InvokeSubscribers after a registration, login or SetDisplayName-tagged reply
    /// has replaced currentUser.
    /// </summary>
    public Action userRegisterdEvent;
    /// <summary>
    /// Raised when a recovery reply carries "Password sent to email" under the "action" key; that
    /// reply arrives through the error branch.
    /// </summary>
    public Action passwordEmailSent;
    public Action resetPasswordSuccess;
    /// <summary>
    /// Raised only when a GetPlayerDetails reply returns the same userId as currentUser.
    /// </summary>
    public Action userRefereshed;
    /// <summary>
    /// Replaced by each successful registration, login or SetDisplayName-tagged reply, and by a
    /// player-details reply with a matching userId. CR_SetIAPSettings reads it and reassigns it
    /// after a successful upload.
    /// </summary>
    public UserModel currentUser;

    SingleUserResponseModel singleUserResponse;
    ApiRequestType currentProcessingRequest;

    private string leaderboardBracket;

    public string PlayerLeaderboardBracket
    {
        get { return leaderboardBracket; }
        set { leaderboardBracket = value; }
    }

    public delegate void UserReceived (UserModel user);

    /// <summary>
    /// Fired for every successful player-details reply, even when its userObject is null.
    /// </summary>
    public static event UserReceived OnUserReceived;

    /// <summary>
    /// Returns silently if the address fails the case-insensitive email pattern, so no request,
    /// popup or callback follows.
    /// </summary>
    public void RegisterUser (string emailId, string password)
    {
        // register user
        if (!Regex.IsMatch (emailId, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase)) {
            return;
        }
        currentProcessingRequest = ApiRequestType.Registration_Request;

        new RegistrationRequest ()
            .SetDisplayName (string.Empty)
            .SetUserName (emailId)
            .SetPassword (password)
            .Send (RegistrationResponseReturn);

    }

    /// <summary>
    /// Unlike RegisterUser, sends the address without checking its format.
    /// </summary>
    public void LoginUser(string emailId, string password)
    {
        currentProcessingRequest = ApiRequestType.Login_Request;
        new AuthenticationRequest ()
            .SetUserName (emailId)
            .SetPassword (password)
            .Send (RegistrationResponseReturn);
    }

    /// <summary>
    /// Recovery goes through an authentication request with an empty password and an "action"
    /// script value. The outcome comes back in the error payload, where RegistrationResponseReturn
    /// maps it.
    /// </summary>
    public void ForgotPasswordRequest (string emailId)
    {
        currentProcessingRequest = ApiRequestType.ForgotPasswordRequest;
        GSRequestData data = new GSRequestData ().Add ("action", "passwordRecoveryRequest");
        new AuthenticationRequest ()
                .SetUserName (emailId)
                .SetPassword (string.Empty)
                .SetScriptData (data)
                .Send(RegistrationResponseReturn);
    }

    /// <summary>
    /// The reply is parsed from ScriptData as a SingleUserResponseModel whose userObject replaces
    /// currentUser.
    /// </summary>
    public void SetDisplayName (string displayName)
    {
        currentProcessingRequest = ApiRequestType.SetDisplayName_Request;

        new LogEventRequest ()
            .SetEventKey("SetDisplayName")
            .SetEventAttribute ("displayName", displayName)
            .Send(RegistrationResponseReturn);
    }

    /// <summary>
    /// Sends only the new password. ChangePasswordRequest adds the old one, and both go to
    /// ResetPasswordResponse without touching currentProcessingRequest.
    /// </summary>
    public void ResetPasswordRequest (string newPassword)
    {
        new ChangeUserDetailsRequest()
            .SetNewPassword(newPassword)
            .Send(ResetPasswordResponse);
    }

    public void ChangePasswordRequest (string newPassword, string oldPassword)
    {
        new ChangeUserDetailsRequest()
            .SetNewPassword(newPassword)
            .SetOldPassword(oldPassword)
            .Send(ResetPasswordResponse);
    }

	/// <summary>
	/// Maps errors in order: a timeout gives the internet alert, DETAILS "UNRECOGNISED" means the
	/// old password did not match, and anything else gives the general error.
	/// </summary>
	void ResetPasswordResponse(ChangeUserDetailsResponse response)
	{
		if (response.HasErrors == false) {
			if (resetPasswordSuccess != null) {
				resetPasswordSuccess.Invoke ();
			}
		} else {
			if (response.Errors.GetString ("error") == "timeout") {
				MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);
			} else if (response.Errors.GetString ("DETAILS") == "UNRECOGNISED") {
				MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, "Incorrect current password", "Yes", "No", "OK", true);
			}
                else
                {
                   MonoSingleton<PopupManager> .Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true);

                }
		}
	}

    /// <summary>
    /// Tags the request as SetDisplayName_Request, so the reply replaces currentUser with whatever
    /// user comes back, whatever its id; GetAnotheUserById does not do this. userType defaults to
    /// 1.
    /// </summary>
    public void GetUserById (string userId, int userType = 1)
    {
        currentProcessingRequest = ApiRequestType.SetDisplayName_Request;

        new LogEventRequest_GetUserById()
            .Set_userId(userId)
            .Set_userType(userType)
            .Send(RegistrationResponseReturn);
    }

    /// <summary>
    /// The reply goes to OnUserReceived and replaces currentUser only when the ids match.
    /// </summary>
    public void GetAnotheUserById(string userId)
    {
        currentProcessingRequest = ApiRequestType.GetPlayerDetails_Request;

        new LogEventRequest_GetUserById()
            .Set_userId (userId)
            .Send (RegistrationResponseReturn);
    }

    void RegistrationResponseReturn(GSTypedResponse response)
	{
		// Hides the loading indicator before branching, so it closes on success and on every
		// error.
		MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...", LoadingManager.LoaderType.Default);
		if (!response.HasErrors) {
			switch (currentProcessingRequest) {
				case ApiRequestType.Registration_Request:

					// Registration and login both deserialize the whole BaseData into UserModel,
					// unlike the script-data cases below.
					currentUser = JsonConvert.DeserializeObject<UserModel> (response.BaseData.JSON);
					InvokeSubscribers ();
					LogUserInfo ();
					break;

				case ApiRequestType.Login_Request:
					currentUser = JsonConvert.DeserializeObject<UserModel> (response.BaseData.JSON);
					InvokeSubscribers ();
					LogUserInfo ();
					break;

				case ApiRequestType.SetDisplayName_Request:

					singleUserResponse = JsonConvert.DeserializeObject<SingleUserResponseModel> (response.ScriptData.JSON);
					currentUser = singleUserResponse.userObject;
					InvokeSubscribers ();
					LogUserInfo ();
					break;

				case ApiRequestType.GetPlayerDetails_Request:
					SingleUserResponseModel anotherUserResponse = JsonConvert.DeserializeObject<SingleUserResponseModel> (response.ScriptData.JSON);
					if (OnUserReceived != null) {
						OnUserReceived.Invoke (anotherUserResponse.userObject);
					}
				// For example, RefreshUser sends currentUser.userId, so its reply matches here and
				// refreshes the cached user.
				if (anotherUserResponse.userObject != null && anotherUserResponse.userObject.userId == currentUser.userId) {
					currentUser = anotherUserResponse.userObject;
					if (userRefereshed != null) {
						userRefereshed.Invoke ();
					}
				}
					break;
			}
			// Runs after every successful reply, including cases with no switch entry, so purchase
			// reconciliation repeats whenever a user is known.
			if (currentUser != null) {
				SetIAPSettings ();
			}
		} else {
			// Checks run in order and the first match wins: USERNAME "TAKEN" comes from
			// registration, and DETAILS "UNRECOGNISED" or "LOCKED" from login.
			if (response.Errors.GetString ("error") == "timeout") {
				MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);
			} else if (response.Errors.GetString ("USERNAME") == "TAKEN") {
				MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.EmailAlreadyExists, "Yes", "No", "OK", true);
				SoundManager.instance.PlaySound (SoundManager.SoundEffects.Reload);
			} else if (response.Errors.GetString ("DETAILS") == "UNRECOGNISED") {
				MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.UsernamePasswordNotFound, "Yes", "No", "OK", true);
				SoundManager.instance.PlaySound (SoundManager.SoundEffects.Reload);
			} else if (response.Errors.GetString ("DETAILS") == "LOCKED") {
				MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.LockedOut, "Yes", "No", "OK", true);
				SoundManager.instance.PlaySound (SoundManager.SoundEffects.Reload);
			} else if (response.Errors.BaseData.ContainsKey ("action")) {
				string errorType = response.Errors.BaseData ["action"].ToString ();
				Debug.Log ("error is " + errorType);
				if (errorType.Equals ("Password sent to email")) {
					if (passwordEmailSent != null) {
						passwordEmailSent.Invoke ();
					}
				} else if (errorType.Equals ("Incorrect email id passed")) {
					// The same server message is shown as email-not-found on the forgot-password
					// screen and as a bad-credentials alert with a sound elsewhere.
					if (ScreenTransitionManager.CurrentScreen == ScreenPrefabNames.ForgotPasswordScreen) {
						MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.EmailIdDNotFound, "Yes", "No", "OK", true);
					} else {
						MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.UsernamePasswordNotFound, "Yes", "No", "OK", true);
						SoundManager.instance.PlaySound (SoundManager.SoundEffects.Reload);
					}
				} else {
					Debug.Log (" error is " + response.Errors.BaseData.ToString ());
					MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true);
				}
			} else {
				// Fallback for event errors; "name already exists" is the display-name clash.
				string errorDescription = response.Errors.GetString ("ErrorMessage");
				if (errorDescription == "name already exists") {
					MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.UsernameAlreadyExists, "Yes", "No", "OK", true);

				} else {
					Debug.Log ("error is " + response.Errors.BaseData.ToString ());
					MonoSingleton<PopupManager>.Instance.ShowPopup (true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true);
				}
			}
		}
	}

    private void InvokeSubscribers()
    {
        if (userRegisterdEvent != null) {
            userRegisterdEvent.Invoke ();
        }
    }

    public void SetPushToken (string platform)
    {


        // GetString returns an empty string when the key is absent, so the request is skipped
        // until a device token has been stored.
        string _PNDeviceToken = PlayerPrefs.GetString ("deviceToken");
        if (((_PNDeviceToken != null)) && (_PNDeviceToken != string.Empty)) {
            Debug.Log ("UserRegistrationManager::Sending PN token: " + _PNDeviceToken);
              
            new PushRegistrationRequest ()
                .SetDeviceOS (platform)
                .SetPushId (_PNDeviceToken)
                .Send ((GameSparks.Api.Responses.PushRegistrationResponse pushresponse) =>
                {
                    // An error is only logged; the code then still reads RegistrationId from the
                    // same response.
                    if (pushresponse.HasErrors)
                    {
                        Debug.LogError("Error uploading PN token: " + pushresponse.Errors.JSON);
                        
                    }
                    string regisId = pushresponse.RegistrationId;
                    Debug.Log(" regis id for push is " + regisId);


                    
                });
        }
    }

    /// <summary>
    /// Reads currentUser.userId, so currentUser must already be set.
    /// </summary>
    public void RefreshUser()
    {
        GetAnotheUserById (currentUser.userId);
    }

    private void LogUserInfo()
    {
    }


    public void SetIAPSettings (bool IAPPurchased = false)
    {
        // Runs as a coroutine because the check must wait for the store to initialize. Passing
        // true forces the upload branch.
        StartCoroutine(CR_SetIAPSettings(IAPPurchased));
    }

    IEnumerator CR_SetIAPSettings (bool IAPPurchased = false)
    {
        yield return new WaitUntil(()=>MonoSingleton<IAPsManager>.Instance.IsInitialized);
		UserModel user = currentUser;
		bool hasPackage = MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.PackageId);

        // Uploads when any server flag is -1, when forced, or when a server flag differs from
        // store ownership. For example, removedAds 0 with the ads product owned gives 0 != 1,
        // which uploads; removedAds 1 with nothing owned gives 1 != 0, which also uploads.
        if (user.scriptData.removedAds == -1 || user.scriptData.purchasedBoard == -1 || user.scriptData.purchasedRank == -1 || user.scriptData.purchasedChallenge == -1 || IAPPurchased == true ||
            (user.scriptData.removedAds != Convert.ToInt32(MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.AdsId)|| hasPackage)
                || user.scriptData.purchasedBoard != Convert.ToInt32(MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.BoardId) || hasPackage)
                || user.scriptData.purchasedChallenge != Convert.ToInt32(MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.ChallengeId) || hasPackage)
                || user.scriptData.purchasedRank != Convert.ToInt32(MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.RankedId) || hasPackage)))
        {
            // Each new flag is the OR of its PlayerPrefs value, store ownership and the package.
            // For example, board PlayerPrefs 0, store false and package true give 1, while a
            // server 1 backed by neither PlayerPrefs nor the store becomes 0.
            user.scriptData.removedAds = Convert.ToInt32(PlayerPrefs.GetInt("AdsPurchased", 0) == 1 || MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.AdsId) || hasPackage);
			MonoSingleton<AdsManager> .Instance.SetAdsPurchased (user.scriptData.removedAds == 1);
            user.scriptData.purchasedBoard = Convert.ToInt32(PlayerPrefs.GetInt("Board15x21Purchased", 0) == 1 || MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.BoardId) || hasPackage);
            user.scriptData.purchasedChallenge = Convert.ToInt32(PlayerPrefs.GetInt("ChallengeModePurchased", 0) == 1 || MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.ChallengeId) || hasPackage);
            user.scriptData.purchasedRank = Convert.ToInt32(PlayerPrefs.GetInt("RankedModePurchased", 0) == 1 || MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.RankedId) || hasPackage);
            
			// Sent with the same UpdateUser event that UserProfileManager uses; currentUser is
			// assigned user only when the upload succeeds.
			var userJson = JsonConvert.SerializeObject(user);
			new GameSparks.Api.Requests.LogEventRequest().SetEventKey("UpdateUser")
				.SetEventAttribute("UserObj", "" + userJson)
				.Send((uploadResponse) => {
					string updateIAPStatus = string.Empty;
					if (!uploadResponse.HasErrors) {
						currentUser = user;

					} else {
						Debug.Log(" upload failed ");
						updateIAPStatus = "failure";
						if (uploadResponse.Errors.GetString("error") == "timeout")
						{

                            MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);
                            
                        }
                        else
                        {

                            MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true);

                        }
					}
					// The menu is notified after both success and failure of the upload.
					StartCoroutine(CR_WaitForMenuInstanceAndUpdateStats());
				});
		} else {
			// Server flags already agree with the store, so each is mirrored into PlayerPrefs as
			// the OR of the server flag, store ownership and the package.
			PlayerPrefs.SetInt("AdsPurchased", Convert.ToInt32(user.scriptData.removedAds == 1 || MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.AdsId) || hasPackage));
			MonoSingleton<AdsManager> .Instance.SetAdsPurchased (user.scriptData.removedAds == 1 || MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.AdsId) || hasPackage);
			PlayerPrefs.SetInt("Board15x21Purchased", Convert.ToInt32(user.scriptData.purchasedBoard == 1 || MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.BoardId) || hasPackage));
			PlayerPrefs.SetInt("ChallengeModePurchased", Convert.ToInt32(user.scriptData.purchasedChallenge == 1 || MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.ChallengeId) || hasPackage));
			PlayerPrefs.SetInt("RankedModePurchased", Convert.ToInt32(user.scriptData.purchasedRank == 1 || MonoSingleton<IAPsManager> .Instance.HasPurchasedProduct (StoreScreenController.RankedId) || hasPackage));

            StartCoroutine(CR_WaitForMenuInstanceAndUpdateStats());
		}
        // Runs right after either branch, without waiting for the upload reply.
        UserProfileManager.GetUserProfileManager().UpdateLeaderboardRank();


        yield return null;
    }

    IEnumerator CR_WaitForMenuInstanceAndUpdateStats ()
    {
        // Polls each frame until a menu instance exists, then reports "success" whatever the
        // upload's outcome was.
        yield return new WaitUntil(()=>MonoSingleton<MenuUIController>.Instance != null);

        MonoSingleton<MenuUIController>.Instance.OnUpdatedStats ("success");
    }


}
