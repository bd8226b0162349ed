// Stand-in for the ads (Heyzap), push (Google Cloud Messaging) and local notification (Etcetera) plugins.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 1;

    /// <summary>
    /// Only logs, ignoring both arguments; Heyzap's start initializes its ads SDK with the
    /// publisher id.
    /// </summary>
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
        // Random and new on each call; the plugin gets this id from Google Cloud Messaging.
        string id = "gcm-" + Guid.NewGuid().ToString("N");
        Engine.Post(() => GoogleCloudMessagingManager.Registered(id));
    }
}

public static class EtceteraAndroidManager
{
    public static event Action<string> notificationReceivedEvent;

    internal static void Received(string extraData) { if (notificationReceivedEvent != null) notificationReceivedEvent(extraData); }
}

public static class EtceteraAndroid
{
    static int lastId;
    static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
    {
        lastId++;
        scheduled[lastId] = extraData;
        // Only logged; the plugin has Android show a notification after secondsFromNow.
        Engine.Log("notification " + lastId + " in " + secondsFromNow + " s: " + title + " - " + subtitle + " (" + extraData + ")");
        return lastId;
    }

    public static void cancelNotification(int notificationId)
    {
        scheduled.Remove(notificationId);
        Engine.Log("notification " + notificationId + " cancelled");
    }

    // The host's: the user taps a notification, and the app hears of it with the extra data it was scheduled with.
    public static void TapNotification(int notificationId)
    {
        string extraData;
        if (!scheduled.TryGetValue(notificationId, out extraData)) { Engine.Log("notification " + notificationId + " is not scheduled"); return; }
        Engine.Post(() => EtceteraAndroidManager.Received(extraData));
    }
}
