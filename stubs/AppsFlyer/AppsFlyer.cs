// Stand-in for the AppsFlyer tracking SDK (static class AppsFlyer): records and logs the app's
// settings, the launch and the events tracked. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    private static readonly List<KeyValuePair<string, string>> _events = new List<KeyValuePair<string, string>>();

    public static void setAppID(string appId)
    {
        Debug.Log("AppsFlyer: app id " + appId);
    }

    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer: dev key " + key);
    }

    public static void setCurrencyCode(string currencyCode)
    {
        Debug.Log("AppsFlyer: currency " + currencyCode);
    }

    public static void setCustomerUserID(string userId)
    {
        Debug.Log("AppsFlyer: customer user id " + userId);
    }

    public static void trackAppLaunch()
    {
        trackEvent("app_launch", string.Empty);
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        _events.Add(new KeyValuePair<string, string>(eventName, eventValue));
        Debug.Log("AppsFlyer: event " + eventName + " " + eventValue);
    }

    #region stand-in

    /// <summary>
    /// The events tracked so far, in order: name and value (the launch as "app_launch").
    /// </summary>
    public static IList<KeyValuePair<string, string>> StandInEvents { get { return _events; } }

    public static void StandInReset()
    {
        _events.Clear();
    }

    #endregion
}
