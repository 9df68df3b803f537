/*
 * Static wrapper that forwards analytics calls to the Flurry Android SDK over Unity's Java bridge.
 * The static constructor creates the FlurryAgent class handle and the plugin singleton only on
 * Android. Every method that reaches them checks the platform first, so on other platforms the
 * calls return at once and the handles stay null. Timed events started with isTimed true are ended
 * through EndTimedEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class Statistic : MonoBehaviour
{
    private static AndroidJavaClass _flurryAgent;
    private static AndroidJavaObject _plugin;

    static Statistic()
    {
        if (Application.platform != RuntimePlatform.Android) return;

        _flurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
        // The using block disposes only the plugin class handle; the instance it returns is kept
        // in _plugin.
        using (var pluginClass = new AndroidJavaClass("com.prime31.FlurryPlugin"))
        {
            _plugin = pluginClass.CallStatic<AndroidJavaObject>("instance", new object[] { });
        }
    }

    public static string GetAndroidId()
    {
        // Off Android this returns String.Empty instead of calling the plugin.
        if (Application.platform != RuntimePlatform.Android) return String.Empty;
        return _plugin.Call<string>("getAndroidId", new object[] { });
    }

    public static void StartSession()
    {
        if (Application.platform != RuntimePlatform.Android) return;
        // Sets the continue-session window to 60000 ms (60 seconds) before the session starts.
        SetContinueSessionMillis(60000L);
        _plugin.Call("onStartSession", new object[] { "YOUR_FLURRY_API_KEY", false, false });
    }

    public static void EndSession()
    {
        if (Application.platform != RuntimePlatform.Android) return;
        _plugin.Call("onEndSession", new object[] { });
    }

    public static void SetContinueSessionMillis(long milliseconds)
    {
        if (Application.platform != RuntimePlatform.Android) return;
        _flurryAgent.CallStatic("setContinueSessionMillis", new object[] { milliseconds });
    }

    /// <summary>
    /// The shorter overloads forward with isTimed false and, where used, a parameter map.
    /// </summary>
    public static void LogEvent(string eventName)
    {
        LogEvent(eventName, false);
    }

    public static void LogEvent(string eventName, bool isTimed)
    {
        if (Application.platform != RuntimePlatform.Android) return;
        if (isTimed)
            _plugin.Call("logTimedEvent", new object[] { eventName });
        else
            _plugin.Call("logEvent", new object[] { eventName });
    }

    public static void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        LogEvent(eventName, parameters, false);
    }

    public static void LogEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        // A null map is replaced with an empty one, so toJson always has a dictionary to
        // serialize.
        if (parameters == null) parameters = new Dictionary<string, string>();
        if (Application.platform != RuntimePlatform.Android) return;

        if (isTimed)
            _plugin.Call("logTimedEventWithParams", new object[] { eventName, parameters.toJson() });
        else
            _plugin.Call("logEventWithParams", new object[] { eventName, parameters.toJson() });
    }

    public static void EndTimedEvent(string eventName)
    {
        if (Application.platform != RuntimePlatform.Android) return;
        _plugin.Call("endTimedEvent", new object[] { eventName });
    }

    public static void PageViewAndroid()
    {
        if (Application.platform != RuntimePlatform.Android) return;
        _flurryAgent.CallStatic("onPageView", new object[] { });
    }

    public static void ErrorAndroid(string errorId, string message, string errorClass)
    {
        if (Application.platform != RuntimePlatform.Android) return;
        _flurryAgent.CallStatic("onError", new object[] { errorId, message, errorClass });
    }

    public static void SetUserId(string userId)
    {
        if (Application.platform != RuntimePlatform.Android) return;
        _flurryAgent.CallStatic("setUserId", new object[] { userId });
    }

    public static void SetAge(int age)
    {
        if (Application.platform != RuntimePlatform.Android) return;
        _flurryAgent.CallStatic("setAge", new object[] { age });
    }

    public static void SetGender(string gender)
    {
    }

    public static void SetLogEnabledAndroid(bool enable)
    {
        if (Application.platform != RuntimePlatform.Android) return;
        _flurryAgent.CallStatic("setLogEnabled", new object[] { enable });
    }
}
