/*
 * Collects products through chained AddProduct calls, then initialises Unity IAP with itself as
 * the store listener. Every store callback is forwarded to the listener passed to SetListener.
 * isLaunched is static and set only after successful initialisation, so a later Launch can try
 * again after a failure.
 */
using UnityEngine.Purchasing;

namespace Five.Module.Launcher
{
    public class IAPLauncher : ILauncher, IStoreListener
    {
        private static bool isLaunched;
        public static bool IsLaunched => isLaunched;

        private ConfigurationBuilder builder;
        private IStoreListener listener;

        private float progress;

        public IAPLauncher()
        {
            builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        }

        public IAPLauncher SetListener(IStoreListener listener)
        {
            this.listener = listener;
            return this;
        }

        public IAPLauncher AddProduct(string id, ProductType type)
        {
            builder.AddProduct(id, type);
            return this;
        }

        /// <summary>
        /// Always 1, so EzLauncher does not wait for the asynchronous OnInitialized.
        /// </summary>
        public float GetProgress()
        {
            return 1.0f;
        }

        public void Launch(UnityEngine.GameObject go)
        {
            if (isLaunched)
                return;
            
            // SetListener must be called before Launch, because each callback below forwards to
            // that listener.
            if (listener == null)
            {
                UnityEngine.Debug.LogWarning("Listener is required to initialize Unity IAP");
            }
            
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            progress = 1.0f;
            isLaunched = true;

            listener.OnInitialized(controller, extensions);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            listener.OnInitializeFailed(error);
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            listener.OnPurchaseFailed(i, p);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            return listener.ProcessPurchase(e);
        }
    }
}
