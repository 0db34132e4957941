/*
 * A lazily created single instance that records a remove-ads purchase on the server. It sets the
 * flag on the given user, serializes the whole user to JSON and sends it as an "UpdateUser" event.
 * The result reaches RemoveAdsUpdated as "success" or "failure".
 */
using System;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;
using MivoNor.Utils;


/// <summary>
/// Class for toggling Ad status of the user
/// </summary>
public class UnityAdsManager
{
    static UnityAdsManager m_UnityAdsManager = null;

    public Action<string> RemoveAdsUpdated;

    UnityAdsManager()
    {

    }

    public static UnityAdsManager GetUnityAdsManager()
    {
        if (m_UnityAdsManager == null)
        {
            m_UnityAdsManager = new UnityAdsManager();
        }

        return m_UnityAdsManager;
    }

    public string playerPrefsAdStatus = "AdStatusUpdated";
    
    public void RemoveAds(UserModel user)
    {
        // The flag is set before serializing so that it is included in the uploaded JSON.
        user.scriptData.IsRemovedAdsPurchased = true;
        var userJson = JsonConvert.SerializeObject(user);
        new LogEventRequest().SetEventKey("UpdateUser").SetEventAttribute("UserObj", "" + userJson).Send((uploadResponse) =>
        {
            string status = string.Empty;
            if (!uploadResponse.HasErrors)
            {
                status = "success";
            }
            else
            {
                status = "failure";
                // A timeout shows the internet alert, and any other error shows the general error
                // popup. In both cases listeners still receive "failure".
                if (uploadResponse.Errors.GetString("error") == "timeout")
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert);
                }
                else
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError);
                }
            }
            RemoveAdsUpdated(status);

          
        });
    }
}
