// Stand-in for Plugin.InAppBilling, which the registry here does not serve. It is a store that
// answers unpaid: it connects and knows the products asked for, but holds no purchases, and every
// purchase is declined. Only a test's own call may switch it to paid (Paid is internal to it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

[assembly: InternalsVisibleTo("BrareNix.Tests")]

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    public enum ItemType { InAppPurchase }

    public enum ConsumptionState { NoYetConsumed, Consumed }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public ConsumptionState ConsumptionState { get; set; }
    }

    public class InAppBillingProduct
    {
        /// <summary>
        /// Only the id is carried, unlike the library's product, which also has a name, a
        /// description and a localized price.
        /// </summary>
        public string ProductId { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(string message) : base(message) { }
    }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    public class InAppBillingImplementation
    {
        readonly List<InAppBillingPurchase> purchases = new List<InAppBillingPurchase>();

        internal bool Paid { get; set; }

        /// <summary>
        /// Connecting always succeeds here, whereas the library answers false when the billing
        /// service can't be reached.
        /// </summary>
        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult<IEnumerable<InAppBillingPurchase>>(purchases.ToList());

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult(productIds.Select(id => new InAppBillingProduct { ProductId = id }));

        public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase)
        {
            if (!Paid)
                throw new InAppBillingPurchaseException("The payment was declined.");

            var purchase = new InAppBillingPurchase { ProductId = productId, PurchaseToken = Guid.NewGuid().ToString("N") };
            var signedData = "{\"productId\":\"" + productId + "\",\"purchaseToken\":\"" + purchase.PurchaseToken + "\"}";
            // The signature passed is the fixed text "unsigned" and the transaction id is null,
            // unlike the library on Android, which passes the store's own signature for the
            // purchase data.
            if (!await verifyPurchase.VerifyPurchase(signedData, "unsigned", productId, null))
                throw new InAppBillingPurchaseException("The purchase could not be verified.");

            purchases.Add(purchase);
            return purchase;
        }

        public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            var purchase = purchases.FirstOrDefault(p => p.ProductId == productId && p.PurchaseToken == purchaseToken);
            if (purchase == null)
                return Task.FromResult(false);
            purchase.ConsumptionState = ConsumptionState.Consumed;
            return Task.FromResult(true);
        }
    }
}
