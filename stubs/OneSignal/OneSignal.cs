// Stand-in for the OneSignal push SDK's OneSignal class (global namespace): the init builder and
// IdsAvailable, as PushNotificationController calls them. No network. By default there is no push
// id, so IdsAvailable callbacks wait. The stand-in's own control surface (tests and host/ only):
//   OneSignal.GiveIds(userId, pushToken)   the ids arrive: waiting IdsAvailable callbacks run.
//   OneSignal.OpenNotification(data)       the player taps a notification with that additionalData.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void NotificationReceived(OSNotification notification);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    static NotificationOpened openedHandler;
    static string userId;
    static string pushToken;
    static List<IdsAvailableCallback> waitingForIds = new List<IdsAvailableCallback>();

    public class UnityBuilder
    {
        NotificationOpened opened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public UnityBuilder HandleNotificationReceived(NotificationReceived handler)
        {
            return this;
        }

        public void EndInit()
        {
            openedHandler = opened;
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder();
    }

    public static void IdsAvailable(IdsAvailableCallback callback)
    {
        if (userId != null)
            callback(userId, pushToken);
        else
            waitingForIds.Add(callback);
    }

    public static void GiveIds(string playerId, string token)
    {
        userId = playerId;
        pushToken = token;
        List<IdsAvailableCallback> waiting = new List<IdsAvailableCallback>(waitingForIds);
        waitingForIds.Clear();
        foreach (IdsAvailableCallback callback in waiting)
            callback(userId, pushToken);
    }

    public static OSNotificationOpenedResult OpenNotification(Dictionary<string, object> additionalData)
    {
        OSNotificationOpenedResult result = new OSNotificationOpenedResult();
        result.notification = NewNotification(additionalData, false);
        if (openedHandler != null)
            openedHandler(result);
        return result;
    }

    static OSNotification NewNotification(Dictionary<string, object> additionalData, bool isAppInFocus)
    {
        OSNotification notification = new OSNotification();
        notification.isAppInFocus = isAppInFocus;
        notification.payload.additionalData = additionalData ?? new Dictionary<string, object>();
        return notification;
    }
}
