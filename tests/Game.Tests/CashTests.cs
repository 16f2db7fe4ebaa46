/*
 * Drives the shop's cash items through a purchase that the billing store pays or declines, a
 * restore and a refund, and checks the saved shop and costume data and what the shop shows. Saved
 * item states read "Off" for unowned, "False" for owned and "True" for worn, as these tests bear
 * out.
 */
using Billing;
using Xunit;

public class CashTests : GameTest
{
    /// <summary>
    /// Either way the coins stay at 1000, the loading cover is hidden and the back key is
    /// unblocked; only the item's state and the worn costume differ.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CashItemIsGrantedAndWornOnlyWhenPaid(bool isPaid)
    {
        DataIOUtil.InitData();
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, 1000);
        OpenShop();
        Assert.Equal("cash", DataIOUtil.GetSpecialShopInfoMoneyType(2));
        // Only the paid case tells the store to pay the next purchase, so the other click goes
        // unpaid.
        if (isPaid) BillingStore.PayNextPurchase();

        shop.ClickSpecialItem(2);

        Assert.Equal(isPaid ? "True" : "Off", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.SUPERSAIYAN));
        Assert.Equal(isPaid ? "False" : "True", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.NORMAL));
        Assert.Equal(isPaid ? "supersaiyan" : "normal", shop.shopPlayerAnimator.stateName);
        Assert.Equal(isPaid, shop.specialItemRectTrs[2].parent == shop.choiceRectTr);
        Assert.Equal(1000, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN));
        Assert.False(UIManager.instance.loadingObj.activeSelf);
        Assert.False(PopupManager.instance.isBlockBackKey);
    }

    [Fact]
    public void RestoreTurnsOnlyAnUnownedItemIntoOwned()
    {
        DataIOUtil.InitData();
        DataIOUtil.SetSpecialShopData(E.SPECIALSHOPDATA_TYPE.PERGUSON, "True");

        // Item 2 starts Off and becomes False, PERGUSON set to True above stays worn, and MANAGER
        // stays Off.
        ShopManager.RestoreSpecialItem(DataIOUtil.GetSpecialShopInfoAppstoreId(2));
        ShopManager.RestoreSpecialItem(DataIOUtil.GetSpecialShopInfoAppstoreId(3));

        Assert.Equal("False", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.SUPERSAIYAN));
        Assert.Equal("True", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.PERGUSON));
        Assert.Equal("Off", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.MANAGER));
    }

    [Fact]
    public void RefundedWornSpecialFallsBackToUniformZeroAtInitShop()
    {
        DataIOUtil.InitData();
        DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.NORMAL, "False");
        DataIOUtil.SetSpecialShopData(E.SPECIALSHOPDATA_TYPE.SUPERSAIYAN, "True");
        OpenShop();
        Assert.Equal(ShopManager.COSTUME_TYPE.SPECIAL, shop.costumeType);

        ShopManager.RefundSpecialItem(DataIOUtil.GetSpecialShopInfoAppstoreId(2));
        // InitShop runs again so the shop rereads the refunded state and falls back to the first
        // normal uniform, its controller and its animation.
        shop.InitShop();

        Assert.Equal("Off", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.SUPERSAIYAN));
        Assert.Equal(ShopManager.COSTUME_TYPE.NORMAL, shop.costumeType);
        Assert.Equal(0, shop.curCostume);
        Assert.Equal("True", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.NORMAL));
        Assert.Same(shop.normalPlayerControllers[0], shop.playerAnimator.runtimeAnimatorController);
        Assert.Equal("normal", shop.shopPlayerAnimator.stateName);
    }
}
