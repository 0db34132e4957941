/*
 * Input-validation and connection alert texts as constants, plus an array of username errors
 * reached by index, so reordering it changes which message each index gives.
 */
using UnityEngine;

public class ErrorMessages {

	public const string InvalidEmail = "Please enter a valid email";
	public const string InvalidPassword = "Password can't be less than 8 characters";
	public const string PasswordNotMatch = "The entered passwords don't match";
	public const string InternetAlert = "Please check your internet connection";
	public const string SessionTerminationAlert = "Another user logged in with the same credentials";

	public static readonly string[] InvalidUsername = new string[]
	{
		"Username can't be greater than 10 characters",
		"Username should not contain special characters",
		"Please enter a valid username"
	};
}
