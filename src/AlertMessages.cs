/*
 * Holds confirmation and account-error texts as compile-time constants: disconnect and logout
 * prompts, a general failure message, and messages for lockout, a taken username or email, bad
 * credentials, an invalid email and an already linked Facebook id.
 */
using UnityEngine;

public class AlertMessages {

	public const string FbDisconnect = "Are you sure you want to disconnect your Facebook account?";
	public const string Logout = "Are you sure you want to logout?";
	public const string GeneralError = "Something went wrong.";
	public const string LockedOut = "Too many incorrect login attempts. You are temporarily locked out from this account.";
	public const string UsernameAlreadyExists = "Username already exists. Please choose another.";
	public const string UsernamePasswordNotFound = "Incorrect Username or Password.";
	public const string EmailAlreadyExists = "This email has already been used. Kindly try to login.";
	public const string EmailIdDNotFound = "The email address that you entered is not valid.";
	public const string FB_AlreadyLinked = "This Facebook id has already been linked to another account.";
}
