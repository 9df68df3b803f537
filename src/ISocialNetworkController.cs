public interface ISocialNetworkController
{
    string UID
    {
        get;
        set;
    }
    /// <summary>
    /// Property names are spelled as they stand; implementations must match them.
    /// </summary>
    string SocialNetwokPlatworm
    {
        get;
        set;
    }

    /// <summary>
    /// Покупка товаров в магазине соц.сети
    /// </summary>
    /// <param name="idProduct">ID товара</param>
    /// <param name="nameProduct">Название товара</param>
    /// <param name="costProduct">Стоимость товара</param>
    void BuyProduct(long idProduct, string nameProduct, int costProduct);
}
