/*
 * Names screens by string constants, grouped under a loading entry and a game phase. Several
 * values differ from their constant names, such as "UserFriendsScreen", "OnboardingTutorial",
 * "LeaderBoardScreen" and the "UserProfile _Friend" pair with its space and underscore. String
 * matching is exact, so the values must be kept as written.
 */
using UnityEngine;

public class ScreenPrefabNames {
		
	public const string LoadingScreen = "LoadingScreen";

	//Game phase
	public const string BoardingScreen = "BoardingScreen";
	public const string FacebookConnectScreen = "FacebookConnectScreen";
	public const string ForgotPasswordScreen = "ForgotPasswordScreen";
	public const string ProfileEditScreen = "ProfileEditScreen";
	public const string ResetPasswordScreen = "ResetPasswordScreen";
	public const string UserFriendScreen = "UserFriendsScreen";
	public const string SettingScreen = "SettingScreen";
	public const string ProfileScreen = "ProfileScreen";
	public const string SearchUserScreen = "SearchUserScreen";
	public const string GamesScreen = "GamesScreen";
	public const string MatchMakingScreen = "MatchMakingScreen";
	public const string ChangePasswordScreen = "ChangePasswordScreen";
	public const string TutorialScreen = "OnboardingTutorial";
	public const string FriendProfileScreen = "UserProfile _Friend";
	public const string NonFriendProfileScreen = "UserProfile _NonFriend";
	public const string VersusScreen = "VersusScreen";
	public const string LeaderboardScreen = "LeaderBoardScreen";
	public const string StoreScreen = "StoreScreen";
}
