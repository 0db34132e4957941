/*
 * Constant texts for the friends view: prompts to connect Facebook or add players, and messages
 * for when no friends are found.
 */
using UnityEngine;

public class UITextMessages {
	
	public const string facebookConnectMessage = "Add POW friends by connecting to Facebook or tapping the button at the top right.";
	
	public const string noFacebookFriendsFoundMessage = "Don’t worry, you can add other players by tapping on the button on the top right.";
	
	public const string noPOWFriendsMessage = "No friends yet?";
	
	public const string noSocialFriendsAtAllMessage = "No POW friends found.";
}
