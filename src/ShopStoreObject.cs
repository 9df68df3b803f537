using System;
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;

/// <summary>
/// script для магазина
/// </summary>
public class ShopStoreObject : MonoBehaviour
{
	// уведомление когда все вызовы связанные с покупкой успешно закончились
	public Action onLoadingStoreCompleted;
	// действие при купле продукта
	public Action DoneBuy;
	// действие при ошибке купле продукта
	public Action<string> ErrorBuy;
	List<StoreProduct> mvStoreProducts; // лист продуктов в внутренней покупке
	List<SocialProduct> mvSocialProducts; // лист продуктов в соц сети
	void Start()
	{
	}
	
	void Update()
	{
	}

	/// <summary>
	/// Получить продукт по id
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public StoreProduct GetProducteById(string id)
	{
		// Returns null until the product list has loaded, as well as when no product matches.
		if (mvStoreProducts == null)
		{
			return null;
		}
		foreach (StoreProduct product in mvStoreProducts)
		{
			if (product.Id == id)
			{
				return product;
			}
		}
		return null;
	}
	/// <summary>
	/// Все продукты в игре
	/// </summary>
	/// <returns></returns>
	public List<StoreProduct> GetStoreProducts()
	{
		// Returns the internal list itself, or null before loading; callers share it.
		return mvStoreProducts;
	}
	
	/// <summary>
	/// Все продукты в соц. сети
	/// </summary>
	/// <returns></returns>
	public List<SocialProduct> GetSocialProducts()
	{
		return mvSocialProducts;
	}

	/// <summary>
	/// Покупка продукта по id
	/// </summary>
	/// <param name="Id"></param>
	public void BuyProducteById(string Id, Action done, Action<string> error)
	{
		// A second purchase started before the first answers replaces these callbacks, so both
		// answers reach the newest ones.
		DoneBuy = done;
		ErrorBuy = error;
		Net.Galreto.Warbots.Server.Connection.Connection connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
		if (!connection.IsLogined)
		{
			// Throws instead of reporting through the error callback when not logged in.
			throw new SystemException();
		}
		StoreService storeService = connection.StoreService;
		storeService.BuyProduct(Id, ProductBuyDone, ProductBuyError);
	}

	/// <summary>
	/// Ошибка покупке
	/// </summary>
	/// <param name="error"></param>
	void ProductBuyError(string error)
	{
		if (ErrorBuy != null)
		{
			ErrorBuy(error);
		}
	}

	/// <summary>
	/// успешная покупка
	/// </summary>
	void ProductBuyDone()
	{
		if (DoneBuy != null)
		{
			DoneBuy();
		}
	}

	/// <summary>
	/// покупка в сосиалке
	/// </summary>
	/// <param name="Id"></param>
	private void BuySocialProducteById(string Id)
	{

	}
	
	/// <summary>
	/// Загрузка всех продуктов
	/// </summary>
	public void LoadingStore()
	{
		Net.Galreto.Warbots.Server.Connection.Connection connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
		if (!connection.IsLogined)
		{
			throw new SystemException();
		}
		StoreService storeService = connection.StoreService;
		storeService.GetProductsList(OnGetProducteList);
	}

	/// <summary>
	/// Все продукты получен
	/// </summary>
	/// <param name="producte"></param>
	void OnGetProducteList(List<StoreProduct> producte)
	{
		// Each load replaces the list rather than appending to it.
		mvStoreProducts = new List<StoreProduct>();
		mvStoreProducts.AddRange(producte);
		if (onLoadingStoreCompleted != null)
		{
			onLoadingStoreCompleted();
		}
	}

	/// <summary>
	/// Все продукты соц сети получен
	/// </summary>
	public void LoadingSocialNetworkStore()
	{
		Net.Galreto.Warbots.Server.Connection.Connection connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
		if (!connection.IsLogined)
		{
			throw new SystemException();
		}
		BillingService billingService = connection.BillingService;
		billingService.GetPremiumChipsProductsForSocialNetwork(OnGetPremiumChipsProductsForSocialNetwork, SocialProductError);
	}
	
	void SocialProductError(string s)
	{
		// Completion is signalled even on failure, so listeners must cope with mvSocialProducts
		// still being null.
		Debug.LogError("error := " + s);
		if (onLoadingStoreCompleted != null)
		{
			onLoadingStoreCompleted();
		}
	}
	
	void OnGetPremiumChipsProductsForSocialNetwork(List<SocialProduct> products)
	{
		mvSocialProducts = new List<SocialProduct>();
		mvSocialProducts.AddRange(products);
		// Sorted by ascending price so the cheapest social product comes first.
		mvSocialProducts.Sort(delegate(SocialProduct f1, SocialProduct f2)
		                      {
			return  f1.Price.CompareTo(f2.Price);
		});
		if (onLoadingStoreCompleted != null)
		{
			onLoadingStoreCompleted();
		}
	}
}
