/*
 * Links and unlinks the current GameSparks player with a Facebook account. FbConnect initializes
 * the Facebook SDK if needed and logs in with read permissions, and the login callback passes the
 * access token and Facebook user id to a GameSparks FacebookConnectRequest. On success it stores
 * the id on the current user, refreshes friends, raises facebookStatusChanged and hides the
 * loading overlay. On failure it logs out of Facebook and shows an error popup.
 * UnlinkSocialNetwork reverses the link through a SocialDisconnectRequest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using MivoNor.Utils;

public class UserFacebookConnectManager {
    /// <summary>
    /// Created on first request; the constructor caches the social data manager used to refresh
    /// friends after each link change.
    /// </summary>
    static UserFacebookConnectManager facebookConnectManager = null;
    UserSocialDataManager userSocialDataManagerObject;


    public Action facebookStatusChanged;

    
    UserFacebookConnectManager()
    {
        userSocialDataManagerObject = UserSocialDataManager.GetUserSocialDataManager();
    }

    public static UserFacebookConnectManager GetUserFacebookConnectManager()
    {
        if (facebookConnectManager == null)
        {
            facebookConnectManager = new UserFacebookConnectManager();
        }
        return facebookConnectManager;
    }

    // Facebook Connect
    public void FbConnect()
    {
        // First we check if we are already initialised, Calling FB Init again will cause issues
        if (!FB.IsInitialized)
        {
            FB.Init(() => {
                InitCallback();
            });
        }
        else
        {
            // When already logged in to Facebook, nothing happens here, so no link request is sent
            // and no callback runs.
            if (FB.IsLoggedIn == false)
            {
                var perms = new List<string>() { "public_profile", "email", "user_friends" };
                FB.LogInWithReadPermissions(perms, AuthCallback);
            }
        }
    }

    private void InitCallback()
    {
       
        if (FB.IsInitialized)
        {
            // If we are erroroneously logged out, we log back in silently
            if (FB.IsLoggedIn == false)
            {
                // Both login paths request the same three permissions, so a permission change has
                // to be made in both places.
                var perms = new List<string>() { "public_profile", "email", "user_friends" };
                FB.LogInWithReadPermissions(perms, AuthCallback);
            }
        }
        else
        {
            // In the case that we couldn't initialise the FB SDK, log an error
            Debug.LogError("Failed to Initialize the Facebook SDK");
        }
    }

    private void AuthCallback(ILoginResult result)
    {
        //If we are now logged in (After logging in the first time) we will send our facebook connect request
        if (FB.IsLoggedIn)
        {
            //Get the accesstoken for our current session
            AccessToken token = AccessToken.CurrentAccessToken;
            // The id comes from the login result's "user_id" entry, and the token from the current
            // session.
            string facebookId = result.ResultDictionary["user_id"].ToString();

            LinkFacebook(token.TokenString, facebookId);
        }
        else
        {
            // When login did not succeed, only the loading overlay is hidden; no popup is shown.
            LoadingManager.Instance.ShowLoading(false);
        }
    }


    void LinkFacebook(string token, string facebookId)
    {
        GSRequestData requestData = new GSRequestData();
        requestData.Add("facebookId", facebookId);

        // The link targets the current player. With errorOnSwitch set, a Facebook account tied to
        // another player returns an error instead of switching players, and that error is checked
        // below as ACCOUNT_SWITCH.
        new FacebookConnectRequest().SetAccessToken(token).SetDoNotLinkToCurrentPlayer(false).SetErrorOnSwitch(true).SetScriptData(requestData).Send((response) =>
        {
          
            //If there are no errors our request has been succesful. The player has now been connected to facebook.
            if (!response.HasErrors)
            {
                UserRegistrationManager.Instance.currentUser.scriptData.facebookId = facebookId;
                userSocialDataManagerObject.GetFriends(1);
                if (facebookStatusChanged!=null)
                {
                    facebookStatusChanged();
                }

                

                LoadingManager.Instance.ShowLoading(false);

               
            }
            else
            {
                // Logging out of Facebook on any failure makes the next FbConnect start with a
                // fresh login. The error popup also hides the loading overlay through ShowPopup.
                Facebook.Unity.FB.LogOut();

                if (response.Errors.GetString("error") == "timeout")
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert);
                }
                else if(response.Errors.GetString("errorOnSwitch") == "ACCOUNT_SWITCH")
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.FB_AlreadyLinked);
                }
                else
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError);

                }
            }
        });
    }

    public void UnlinkSocialNetwork(string socialNetworkId)
    {
        new SocialDisconnectRequest().SetSystemId(socialNetworkId).Send((response) =>
        {
            if (!response.HasErrors)
            {
                // Clearing the id mirrors what linking sets, so anything reading facebookId sees
                // the unlinked state before listeners fire.
                UserRegistrationManager.Instance.currentUser.scriptData.facebookId = string.Empty;

                FB.LogOut();
                userSocialDataManagerObject.GetFriends(1);
                if (facebookStatusChanged!=null)
                {
                    facebookStatusChanged();
                }
                

                LoadingManager.Instance.ShowLoading(false);
            }
            else
            {
                // The timeout check and popups match LinkFacebook's, but a failed unlink keeps the
                // Facebook session.
                Debug.LogError("UnlinkSocialNetwork: Error is " + response.Errors.JSON);
                if (response.Errors.GetString("error") == "timeout")
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert);
                }
                else
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError);
                }
               
            }
        });
    }
}
