/*
 * Requests the premium chips product lists and the crediting of a Google purchase on the
 * connection, and routes the server's replies back to the callers. Each public method sends an
 * extension request through Request, which first stores its callbacks under the request name.
 * HandleResponse is registered for the five reply names; it decodes the reply and pops the
 * callbacks stored under the matching request name. The success and error replies of one request
 * pop the same entry, so whichever arrives ends that request. Callbacks are cast back with as, so
 * a missing one, or one of another delegate type, is silently skipped.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// Premium chips products and crediting of store purchases. Each request's callbacks wait in
/// order for its reply.
/// </summary>
public class BillingService : IResponseHandler
{
    private const string Prefix = "billing.";

    private const string GetPremiumChipsProductsReq = Prefix + "GetPremiumChipsProducts";
    private const string GetSocialProductsReq = Prefix + "GetPremiumChipsProductsForSocialNetwork";
    private const string ProcessGooglePurchaseReq = Prefix + "ProcessGooglePurchase";

    private const string PremiumChipsProductsResp = Prefix + "PremiumChipsProducts";
    private const string SocialProductsResp = Prefix + "PremiumChipsProductsForSocialNetwork";
    private const string SocialProductsErrorResp = Prefix + "PremiumChipsProductsForSocialNetworkError";
    private const string GooglePurchaseProcessedResp = Prefix + "GooglePurchaseProcessed";
    private const string ProcessGooglePurchaseErrorResp = Prefix + "ProcessGooglePurchaseError";

    private readonly Connection _conn;
    private readonly PendingReplies _pending = new PendingReplies();

    public BillingService(Connection conn)
    {
        _conn = conn;
        // Only these five reply names reach HandleResponse; requests go out under the other three
        // names.
        _conn.AddResponseHandler(this, PremiumChipsProductsResp, SocialProductsResp, SocialProductsErrorResp,
            GooglePurchaseProcessedResp, ProcessGooglePurchaseErrorResp);
    }

    public void GetPremiumChipsProducts(Action<List<PremiumChipsProduct>> done)
    {
        // No error callback is stored, because the service handles no error reply for this
        // request.
        Request(GetPremiumChipsProductsReq, new SFSObject(), done, null);
    }

    public void GetPremiumChipsProductsForSocialNetwork(Action<List<SocialProduct>> done, Action<string> error)
    {
        Request(GetSocialProductsReq, new SFSObject(), done, error);
    }

    /// <summary>
    /// done gets (chips credited, orderId, productId); error gets (error type, orderId, productId).
    /// </summary>
    public void ProcessGooglePurchase(GooglePurchase purchase, Action<long, string, string> done, Action<string, string, string> error)
    {
        ISFSObject parms = new SFSObject();
        // The four purchase fields go as strings; the replies carry orderId and productId back
        // under the same keys.
        parms.PutUtfString("orderId", purchase.orderId);
        parms.PutUtfString("productId", purchase.productId);
        parms.PutUtfString("purchaseToken", purchase.purchaseToken);
        parms.PutUtfString("signature", purchase.signature);
        Request(ProcessGooglePurchaseReq, parms, done, error);
    }

    public void HandleResponse(string cmd, object parms)
    {
        var p = (ISFSObject)parms;
        switch (cmd)
        {
            case PremiumChipsProductsResp:
                var products = new List<PremiumChipsProduct>();
                // Each entry is a byte array decoded by PremiumChipsProductTransformer, and the
                // list keeps the server's order. An empty array gives an empty list.
                ISFSArray array = p.GetSFSArray("products");
                for (int i = 0; i < array.Count; i++)
                {
                    products.Add(PremiumChipsProductTransformer.ToObject(array.GetByteArray(i).Bytes));
                }
                var onProducts = _pending.Pop(GetPremiumChipsProductsReq).Done as Action<List<PremiumChipsProduct>>;
                if (onProducts != null)
                {
                    onProducts(products);
                }
                break;
            case SocialProductsResp:
                var socialProducts = new List<SocialProduct>();
                ISFSArray entries = p.GetSFSArray("products");
                for (int i = 0; i < entries.Count; i++)
                {
                    ISFSObject entry = entries.GetSFSObject(i);
                    // SocialnetProdId stays null when the entry has no socialnetProdId key, while
                    // productId and price are read unconditionally.
                    socialProducts.Add(new SocialProduct
                    {
                        ProductId = entry.GetUtfString("productId"),
                        SocialnetProdId = entry.ContainsKey("socialnetProdId") ? entry.GetLong("socialnetProdId") : (long?)null,
                        Price = entry.GetInt("price")
                    });
                }
                var onSocial = _pending.Pop(GetSocialProductsReq).Done as Action<List<SocialProduct>>;
                if (onSocial != null)
                {
                    onSocial(socialProducts);
                }
                break;
            case SocialProductsErrorResp:
                // Pops the same entry as the success reply, so the stored success callback is
                // dropped unused.
                var onSocialError = _pending.Pop(GetSocialProductsReq).Error as Action<string>;
                if (onSocialError != null)
                {
                    onSocialError(p.GetUtfString("type"));
                }
                break;
            case GooglePurchaseProcessedResp:
                var onProcessed = _pending.Pop(ProcessGooglePurchaseReq).Done as Action<long, string, string>;
                if (onProcessed != null)
                {
                    onProcessed(p.GetLong("count"), p.GetUtfString("orderId"), p.GetUtfString("productId"));
                }
                break;
            case ProcessGooglePurchaseErrorResp:
                // The failure is logged even when no error callback was given. The callback gets
                // the error type first, then orderId and productId.
                Log.Warn("purchase {0} not credited: {1}", p.GetUtfString("orderId"), p.GetUtfString("type"));
                var onError = _pending.Pop(ProcessGooglePurchaseReq).Error as Action<string, string, string>;
                if (onError != null)
                {
                    onError(p.GetUtfString("type"), p.GetUtfString("orderId"), p.GetUtfString("productId"));
                }
                break;
        }
    }

    private void Request(string cmd, ISFSObject parms, Delegate done, Delegate error)
    {
        // The callbacks are stored before sending, so they are already waiting when the reply is
        // handled.
        _pending.Push(cmd, done, error);
        _conn.Send(new ExtensionRequest(cmd, parms));
    }
}
