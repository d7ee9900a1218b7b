/*
 * Keeps the store controller that Unity IAP hands over in OnInitialized, and a map from product id
 * to the callback of that product's open purchase. Purchase refuses at once when the store is not
 * ready or the product already has an open purchase; otherwise it records the callback and asks
 * the store. The store answers through ProcessPurchase, which grants the product and then reports
 * Success, or through OnPurchaseFailed. Both end in Finish, which removes the open entry and calls
 * its callback once.
 */
using System;
using System.Collections.Generic;
using Five;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Follower
{
    // The store, through Unity IAP: IAPLauncher starts it and forwards the store's answers here. What was bought
    // (coins, a bundle, remove-ads, an event reward) is granted only when the store reports a paid purchase
    // (ProcessPurchase); the caller of Purchase then hears Success, or Failed/Cancelled when the store refuses.
    public sealed class IAPManager : IStoreListener
    {
        public enum PurchaseResult
        {
            Success = 0,
            /// <summary>
            /// OK is the same value as Success, so a result compares equal under either name.
            /// </summary>
            OK = Success,
            Failed = 1,
            Cancelled = 2,
        }

        /// <summary>
        /// Created on first use of Instance. There is one manager for the whole session.
        /// </summary>
        private static IAPManager instance;

        public static IAPManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new IAPManager();

                return instance;
            }
        }

        /// <summary>
        /// Null until the store reports it is ready; IsInitialized tests exactly this.
        /// </summary>
        private IStoreController controller;
        /// <summary>
        /// At most one open purchase per product id.
        /// </summary>
        private readonly Dictionary<string, Action<PurchaseResult>> pendingPurchases = new Dictionary<string, Action<PurchaseResult>>();

        public bool IsInitialized
        {
            get { return controller != null; }
        }

        public void Purchase(string productId, Action<PurchaseResult> callback)
        {
            if (!IsInitialized)
            {
                Debug.Log("IAPManager: the store is not ready, " + productId + " cannot be bought");
                if (callback != null)
                    callback(PurchaseResult.Failed);
                return;
            }

            // A second purchase of a product with one still open fails at once, and the first
            // callback stays in place.
            if (pendingPurchases.ContainsKey(productId))
            {
                if (callback != null)
                    callback(PurchaseResult.Failed);
                return;
            }

            // A null callback is stored too, so the duplicate check above still applies.
            pendingPurchases[productId] = callback;
            controller.InitiatePurchase(productId);
        }

        // The store's price of a product, with its currency ("" while the store is not ready or does not know it).
        public string GetProductCompletePrice(string productId)
        {
            if (!IsInitialized)
                return string.Empty;

            Product product = controller.products.WithID(productId);
            if (product == null || product.metadata == null)
                return string.Empty;

            return product.metadata.localizedPriceString;
        }

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            Debug.Log("IAPManager: store ready");
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("IAPManager: the store failed to start: " + error);
        }

        /// <summary>
        /// The product is granted before the caller hears Success, so its callback already sees the
        /// coins or items. Complete tells Unity IAP the purchase is done.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            string productId = e.purchasedProduct.definition.id;

            Grant(productId);

            // A purchase with no open entry, such as one the store delivers on its own, is still
            // granted. Finish then simply finds nothing to call.
            Finish(productId, PurchaseResult.Success);

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            // A missing product gives an empty id, which matches no open purchase.
            string productId = product != null && product.definition != null ? product.definition.id : string.Empty;

            Debug.Log("IAPManager: purchase of " + productId + " failed: " + reason);

            // A user cancellation maps to Cancelled; every other failure reason maps to Failed.
            Finish(productId, reason == PurchaseFailureReason.UserCancelled ? PurchaseResult.Cancelled : PurchaseResult.Failed);
        }

        #endregion

        private void Finish(string productId, PurchaseResult result)
        {
            Action<PurchaseResult> callback;
            if (!pendingPurchases.TryGetValue(productId, out callback))
                return;

            // The entry is removed before the callback runs, so the callback may start a new
            // purchase of the same product.
            pendingPurchases.Remove(productId);

            if (callback != null)
                callback(result);
        }

        // Gives the player what a paid product holds.
        private static void Grant(string productId)
        {
            // The checks below run in order, and the first match grants the product: coin pack,
            // then bundle, then remove-ads, then an event reward.
            string id = ShortId(productId);

            ShopCoin coin = Shop.GetCoin(id);
            if (coin != null)
            {
                UserData.AddCoins(coin.amount);
                Debug.Log("IAPManager: " + id + " bought, +" + coin.amount + " coins");
                SaveProgress();
                return;
            }

            ShopBundle bundle = Shop.GetBundle(id);
            if (bundle != null)
            {
                // The ownership flag is what IsBundleBought reads later.
                SecurePrefs.SetBool(AppController.UserOwnedBundle + id, true);

                if (bundle.coinValue > 0)
                    UserData.AddCoins(bundle.coinValue);

                if (bundle.cosmetics != null)
                {
                    for (int i = 0; i < bundle.cosmetics.Length; i++)
                    {
                        AppController.UnlockItem(bundle.cosmetics[i]);
                    }
                }

                Debug.Log("IAPManager: " + id + " bought");
                SaveProgress();
                return;
            }

            if (id == Albeza.AlbezaController.RemoveAdsProductId)
            {
                SecurePrefs.SetBool(Albeza.AlbezaController.KeyRemoveAds, true);
                Debug.Log("IAPManager: ads removed");
                SaveProgress();
                return;
            }

            // An event reward sold in the store.
            List<EventController.EventData> events = EventController.GetAllEvents();
            for (int i = 0; i < events.Count; i++)
            {
                EventController.SubEventData[] subEvents = events[i].subEvents;
                for (int j = 0; subEvents != null && j < subEvents.Length; j++)
                {
                    if (subEvents[j].iapId == id)
                    {
                        AppController.UnlockItem(subEvents[j].rewardId);
                        Debug.Log("IAPManager: " + id + " bought, " + subEvents[j].rewardId + " unlocked");
                        SaveProgress();
                        return;
                    }
                }
            }

            // Nothing is granted, yet ProcessPurchase still reports Success to the caller.
            Debug.Log("IAPManager: " + productId + " is not sold in this game");
        }

        // The shop's id of a store product id (the reverse of AppController.IapId).
        private static string ShortId(string productId)
        {
            // With an app identifier of a.b, the prefix is "a.b.", so "a.b.coin.small" gives
            // "coin.small". An id without the prefix is returned unchanged.
            string prefix = AppController.IapId(string.Empty);
            return productId.StartsWith(prefix, StringComparison.Ordinal) ? productId.Substring(prefix.Length) : productId;
        }

        private static void SaveProgress()
        {
            Albeza.AlbezaController albeza = Singleton<Albeza.AlbezaController>.Instance;
            // Without an AlbezaController, PlayerPrefs is saved directly.
            if (albeza != null)
                albeza.SaveProgress();
            else
                PlayerPrefs.Save();
        }
    }
}
