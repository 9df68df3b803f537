/*
 * Returns one shared billing helper, created on the first call that passes PLAY_MARKET.
 */
namespace Net.Galreto.Warbots.Billing
{
  public class BillingHelper
  {
    private static IBillingHelper helper = null;

    public static IBillingHelper GetHelperByMarker(Market market)
    {
      // Later calls return the cached helper whatever market they pass.
      if (helper == null)
      {
        switch (market)
        {
          case Market.PLAY_MARKET:
            helper = new PlayMarketHelper();
            break;
        }
      }
      return helper;
    }
  }
}
