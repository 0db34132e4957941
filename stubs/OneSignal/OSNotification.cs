// Stand-in for OneSignal's notification types (global namespace): OSNotification, its payload and
// OSNotificationOpenedResult, with the members PushNotificationController reads and sets.
// (OSNotificationPermission, also OneSignal's, is already in src/.)
using System.Collections.Generic;

public class OSNotification
{
    public enum DisplayType
    {
        Notification,
        None
    }

    public bool isAppInFocus;
    public bool shown = true;
    public bool silentNotification;
    public DisplayType displayType = DisplayType.Notification;
    public OSNotificationPayload payload = new OSNotificationPayload();
}

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData = new Dictionary<string, object>();
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}
