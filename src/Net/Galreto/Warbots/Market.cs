/*
 * Identifies one of three app stores, numbered from zero in declaration order.
 */
namespace Net.Galreto.Warbots
{
    // Магазины приложений.
    public enum Market
    {
        APP_STORE,
        PLAY_MARKET,
        YANDEX_MARKET
    }
}
