/*
 * Test screen for in-app billing, where three buttons drive the Play Market billing helper
 * directly. Start wires the buttons and initializes the helper with the game connection's billing
 * service. Get checks payment support and fetches the product list, keeping its first entry. Buy
 * purchases that entry, and Consume consumes two product IDs straight through GoogleIAB.
 */
using UnityEngine;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;

public class BillingTester : MonoBehaviour
{
  public GameObject BuyButton;
  public GameObject GetButton;
  public GameObject ConsumeButton;

  private Connection _conn;
  private Net.Galreto.Warbots.Billing.IBillingHelper _helper;
  bool readyToBuy = false;
  PremiumProduct premiumProductForBuy;

	void Start ()
	{
    UIEventListener.Get(BuyButton).onClick = BuyHandler;
    UIEventListener.Get(GetButton).onClick = GetHandler;
    UIEventListener.Get(ConsumeButton).onClick = ConsumeHandler;

    _conn = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
    var service = _conn.BillingService;
    var marker = Net.Galreto.Warbots.Market.PLAY_MARKET;
    _helper = Net.Galreto.Warbots.Billing.BillingHelper.GetHelperByMarker(marker);
    _helper.Init(service);
	}

  void BuyHandler(GameObject go)
  {
    // Get must have delivered a product list first; until then premiumProductForBuy is null.
    _helper.BuyProduct(premiumProductForBuy, (count) =>
    {
      Log.Info("user received {0} premium chips", count);
    }, (error) =>
    {
      Log.Info("user fails purchase: " + error);
    });
  }

  void GetHandler(GameObject go)
  {
    _helper.CanMakePayment(() =>
    {
      Log.Info("can MAKE payment");
    }, (error) =>
    {
      Log.Error("can NOT payment : " + error);
    });

    _helper.GetProductList((list) =>
    {
      // Takes the first product, so the returned list must not be empty.
      premiumProductForBuy = list[0];
    }, (error) =>
    {
      Log.Error("can NOT get list : " + error);
    });
  }

  void ConsumeHandler(GameObject go)
  {
      GoogleIAB.consumeProduct("premium10");
      GoogleIAB.consumeProduct("premium100");
  }
}
