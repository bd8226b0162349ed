// Stand-in for the Google Analytics V3 plugin: each hit is written as a log line.
using UnityEngine;

/// <summary>
/// Hits are only logged here, whereas the real plugin sends them to Google Analytics.
/// </summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession() { Engine.Log("analytics session start"); }
    public void LogScreen(string title) { Engine.Log("analytics screen: " + title); }
    public void LogScreen(AppViewHitBuilder builder) { LogScreen(builder.screenName); }

    public void LogEvent(EventHitBuilder b)
    {
        Engine.Log("analytics event: " + b.category + "/" + b.action + "/" + b.label + (b.value != 0 ? " = " + b.value : ""));
    }
}

public class AppViewHitBuilder
{
    internal string screenName;

    public AppViewHitBuilder SetScreenName(string name) { screenName = name; return this; }
}

public class EventHitBuilder
{
    internal string category, action, label;
    internal long value;

    public EventHitBuilder SetEventCategory(string s) { category = s; return this; }
    public EventHitBuilder SetEventAction(string s) { action = s; return this; }
    public EventHitBuilder SetEventLabel(string s) { label = s; return this; }
    public EventHitBuilder SetEventValue(long v) { value = v; return this; }
}
