// Stand-in for the Facebook (prime31) and Google Play Games sign-in plugins: signing in signs in the machine's user.
#pragma warning disable 67 // events the device raises but this stand-in never does
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The services signed in on this device, one a line in a file in its data, as a device keeps them between starts.
static class SignedIn
{
    static string FilePath { get { return Path.Combine(Application.persistentDataPath, "signed-in.txt"); } }

    internal static bool Has(string service) { return File.Exists(FilePath) && Array.IndexOf(File.ReadAllLines(FilePath), service) >= 0; }

    internal static void Set(string service, bool on)
    {
        List<string> all = new List<string>(File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0]);
        all.Remove(service);
        if (on) all.Add(service);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllLines(FilePath, all);
    }
}

namespace Prime31
{
    public class P31Error
    {
        public string message;
    }

    public class FacebookMeResult
    {
        public string name, id;
    }

    public class Facebook
    {
        public static readonly Facebook instance = new Facebook();

        // Answers (null, me) when a session is open, else (an error, null).
        public void getMe(Action<P31Error, FacebookMeResult> completionHandler)
        {
            Engine.Post(() =>
            {
                if (FacebookCombo.isSessionValid()) completionHandler(null, new FacebookMeResult { name = Environment.UserName, id = Environment.UserName });
                else completionHandler(new P31Error { message = "not logged in" }, null);
            });
        }
    }
}

public static class FacebookManager
{
    public static event Action sessionOpenedEvent;
    public static event Action<Prime31.P31Error> loginFailedEvent;

    internal static void Opened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
}

public static class FacebookCombo
{
    /// <summary>
    /// Empty here; the plugin's init sets up the Facebook SDK.
    /// </summary>
    public static void init() { }
    public static bool isSessionValid() { return SignedIn.Has("facebook"); }
    public static string getAccessToken() { return isSessionValid() ? "token-" + Environment.UserName : ""; }

    /// <summary>
    /// Ignores permissions and shows no login screen, so it always succeeds, where the plugin asks
    /// the user and may raise loginFailedEvent.
    /// </summary>
    public static void loginWithReadPermissions(string[] permissions)
    {
        Engine.Log("facebook: log in " + Environment.UserName);
        Engine.Post(() => { SignedIn.Set("facebook", true); FacebookManager.Opened(); });
    }

    public static void logout()
    {
        SignedIn.Set("facebook", false);
        Engine.Log("facebook: log out");
    }
}

public class GPGPlayerInfo
{
    public string name, avatarUrl, playerId;
}

public static class GPGManager
{
    public static event Action<string> authenticationSucceededEvent;
    public static event Action<string> authenticationFailedEvent;

    internal static void Succeeded(string player) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(player); }
    internal static void Failed(string error) { if (authenticationFailedEvent != null) authenticationFailedEvent(error); }
}

public static class PlayGameServices
{
    public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews) { }
    public static bool isSignedIn() { return SignedIn.Has("google"); }

    /// <summary>
    /// Always succeeds with no sign-in screen; Play Games asks the user and can fail.
    /// </summary>
    public static void authenticate()
    {
        Engine.Log("google play: sign in " + Environment.UserName);
        Engine.Post(() => { SignedIn.Set("google", true); GPGManager.Succeeded(Environment.UserName); });
    }

    // Signs in again only while this device is signed in.
    public static void attemptSilentAuthentication()
    {
        Engine.Post(() =>
        {
            if (isSignedIn()) GPGManager.Succeeded(Environment.UserName);
            else GPGManager.Failed("not signed in");
        });
    }

    public static void signOut()
    {
        SignedIn.Set("google", false);
        Engine.Log("google play: sign out");
    }

    public static GPGPlayerInfo getLocalPlayerInfo()
    {
        return new GPGPlayerInfo { name = Environment.UserName, avatarUrl = "", playerId = Environment.UserName };
    }

    /// <summary>
    /// These three only log; the plugin opens Play Games screens and reports unlocks to Google.
    /// </summary>
    public static void showAchievements() { Engine.Log("google play: achievements shown"); }
    public static void showLeaderboards() { Engine.Log("google play: leaderboards shown"); }
    public static void unlockAchievement(string achievementId) { Engine.Log("google play: achievement unlocked " + achievementId); }
}
