/*
 * Fills one shop row from a premium, store or social product and lays out the price label with its
 * currency chip. Each Init overload sets the icon, texts and price, centers the price, and sets
 * Recalculate. The next Update then fits the description width between the Left and Right markers.
 * Loading and Complete bracket an availability check. Loading shows a placeholder icon, which
 * Update spins, and hides the buy button. Complete stops the spin and shows either the stored icon
 * or a default one.
 */
using UnityEngine;
using System;

public class ShopItemController : MonoBehaviour {

    private const string Path_from_file = "UI/Atlass/ModulesIcon/";

    public enum ENUM_SHOW_AD
    {
        NONE,
        TAP_JOY_SHOW_FULLSCREEN_AD,
        TAP_JOY_SHOW_OFFER_AD,
        ADCOLONY_SHOW_VIDEO_ZONE_1,
        ADCOLONY_SHOW_V4VC_ZONE_1
    };
    public GameObject Back;
    public UITexture Icon;
    public UILabel Label;
    public UILabel Description;
    public WBUIImageButton ButtonBuy;
    public UILabel Count;
    public GameObject ChipImage;
    public UISprite BorderBackground;

    public StoreProduct storeProduct;
    public PremiumProduct PremiumProduct;
    public SocialProduct SocialProduct;

    public UILabel ButtonLabel;

    public Transform Left;
    public Transform Right;
    public bool Recalculate;

    private bool IsLoading;
    /// <summary>
    /// Set only by the premium Init; Complete shows it when the product is available.
    /// </summary>
    private string NameIcon;
    public AppsFlyerController.AppsFlyerProduction Production;
    public ENUM_SHOW_AD EnumShowAd;

    /// <summary>
    /// Premium rows center the count alone without repositioning the chip, and they start with no
    /// ad action.
    /// </summary>
    public void Init(PremiumProduct premiumProduct, string nameIcon, string label, string description, string count, bool visibleChip, AppsFlyerController.AppsFlyerProduction production)
    {
        Production = production;
        PremiumProduct = premiumProduct;
        NameIcon = nameIcon;
        Icon.mainTexture = Resources.Load("" + Path_from_file + nameIcon + "") as Texture;
        Label.text = label;
        Description.text = description;
        Count.text = count;
        CalculatePositionLabel();
        Recalculate = true;
        EnumShowAd = ENUM_SHOW_AD.NONE;
        ButtonLabel.text = Localization.Localize("BUY");
        IsLoading = false;
    }

    public void Init(StoreProduct _storeProduct)
    {
        storeProduct = _storeProduct;

        StoreProductsXml xml = StoreProductXML.GetProductById(_storeProduct.Id);
        // Without an XML entry, a fallback uses the product id as the label, the product
        // description and a default icon, for both languages.
        if (xml == null)
        {
            xml = new StoreProductsXml();
            xml.EnLabel = xml.RuLabel = storeProduct.Id;
            xml.EnDescription = xml.RuDescription = storeProduct.Description;
            xml.Icon = "icon_colonist_pack_02";
        }

        Icon.mainTexture = Resources.Load(Path_from_file + xml.Icon) as Texture;
        Icon.MakePixelPerfect();

        string label = xml.ToLabel();
        string description = xml.ToDescription();
        // Placeholders in the chosen label and description are replaced with the product's
        // amounts.
        label = SwitchConstToText(label);
        description = SwitchConstToText(description);

        Description.text = description;
        Label.text = label;
        Count.text = "" + storeProduct.Price;
        CalculatePositionLabelAndImage();
        Recalculate = true;
    }

    public void Init(SocialProduct _socialProduct)
    {
        this.SocialProduct = _socialProduct;
        SocialCashDescriptionXml xml = SocialCashXML.GetDescription(_socialProduct.ProductId);
        if (xml == null)
        {
            xml = new SocialCashDescriptionXml();
            xml.EnLabel = xml.RuLabel = this.SocialProduct.ProductId;
            xml.EnDescription = xml.RuDescription = this.SocialProduct.ProductId;
            xml.IconId = "icon_colonist_pack_02";
        }
        Icon.mainTexture = Resources.Load(Path_from_file + xml.IconId) as Texture;
        Icon.MakePixelPerfect();
        string label = xml.ToLabel();
        string description = xml.ToDescription();
        
        Description.text = description;
        Label.text = label;
        Count.text = "" + SocialProduct.Price;

        SocialNetwok network = SocialNetwok.MyMir;



        switch (network)
        {
            case SocialNetwok.MyMir:
                {
                    ChipImage.GetComponent<UITexture>().mainTexture = Resources.Load("" + Path_from_file + "mailik") as Texture;
                }
                break;
            case SocialNetwok.Odnoklassniki:
                {

                    ChipImage.GetComponent<UITexture>().mainTexture = Resources.Load("" + Path_from_file + "Odnoklassniki") as Texture;
                }
                break;
        }
        CalculatePositionLabelAndImage();
        Recalculate = true;
    }

