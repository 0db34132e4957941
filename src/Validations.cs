using System.Text.RegularExpressions;

/// <summary>
/// Client-side checks for the login, sign-up, password and profile forms; ErrorMessages holds the
/// texts shown when they fail.
/// </summary>
public class Validations {

	const int MinPasswordLength = 8;
	const int MaxUsernameLength = 10;

	/// <summary>
	/// The same pattern UserRegistrationManager.RegisterUser checks before it sends a sign-up.
	/// </summary>
	public static bool IsValidEmailAddress(string email)
	{
		return Regex.IsMatch (email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
	}

	/// <summary>
	/// "Password can't be less than 8 characters".
	/// </summary>
	public static bool CheckPasswordLength(string password)
	{
		return password.Length >= MinPasswordLength;
	}

	public static bool MatchPasswords(string password, string confirmPassword)
	{
		return password == confirmPassword;
	}

	/// <summary>
	/// 0 for a valid name; otherwise 1 for more than 10 characters, 2 for anything but letters and
	/// digits, 3 for an empty name (ErrorMessages.InvalidUsername[code - 1]).
	/// </summary>
	public static int CheckUsernameValidity(string username)
	{
		if (username.Length > MaxUsernameLength)
			return 1;
		if (!Regex.IsMatch (username, "^[a-zA-Z0-9]*$"))
			return 2;
		if (username.Length == 0)
			return 3;
		return 0;
	}
}
