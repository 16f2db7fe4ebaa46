/*
 * Drives the shop screen through its public click handlers and checks the saved data, coin totals,
 * animator states and active objects that each step leaves behind. Every test except the tab test
 * first resets the save with DataIOUtil.InitData, then seeds coins or ownership entries, then
 * calls OpenShop so the shop reads that state when it starts. Ownership entries are strings: the
 * tests expect "True" for the worn item, "False" for one owned but not worn, and "Off" for one not
 * yet bought. They also expect the previously worn item to drop to "False" when another is put on.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Reads the stored coin count as an integer, so assertions check the saved value rather than
    /// any label.
    /// </summary>
    private static int Coins => DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN);

    /// <summary>
    /// The cast assumes SFXType values follow the order of sfxAudioSources, one source per sound.
    /// </summary>
    private static bool IsPlaying(SFXManager.SFXType type) => SFXManager.instance.sfxAudioSources[(int)type].isPlaying;

    /// <summary>
    /// Each row is (special, uniform), where -1 means nothing is seeded. Row one wears special item
    /// 1 and row two wears uniform 9. Row three wears neither, so the shop must fall back to normal
    /// costume 0.
    /// </summary>
    [Theory]
    [InlineData(1, -1)]
    [InlineData(-1, 9)]
    [InlineData(-1, -1)]
    public void ShopStartRestoresTheWornOutfitAndBall(int special, int uniform)
    {
        DataIOUtil.InitData();
        // NORMAL is cleared so that no uniform reads "True" unless a row sets one.
        DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.NORMAL, "False");
        if (special >= 0) DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)special, "True");
        if (uniform >= 0) DataIOUtil.SetCostumeData((E.COSTUMEDATA_TYPE)uniform, "True");
        // Wilson replaces the default ball as the worn one, and the asserts below expect it at
        // index 2.
        DataIOUtil.SetBallShopData(E.BALLSHOPDATA_TYPE.NORMAL, "False");
        DataIOUtil.SetBallShopData(E.BALLSHOPDATA_TYPE.WILSON, "True");

        OpenShop();

        bool isSpecial = special >= 0;
        // Example: special 1 gives worn 1, uniform 9 gives worn 9, and both -1 give worn 0 through
        // Math.Max.
        int worn = isSpecial ? special : Math.Max(uniform, 0);
        Assert.Equal(isSpecial ? ShopManager.COSTUME_TYPE.SPECIAL : ShopManager.COSTUME_TYPE.NORMAL, shop.costumeType);
        Assert.Equal(worn, shop.curCostume);
        // Assert.Same requires the exact controller object from the matching list, not merely an
        // equal one.
        Assert.Same((isSpecial ? shop.specialPlayerControllers : shop.normalPlayerControllers)[worn], shop.playerAnimator.runtimeAnimatorController);
        Assert.Equal((isSpecial ? shop.specialPlayerStates : shop.normalPlayerStates)[worn], shop.shopPlayerAnimator.stateName);
        Assert.Equal(2, shop.curBall);
        Assert.Equal("wilson", shop.shopBallAnimator.stateName);
        // The effect on the worn ball's index 2 out of the seven effect objects is the one
        // expected on.
        Assert.Equal(Only(2, 7), Active(BallEffectManager.instance.ballEffectObjs));
        // The locker checks below concern uniforms, so special rows end here.
        if (isSpecial) return;

        // In the row with nothing worn NORMAL was seeded "False", so this also checks that opening
        // the shop writes "True" back to the fallback costume.
        Assert.Equal("True", DataIOUtil.GetCostumeDataByString((E.COSTUMEDATA_TYPE)worn));
        shop.ClickUniformTap();
        // Lockers hold four uniforms per page, so the selected slot is worn % 4; for example,
        // uniform 9 lands in slot 1 and carries uniform 9's sprite.
        Assert.Equal(Only(worn % 4, 4), Active(shop.uniformSelectLockerObjs));
        Assert.Same(shop.uniformItemSprites[worn], shop.selectLockerCharacterImages[worn % 4].sprite);
    }

    [Fact]
    public void SpecialItemsAreBoughtWithCoinsWornAndExplained()
    {
        DataIOUtil.InitData();
        // Starting one coin short of special item 1's listed price exercises the refused purchase
        // first.
        int price = int.Parse(DataIOUtil.GetSpecialShopInfoMoneyValue(1));
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, price - 1);
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.SOUNDONOFF, "Off");
        OpenShop();
        Assert.Equal(price.ToString(), shop.specialPriceTexts[1].text);
        Assert.Equal(new[] { true, true, false, false }, Active(shop.priceCoinImageObjs));

        // With sound off, the short-of-coins click is silent. The same click with sound on plays
        // Kick. Neither click spends coins or unlocks DEVILEATER.
        shop.ClickSpecialItem(1);
        Assert.False(IsPlaying(SFXManager.SFXType.Kick));
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.SOUNDONOFF, "On");
        shop.ClickSpecialItem(1);
        Assert.True(IsPlaying(SFXManager.SFXType.Kick));
        Assert.Equal(price - 1, Coins);
        Assert.Equal("Off", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.DEVILEATER));

        // price + 5 leaves exactly 5 after buying, which the game and shop coin labels must both
        // show as "x 5".
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, price + 5);
        shop.ClickSpecialItem(1);
        Assert.Equal(5, Coins);
        Assert.Equal("x 5", UIManager.instance.coinText.text);
        Assert.Equal("x 5", shop.coinText.text);
        Assert.Equal("True", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.DEVILEATER));
        Assert.Equal("False", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.NORMAL));
        // A bought and worn special item is moved under choiceRectTr and its price button is
        // hidden.
        Assert.Same(shop.choiceRectTr, shop.specialItemRectTrs[1].parent);
        Assert.False(shop.priceButtonObjs[1].activeSelf);
        Assert.Equal("devileater", shop.shopPlayerAnimator.stateName);

        // MANAGER is marked owned but not worn, so clicking it switches to it without spending
        // coins. DEVILEATER then drops back to "False" and its card returns under noChoiceRectTr.
        DataIOUtil.SetSpecialShopData(E.SPECIALSHOPDATA_TYPE.MANAGER, "False");
        shop.ClickSpecialItem(0);
        Assert.Equal(5, Coins);
        Assert.Equal("True", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.MANAGER));
        Assert.Equal("False", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.DEVILEATER));
        Assert.Same(shop.noChoiceRectTr, shop.specialItemRectTrs[1].parent);
        Assert.Same(shop.specialPlayerControllers[0], shop.playerAnimator.runtimeAnimatorController);

        shop.ShowSpecialItemInfo(2);
        Assert.Equal(Only(2, 4), Active(shop.infoBalloonObjs));
        // The ability text is stored with literal backslash-n sequences, which the balloon must
        // show as real line breaks.
        Assert.Equal(DataIOUtil.GetSpecialShopInfoAbility(2).Replace("\\n", "\n"), shop.infoTexts[2].text);
        shop.CloseSpecialItemInfo(2);
        Assert.Equal(Only(-1, 4), Active(shop.infoBalloonObjs));
    }

    [Fact]
    public void UniformsAreBoughtAtTheSharedPriceThatClimbsTheLadder()
    {
        DataIOUtil.InitData();
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, 100);
        OpenShop();
        shop.ClickUniformTap();
        // Every uniform locker after the default one shows the one shared price, 30 after
        // InitData.
        Assert.Equal(new[] { "30", "30", "30" }, shop.uniformLockerPriceTexts.Skip(1).Select(text => text.text));

        // Trace: buying uniform 1 leaves 100 - 30 = 70 coins and doubles the shared price to 60.
        // Buying uniform 2 then leaves 70 - 60 = 10 coins and raises the price to 120.
        shop.ClickUniformItem(1);
        Assert.Equal(70, Coins);
        Assert.Equal("x 70", UIManager.instance.coinText.text);
        Assert.Equal(new[] { "60", "60" }, shop.uniformLockerPriceTexts.Skip(2).Select(text => text.text));
        Assert.Equal(Only(1, 4), Active(shop.uniformSelectLockerObjs));
        Assert.Equal("False", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.NORMAL));

        shop.ClickUniformItem(2);
        Assert.Equal(10, Coins);
        Assert.Equal("120", shop.uniformLockerPriceTexts[3].text);
        Assert.Equal("False", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.GERMANY));

        // Uniform 3 now costs 120 with only 10 coins, so the purchase is refused: coins stay at
        // 10, Kick plays and BRAZIL stays "Off".
        shop.ClickUniformItem(3);
        Assert.Equal(10, Coins);
        Assert.True(IsPlaying(SFXManager.SFXType.Kick));
        Assert.Equal("Off", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.BRAZIL));

        // Uniform 1 is already owned, so clicking it costs nothing and moves "True" from ITALY,
        // worn since the second purchase, to GERMANY.
        shop.ClickUniformItem(1);
        Assert.Equal(10, Coins);
        Assert.Equal("True", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.GERMANY));
        Assert.Equal("False", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.ITALY));
        Assert.Same(shop.normalPlayerControllers[1], shop.playerAnimator.runtimeAnimatorController);
        Assert.Equal("germany", shop.shopPlayerAnimator.stateName);
    }

    [Fact]
    public void UniformPriceStaysAtTheTopOfTheLadder()
    {
        DataIOUtil.InitData();
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, 2000);
        // With the price seeded at 480, the first purchase costs 480. The next price is then held
        // at 500 instead of doubling, and it stays 500 after a further purchase.
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, 480);
        OpenShop();
        shop.ClickUniformTap();

        shop.ClickUniformItem(1);
        Assert.Equal(500, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COSTUMEPRICE));
        shop.ClickUniformItem(2);
        Assert.Equal(500, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COSTUMEPRICE));
        // 2000 - 480 - 500 = 1020 shows the second uniform was charged the capped 500.
        Assert.Equal(2000 - 480 - 500, Coins);
    }

    [Fact]
    public void BallsCost500AndOnlyTheWornBallsEffectIsOn()
    {
        DataIOUtil.InitData();
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, 600);
        OpenShop();
        shop.ClickBallTap();
        // Balls use a fixed price of 500 rather than the climbing uniform price.
        Assert.Equal("500", shop.ballLockerPriceTexts[1].text);

        // 600 - 500 leaves 100 coins. WORLDCUP becomes worn, and the default ball drops to owned.
        shop.ClickBallItem(1);
        Assert.Equal(100, Coins);
        Assert.Equal("x 100", UIManager.instance.coinText.text);
        Assert.Equal("True", DataIOUtil.GetBallShopDataByString(E.BALLSHOPDATA_TYPE.WORLDCUP));
        Assert.Equal("False", DataIOUtil.GetBallShopDataByString(E.BALLSHOPDATA_TYPE.NORMAL));
        Assert.Equal(Only(1, 7), Active(BallEffectManager.instance.ballEffectObjs));
        // Take(7) limits the comparison to the first seven check marks.
        Assert.Equal(Only(1, 7), Active(shop.ballCheckObjs).Take(7));
        Assert.Same(shop.ballControllers[1], shop.ballAnimator.runtimeAnimatorController);
        Assert.True(shop.ballGotchaObjs[1].activeSelf);

        // WILSON at index 2 needs 500 but only 100 remain, so it stays "Off" and no coins are
        // taken.
        shop.ClickBallItem(2);
        Assert.Equal(100, Coins);
        Assert.Equal("Off", DataIOUtil.GetBallShopDataByString(E.BALLSHOPDATA_TYPE.WILSON));

        // The default ball is owned from InitData, so switching back is free and moves the lit
        // effect to index 0.
        shop.ClickBallItem(0);
        Assert.Equal(100, Coins);
        Assert.Equal("normal", shop.shopBallAnimator.stateName);
        Assert.Equal(Only(0, 7), Active(BallEffectManager.instance.ballEffectObjs));
    }

    [Fact]
    public void TabsShowOnePanelAndPagesFollowTheKeyCounts()
    {
        // InitData is not called here because these checks depend only on layout and key counts,
        // not on saved ownership.
        OpenShop();
        GameObject[] panels = { shop.specialShopObj, shop.uniformShopObj, shop.ballShopObj };
        // Each state array must have exactly one entry per saved key of its kind.
        Assert.Equal(shop.specialPlayerStates.Length, DataIOUtil.GetSpecialShopDataKeyCount());
        Assert.Equal(shop.normalPlayerStates.Length, DataIOUtil.GetCostumeDataKeyCount());
        Assert.Equal(shop.ballStates.Length, DataIOUtil.GetBallShopDataKeyCount());
        Assert.Equal(Only(0, 3), Active(panels));
        Assert.False(shop.specialNextButtonObj.activeSelf);
        // The shown tab's next button sits under activePageButtonRectTr, and a tab that is left
        // gets its button back under its own container.
        Assert.Same(shop.activePageButtonRectTr, shop.specialNextButtonObj.transform.parent);

        shop.ClickUniformTap();
        Assert.Equal(Only(1, 3), Active(panels));
        Assert.Equal(Only(1, 3), Active(shop.onTapObjs));
        Assert.Equal(Only(1, 3).Select(on => !on), Active(shop.offTapObjs));
        Assert.Same(shop.activePageButtonRectTr, shop.uniformNextButtonObj.transform.parent);
        Assert.Same(shop.specialPageButtonRectTr, shop.specialNextButtonObj.transform.parent);
        Assert.True(shop.uniformNextButtonObj.activeSelf);
        // Two pages forward starts the lockers at uniform 8. The coming-soon flags there are keyed
        // off the key count minus the eight uniforms on earlier pages.
        shop.ClickNextUniform();
        shop.ClickNextUniform();
        Assert.Same(shop.uniformItemSprites[8], shop.lockerCharacterImages[0].sprite);
        Assert.Equal(Only(DataIOUtil.GetCostumeDataKeyCount() - 8, 4), Active(shop.uniformComingSoonObjs));
        // The last page hides the next button, and stepping back shows page two, starting at
        // uniform 4, with a prev button.
        Assert.False(shop.uniformNextButtonObj.activeSelf);
        shop.ClickPrevUniform();
        Assert.Same(shop.uniformItemSprites[4], shop.lockerCharacterImages[0].sprite);
        Assert.True(shop.uniformPrevButtonObj.activeSelf);

        shop.ClickBallTap();
        Assert.Equal(Only(2, 3), Active(panels));
        Assert.Same(shop.activePageButtonRectTr, shop.ballNextButtonObj.transform.parent);
        // The ball page's coming-soon flags are keyed off the ball key count across eight slots,
        // and there is no next page.
        Assert.Equal(Only(DataIOUtil.GetBallShopDataKeyCount(), 8), Active(shop.ballComingSoonObjs));
        Assert.False(shop.ballNextButtonObj.activeSelf);

        shop.ClickSpecialTap();
        Assert.Equal(Only(0, 3), Active(panels));
    }

    [Fact]
    public void GotchaEffectPlaysOnRealTimeWhileTheGameIsPaused()
    {
        DataIOUtil.InitData();
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, 100);
        OpenShop();
        shop.ClickUniformTap();
        // A zero time scale freezes game time, so the gotcha effect has to advance without it.
        Time.timeScale = 0f;
        float pausedTime = Time.time;
        shop.ClickUniformItem(1);
        GameObject gotcha = shop.uniformGotchaObjs[1];
        ParticleSystem particle = gotcha.GetComponent<ParticleSystem>();

        // Cumulative waits are 0.1, 0.6, 1.1 and 1.4 seconds. The effect is expected hidden, then
        // shown with about 0.3 to 0.45 s of particle time, still shown, and finally hidden after a
        // full particle run.
        Scenes.Wait(0.1f);
        Assert.False(gotcha.activeSelf);
        Scenes.Wait(0.5f);
        Assert.True(gotcha.activeSelf);
        Assert.InRange(particle.time, 0.3f, 0.45f);
        Scenes.Wait(0.5f);
        Assert.True(gotcha.activeSelf);
        Scenes.Wait(0.3f);
        Assert.False(gotcha.activeSelf);
        Assert.InRange(particle.time, particle.duration - 0.05f, particle.duration + 0.05f);
        // Game time has not moved at all, confirming the effect ran while paused.
        Assert.Equal(pausedTime, Time.time);
    }
}
