/*
 * Static wrapper around the Tapjoy Android plugin that starts the SDK, shows full-screen ads and
 * opens the offers screen. Init reads PlayerContext.Account.Id as the Tapjoy user id, so the
 * account must exist when Init is called. getFullScreenAd requests an ad and subscribes a handler
 * that shows the ad once it has loaded.
 */
using Net.Galreto.Warbots;
using UnityEngine;

public class TapJoyAdManager : MonoBehaviour {

    private static string appId = "YOUR_TAPJOY_APP_ID";
    private static string secretKey = "YOUR_TAPJOY_SECRET_KEY";  

	public static void Init()
	{
		TapjoyAndroid.init(appId, secretKey);
		TapjoyAndroid.setUserId(PlayerContext.Account.Id.ToString());
		TapjoyAndroidManager.tapjoyInitializedEvent += TapjoyAndroidManagerOnTapjoyInitializedEvent;
	}

	static void TapjoyAndroidManagerOnTapjoyInitializedEvent (bool b)
	{
		// The handler unsubscribes itself, so only the first initialization event is logged.
		TapjoyAndroidManager.tapjoyInitializedEvent -= TapjoyAndroidManagerOnTapjoyInitializedEvent;
		Debug.LogError("TapJoy Initialized := " + b);
	}

	public static void getFullScreenAd()
	{
		TapjoyAndroid.getFullScreenAd();
		TapjoyAndroidManager.fullScreenAdDidLoadEvent += TapjoyAndroidManagerOnFullScreenAdDidLoadEvent;
	}

	static void TapjoyBindingOnFullScreenAdDidLoadEvent()
	{
		TapjoyBindingOnFullScreenAdDidLoadEvent(false);
	}
	static void TapjoyBindingOnFullScreenAdDidLoadEvent (bool obj)
	{
		Debug.Log ("Tapjoy load Full Screen AD := " + obj);
	}
	static void TapjoyAndroidManagerOnFullScreenAdDidLoadEvent (bool obj)
	{
		Debug.Log ("Tapjoy load Full Screen AD := " + obj);
		// The handler removes itself before the show, so the handler added by getFullScreenAd runs
		// for a single load.
		TapjoyAndroidManager.fullScreenAdDidLoadEvent -= TapjoyAndroidManagerOnFullScreenAdDidLoadEvent;
		showFullScreenAd();
	}

	public static void showFullScreenAd()
	{
		Debug.Log("show Full screen Ad");
		TapjoyAndroid.showFullScreenAd();
	}

	public static void showOffers()
	{
		Debug.Log("show offers screen Ad");
		TapjoyAndroid.showOffers();
	}
}
