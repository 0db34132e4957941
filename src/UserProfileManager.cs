using System;
using System.Collections.Generic;
using MivoNor.Utils;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

#if UNITY_IAP
using UnityEngine.Purchasing;
#endif
public class UserProfileManager
{
    private static UserProfileManager m_userProfileManager = null;

    public UserProfileManager ()
		{
		}

    public static UserProfileManager GetUserProfileManager ()
    {
        if (m_userProfileManager == null) {
            m_userProfileManager = new UserProfileManager ();
        }
        return m_userProfileManager;
    }
    //-----------------------------------------------------------------
    public void UpdateLeaderboardRank ()
    {
		List<string> leaderboardList=new List<string>();
		leaderboardList.Add("RankLeaderboard");
        new GameSparks.Api.Requests.GetLeaderboardEntriesRequest ().SetLeaderboards (leaderboardList).Send ((response) =>
        {
            if (!response.HasErrors) {
                if (response.JSONData.ContainsKey ("RankLeaderboard")) {
                    LeaderBoardEntry userStats = new LeaderBoardEntry ();
                    userStats.RankLeaderboard = new LeaderBoardEntryData ();
                    userStats = JsonConvert.DeserializeObject<LeaderBoardEntry> (response.JSONString);


                    if ((PlayerPrefs.GetInt ("RankedModePurchased", 0) == 1)) {
						if(userStats.RankLeaderboard.rank==0)
						{
							new GameSparks.Api.Requests.LogEventRequest_SetNewRankedPlayer().Send((res) => {
								string status = string.Empty;
									if (!res.HasErrors) {
										status = "success";
									} else {
										status = "failure";
										DebugUtils.LogWarning("Request can't be sent and error is " + res.Errors.JSON); 
										DebugUtils.LogWarning("Request can't be sent and error is " + res.Errors.GetString("Error"));
										if (res.Errors.GetString("error") == "timeout") {

											MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);
										} else if (res.Errors.GetString("Error") == "Request already exist") {
											status = "Already Exists";
										} else {

											MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true);

										}
									}
							});
						}
                    } else if (userStats.RankLeaderboard.rank != 0) {
						
						PlayerPrefs.SetInt ("AdsPurchased",1);
						MonoSingleton<AdsManager>.Instance.SetAdsPurchased (true);
						PlayerPrefs.SetInt ("RankedModePurchased", 1);
						MonoSingleton<UserRegistrationManager> .Instance.SetIAPSettings(true);
					}
                }
            } else {
				DebugUtils.LogWarning("Request can't be sent and error is " + response.Errors.JSON); 
				DebugUtils.LogWarning("Request can't be sent and error is " + response.Errors.GetString("Error"));
				if (response.Errors.GetString("error") == "timeout") {

					MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);
				} else if (response.Errors.GetString("Error") == "Request already exist") {

				} else {

					MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true);

				}
			}
        });
    }

    //getting user's profile from GS.
    public event System.Action<UserStatsModel, string> onGetUserStats;
    public void GetUserStats (UserModel user, UserStatsModel userStats, System.Action<UserStatsModel,string> OnComplete)
    {
		new GameSparks.Api.Requests.LogEventRequest ().SetEventKey ("GetUserStats")
                  .SetEventAttribute ("userId", "" + user.userId)
                  .Send ((getStatsResponse) =>
        {
            string status = "failure";
            if (!getStatsResponse.HasErrors) {
                userStats = JsonConvert.DeserializeObject<UserStatsParent> (getStatsResponse.BaseData.JSON).scriptData.userStatsObject;
                status = "success";
            } else {

                if (getStatsResponse.Errors.GetString("error") == "timeout")
                {

                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);

                }
                else {

                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true);

                }



                DebugUtils.LogWarning ("ERROR IN STATS RESPONSE " + getStatsResponse.Errors.JSON);
                status = "failure";
            }
            if (OnComplete != null) {
                OnComplete (userStats,status);
            }
        });

    }
    public event System.Action<string> updatedUserPrefsOnGS;
    //Updating user prefs on GS after update.
    public void UpdatePreferencesOnGS (UserModel user)
    {
        var userJson = JsonConvert.SerializeObject (user);
        new GameSparks.Api.Requests.LogEventRequest ().SetEventKey ("UpdateUser")
                  .SetEventAttribute ("UserObj", "" + userJson)
                  .Send ((uploadResponse) =>
          {
              string status = string.Empty;
              if (!uploadResponse.HasErrors) {

                  status = "success";
                  MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...", LoadingManager.LoaderType.Default);


              } else {
                  DebugUtils.LogWarning (" upload failed ");
                  status = "failure";
                  if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoginScene") {
                      MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...", LoadingManager.LoaderType.Default);
                      UpdatedPrefsOnGS (status);
                      return;
                  }
                  if (uploadResponse.Errors.GetString("error") == "timeout")
                  {

                      MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true);

                  }
                  else {

                      MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true);

                  }
                 
					MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...", LoadingManager.LoaderType.Default);

		}
              UpdatedPrefsOnGS (status);
          });
    }
    public void UpdatedPrefsOnGS (string status)
    {
        if (updatedUserPrefsOnGS != null) {
            updatedUserPrefsOnGS.Invoke (status);
        }
    }

}
