/// <summary>
/// Product offered to the player: the server's ID and chip count, plus the store's text and price.
/// </summary>
public class PremiumProduct
{
    public string ProductId;
    public long PremiumCount;
    public string Title;
    public string Description;
    public string Price;
    public string Currency;
}