    public void Loading()
    {
        IsLoading = true;
        String nameIcon = "none_icon";

        Icon.mainTexture = Resources.Load(Path_from_file + nameIcon) as Texture;
        Icon.MakePixelPerfect();
        ButtonBuy.gameObject.SetActive(false);
    }

    public void Complete(bool avaible)
    {
        IsLoading = false;
        
        // Unavailable products fall back to the default pack icon. Rotation is reset because
        // Update may have stopped the spin partway through a turn.
        string nameIcon = (avaible) ? this.NameIcon : "icon_colonist_pack_02";
        Icon.mainTexture = Resources.Load(Path_from_file + nameIcon) as Texture;
        Icon.MakePixelPerfect();
        
        Icon.transform.localEulerAngles = new Vector3(0,0,0);
        ButtonBuy.gameObject.SetActive(avaible);
    }

    private string SwitchConstToText(string text)
    {
        // A zero or negative amount leaves its placeholder in the text.
        if (storeProduct.Ore > 0)
        {
            text = text.Replace("%ORE_COUNT%", "" + storeProduct.Ore);
        }
        if (storeProduct.Gas > 0)
        {
            text = text.Replace("%GAS_COUNT%", "" + storeProduct.Gas);
        }
        if (storeProduct.Impacts != null && storeProduct.Impacts.Count > 0)
        {
            string impactsText = "";
            foreach (StoreImpact impact in storeProduct.Impacts)
            {
                string impactName = "IMPACT_NONAME";
                ImpactDescription desc = Impacts.GetImpactDescriptionById(impact.ImpactId);
                if (desc != null)
                {
                    impactName = desc.Name;
                }
                // Each impact adds its count and name; 3 of an impact named Napalm gives "3
                // Napalm", and a missing description uses IMPACT_NONAME.
                impactsText += "" + impact.Count + " " + impactName;
            }
            text = text.Replace("%IMPACTS_LIST%", impactsText);
        }
        return text;
    }

    private void CalculatePositionLabel()
    {
        float countWidth = Count.relativeSize.x*Count.transform.localScale.x;
        float width = BorderBackground.transform.localScale.x;

        // With a border width of 300 and a count width of 80, x = 150 - 40 = 110.
        float firstX = width/2 - countWidth/2;

        Vector3 countPos = Count.transform.localPosition;
        countPos.x = firstX;
        Count.transform.localPosition = countPos;
    }

    private void CalculatePositionLabelAndImage()
    {
        NGUITools.SetActive(ChipImage.gameObject, true);

        float margin = 10;
        float countWidth = Count.relativeSize.x * Count.transform.localScale.x;
        float imageWidth = margin + ChipImage.transform.localScale.x;
        float chipWidth = countWidth + imageWidth;
        float width = BorderBackground.transform.localScale.x;
        
        
        // Count and chip are centered as one group. With width 300, count 80 and chip scale 40,
        // the group is 80 + 10 + 40 = 130, the count sits at 85 and the chip at 85 + 80 + 10 =
        // 175.
        float firstXCount = width/2 - chipWidth/2;
        float firstXImage = firstXCount + countWidth + margin;

        Vector3 countPos = Count.transform.localPosition;
        countPos.x = firstXCount;
        
        Vector3 chipPos = ChipImage.transform.localPosition;
        chipPos.x = firstXImage;

        Count.transform.localPosition = countPos;
        ChipImage.transform.localPosition = chipPos;
    }

   


    void Start()
    {

    }

    void Update()
    {
        if (Recalculate)
        {
            Recalculate = false;
            // Runs once per Recalculate. With Right at 600 and Left at -200, the line width is 600
            // - 350 + 200 = 450.
            int dif = (int)(Right.localPosition.x - 350 - Left.localPosition.x);
            Description.lineWidth = dif;
        }
        if (IsLoading)
        {
            // Spins the placeholder at 180 degrees per second while loading.
            Icon.transform.localEulerAngles = new Vector3(0, 0, Icon.transform.localEulerAngles.z + Time.deltaTime * 180f);
        }
    }
}
