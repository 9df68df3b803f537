/*
 * Implements the billing helper over the GoogleIAB plugin, turning its static GoogleIABManager
 * events into per-request callbacks, with the game server's BillingService deciding what a
 * purchase grants. Init binds the events, and CanMakePayment starts the plugin and answers through
 * the supported or not-supported event. GetProductList loads the server's chip products, queries
 * the store for those IDs, merges both into PremiumProduct entries and replays returned purchases
 * to the server. A purchase goes to the store, then the server, then is consumed, and only a
 * successful consume reports the chip count. Each request keeps its callbacks in fields, so a new
 * request of the same kind replaces the pending ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;


namespace Net.Galreto.Warbots.Billing
{
    public class PlayMarketHelper : IBillingHelper
    {
        const string androidKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

        /// <summary>
        /// Prevents binding the static events twice when Init is called again. Close does not reset
        /// it, so a later Init on the same instance does not bind again.
        /// </summary>
        private bool inited;

        private BillingService _service;
        private System.Action _canMakePaymentDoneCallback;
        private Action<string> _canMakePaymentErrorCallback;
        private System.Action<List<PremiumProduct>> _getProductListDoneCallback;
        private System.Action<string> _getProductListErrorCallback;

        /// <summary>
        /// Server products from the last GetProductList. GetProductById searches this list, so it
        /// must be set before inventory events arrive.
        /// </summary>
        private List<PremiumChipsProduct> _products;

        private System.Action<long> _buyProductDoneCallback;
        private System.Action<string> _buyProductErrorCallback;

        /// <summary>
        /// Read when a consume event arrives. Both the purchase flow and the pending-purchase pass
        /// after an inventory query reassign these, so the last assignment decides who hears about
        /// a consume.
        /// </summary>
        private System.Action<GooglePurchase> _consumePurchaseDoneCallback;
        private System.Action<string> _consumePurchaseErrorCallback;

        public void Init(BillingService service)
        {
            // The service is replaced on every call, even when the events are already bound.
            _service = service;

            if (!inited)
            {
                BindEvents();
                inited = true;
            }
        }

        public void Close()
        {
            UnbindEvents();
        }
        
        public void CanMakePayment(System.Action canMakePaymentDoneCallback, Action<string> canMakePaymentErrorCallback)
        {
          // Stored before init so that the supported or not-supported event, which answers later,
          // finds them.
          _canMakePaymentDoneCallback = canMakePaymentDoneCallback;
          _canMakePaymentErrorCallback = canMakePaymentErrorCallback;


            // анонсируемся
            GoogleIAB.enableLogging(true);
            GoogleIAB.setAutoVerifySignatures(true);
            GoogleIAB.init(androidKey);
        }

        void GoogleIABManager_billingNotSupportedEvent(string error)
        {
            if (_canMakePaymentErrorCallback != null)
                _canMakePaymentErrorCallback(error);
        }

        void GoogleIABManager_billingSupportedEvent()
        {
            if (_canMakePaymentDoneCallback != null)
                _canMakePaymentDoneCallback();
        }

        public void GetProductList(Action<List<PremiumProduct>> doneCallback, Action<string> errorCallback)
        {
            _getProductListDoneCallback = doneCallback;
            _getProductListErrorCallback = errorCallback;

            // This server call has no error path, so errorCallback is reached only through a
            // failed inventory query. Example: two server products give a two-entry ID array for
            // queryInventory.
            _service.GetPremiumChipsProducts((list) =>
            {
                // Saved before the query because the inventory success handler looks products up
                // in it.
                _products = list;

                var queryArg = new string[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    queryArg[i] = list[i].ProductId;
                }

                GoogleIAB.queryInventory(queryArg);
            });
        }

        void GoogleIABManager_queryInventoryFailedEvent(string error)
        {
            if (_getProductListErrorCallback != null)
                _getProductListErrorCallback(error);
        }

        void GoogleIABManager_queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            // Without a pending product-list callback, the whole event is ignored, including the
            // pending-purchase pass.
            if (_getProductListDoneCallback != null)
            {
                var list = new List<PremiumProduct>();
                // Only SKUs the server also knows become products. For example, if the store
                // returns premium10 and another ID but the server lists only premium10, the
                // callback gets one product and a warning is logged.
                foreach (var sku in skus)
                {
                    // найдем инфу о продукте
                    var pr = GetProductById(sku.productId);
                    // ежели есть инфа о про продукте , то создадим PremiumProduct для коллбэка
                    if (pr != null)
                    {
                        var product = new PremiumProduct()
                      {
                        ProductId = pr.ProductId,
                        PremiumCount = pr.PremiumChipsCount,
                        Title = sku.title,
                        Description = sku.description,
                        Price = sku.price,
                        Currency = sku.priceCurrencyCode
                      };
                        list.Add(product);
                    }
                    else
                    {
                        Log.Warn("there is NO PRODUCT for id = {0}", sku.productId);
                    }
                }
                _getProductListDoneCallback(list);

                Log.Info("=========== PURCHASES ========");
                // а тут у нас есть ранее купленные за которые юзер не получил ракеты , похоже на то что он их куп
                // покупка будет состоятся если консоьюмим товар
                var consumedProducts = new List<string>();
                foreach (var purchase in purchases)
                {
                    Debug.Log(purchase.ToString());
                    if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                    {
                        Debug.Log(String.Format("need to consume '{0}' ?", purchase.productId));
                        consumedProducts.Add(purchase.productId);
                    }
                }
              // Every returned purchase, whatever its state, is sent to the server. Only a server
              // success consumes it, so a rejected purchase stays unconsumed in the store.
              foreach (var purchase in purchases)
              {
                var p = purchase;
                _service.ProcessGooglePurchase(p, (count, orderId, productId) => 
                {
                  GoogleIAB.consumeProduct(p.productId);
                },
                (error, orderId, productId) =>
                {
                    Debug.LogError(String.Format("cant be consumed: '{0}'", error));
                    // если нет , то не консумим
                });
              }
              // These logging-only handlers are set after the server requests are sent. They take
              // any consume result that follows, replacing consume callbacks left by a pending
              // BuyProduct.
              _consumePurchaseDoneCallback = (consumedPurchase) => 
              { 
                    Debug.Log(String.Format("'{0}' consumed", consumedPurchase.productId));
              };
              _consumePurchaseErrorCallback = (consumeError) =>
              {
                    Debug.LogError(String.Format("cant be consumed: '{0}'", consumeError));
                        
              };

                
                Log.Info("=========== +++++++++ ===========");
            }
        }

        PremiumChipsProduct GetProductById(string id)
        {
            // Linear search by exact ID match; returns null when no server product matches.
            foreach (var p in _products)
            {
                if (p.ProductId.Equals(id))
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Only starts the store purchase. The result comes through the purchase events, so the
        /// callbacks are kept in fields; product must not be null.
        /// </summary>
        public void BuyProduct(PremiumProduct product, System.Action<long> doneCallback, Action<string> errorCallback)
        {
            _buyProductDoneCallback = doneCallback;
            _buyProductErrorCallback = errorCallback;

            // т.е. асинхронно по сути
            // т.к. после коллбэка хз когда, будем точно не до конца покупать ..
            GoogleIAB.purchaseProduct(product.ProductId);
        }

        void GoogleIABManager_purchaseSucceededEvent(GooglePurchase purchase)
        {
            // Purchases without a pending buy callback are neither sent to the server nor consumed
            // here.
            if (_buyProductDoneCallback != null)
            {
                _service.ProcessGooglePurchase(purchase, (count, orderId, productId) =>
                    {
                        // The consume callbacks are set before consumeProduct so that its event
                        // reaches this purchase. For example, a server answer of 100 chips leads,
                        // after a successful consume, to doneCallback(100); a failed consume goes
                        // to the buy error callback.
                        _consumePurchaseDoneCallback = (consumedPurchase) =>
                        {
                            _buyProductDoneCallback(count);
                        };
                        _consumePurchaseErrorCallback = _buyProductErrorCallback;

                        GoogleIAB.consumeProduct(purchase.productId);
                    },
                    (error, orderId, productId) =>
                    {
                        // если нет , то не консумим
                        if (_buyProductErrorCallback != null)
                            _buyProductErrorCallback(error);
                    });
                
            }
        }

        void GoogleIABManager_purchaseFailedEvent(string error)
        {
            if (_buyProductErrorCallback != null)
                _buyProductErrorCallback(error);
        }

        void GoogleIABManager_consumePurchaseSucceededEvent(GooglePurchase purchase)
        {
            // Null until a purchase or an inventory query sets it, so earlier consume events are
            // dropped.
            if (_consumePurchaseDoneCallback != null)
            {
                _consumePurchaseDoneCallback(purchase);
            }
        }

        void GoogleIABManager_consumePurchaseFailedEvent(string error)
        {
            if (_consumePurchaseErrorCallback != null)
            {
                _consumePurchaseErrorCallback(error);
            }
        }

        /// <summary>
        /// Bound with the other events but takes no action.
        /// </summary>
        void GoogleIABManager_purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
        {
        }


        /// <summary>
        /// GoogleIABManager events are static, so the handlers stay attached until UnbindEvents
        /// removes the same set. Keep both lists matching.
        /// </summary>
        private void BindEvents()
        {
            GoogleIABManager.billingSupportedEvent += GoogleIABManager_billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += GoogleIABManager_billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += GoogleIABManager_queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += GoogleIABManager_queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += GoogleIABManager_purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += GoogleIABManager_purchaseFailedEvent;

            GoogleIABManager.consumePurchaseFailedEvent += GoogleIABManager_consumePurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += GoogleIABManager_consumePurchaseSucceededEvent;
        }

        private void UnbindEvents()
        {
            GoogleIABManager.billingSupportedEvent -= GoogleIABManager_billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= GoogleIABManager_billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= GoogleIABManager_queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= GoogleIABManager_queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent -= GoogleIABManager_purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= GoogleIABManager_purchaseFailedEvent;

            GoogleIABManager.consumePurchaseFailedEvent -= GoogleIABManager_consumePurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= GoogleIABManager_consumePurchaseSucceededEvent;
        }

    }
}
