/*
 * Acts as the singleton for the games tab and its three sub-tabs: current games, invitations and
 * completed games. Each Show method sets isInvitationsOpen, plays a sound only if its tab wasn't
 * already visible, and shows that tab while dimming the other two. The invitations indicator is
 * hidden on enable. CheckLatestInvitationTime asks the server whether invitations exist and, if
 * so, shows the indicator and calls GetInviteCount, which shows a popup with the number of
 * received games. InvitesSeen hides the indicator and saves latestInvitationTime to the user's
 * preferences.
 */
using MivoNor.Utils;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamesTabUIController : MonoSingleton<GamesTabUIController>
{
    [System.Serializable]
    public class Tab
    {
        public GameObject tab;
        public UILabel title;
        public GameObject titleUnderline;

        public void SetActiveState(bool state)
        {
            // An active tab gets a full-alpha title and its underline; an inactive one is hidden,
            // with a half-alpha title and no underline.
            if (state)
            {
                tab.SetActive(true);
                title.alpha = 1f;
                titleUnderline.SetActive(true);
            }
            else
            {
                tab.SetActive(false);
                title.alpha = 0.5f;
                titleUnderline.SetActive(false);
            }
        }
    }

    [Header("Current Games")]
    public Tab onGoingGames;

    [Header("Invitations")]
    public Tab invitations;
    [Space(5)]
    public GameObject invitationsIndicator;

    [Header("Current Games")]
    public Tab completedGames;

    public long latestInvitationTime;
    public bool isInvitationsOpen;
    bool invitationAvailable;

	void OnEnable ()
    {
        NGUITools.SetActive(invitationsIndicator, false);
        // The app version is checked each time the tab is enabled, before the default sub-tab is
        // shown.
        GameSparkManager.Instance.CheckAppVersion();
		ShowCurrentGames ();
	}

	public void ShowCurrentGames() {
		isInvitationsOpen = false;
		// The sound check runs before the state change, so pressing the tab that is already shown
		// plays nothing.
		if (onGoingGames.tab.activeInHierarchy == false)
		{
            SoundManager.instance.PlaySound(10);    
		}

		onGoingGames.SetActiveState (true);
		completedGames.SetActiveState (false);
		invitations.SetActiveState (false);


	}


    public void ShowInvitations()
    {        
        isInvitationsOpen = true;

		if (invitations.tab.activeInHierarchy == false)
        {
            SoundManager.instance.PlaySound(10);            
        }
        
		onGoingGames.SetActiveState (false);
		completedGames.SetActiveState (false);
		invitations.SetActiveState (true);
		
    }

    private void CheckForInvites(List<InviteCardModel> invite)
    {
        // Only turns the indicator on; an empty list leaves it as it is.
        if (invite.Count > 0)
        {
            invitationsIndicator.SetActive(true);
        }
    }

    public void GotoCreateGame()
    {
		SoundManager.instance.PlaySound (12);
        GotoMatchMaking ();
    }

    public void GotoMatchMaking()
    {        
        // Clears the static invite flag before the transition, so the match-making screen opens
        // without the invite setting.
        MatchMakingPanelController.invite = false;
        ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.MatchMakingScreen, false, true);
        MenuUIController.Instance.Show(false);
    }

    /// <summary>
    /// Checks the latest invitation time.
    /// </summary>
    public void CheckLatestInvitationTime()
    {
        new LogEventRequest_GetLatestInvitationTime().Send(response =>
        {
            if (!response.HasErrors)
            {
                // GetBoolean returns a nullable value; if the key is missing, the indicator is
                // left unchanged.
                if (response.ScriptData.GetBoolean("invitationAvailable") != null)
                {
                    invitationAvailable = (bool)response.ScriptData.GetBoolean("invitationAvailable");
                    if (invitationAvailable)
                    {
                        NGUITools.SetActive(invitationsIndicator, true);
                        GetInviteCount();
                    }
                    else
                    {
                        NGUITools.SetActive(invitationsIndicator, false);
                    }
                }
            }
        });
    }

    public void GetInviteCount(int pageNumber = 0, int numberOfEntries = 40)
    {
        // Asks only for games in state "RECEIVED"; the popup shows how many cards came back in
        // this one page.
        List<string> states = new List<string> { "RECEIVED" };

        GSRequestData reqData = new GSRequestData();
        reqData.AddStringList("states", states);

        new LogEventRequest_GetGamesByState().Set_States(reqData).Set_PageNumber(pageNumber).Set_NumOfEntries(numberOfEntries).Send((response) =>
        {
            // A failed reply has no script data to count.
            if (response.HasErrors)
                return;
            var inviteCardResponse = JsonConvert.DeserializeObject<InviteCardResponse>(response.ScriptData.JSON);
            if (inviteCardResponse.inviteCards != null)
            {
                PopupManager.Instance.ShowInvitePopup(inviteCardResponse.inviteCards.Count);
            }
        });
    }

    public void InvitesSeen()
    {
        // Runs only while the indicator is visible, so repeated calls don't send the preferences
        // again.
        if (invitationsIndicator.activeSelf)
        {
            NGUITools.SetActive(invitationsIndicator, false);
            UserRegistrationManager.Instance.currentUser.scriptData.invitationsReadTime = latestInvitationTime;
            UserProfileManager.GetUserProfileManager().UpdatePreferencesOnGS(UserRegistrationManager.Instance.currentUser);
        }
    }

	public void ShowCompletedGames() {
		isInvitationsOpen = false;
		if (completedGames.tab.activeInHierarchy == false)
		{
            SoundManager.instance.PlaySound(10);
		}

		onGoingGames.SetActiveState (false);
		completedGames.SetActiveState (true);
		invitations.SetActiveState (false);

    }
}
