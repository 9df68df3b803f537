// Stand-in for the Prime31 Google In-App Billing plugin: GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo.
// It answers as an unpaid store: billing is not supported and no purchase succeeds. Only a test may
// change that, through GoogleIAB.TestBillingSupported and GoogleIAB.TestSkus.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
    public enum GooglePurchaseState
    {
        Purchased,
        Canceled,
        Refunded
    }

    public string orderId;
    public string productId;
    public string purchaseToken;
    public string signature;
    public GooglePurchaseState purchaseState;

    public override string ToString()
    {
        return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseState: {2}", productId, orderId, purchaseState);
    }
}

public class GoogleSkuInfo
{
    public string productId;
    public string title;
    public string description;
    public string price;
    public string priceCurrencyCode;
}

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void RaiseBillingSupported(bool supported)
    {
        if (supported)
            billingSupportedEvent?.Invoke();
        else
            billingNotSupportedEvent?.Invoke(GoogleIAB.NotSupported);
    }

    internal static void RaiseQueryInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus, string error)
    {
        if (error == null)
            queryInventorySucceededEvent?.Invoke(purchases, skus);
        else
            queryInventoryFailedEvent?.Invoke(error);
    }

    internal static void RaisePurchase(GooglePurchase purchase, string error)
    {
        if (error == null)
            purchaseSucceededEvent?.Invoke(purchase);
        else
            purchaseFailedEvent?.Invoke(error);
    }

    internal static void RaiseConsume(GooglePurchase purchase, string error)
    {
        if (error == null)
            consumePurchaseSucceededEvent?.Invoke(purchase);
        else
            consumePurchaseFailedEvent?.Invoke(error);
    }
}

public static class GoogleIAB
{
    internal const string NotSupported = "Billing is not supported on this device";

    // Test hooks: only a test's own code sets these. While TestBillingSupported is false every call fails.
    public static bool TestBillingSupported;
    public static readonly List<GoogleSkuInfo> TestSkus = new List<GoogleSkuInfo>();

    private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
    private static int orderCounter;

    public static void enableLogging(bool shouldEnable)
    {
    }

    public static void setAutoVerifySignatures(bool shouldVerify)
    {
    }

    public static void init(string publicKey)
    {
        UnityEngine.Debug.Log("GoogleIAB.init: billing supported = " + TestBillingSupported);
        GoogleIABManager.RaiseBillingSupported(TestBillingSupported);
    }

    public static void queryInventory(string[] skus)
    {
        if (!TestBillingSupported)
        {
            GoogleIABManager.RaiseQueryInventory(null, null, NotSupported);
            return;
        }
        var found = TestSkus.FindAll(s => Array.IndexOf(skus, s.productId) >= 0);
        GoogleIABManager.RaiseQueryInventory(new List<GooglePurchase>(owned), found, null);
    }

    public static void purchaseProduct(string sku)
    {
        if (!TestBillingSupported || TestSkus.Find(s => s.productId == sku) == null)
        {
            GoogleIABManager.RaisePurchase(null, TestBillingSupported ? "Item unavailable: " + sku : NotSupported);
            return;
        }
        orderCounter++;
        var purchase = new GooglePurchase
        {
            orderId = "test-order-" + orderCounter,
            productId = sku,
            purchaseToken = "test-token-" + orderCounter,
            signature = string.Empty,
            purchaseState = GooglePurchase.GooglePurchaseState.Purchased
        };
        owned.Add(purchase);
        GoogleIABManager.RaisePurchase(purchase, null);
    }

    public static void consumeProduct(string sku)
    {
        var purchase = owned.Find(p => p.productId == sku);
        if (!TestBillingSupported || purchase == null)
        {
            GoogleIABManager.RaiseConsume(null, TestBillingSupported ? "Item not owned: " + sku : NotSupported);
            return;
        }
        owned.Remove(purchase);
        GoogleIABManager.RaiseConsume(purchase, null);
    }
}
