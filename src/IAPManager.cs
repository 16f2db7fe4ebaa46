using Billing;

/// <summary>
/// In-app purchases of the cash special items through the app store's billing.
/// </summary>
public static class IAPManager
{
    /// <summary>
    /// Buys the product; when paid, the shop grants and wears it. Paid or not, the loading object
    /// goes off and the back key is free again. Returns whether it was paid.
    /// </summary>
    public static bool BuyCostuemId(string productId)
    {
        bool isPaid = BillingStore.Purchase(productId);
        if (isPaid)
        {
            ShopManager.instance.BuyCashSpecialItem(productId);
        }

        UIManager.instance.loadingObj.SetActive(false);
        PopupManager.instance.isBlockBackKey = false;
        return isPaid;
    }
}
