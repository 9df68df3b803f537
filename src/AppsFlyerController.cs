/*
 * Sets up the AppsFlyer SDK when the component starts and reports the app launch and purchases to
 * it. Start gives the SDK its keys, the currency and a device-based customer id, then tracks the
 * launch. AddAppEvent is static, so callers need no instance, and each call asks for conversion
 * data again.
 */
using UnityEngine;

public class AppsFlyerController : MonoBehaviour {
    public enum AppsFlyerProduction
    {
        datachip200,
       datachip500,
       datachip1200,
       datachip2500,
       datachip6500,
       datachip14000,
        tapjoy_ad,
        adcolony_ad
    }
	// Use this for initialization
	void Start () {		
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.trackAppLaunch();
        AppsFlyer.setCurrencyCode("USD");
        AppsFlyer.setCustomerUserID(SystemInfo.deviceUniqueIdentifier);
        AppsFlyer.loadConversionData("warbotsOnline", "takeConversionData");		 
   	}
	
	// Update is called once per frame
	void Update () {
	
	}
    // Добавляет евинт
    // datachip200 = 2$
    // datachip500 = 4$
    // datachip1200 = 8$
    // datachip2500 = 18$
    // datachip6500 = 44$
    // datachip14000 = 86$    
    public static void AddAppEvent(AppsFlyerProduction production)
    {        
        // The enum's ordinal is the index, so this order must follow the enum's declaration order;
        // datachip2500 has ordinal 3 and reports 18.
        float[] prices = new[] { 2.0f, 4, 8, 18, 44, 86, 1, 1 };
        string eventName = production.ToString();
        string eventValue = prices[(int) production].ToString();
        AppsFlyer.trackEvent(eventName, eventValue);
        AppsFlyer.loadConversionData("warbotsOnline", "takeConversionData");		 
   	
    }
}
