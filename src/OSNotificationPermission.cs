/// <summary>
/// Notification permission states: undetermined, denied or authorized, coded zero to two.
/// </summary>
public enum OSNotificationPermission
{
	NotDetermined = 0,
	Denied = 1,
	Authorized = 2
}
