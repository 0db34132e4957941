/// <summary>
/// Constant texts for the forgot-password flow's headings and messages, plus a contact address and
/// the subject and body fields for a feedback email.
/// </summary>
public class MiscConstants {

	public const string ForgotPasswordHeading = "Forgot password?";
	public const string EnterEmailMessage = "Please enter your registered email address below to receive your reset link.";
	public const string PasswordReceivedHeading = "Request received";
	public const string TemporaryPasswordReceived = "We've emailed you a temporary password. Please check your inbox or junk mail to ensure you've received it.";
	public const string AdminEmailid = "admin@mail.example";
	public const string EmailBody = "";
	public const string EmailSubject = "POW Feedback";
}
