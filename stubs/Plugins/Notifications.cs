// Stand-in for the ads (Heyzap), push (Google Cloud Messaging) and local notification (Etcetera) plugins.
#pragma warning disable 67 // events the device raises but this stand-in never does
using System;
using UnityEngine;

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 1;

    public static void start(string publisherId, int options) { Engine.Log("ads: started"); }
}

public static class GoogleCloudMessagingManager
{
    public static event Action<string> registrationSucceededEvent;

    internal static void Registered(string id) { if (registrationSucceededEvent != null) registrationSucceededEvent(id); }
}

public static class GoogleCloudMessaging
{
    // No notification started this run.
    public static void checkForNotifications() { }

    public static void register(string gcmSenderId)
    {
        Engine.Log("push: register " + gcmSenderId);
        string id = "gcm-" + Guid.NewGuid().ToString("N");
        Engine.Post(() => GoogleCloudMessagingManager.Registered(id));
    }
}

public static class EtceteraAndroidManager
{
    public static event Action<string> notificationReceivedEvent;
}

public static class EtceteraAndroid
{
    static int lastId;

    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
    {
        lastId++;
        Engine.Log("notification " + lastId + " in " + secondsFromNow + " s: " + title + " - " + subtitle + " (" + extraData + ")");
        return lastId;
    }

    public static void cancelNotification(int notificationId) { Engine.Log("notification " + notificationId + " cancelled"); }
}
