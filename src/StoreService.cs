/*
 * Client-side wrapper for the store commands of the SmartFox extension. It passes itself and three
 * response command names to the connection, sends product-list and purchase requests, and hands
 * parsed replies to callbacks supplied with each request. Each request method stores its callbacks
 * in fields and never clears them, so only the latest caller of each kind is notified, and a later
 * matching reply reuses the same callback. Replies that arrive while no callback is set are still
 * parsed or logged, then dropped.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class StoreService : IResponseHandler
{
    /// <summary>
    /// HandleResponse switches on these exact strings, so they must match both the names registered
    /// in the constructor and what the server sends.
    /// </summary>
    private const string ProductsListResp = "store.ProductsList";
    private const string BuyProductDoneResp = "store.BuyProductDone";
    private const string BuyProductErrorResp = "store.BuyProductError";
    private const string ServicePrefix = "store.";

    private const string GetProductsListReq = "store.GetProductsList";
    private const string BuyProductReq = "store.BuyProduct";

    private System.Action<string> OnActionBuyProductError;
    private System.Action OnActionBuyProductDone;
    private System.Action<List<StoreProduct>> OnActionProductsList;

    private Net.Galreto.Warbots.Server.Connection.Connection _conn;

    public StoreService(Net.Galreto.Warbots.Server.Connection.Connection conn)
    {
        _conn = conn;
        // Only these three commands are expected in HandleResponse; any other command falls
        // through the switch and does nothing.
        _conn.AddResponseHandler(this, ProductsListResp, BuyProductDoneResp, BuyProductErrorResp);
    }

    public void HandleResponse(string cmd, object parms)
    {
        // Any parms that is not an ISFSObject throws InvalidCastException here, before any handler
        // runs.
        ISFSObject p = (ISFSObject) parms;

        switch (cmd)
        {
            case ProductsListResp:
                HandleProductsListReceived(p);
                break;
            case BuyProductDoneResp:
                HandleBuyProductDoneReceived(p);
                break;
            case BuyProductErrorResp:
                HandleBuyProductErrorReceived(p);
                break;

        }
    }

    private void HandleBuyProductErrorReceived(ISFSObject sfsObject)
    {
        Net.Galreto.Warbots.Logger.Log.Debug("BuyProductErrorResp responde");
        if (OnActionBuyProductError != null)
        {
            // The server's "error_type" string is passed unchanged to the caller's error callback.
            OnActionBuyProductError(sfsObject.GetUtfString("error_type"));
        }
    }

    private void HandleBuyProductDoneReceived(ISFSObject sfsObject)
    {
        Net.Galreto.Warbots.Logger.Log.Debug("BuyProductDoneResp responde");
        if (OnActionBuyProductDone != null)
        {
            OnActionBuyProductDone();
        }

    }

    private void HandleProductsListReceived(ISFSObject sfsObject)
    {
        UnityEngine.Debug.Log("ProductsListResp responde");
        // A fresh list is built for every reply, so the callback owns the list it receives.
        List<StoreProduct> PorductsList = new List<StoreProduct>();
        // Each element of "products" is an object whose "id" and "price" are read unconditionally,
        // while every later field is read only when its key is present.
        ISFSArray products = sfsObject.GetSFSArray("products");
        for (int i = 0; i < products.Count; i++)
        {
            ISFSObject prod = products.GetSFSObject(i);
            StoreProduct p = new StoreProduct();
            p.Id = prod.GetUtfString("id");
            p.Price = prod.GetLong("price");
            // Missing optional keys leave the StoreProduct field at whatever StoreProduct
            // initializes it to.
            if (prod.ContainsKey("ore"))
                p.Ore = prod.GetLong("ore");
            if (prod.ContainsKey("gas"))
                p.Gas = prod.GetLong("gas");
            if (prod.ContainsKey("storeCellsGrow"))
                p.StoreCellsGrow = prod.GetInt("storeCellsGrow");
            if (prod.ContainsKey("schemesIds"))
            {
                string[] schemes = prod.GetUtfStringArray("schemesIds");
                p.SchemesIds = new List<string>(schemes);
            }
            if (prod.ContainsKey("modulesIds"))
            {
                string[] modules = prod.GetUtfStringArray("modulesIds");
                p.ModulesIds = new List<string>(modules);
            }
            // Impacts is created only when the first impact arrives, so an absent or empty
            // "impacts" array leaves it at its initial value; two entries give a list of two
            // StoreImpact objects.
            if (prod.ContainsKey("impacts"))
            {
                ISFSArray impacts = prod.GetSFSArray("impacts");
                for (int j = 0; j < impacts.Count; j++)
                {
                    StoreImpact impact = new StoreImpact();
                    impact.ImpactId = impacts.GetSFSObject(j).GetUtfString("id");
                    impact.Count = impacts.GetSFSObject(j).GetLong("count");
                    if (p.Impacts == null)
                    {
                        p.Impacts = new List<StoreImpact>();
                    }
                    p.Impacts.Add(impact);
                }
            }
            PorductsList.Add(p);
        }

        if (OnActionProductsList != null)
        {
            OnActionProductsList(PorductsList);
        }

    }

    public void GetProductsList(System.Action<List<StoreProduct>> actionStoreProduction)
    {
        // This replaces any earlier list callback, so two overlapping requests both report to the
        // second callback.
        OnActionProductsList = actionStoreProduction;
        _conn.SendEx(GetProductsListReq);
    }

    public void BuyProduct(string productId, System.Action Done, System.Action<string> Error)
    {
        // Both callbacks are stored before sending so that a reply finds them; a second purchase
        // started before the first reply overwrites the first pair.
        OnActionBuyProductDone = Done;
        OnActionBuyProductError = Error;
        SFSObject parms = new SFSObject();
        parms.PutUtfString("productId", productId);
        _conn.SendEx(BuyProductReq, parms);
        UnityEngine.Debug.Log("BuyProductReq request sent");
    }
}
