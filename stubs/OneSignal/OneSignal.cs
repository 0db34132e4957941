// Stand-in for the OneSignal push SDK's OneSignal class (global namespace): the init builder and
// IdsAvailable, as PushNotificationController calls them. No network. By default there is no push
// id, so IdsAvailable callbacks wait. The stand-in's own control surface (tests and host/ only):
//   OneSignal.GiveIds(userId, pushToken)   the ids arrive: waiting IdsAvailable callbacks run.
//   OneSignal.OpenNotification(data)       the player taps a notification with that additionalData.
//   OneSignal.ReceiveNotification(data, isAppInFocus)   a notification arrives; returned so a test
//                                          can read what the handler set (displayType, shown...).
//   OneSignal.Reset()                      no handlers, no ids, nothing waiting.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void NotificationReceived(OSNotification notification);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    static NotificationOpened openedHandler;
    static NotificationReceived receivedHandler;
    static string userId;
    static string pushToken;
    static List<IdsAvailableCallback> waitingForIds = new List<IdsAvailableCallback>();

    public class UnityBuilder
    {
        NotificationOpened opened;
        NotificationReceived received;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public UnityBuilder HandleNotificationReceived(NotificationReceived handler)
        {
            received = handler;
            return this;
        }

        public void EndInit()
        {
            openedHandler = opened;
            receivedHandler = received;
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

    public static OSNotification ReceiveNotification(Dictionary<string, object> additionalData, bool isAppInFocus = true)
    {
        OSNotification notification = NewNotification(additionalData, isAppInFocus);
        if (receivedHandler != null)
            receivedHandler(notification);
        return notification;
    }

    public static void Reset()
    {
        openedHandler = null;
        receivedHandler = null;
        userId = null;
        pushToken = null;
        waitingForIds.Clear();
    }

    static OSNotification NewNotification(Dictionary<string, object> additionalData, bool isAppInFocus)
    {
        OSNotification notification = new OSNotification();
        notification.isAppInFocus = isAppInFocus;
        notification.payload.additionalData = additionalData ?? new Dictionary<string, object>();
        return notification;
    }
}
