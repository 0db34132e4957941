/*
 * Extends the profile screen with preference labels and an action button that depends on how the
 * viewer relates to the shown user. The button can send a friend request, show a disabled pending
 * state, or start a challenge that opens matchmaking. On enable it runs the base setup, starts
 * loading another user and lays out the scroll panel around the button.
 */
using UnityEngine;
using System;
using MivoNor.Utils;

public class UserProfileController : ProfileUIController {

	public UILabel gameType;
	public UILabel gameMode;
	public UILabel boardPref;

	public UIButton profileButton;
	public UILabel profileButtonLabel;

	public UIPanel scroll;
	public UISprite header;

	public UIScrollView scrollView;

	private void OnEnable()
	{
		//fix to stop the content moving up after closing keyboard
		scroll.clipOffset = Vector2.zero;
		base.OnEnable ();
		// UpdateButton runs again from GetCurrentUserObjects once the relation is known.
		GetCurrentUserObjects (false);
		UpdateButton ();
		scrollView.ResetPosition ();
	}

	public override void UpdateButton ()
	{
		if (profileButton == null) {
			return;
		} else {
			NGUITools.SetActive (profileButton.gameObject,true);
			// The scroll panel's bottom edge follows the button while the button is shown.
			scroll.bottomAnchor.target = profileButton.transform;
			scroll.bottomAnchor.relative = 1;
		}
		switch (m_selectedUserType) {
		case UserConstants.UserType.FriendRequest:
			profileButtonLabel.text = "Request pending";
			profileButtonLabel.alpha = m_alphaText;
			profileButton.enabled = false;
			break;
		case UserConstants.UserType.NonFriend:
			profileButtonLabel.text = "Send friend request";
			profileButtonLabel.alpha = 1f;
			// Removing before adding keeps a single subscription however often this runs, and the
			// onClick swap works the same way.
			m_userSocialDataManagerObject.requestSentEvent -= OnFriendRequestSent;
			m_userSocialDataManagerObject.requestSentEvent += OnFriendRequestSent;
			EventDelegate.Remove (profileButton.onClick, SendChallengeRequest);
			EventDelegate.Add (profileButton.onClick, SendFriendRequest); 
			profileButton.enabled = true;
			break;
		case UserConstants.UserType.RequestSent:
			profileButtonLabel.text = "Request sent";
			profileButtonLabel.alpha = m_alphaText;
			profileButton.enabled = false;
			break;
		case UserConstants.UserType.Friends:
			profileButtonLabel.text = "Challenge";
			// Inside the Scrabble scene the challenge button is hidden and the list extends down
			// to the letterbox.
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "Scrabble") {
				NGUITools.SetActive (profileButton.gameObject,false);
				scroll.bottomAnchor.target = MonoSingleton<LetterboxController>.Instance.BottomLetterbox.transform;
				scroll.bottomAnchor.relative = 1;
			} else {
				profileButton.enabled = true;
				profileButtonLabel.alpha = 1f;
				EventDelegate.Remove (profileButton.onClick, SendFriendRequest);
				EventDelegate.Add (profileButton.onClick, SendChallengeRequest);
			}
			break;
		case UserConstants.UserType.CurrentUser:
			scroll.bottomAnchor.target = MonoSingleton<LetterboxController>.Instance.BottomLetterbox.transform;
			scroll.bottomAnchor.relative = 0;
			NGUITools.SetActive (profileButton.gameObject,false);
			break;
		default:
			NGUITools.SetActive (profileButton.gameObject,false);
			break;
		}
		// Applies the anchor target changes made above.
		scroll.UpdateAnchors ();
		scrollView.ResetPosition ();
	}

	public override void UpdatePreferences (UserModel selectedUser)
	{
		// Only codes 0 and 1 are mapped; any other value leaves the label as it was.
		switch (selectedUser.scriptData.userGameType) {
		case 0:
			gameType.text = "Ranked";
			break;
		case 1:
			gameType.text = "Unranked";
			break;
		}
		switch (selectedUser.scriptData.userGameMode) {
		case 0:
			gameMode.text = "Dictionary";
			break;
		case 1:
			gameMode.text = "Challenge";
			break;
		}
		switch (selectedUser.scriptData.userBoardPref) {
		case 0:
			boardPref.text = "15x15";
			break;
		case 1:
			boardPref.text = "15x21";
			break;
		}
	}
		
		
	public void SendFriendRequest()
	{
		// The button stays disabled until OnFriendRequestSent reports, and it is enabled again
		// only on failure.
		profileButton.enabled = false;
		m_userSocialDataManagerObject.SendFriendRequest (m_selectedUser.displayName, m_selectedUser.userId);
	}

	public void OnFriendRequestSent(string status)
	{
		if(status.Equals("success"))
		{
			profileButtonLabel.text = "Request Sent";
			profileButtonLabel.alpha = m_alphaText;
		}
		else
		{
			MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, "Something went wrong", "Yes", "No", "OK", true, null);
			profileButton.enabled = true;
			profileButtonLabel.alpha = 1f;
		}
	}

	public void SendChallengeRequest()
	{
		if (m_selectedUserType == UserConstants.UserType.Friends) {
			// Static fields hand the invitee to the matchmaking screen before it opens.
			MatchMakingPanelController.invite = true;
			MatchMakingPanelController.selectedUser = m_selectedUser;
			ScreenTransitionManager.screenTransitionManager.GotoNextScreen (ScreenPrefabNames.MatchMakingScreen, false, true, true);
			MonoSingleton<MenuUIController>.Instance.Show (false);
			SoundManager.instance.PlaySound (35);
			return;
		}
		SoundManager.instance.PlaySound (36);
	}
}
