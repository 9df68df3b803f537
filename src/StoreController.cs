/*
 * Builds the in-game shop: a tab list of product categories and a panel of shop item cards for the
 * selected tab. Store products come from the ShopStoreObject service and are grouped by the
 * category found for their id in StoreProductXML. The CASH tab instead shows two ad items followed
 * by premium products that PlayMarketData delivers asynchronously. Each card's buy button calls
 * back into this controller, which finds the card in mvListPrtoducte by comparing button objects
 * and then shows an ad, confirms and buys a store product, or starts a premium purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Model;

public class StoreController : MonoBehaviour
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null before the first Start and after
	/// destruction.
	/// </summary>
	public static StoreController Instance;

	public ContentItems ContentItems;
	public WBPanel WbPanel;
	private string AdColonyVideoZone = "Ad Zone #2.";

	public GameObject PrefabShopItem;

	public UIWidget BackMainSize;
	public UILabel ShopLabel;

	private List<StoreProduct> StoreProducts;
	private List<PremiumProduct> OnlineStoreProducts;
	/// <summary>
	/// True when the CASH tab was opened before any premium products arrived, so GetProducteList
	/// renders them as soon as they come in.
	/// </summary>
	private bool IsClickStoreTab  = false;
	/// <summary>
	/// Every card currently in the panel. The buy handlers search it to map a clicked button back
	/// to its card.
	/// </summary>
	private List<GameObject> mvListPrtoducte;
	private StoreProduct SaveStoreProduct = null;

	private bool shopFirstActive = false;
    private GameObject SaveObjectForBuy;

    private int firstStartStart = 0;

	void Start ()
    {
        firstStartStart = 0;
		Instance = this;
	}

    public void OnDestroy()
	{
		Instance = null;
	}

    public void FirstInit()
    {
        mvListPrtoducte = new List<GameObject>();
        WbPanel.Init();

        OnlineStoreProducts = new List<PremiumProduct>();
        IsClickStoreTab = false;

        // Premium products arrive later through GetProducteList. Until then OnlineStoreProducts
        // stays empty and the CASH tab shows the billing message instead.
        Context.ServiceGO.GetComponent<PlayMarketData>().OnGetProduction = GetProducteList;
        Context.ServiceGO.GetComponent<PlayMarketData>().GetProduction();

        if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<ShopStoreObject>() != null)
        {
            StoreProducts = new List<StoreProduct>();
            StoreProducts.AddRange(Context.ServiceGO.GetComponent<ShopStoreObject>().GetStoreProducts());
            InitItems(StoreProducts);
        }
    }

    public void Init()
    {
        ShopLabel.gameObject.SetActive(false);

        InitItems(StoreProducts);
    }


    private void Update()
    {
        // Counts Update calls. The fifth call reaches 5, runs FirstInit and sets the counter above
        // 5, so this block never runs again.
        if (firstStartStart <= 5)
        {
            firstStartStart++;
            if (firstStartStart == 5)
            {
                firstStartStart = 666;
                FirstInit();
            }
        }

 
    }

	public void InitItems(List<StoreProduct> storeProducts)
	{
		StoreProducts = storeProducts;
		WbPanel.Init();

		Dictionary<string, List<string>> items = new Dictionary<string, List<string>>();

		// CASH is always present as a tab, even when no store product belongs to it.
		items.Add("CASH", new List<string>());

		foreach (StoreProduct StoreProduct in StoreProducts)
		{
			StoreProductsXml productById = StoreProductXML.GetProductById(StoreProduct.Id);
		
			// Ids without an XML entry are grouped under NONAME, matching the filter in
			// UpdateModules.
			AddNewCategory(items, productById == null ? "NONAME" : productById.Category);
		}

		ContentItems.Init(items);
		ContentItems.OnItemSelect = UpdateModules;
		// Opens the tab named by Context.StoreProduct, then resets it to CASH so a later InitItems
		// opens CASH unless another caller sets it again.
		ContentItems.ClickCustomItem(Context.StoreProduct);
		Context.StoreProduct = "CASH";
	}

	private void AddNewCategory(Dictionary<string, List<string>> items, string newCategory)
	{
		bool isFind = false;
		// Dictionary.Add throws on a duplicate key, so each category must be added only once. With
		// three products in one category, only the first one adds it.
		foreach (KeyValuePair<string, List<string>> keyValuePair in items) {
			if (keyValuePair.Key == newCategory)
			{
				isFind = true;
			}
		}

		if (!isFind)
		{
			items.Add(newCategory,new List<string>()); 
		}

	}

	private void UpdateModules(string state)
	{
		WbPanel.Init();
		WbPanel.Clear();

		// Replaced along with the panel contents, so the buy handlers only match cards on the
		// current tab.
		mvListPrtoducte = new List<GameObject>();

		ShopLabel.gameObject.SetActive(false);
		if (state == "CASH")
		{
            // Ad cards come first on the CASH tab, followed by premium products once any have
            // arrived.
            AddAdItemsToShop();
            if (OnlineStoreProducts.Count > 0)
            {
                ShowOnlineStoreContent();
            }
            else
            {
                IsClickStoreTab = true;
                ShopLabel.text = Localization.Localize("BILLING_NOT_AVAILABLE");
                // The billing message shows only when PlayMarketData reports a billing error.
                // Otherwise the tab waits without a message for products to arrive.
                ShopLabel.gameObject.SetActive(Context.ServiceGO.GetComponent<PlayMarketData>().BillingError != null);
            }
		}
		else
		{
			IsClickStoreTab = false;

			foreach (StoreProduct storeProduct in StoreProducts)
			{
				StoreProductsXml productById = StoreProductXML.GetProductById(storeProduct.Id);
				string categoryName = "NONAME";
				if (productById != null)
				{
					categoryName = productById.Category;
				}

				// Uses the same NONAME rule as InitItems, so a product with no XML entry shows
				// only on the NONAME tab.
				if (categoryName == state)
				{
					GameObject prefabGui = NGUITools.AddChild(WbPanel.gameObject, PrefabShopItem);

					prefabGui.GetComponent<ShopItemController>().Init(storeProduct);

					prefabGui.GetComponent<ShopItemController>().Back.GetComponent<UIStretch>().widgetContainer
						= BackMainSize;
					UIEventListener.Get(prefabGui.GetComponent<ShopItemController>().ButtonBuy.gameObject).onClick =
						ButtonBuyModule;

					WbPanel.AddChild(prefabGui);

					mvListPrtoducte.Add(prefabGui);
				}
			}
		}
	}

	private void ButtonBuyModule(GameObject go)
	{

        StoreProduct PremiumProduct = null;
        GameObject obj = null;

        foreach (GameObject i in mvListPrtoducte)
        {
            if (i.GetComponent<ShopItemController>().ButtonBuy.gameObject == go)
            {
                PremiumProduct = i.GetComponent<ShopItemController>().storeProduct;
                obj                    = i;
            }
            
        }

        // Saved for BuyProducte, which the confirmation box calls later with the user's choice.
        SaveStoreProduct = PremiumProduct;

        StoreProductsXml productById = StoreProductXML.GetProductById(SaveStoreProduct.Id);

        string buyTxt = Localization.Localize("STORE_BUY_MESSAGE");
        // %PRODUCTE% in the localised message is replaced with the card's label, or with an empty
        // string when no card matched.
        buyTxt = buyTxt.Replace("%PRODUCTE%", obj != null ? obj.GetComponent<ShopItemController>().Label.text : string.Empty);

        HelpBox.Show(buyTxt, MsgBoxButtons.OK_CANCEL, BuyProducte, HelpBox.EnumWindowSizeHelpBox.SMALL);
	}

    private void BuyProducte(bool buy)
    {
        if (buy)
        {
            if (SaveStoreProduct != null)
                Context.ServiceGO.GetComponent<ShopStoreObject>().BuyProducteById(SaveStoreProduct.Id, ProductBuyDone, ProductBuyError);
        }
    }

    private void ProductBuyError(string s)
	{
		// Any purchase error, whatever its text, is reported through the CHIP resources message.
		GameMessageResourcesController.Show(GameMessageResourcesController.ResourcesEnum.CHIP);
	}

	private void ProductBuyDone()
	{
	    MainPlayerStatsController.UpdateStats();
	}

	private void ButtonBuyCash(GameObject go)
	{
        PremiumProduct product = null;

		foreach (GameObject mListPrtoduct in mvListPrtoducte)
		{
            // Ad cards are recognised by having no premium product and an ad type other than NONE.
            // They show an ad and return without buying anything.
            if (mListPrtoduct.GetComponent<ShopItemController>().ButtonBuy.gameObject == go && mListPrtoduct.GetComponent<ShopItemController>().PremiumProduct == null &&
                mListPrtoduct.GetComponent<ShopItemController>().EnumShowAd != ShopItemController.ENUM_SHOW_AD.NONE)
			{
                ShopItemController.ENUM_SHOW_AD typeOfShopItem = mListPrtoduct.GetComponent<ShopItemController>().EnumShowAd;

			    switch (typeOfShopItem)
			    {
			        case ShopItemController.ENUM_SHOW_AD.TAP_JOY_SHOW_OFFER_AD:
			            TapJoyAdManager.showOffers();
			            AppsFlyerController.AddAppEvent(AppsFlyerController.AppsFlyerProduction.tapjoy_ad);
			            break;

			        case ShopItemController.ENUM_SHOW_AD.ADCOLONY_SHOW_VIDEO_ZONE_1:
			            // The AdColony video is shown, and the event logged, only when a video is
			            // available for the zone. Otherwise the click does nothing.
			            if (ADCAdManager.IsVideoAvailableByZoneKey(AdColonyVideoZone))
			            {
			                ADCAdManager.ShowVideoAdByZoneKey(AdColonyVideoZone, false, false);
			                AppsFlyerController.AddAppEvent(AppsFlyerController.AppsFlyerProduction.adcolony_ad);
			            }
                        
			            break;
			    }

				return;
			}

			if (mListPrtoduct.GetComponent<ShopItemController>().ButtonBuy.gameObject == go)
			{
                product = mListPrtoduct.GetComponent<ShopItemController>().PremiumProduct;
			}
		}

        // A premium product is bought only if the clicked button belonged to a card that holds
        // one.
        if (product != null)
            Context.ServiceGO.GetComponent<PlayMarketData>().BuyProduction(product);
	}

    private void GetProducteList(List<PremiumProduct> products)
    {
        // Sorted ascending by PremiumCount, so counts 500, 100, 1000 become 100, 500, 1000, and
        // then appended to whatever is already held.
        products.Sort((p1, p2) => p1.PremiumCount.CompareTo(p2.PremiumCount));
        OnlineStoreProducts.AddRange(products);
        // Renders at once only if the CASH tab was opened while the list was still empty.
        if (IsClickStoreTab)
            ShowOnlineStoreContent();
    }

    private void SocialItemsToShop()
    {
        List<SocialProduct> socialProducts = Context.ServiceGO.GetComponent<ShopStoreObject>().GetSocialProducts();

        foreach (SocialProduct socialProduct in socialProducts)
        {
            GameObject prefabGui = NGUITools.AddChild(WbPanel.gameObject, PrefabShopItem);

            prefabGui.GetComponent<ShopItemController>().Init(socialProduct);
            prefabGui.GetComponent<ShopItemController>().Back.GetComponent<UIStretch>().widgetContainer = BackMainSize;
            UIEventListener.Get(prefabGui.GetComponent<ShopItemController>().ButtonBuy.gameObject).onClick = ButtonBuySocialCash;

            WbPanel.AddChild(prefabGui);

            mvListPrtoducte.Add(prefabGui);
        }

        IsClickStoreTab = false;
    }

    private void ButtonBuySocialCash(GameObject go)
    {
        foreach (GameObject mListPrtoduct in mvListPrtoducte)
        {
            if (mListPrtoduct.GetComponent<ShopItemController>().ButtonBuy.gameObject == go)
            {
                SocialProduct socialProduct = mListPrtoduct.GetComponent<ShopItemController>().SocialProduct;
                SocialCashDescriptionXml description = SocialCashXML.GetDescription(socialProduct.ProductId);

                string label = socialProduct.ProductId;
                if (description != null)
                {
                    label = description.ToLabel();
                }

                Context.SocialNetworkController.BuyProduct(socialProduct.SocialnetProdId.Value, label, socialProduct.Price);
                return;
            }
        }
    }

    private void AddAdItemsToShop()
    {
        // The AdColony card starts in its loading state when no video is available yet. The TapJoy
        // card never does.
        AddADItemToShop("icon_cheap_01", Localization.Localize("SHOP_PRODUCTION_AD_LABEL_1"), Localization.Localize("SHOP_PRODUCTION_AD_DESCRIPTION_1"), Localization.Localize("SHOP_PRODUCTION_AD_COUNT_PRICE"), ShopItemController.ENUM_SHOW_AD.ADCOLONY_SHOW_VIDEO_ZONE_1,
            !ADCAdManager.IsVideoAvailableByZoneKey(AdColonyVideoZone), AppsFlyerController.AppsFlyerProduction.adcolony_ad);

        AddADItemToShop("icon_cheap_01", Localization.Localize("SHOP_PRODUCTION_AD_LABEL_2"), Localization.Localize("SHOP_PRODUCTION_AD_DESCRIPTION_2"), Localization.Localize("SHOP_PRODUCTION_AD_COUNT_PRICE"), ShopItemController.ENUM_SHOW_AD.TAP_JOY_SHOW_OFFER_AD,
            false, AppsFlyerController.AppsFlyerProduction.tapjoy_ad);
    }

    private void ShowOnlineStoreContent()
    {
        int j = 0;
        int addIndex = 0;

		foreach (PremiumProduct storeProduct in OnlineStoreProducts)
		{
            j++;
            // Icons go no further than icon_cheap_05: products 1 to 5 get 01 to 05, and the sixth
            // and later all reuse 05.
            if (j > 5) j = 5;
            string icon = "icon_cheap_0" + j;
            
            string label = storeProduct.Title;
            string description = storeProduct.Description;
            string count = storeProduct.Price;

            if (count != null)
            {
                // The currency symbol in the store price is swapped for a text abbreviation before
                // display.
                count = count.Replace("₽", "руб.");
            }

            GameObject prefabGui = NGUITools.AddChild(WbPanel.gameObject, PrefabShopItem);

		    // The product's position in the list is cast to the AppsFlyer production enum passed
		    // to the card.
		    prefabGui.GetComponent<ShopItemController>().Init(storeProduct, icon, label, description, count, false,
		        (AppsFlyerController.AppsFlyerProduction) addIndex);

            prefabGui.GetComponent<ShopItemController>().Back.GetComponent<UIStretch>().widgetContainer = BackMainSize;
            UIEventListener.Get(prefabGui.GetComponent<ShopItemController>().ButtonBuy.gameObject).onClick = ButtonBuyCash;

            WbPanel.AddChild(prefabGui);

            mvListPrtoducte.Add(prefabGui);

		    addIndex++;
		}

        IsClickStoreTab = false;
    }

    private void AddADItemToShop(string icon, string label, string description, string count, ShopItemController.ENUM_SHOW_AD enumShowAd,
        bool isLoading, AppsFlyerController.AppsFlyerProduction production)
    {
        GameObject prefabGui = NGUITools.AddChild(WbPanel.gameObject, PrefabShopItem);

        // Ad cards carry no premium product. ButtonBuyCash uses this null, together with the ad
        // type, to tell them apart.
        prefabGui.GetComponent<ShopItemController>().Init(null, icon, label, description, count, false, production);
        prefabGui.GetComponent<ShopItemController>().EnumShowAd = enumShowAd;
        prefabGui.GetComponent<ShopItemController>().Back.GetComponent<UIStretch>().widgetContainer = BackMainSize;

        prefabGui.GetComponent<ShopItemController>().ButtonLabel.text = Localization.Localize("BUY_AD");

        UIEventListener.Get(prefabGui.GetComponent<ShopItemController>().ButtonBuy.gameObject).onClick = ButtonBuyCash;


        if (isLoading)
        {
            prefabGui.GetComponent<ShopItemController>().Loading();
        }

        WbPanel.AddChild(prefabGui);

        mvListPrtoducte.Add(prefabGui);
    }
}
