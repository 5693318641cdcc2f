// Stand-in for the engine's in-app purchase package and its store. No store is reachable here, so
// it answers unpaid: a purchase fails and a restore fails. Only a test's own call marks a product paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
    }

    public class Product
    {
        public ProductMetadata metadata { get; } = new ProductMetadata();
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        Unknown,
    }

    public class IAPButton : MonoBehaviour
    {
        /// <summary>The products that a test has marked paid.</summary>
        internal static readonly HashSet<string> paid = new HashSet<string>();

        public static event Action OnRestoreCompleted = delegate { };
        public static event Action OnRestoreFailed = delegate { };

        public string productId;
        public event Action<Product> onPurchaseComplete = delegate { };
        public event Action<Product, PurchaseFailureReason> onPurchaseFailed = delegate { };

        /// <summary>A tap on a purchase button.</summary>
        public void Purchase()
        {
            var product = new Product();
            product.metadata.localizedTitle = productId;
            if (paid.Contains(productId))
                onPurchaseComplete(product);
            else
                onPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>A tap on a restore button.</summary>
        public void Restore()
        {
            if (paid.Count > 0)
                OnRestoreCompleted();
            else
                OnRestoreFailed();
        }
    }
}
