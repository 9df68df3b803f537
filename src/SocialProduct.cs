/// <summary>
/// A premium chips product sold through the social network (billing.PremiumChipsProductsForSocialNetwork).
/// </summary>
public class SocialProduct
{
    public string ProductId;

    public long? SocialnetProdId;

    public int Price;
}
