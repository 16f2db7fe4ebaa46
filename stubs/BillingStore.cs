// Stand-in for the app store's billing service. It sells nothing: every purchase answers unpaid,
// but for the one purchase after a test's own call of PayNextPurchase.
namespace Billing
{
    public static class BillingStore
    {
        private static bool isNextPurchasePaid;

        /// <summary>
        /// For tests only: the next purchase answers paid.
        /// </summary>
        public static void PayNextPurchase()
        {
            isNextPurchasePaid = true;
        }

        /// <summary>
        /// Asks the store for the product; true when it was paid.
        /// </summary>
        public static bool Purchase(string productId)
        {
            bool isPaid = isNextPurchasePaid;
            isNextPurchasePaid = false;
            return isPaid;
        }
    }
}
