/*
 * Fetches the in-app product list from the Play Market billing helper and runs single purchases
 * through it. InitPlayMarket binds the helper to the game connection's billing service and calls
 * LoadingStoreContent. LoadingStoreContent confirms that payments are possible before it requests
 * products. The list that arrives is cached and pushed to OnGetProduction. BuyProduction allows
 * one purchase at a time, using saveBuyProduction as the in-flight marker that both purchase
 * callbacks clear.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server;
using UnityEngine;

public class PlayMarketData : MonoBehaviour
{
    /// <summary>
    /// Loading complete
    /// </summary>
    private bool LoadingComplete;

    private Net.Galreto.Warbots.Billing.IBillingHelper _helper;
    private System.Collections.Generic.List<PremiumProduct> mvPremiumProducts;

    public System.Action<System.Collections.Generic.List<PremiumProduct>> OnGetProduction;

    /// <summary>
    /// Non-null while a purchase is in flight; both purchase callbacks reset it.
    /// </summary>
    public PremiumProduct saveBuyProduction = null;

    // Why the platform store gave no products (billing not supported, inventory failed); null once it has.
    public string BillingError;

    // Use this for initialization
    void Start()
    {
    }

    public void InitPlayMarket()
    {
        Net.Galreto.Warbots.Server.Connection.Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        BillingService billingService = connection.BillingService;


        Net.Galreto.Warbots.Market marked = Market.PLAY_MARKET;
        _helper = Net.Galreto.Warbots.Billing.BillingHelper.GetHelperByMarker(marked);
        _helper.Init(billingService);
        LoadingStoreContent();
        LoadingComplete = false;
        saveBuyProduction = null;
    }

     

    public void LoadingStoreContent()
    {
       _helper.CanMakePayment(() =>
        {
            Debug.Log("can MAKE payment");
            _helper.GetProductList(GetProducteList, GetProducteListError);
        }
        , (error) =>
            {
                BillingError = error;
                Debug.LogError("can NOT payment : " + error);
            });
    }

    private void GetProducteListError(string obj)
    {
        LoadingComplete = false;
        BillingError = obj;
        Debug.LogError("Error := " + obj);
    }


    private void GetProducteList(System.Collections.Generic.List<PremiumProduct> premiumProducts)
    {
        for (int i = 0; i < premiumProducts.Count; i++)
        {
            // Strips the application-name suffix in its Russian and English forms; the text before
            // it is kept, including the space before the parenthesis.
            premiumProducts[i].Title = premiumProducts[i].Title.Replace("(Xenobot. Битва роботов.)", string.Empty);
            premiumProducts[i].Title = premiumProducts[i].Title.Replace("(Xenobot. Battle robots.)", string.Empty);
        }

        LoadingComplete = true;
        BillingError = null;

        mvPremiumProducts = premiumProducts;
        GetProduction();
    }

    public void GetProduction()
    {
        // A subscriber attached after loading can call this to receive the cached list; before
        // loading it does nothing.
        if (LoadingComplete && OnGetProduction != null)
            this.OnGetProduction.Invoke(mvPremiumProducts);
    }

    public void BuyProduction(PremiumProduct premiumProduct)
    {
        // A second purchase request while one is pending is dropped without notice.
        if (saveBuyProduction != null)
        {
            return;
        }

        if (premiumProduct != null)
        {
            saveBuyProduction = premiumProduct;
            _helper.BuyProduct(premiumProduct, BuyCashDone, BuyCashError);
        }
    }

    private void BuyCashError(string obj)
    {
        saveBuyProduction = null;
        MsgBox.ShowError(Localization.Localize("BILLING_MESSAGE_ERROR"));
    }

    private void BuyCashDone(long cash)
    {
        if (saveBuyProduction != null)
        {
        }
        saveBuyProduction = null;

    
        MainPlayerStatsController.UpdateStats();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
