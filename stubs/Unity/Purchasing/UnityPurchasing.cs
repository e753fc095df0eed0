// Stand-in for Unity IAP (UnityEngine.Purchasing): initialisation, the store controller and the purchase callbacks.
// The billing here answers unpaid: every purchase fails with PaymentDeclined unless a test sets PurchasingStandIn.paid.
using System;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    /// <summary>
    /// The product a successful purchase bought.
    /// </summary>
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    /// <summary>
    /// Store-specific extensions; the stand-in offers none.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    /// <summary>
    /// The game's side of the store: told the outcome of initialisation and of each purchase.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    /// <summary>
    /// Test switch of the billing stand-in. False (the default): every purchase is refused as unpaid.
    /// Only a test sets it true to take the paid path.
    /// </summary>
    public static class PurchasingStandIn
    {
        public static bool paid = false;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Registers the configured products and reports the store controller to the listener at once.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null || builder == null)
            {
                throw new ArgumentNullException(listener == null ? "listener" : "builder");
            }
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            StandInStoreController controller = new StandInStoreController(listener);
            foreach (ProductDefinition definition in builder.products)
            {
                controller.products.Add(new Product(definition));
            }
            listener.OnInitialized(controller, new StandInExtensionProvider());
        }
    }

    class StandInExtensionProvider : IExtensionProvider
    {
    }

    /// <summary>
    /// Answers each purchase at once: ProcessPurchase with a new transaction id when paid is set,
    /// otherwise OnPurchaseFailed with PaymentDeclined.
    /// </summary>
    class StandInStoreController : IStoreController
    {
        readonly IStoreListener listener;

        public StandInStoreController(IStoreListener listener)
        {
            this.listener = listener;
        }

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                listener.OnPurchaseFailed(new Product(new ProductDefinition(productId)), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!PurchasingStandIn.paid)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
