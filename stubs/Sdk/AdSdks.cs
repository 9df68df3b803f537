// Stand-in for the ad and statistics SDKs: AppsFlyer, Tapjoy (TapjoyAndroid, TapjoyAndroidManager),
// AdColony (ADCAdManager), MobileAppTracking (MATBinding). They log what they are given; no ad is ever available.
using System;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer.setAppsFlyerKey " + key);
    }

    public static void setAppID(string appId)
    {
        Debug.Log("AppsFlyer.setAppID " + appId);
    }

    public static void trackAppLaunch()
    {
        Debug.Log("AppsFlyer.trackAppLaunch");
    }

    public static void setCurrencyCode(string currencyCode)
    {
        Debug.Log("AppsFlyer.setCurrencyCode " + currencyCode);
    }

    public static void setCustomerUserID(string customerUserId)
    {
        Debug.Log("AppsFlyer.setCustomerUserID " + customerUserId);
    }

    public static void loadConversionData(string callbackObject, string callbackMethod)
    {
        Debug.Log("AppsFlyer.loadConversionData " + callbackObject + "." + callbackMethod);
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        Debug.Log("AppsFlyer.trackEvent " + eventName + " = " + eventValue);
    }
}

public static class TapjoyAndroid
{
    public static void init(string appId, string secretKey)
    {
        Debug.Log("Tapjoy.init " + appId);
    }

    public static void setUserId(string userId)
    {
        Debug.Log("Tapjoy.setUserId " + userId);
    }

    public static void getFullScreenAd()
    {
        Debug.Log("Tapjoy.getFullScreenAd");
    }

    public static void showFullScreenAd()
    {
        Debug.Log("Tapjoy.showFullScreenAd");
    }

    public static void showOffers()
    {
        Debug.Log("Tapjoy.showOffers");
    }
}

public static class TapjoyAndroidManager
{
    public static event Action<bool> tapjoyInitializedEvent;
    public static event Action<bool> fullScreenAdDidLoadEvent;
}

public static class ADCAdManager
{
    public static bool IsVideoAvailableByZoneKey(string zoneKey)
    {
        return false;
    }

    public static void ShowVideoAdByZoneKey(string zoneKey, bool showPrePopup, bool showPostPopup)
    {
        Debug.Log("AdColony.ShowVideoAdByZoneKey " + zoneKey);
    }
}

public static class MATBinding
{
    public static void Init(string advertiserId, string conversionKey)
    {
        Debug.Log("MAT.Init " + advertiserId);
    }

    public static void SetPackageName(string packageName)
    {
        Debug.Log("MAT.SetPackageName " + packageName);
    }

    public static void MeasureSession()
    {
        Debug.Log("MAT.MeasureSession");
    }
}
