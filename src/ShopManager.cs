/*
 * Runs the in-game shop with three tabs (special outfits, uniforms and balls), keeping the
 * equipped outfit and ball in step with saved data and with the player, ball and shop-preview
 * animators. Each item's state is stored through DataIOUtil as a string: "True" for the equipped
 * one, "False" for owned but not equipped, and "Off" for locked with a price shown. InitShopData
 * must run before InitShop, because it loads the item counts and equipped indices that InitShop
 * and the page builders read. Tab clicks swap the active shop object and rebuild its page of
 * slots. Item clicks buy or equip an item, save its state, then restyle the slots and animators.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; other objects reach the shop through this reference.
    /// </summary>
    public static ShopManager instance;

    /// <summary>
    /// Says which table curCostume indexes: SPECIAL selects specialPlayerControllers and
    /// specialPlayerStates, NORMAL selects the uniform ones. It starts as NORMAL, and InitShopData
    /// switches it only when a saved special item is marked True.
    /// </summary>
    [HideInInspector]
    public COSTUME_TYPE costumeType = COSTUME_TYPE.NORMAL;

    public enum COSTUME_TYPE
    {
        SPECIAL,
        NORMAL,
    }

    // Player
    public Animator playerAnimator;
    public Animator ballAnimator;

    /// <summary>
    /// Shop-screen preview animators; they are driven by Play with state names from the arrays
    /// below rather than by swapping controllers.
    /// </summary>
    public Animator shopPlayerAnimator;
    public Animator shopBallAnimator;

    /// <summary>
    /// Zero-based page per tab. Special and uniform pages hold 4 items and ball pages hold 8, so
    /// special item 6 is on page 1, slot 2.
    /// </summary>
    private int specialShopPage;
    private int uniformShopPage;
    private int ballShopPage;
    /// <summary>
    /// Read by SetTap and SetParentPageButton, so it is set before either is called.
    /// </summary>
    private TAP_TYPE curTapType;

    /// <summary>
    /// Item totals cached by InitShopData. The page builders and bounds checks read these, so they
    /// stay zero until that method runs.
    /// </summary>
    private int specialShopDataCount;
    private int uniformShopDataCount;
    private int ballShopDataCount;

    /// <summary>
    /// Index of the equipped outfit inside the table named by costumeType; the same number means
    /// different outfits in the two tables. It is -1 only while InitShopData is searching.
    /// </summary>
    [HideInInspector]
    public int curCostume;
    /// <summary>
    /// Index of the equipped ball; its slot on the ball page is curBall % 8.
    /// </summary>
    [HideInInspector]
    public int curBall;

    #region # Shop Variable

    /// <summary>
    /// Indexed by TAP_TYPE. SetTap shows the on object for the current tab and the off object for
    /// every other tab, so both arrays need at least ENUM_LENGTH entries.
    /// </summary>
    public GameObject[] onTapObjs;
    public GameObject[] offTapObjs;

    public GameObject specialShopObj;
    public GameObject uniformShopObj;
    public GameObject ballShopObj;

    /// <summary>
    /// Parent for the visible tab's prev/next buttons. The other three transforms hold each tab's
    /// buttons while that tab is inactive (see SetParentPageButton).
    /// </summary>
    public RectTransform activePageButtonRectTr;
    public RectTransform specialPageButtonRectTr;
    public RectTransform uniformPageButtonRectTr;
    public RectTransform ballPageButtonRectTr;

    public Text coinText;

    #region # Special shop variables
    /// <summary>
    /// Special item slots are reparented between these two transforms to set the equipped item
    /// apart from the rest.
    /// </summary>
    public RectTransform choiceRectTr;
    public RectTransform noChoiceRectTr;

    /// <summary>
    /// Per-slot arrays for the four visible special slots, indexed by slot number 0-3 rather than
    /// by item index.
    /// </summary>
    public RectTransform[] specialItemRectTrs;
    public Image[] specialItemImages;
    public GameObject[] specialItemSunlightObjs;
    public GameObject[] priceButtonObjs;
    public Text[] specialPriceTexts;
    public GameObject[] priceCoinImageObjs;

    public GameObject[] infoObjs;
    public GameObject[] infoButtonObjs;
    public GameObject[] infoBalloonObjs;
    public Text[] infoTexts;

    public GameObject specialPrevButtonObj;
    public GameObject specialNextButtonObj;

    public GameObject[] specialComingSoonObjs;
    public GameObject[] specialComingSoonBoardObjs;

    // Sprites
    public Sprite[] specialItemSprites;

    #endregion

    #region # Uniform shop variables

    // Locker Object Group
    public GameObject[] uniformLockerObjs;
    /// <summary>
    /// Four uniform slots. The select locker is shown for the equipped uniform and the plain locker
    /// otherwise, with its door closed over locked uniforms.
    /// </summary>
    public GameObject[] uniformSelectLockerObjs;
    public GameObject[] uniformComingSoonObjs;

    public GameObject[] uniformLockerDoorObjs;
    public GameObject[] uniformGotchaObjs;

    public Image[] lockerCharacterImages;
    public Image[] selectLockerCharacterImages;
    public Text[] uniformLockerPriceTexts;

    public GameObject uniformPrevButtonObj;
    public GameObject uniformNextButtonObj;

    // Sprites
    public Sprite[] uniformItemSprites;

    #endregion

    #region # Ball shop variables

    // Locker Object Group
    public GameObject[] ballLockerObjs;
    /// <summary>
    /// Eight ball slots. The check mark marks the equipped ball and the door covers locked balls.
    /// </summary>
    public GameObject[] ballGotchaObjs;
    public GameObject[] ballCheckObjs;
    public GameObject[] ballComingSoonObjs;

    public GameObject[] ballLockerDoorObjs;
    public Image[] lockerBallImages;
    public Text[] ballLockerPriceTexts;

    public GameObject ballPrevButtonObj;
    public GameObject ballNextButtonObj;

    // Sprites
    public Sprite[] ballItemSprites;

    #endregion

    #endregion

    // 1. Special
    public readonly string[] specialPlayerStates = new string[]
    {
        "manager",
        "devileater",
        "supersaiyan",
        "perguson",
    };

    // 2. Uniform
    public readonly string[] normalPlayerStates = new string[]
    {
        "normal",
        "germany",
        "italy",
        "brazil",
        "cote",
        "korea",
        "argen",
        "dort",
        "inter",
        "hyundai",
        "mexico"
    };

    // 3. Ball
    public readonly string[] ballStates = new string[]
    {
        "normal",
        "worldcup",
        "wilson",
        "dragonball",
        "dodgeball",
        "eye",
        "donut",
    };

    // Runtime animator
    public RuntimeAnimatorController[] specialPlayerControllers;
    /// <summary>
    /// Controller arrays line up with the state-name arrays above: item i uses controller i on the
    /// in-game animator and state name i on the shop preview.
    /// </summary>
    public RuntimeAnimatorController[] normalPlayerControllers;
    public RuntimeAnimatorController[] ballControllers;

    #region Initialize
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Loads saved item states and equips the first item marked True, searching special items first
    /// and uniforms only if no special item is found. With nothing marked, uniform 0 is equipped
    /// and saved as True, so curCostume never stays at -1. The ball loop works the same way but has
    /// no fallback: if no ball is True, curBall, ballShopPage and the ball controller keep their
    /// earlier values and the ball effect is not initialised.
    /// </summary>
    public void InitShopData()
    {
        specialShopDataCount = DataIOUtil.GetSpecialShopDataKeyCount();
        uniformShopDataCount = DataIOUtil.GetCostumeDataKeyCount();
        ballShopDataCount = DataIOUtil.GetBallShopDataKeyCount();

        // -1 means "nothing found" for the fallback check after both loops.
        curCostume = -1;

        for (int i = 0; i < specialShopDataCount; i++)
        {
            // The loop counter doubles as the enum value, so data entry i is enum value i.
            if (DataIOUtil.GetSpecialShopDataByString((E.SPECIALSHOPDATA_TYPE)i).Equals("True"))
            {
                curCostume = i;
                costumeType = COSTUME_TYPE.SPECIAL;
                playerAnimator.runtimeAnimatorController = specialPlayerControllers[curCostume];

                // Opens the tab on the page holding the equipped item; for example, special item 5
                // gives page 5 / 4 = 1.
                specialShopPage = curCostume / 4;

                break;
            }
        }

        // Uniforms are searched only when no special item was equipped, which is when costumeType
        // is still NORMAL.
        if (costumeType == COSTUME_TYPE.NORMAL)
        {
            for (int i = 0; i < uniformShopDataCount; i++)
            {
                if (DataIOUtil.GetCostumeDataByString((E.COSTUMEDATA_TYPE)i).Equals("True"))
                {
                    curCostume = i;
                    playerAnimator.runtimeAnimatorController = normalPlayerControllers[curCostume];
                    uniformShopPage = curCostume / 4;
                    break;
                }
            }
        }

        if(curCostume == -1)
        {
            curCostume = 0;
            playerAnimator.runtimeAnimatorController = normalPlayerControllers[curCostume];
            uniformShopPage = curCostume / 4;

            // Saving True lets the next InitShopData call find this choice directly instead of
            // falling back again.
            DataIOUtil.SetCostumeData((E.COSTUMEDATA_TYPE)curCostume, "True");
        }

        for (int i = 0; i < ballShopDataCount; i++)
        {
            if (DataIOUtil.GetBallShopDataByString((E.BALLSHOPDATA_TYPE)i).Equals("True"))
            {
                curBall = i;
                ballAnimator.runtimeAnimatorController = ballControllers[curBall];

                ballShopPage = curBall / 8;

                // Ball effects are initialised only when an equipped ball is found here.
                BallEffectManager.instance.InitBallEffect(curBall);

                break;
            }
        }
    }

    /// <summary>
    /// Opens the shop on the special tab. It highlights that tab, refreshes the coin label, and
    /// checks that an equipped special outfit is still marked True, falling back to uniform 0 if
    /// not. It then plays the equipped outfit and ball in the previews, parks the page buttons and
    /// builds the special page. InitShopData must have run first, because this method reads the
    /// counts and indices it sets.
    /// </summary>
    public void InitShop()
    {
        // Tap
        curTapType = TAP_TYPE.SPECIAL;
        SetTap();

        // Coin
        coinText.text = string.Format("x {0}", DataIOUtil.GetSaveDataByString(E.SAVEDATA_TYPE.COIN));

        // Shop player
        switch (costumeType)
        {
            case COSTUME_TYPE.NORMAL:
                break;

            // A special outfit's state can change after InitShopData; for example,
            // RefundSpecialItem sets it to Off. In that case the player goes back to uniform 0 and
            // that choice is saved.
            case COSTUME_TYPE.SPECIAL:
                if (!DataIOUtil.GetSpecialShopDataByString((E.SPECIALSHOPDATA_TYPE)curCostume).Equals("True"))
                {
                    curCostume = 0;
                    costumeType = COSTUME_TYPE.NORMAL;
                    playerAnimator.runtimeAnimatorController = normalPlayerControllers[curCostume];
                    uniformShopPage = curCostume / 4;
                    DataIOUtil.SetCostumeData((E.COSTUMEDATA_TYPE)curCostume, "True");
                }

                break;
        }

        if (costumeType == COSTUME_TYPE.NORMAL)
        {
            // Play with layer -1 and normalized time 0 restarts the named state from its
            // beginning.
            shopPlayerAnimator.Play(normalPlayerStates[curCostume], -1, 0);
        }
        
        else if(costumeType == COSTUME_TYPE.SPECIAL)
        {
            shopPlayerAnimator.Play(specialPlayerStates[curCostume], -1, 0);
        }

        shopBallAnimator.Play(ballStates[curBall], -1, 0);

        //Buttons
        SetParentPageButton();

        // Shop obj
        // Uniform shop
        uniformShopObj.SetActive(false);

        // Ball shop
        ballShopObj.SetActive(false);

        // Speical shop
        specialShopObj.SetActive(true);
        // Only the special shop is active when the shop opens, so only its page is built here. The
        // other pages are built when their tab is clicked.
        InitSpecialShop();
    }

    #endregion

    #region Cash item
    /// <summary>
    /// Static, so it runs without a shop instance; it reads the item count itself instead of the
    /// cached field. It compares the store product id with each special entry and turns a matching
    /// Off entry into False, leaving the item owned but not equipped. A matching entry in any other
    /// state is left unchanged and the scan continues, so the loop stops only at the first matching
    /// Off entry.
    /// </summary>
    public static void RestoreSpecialItem(string appId)
    {
        int specialShopDataCount = DataIOUtil.GetSpecialShopDataKeyCount();

        for (int i = 0; i < specialShopDataCount; i++)
        {
            if (appId.Equals(DataIOUtil.GetSpecialShopInfoAppstoreId(i)))
            {
                if (DataIOUtil.GetSpecialShopDataByString((E.SPECIALSHOPDATA_TYPE)i).Equals("Off"))
                {
                    DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)i, "False");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the first special entry with the given product id to Off, whatever its current state,
    /// which locks it again. If that outfit was equipped, InitShop later moves the player back to
    /// uniform 0.
    /// </summary>
    public static void RefundSpecialItem(string appId)
    {
        int specialShopDataCount = DataIOUtil.GetSpecialShopDataKeyCount();

        for (int i = 0; i < specialShopDataCount; i++)
        {
            if (appId.Equals(DataIOUtil.GetSpecialShopInfoAppstoreId(i)))
            {
                DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)i, "Off");

                break;
            }
        }
    }

    /// <summary>
    /// Equips the special item whose product id matches. It clears the previous outfit in its own
    /// table, saves the new one as True, and restyles the new slot and both animators. Coins are
    /// not changed. An id that matches no entry changes nothing.
    /// </summary>
    public void BuyCashSpecialItem(string appId)
    {
        for (int i = 0; i < specialShopDataCount; i++)
        {
            if (appId.Equals(DataIOUtil.GetSpecialShopInfoAppstoreId(i)))
            {
                SFXManager.instance.SFXPlay(SFXManager.SFXType.Gotcha);

                // 이전 선택된 물건들 선택해제 시키기
                switch (costumeType)
                {
                    // The old special slot goes back under noChoiceRectTr and is greyed out; a
                    // previous uniform only needs its saved state cleared.
                    case COSTUME_TYPE.SPECIAL:
                        DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)curCostume, "False");

                        int curX = curCostume % 4;

                        specialItemRectTrs[curX].SetParent(noChoiceRectTr);
                        specialItemImages[curX].color = new Color32(150, 150, 150, 255);
                        specialItemSunlightObjs[curX].SetActive(false);
                        break;

                    case COSTUME_TYPE.NORMAL:
                        DataIOUtil.SetCostumeData((E.COSTUMEDATA_TYPE)curCostume, "False");
                        break;
                }


                // 새로운 선택
                curCostume = i;
                // Slot of the new item on the page; for example, item 6 uses slot 2.
                int newX = curCostume % 4;

                costumeType = ShopManager.COSTUME_TYPE.SPECIAL;
                // Saving True here is what InitShopData finds on the next run.
                DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)curCostume, "True");

                specialItemRectTrs[newX].SetParent(choiceRectTr);
                specialItemImages[newX].color = Color.white;
                specialItemSunlightObjs[newX].SetActive(true);

                priceButtonObjs[newX].SetActive(false);

                playerAnimator.runtimeAnimatorController = specialPlayerControllers[curCostume];
                playerAnimator.Play("Idle", -1, 0);

                shopPlayerAnimator.Play(specialPlayerStates[curCostume], -1, 0);

                break;
            }
        }
    }

    #endregion

    #region # Shop

    #region # Shop UI
    #region # Special Shop

    /// <summary>
    /// Builds the four visible special slots for specialShopPage. Prev is hidden on page 0 and next
    /// on the last page, computed as (count - 1) / 4; for example, 9 items give pages 0 to 2. Each
    /// slot's item index is page * 4 + slot, and the slot whose index equals the item count shows
    /// the coming-soon board. Other slots follow their saved state: True sits under choiceRectTr in
    /// white with sunlight, False is greyed under noChoiceRectTr, and Off is darkened with a price
    /// button.
    /// </summary>
    private void InitSpecialShop()
    {
        // Page
        if (specialShopPage == 0)
        {
            specialPrevButtonObj.SetActive(false);
        }
        else
        {
            specialPrevButtonObj.SetActive(true);
        }

        int maxPage = (specialShopDataCount - 1) / 4;
        if (specialShopPage == maxPage)
        {
            specialNextButtonObj.SetActive(false);
        }
        else
        {
            specialNextButtonObj.SetActive(true);
        }

        // Inner Object Set
        for (int i = 0; i < 4; i++)
        {
            int dataIndex = specialShopPage * 4 + i;

            if (specialShopDataCount == dataIndex)
            {
                specialItemRectTrs[i].gameObject.SetActive(false);
                infoObjs[i].SetActive(false);
                specialComingSoonObjs[i].SetActive(true);
                specialComingSoonBoardObjs[i].SetActive(true);
            }
            else
            {
                // Image
                specialItemImages[i].sprite = specialItemSprites[dataIndex];

                // Info texts
                infoTexts[i].text = DataIOUtil.GetSpecialShopInfoAbility(dataIndex);
                // The ability text stores line breaks as the two characters backslash and n; they
                // are turned into real newlines here.
                infoTexts[i].text = infoTexts[i].text.Replace("\\n", "\n");

                infoObjs[i].SetActive(true);
                infoBalloonObjs[i].SetActive(false);
                infoButtonObjs[i].SetActive(true);

                specialComingSoonObjs[i].SetActive(false);
                specialComingSoonBoardObjs[i].SetActive(false);

                specialItemRectTrs[i].gameObject.SetActive(true);
                
                // Each branch reads the saved state again. A value other than True, False or Off
                // leaves the slot's earlier parent and colours in place.
                if (DataIOUtil.GetSpecialShopDataByString((E.SPECIALSHOPDATA_TYPE)dataIndex).Equals("True"))
                {
                    specialItemRectTrs[i].SetParent(choiceRectTr);
                    priceButtonObjs[i].SetActive(false);
                    specialItemSunlightObjs[i].SetActive(true);
                    specialItemImages[i].color = Color.white;
                }
                else if (DataIOUtil.GetSpecialShopDataByString((E.SPECIALSHOPDATA_TYPE)dataIndex).Equals("False"))
                {
                    specialItemRectTrs[i].SetParent(noChoiceRectTr);
                    priceButtonObjs[i].SetActive(false);
                    specialItemSunlightObjs[i].SetActive(false);
                    specialItemImages[i].color = new Color32(150, 150, 150, 255);
                }
                else if (DataIOUtil.GetSpecialShopDataByString((E.SPECIALSHOPDATA_TYPE)dataIndex).Equals("Off"))
                {
                    specialItemRectTrs[i].SetParent(noChoiceRectTr);
                    priceButtonObjs[i].SetActive(true);
                    specialItemSunlightObjs[i].SetActive(false);
                    specialItemImages[i].color = new Color32(35, 35, 35, 255);

                    string moneyType = DataIOUtil.GetSpecialShopInfoMoneyType(dataIndex);
                    // Both money types show the same price text; only gold shows the coin icon.
                    switch (moneyType)
                    {
                        case "gold":
                            priceCoinImageObjs[i].SetActive(true);
                            specialPriceTexts[i].text = DataIOUtil.GetSpecialShopInfoMoneyValue(dataIndex);
                            break;

                        case "cash":
                            priceCoinImageObjs[i].SetActive(false);
                            specialPriceTexts[i].text = DataIOUtil.GetSpecialShopInfoMoneyValue(dataIndex);
                            break;
                    }

                }
            }
        }
    }

    public void ClickNextSpecial()
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);
    }

    public void ClickPrevSpecial()
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);
    }

    /// <summary>
    /// index is a slot 0-3 and is combined with the current page to get the item index. Gold items
    /// are paid from saved coins and equipped at once. Cash items are passed to IAPManager by
    /// product id, and nothing is equipped in this method.
    /// </summary>
    public void BuySpecialItem(int index)
    {
        int dataIndex = specialShopPage * 4 + index;

        string moneyType = DataIOUtil.GetSpecialShopInfoMoneyType(dataIndex);

        switch (moneyType)
        {
            case "gold":
                // int.Parse throws FormatException if the stored price is not a whole number.
                int price = int.Parse(DataIOUtil.GetSpecialShopInfoMoneyValue(dataIndex));

                // For example, 100 coins against a price of 150 plays the kick sound and changes
                // nothing, while 300 coins leave 150.
                if (DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN) < price)
                {
                    SFXManager.instance.SFXPlay(SFXManager.SFXType.Kick);
                    return;
                }

                int resultCoinValue = DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN) - price;
                // Both the game UI coin label and the shop's own label are updated before the new
                // total is saved.
                UIManager.instance.SetCoinText(resultCoinValue);

                coinText.text = string.Format("x {0}", resultCoinValue);
                DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, resultCoinValue);

                SFXManager.instance.SFXPlay(SFXManager.SFXType.Gotcha);

                // 이전 선택된 물건들 선택해제 시키기
                switch (costumeType)
                {
                    case COSTUME_TYPE.SPECIAL:
                        DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)curCostume, "False");

                        // Slot of the previous special item; for example, item 6 sits in slot 2.
                        int curX = curCostume % 4;

                        specialItemRectTrs[curX].SetParent(noChoiceRectTr);
                        specialItemImages[curX].color = new Color32(150, 150, 150, 255);
                        specialItemSunlightObjs[curX].SetActive(false);
                        break;

                    case COSTUME_TYPE.NORMAL:
                        DataIOUtil.SetCostumeData((E.COSTUMEDATA_TYPE)curCostume, "False");
                        break;
                }


                // 새로운 선택
                curCostume = dataIndex;

                costumeType = ShopManager.COSTUME_TYPE.SPECIAL;
                DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)curCostume, "True");

                specialItemRectTrs[index].SetParent(choiceRectTr);
                specialItemImages[index].color = Color.white;
                specialItemSunlightObjs[index].SetActive(true);

                priceButtonObjs[index].SetActive(false);

                playerAnimator.runtimeAnimatorController = specialPlayerControllers[curCostume];
                playerAnimator.Play("Idle", -1, 0);

                shopPlayerAnimator.Play(specialPlayerStates[curCostume], -1, 0);

                break;

            case "cash":
                // Blocks the back key and shows the loading overlay while the store purchase runs;
                // neither is turned off in this method.
                PopupManager.instance.isBlockBackKey = true;
                UIManager.instance.loadingObj.SetActive(true);
                // 구입코드가 여기에 옴.
                bool result = IAPManager.BuyCostuemId(DataIOUtil.GetSpecialShopInfoAppstoreId(dataIndex));
                break;
        }
    }

    /// <summary>
    /// Shows only the balloon at index and hides the rest, so at most one info balloon is open.
    /// </summary>
    public void ShowSpecialItemInfo(int index)
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);

        for (int i = 0; i < infoBalloonObjs.Length; i++)
        {
            if (i == index)
            {
                infoBalloonObjs[i].SetActive(true);
            }
            else
            {
                infoBalloonObjs[i].SetActive(false);
            }
        }
    }

    public void CloseSpecialItemInfo(int index)
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);
        infoBalloonObjs[index].SetActive(false);
    }

    /// <summary>
    /// Handles a tap on a special slot. All balloons close first. Empty slots past the item count
    /// are ignored, and tapping the equipped special item does nothing. The same index with
    /// costumeType NORMAL refers to a uniform, so the tap continues. Locked (Off) items go to
    /// BuySpecialItem; owned items are equipped here after the previous outfit is cleared.
    /// </summary>
    public void ClickSpecialItem(int index)
    {
        // Close all info balloon
        for (int i = 0; i < infoBalloonObjs.Length; i++)
        {
            infoBalloonObjs[i].SetActive(false);
        }

        int dataIndex = specialShopPage * 4 + index;

        if (dataIndex >= specialShopDataCount)
        {
            return;
        }

        if (curCostume == dataIndex)
        {
            if (costumeType == COSTUME_TYPE.SPECIAL)
            {
                return;
            }
        }

        if (DataIOUtil.GetSpecialShopDataByString((E.SPECIALSHOPDATA_TYPE)dataIndex).Equals("Off"))
        {
            // BuySpecialItem takes the slot, not the item index, and does its own equipping for
            // gold items.
            BuySpecialItem(index);
            return;
        }
        else
        {
            SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);
        }

        // 이전 선택된 물건들 선택해제 시키기
        switch (costumeType)
        {
            case COSTUME_TYPE.SPECIAL:
                DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)curCostume, "False");

                int curX = curCostume % 4;

                specialItemRectTrs[curX].SetParent(noChoiceRectTr);
                specialItemImages[curX].color = new Color32(150, 150, 150, 255);
                specialItemSunlightObjs[curX].SetActive(false);
                break;

            case COSTUME_TYPE.NORMAL:
                DataIOUtil.SetCostumeData((E.COSTUMEDATA_TYPE)curCostume, "False");
                break;
        }


        // 새로운 선택
        curCostume = dataIndex;

        costumeType = ShopManager.COSTUME_TYPE.SPECIAL;
        DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)curCostume, "True");

        specialItemRectTrs[index].SetParent(choiceRectTr);
        specialItemImages[index].color = Color.white;
        specialItemSunlightObjs[index].SetActive(true);

        playerAnimator.runtimeAnimatorController = specialPlayerControllers[curCostume];
        playerAnimator.Play("Idle", -1, 0);

        shopPlayerAnimator.Play(specialPlayerStates[curCostume], -1, 0);
    }
    #endregion

    #region # Uniform Shop

    /// <summary>
    /// Builds the four uniform slots for uniformShopPage with the same paging as the special page.
    /// Equipped uniforms show the select locker and owned ones an open plain locker. Locked ones
    /// show a closed door with the shared uniform price from save data, which SetNextUniformPrice
    /// raises after each purchase. The gotcha effect is hidden on every rebuild.
    /// </summary>
    private void InitUniformShop()
    {
        // Page
        if (uniformShopPage == 0)
        {
            uniformPrevButtonObj.SetActive(false);
        }
        else
        {
            uniformPrevButtonObj.SetActive(true);
        }

        int maxPage = (uniformShopDataCount - 1) / 4;
        if (uniformShopPage == maxPage)
        {
            uniformNextButtonObj.SetActive(false);
        }
        else
        {
            uniformNextButtonObj.SetActive(true);
        }

        // Inner Object Set
        for (int i = 0; i < 4; i++)
        {
            int dataIndex = uniformShopPage * 4 + i;

            if (uniformShopDataCount == dataIndex)
            {
                uniformLockerObjs[i].SetActive(false);
                uniformSelectLockerObjs[i].SetActive(false);
                uniformComingSoonObjs[i].SetActive(true);
            }
            else
            {
                lockerCharacterImages[i].sprite = uniformItemSprites[dataIndex];
                selectLockerCharacterImages[i].sprite = uniformItemSprites[dataIndex];

                uniformComingSoonObjs[i].SetActive(false);
                uniformGotchaObjs[i].SetActive(false);
                
                if (DataIOUtil.GetCostumeDataByString((E.COSTUMEDATA_TYPE)dataIndex).Equals("True"))
                {
                    uniformSelectLockerObjs[i].SetActive(true);
                    uniformLockerObjs[i].SetActive(false);
                }
                else if (DataIOUtil.GetCostumeDataByString((E.COSTUMEDATA_TYPE)dataIndex).Equals("False"))
                {
                    uniformSelectLockerObjs[i].SetActive(false);
                    uniformLockerObjs[i].SetActive(true);
                    uniformLockerDoorObjs[i].SetActive(false);
                }
                else if (DataIOUtil.GetCostumeDataByString((E.COSTUMEDATA_TYPE)dataIndex).Equals("Off"))
                {
                    uniformSelectLockerObjs[i].SetActive(false);
                    uniformLockerObjs[i].SetActive(true);
                    uniformLockerDoorObjs[i].SetActive(true);
                    uniformLockerPriceTexts[i].text = DataIOUtil.GetSaveDataByString(E.SAVEDATA_TYPE.COSTUMEPRICE);
                }
            }
        }
    }

    /// <summary>
    /// Page bounds are not checked here; InitUniformShop hides the next button on the last page and
    /// the prev button on page 0.
    /// </summary>
    public void ClickNextUniform()
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);

        uniformShopPage++;
        InitUniformShop();
    }

    public void ClickPrevUniform()
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);

        uniformShopPage--;
        InitUniformShop();
    }

    /// <summary>
    /// Buys a locked uniform if coins allow, then equips it; owned uniforms are simply equipped.
    /// The purchase branch falls through to the equip steps instead of returning, so a bought
    /// uniform is equipped straight away. Tapping the equipped uniform does nothing, while the same
    /// index with a special outfit equipped still switches to the uniform.
    /// </summary>
    public void ClickUniformItem(int index)
    {
        int dataIndex = uniformShopPage * 4 + index;

        // not selected object => change
        if (curCostume == dataIndex)
        {
            if (costumeType == COSTUME_TYPE.NORMAL)
            {
                return;
            }
        }

        if (DataIOUtil.GetCostumeDataByString((E.COSTUMEDATA_TYPE)dataIndex).Equals("Off"))
        {
            // For example, with a price of 60, 50 coins refuse the tap and 200 coins leave 140.
            if(DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN) < DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COSTUMEPRICE))
            {
                SFXManager.instance.SFXPlay(SFXManager.SFXType.Kick);
                return;
            }

            int resultCoinValue = DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN) - DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COSTUMEPRICE);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, resultCoinValue);

            UIManager.instance.SetCoinText(resultCoinValue);

            coinText.text = string.Format("x {0}", resultCoinValue);

            // The coroutine turns the gotcha effect on after 0.2 s and off again 1.3 s later.
            StartCoroutine(CoSetActiveFalseEffect(uniformGotchaObjs[index]));

            SFXManager.instance.SFXPlay(SFXManager.SFXType.Gotcha);

            // The next uniform's price is raised only after the coins have been taken at the
            // current price.
            SetNextUniformPrice();
        }

        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);

        // Clears the saved state of the previous outfit in whichever table it came from; the slot
        // visuals are refreshed by the InitUniformShop call below.
        switch (costumeType)
        {
            case COSTUME_TYPE.SPECIAL:
                DataIOUtil.SetSpecialShopData((E.SPECIALSHOPDATA_TYPE)curCostume, "False");
                break;

            case COSTUME_TYPE.NORMAL:
                DataIOUtil.SetCostumeData((E.COSTUMEDATA_TYPE)curCostume, "False");
                break;
        }

        curCostume = dataIndex;
        costumeType = COSTUME_TYPE.NORMAL;

        DataIOUtil.SetCostumeData((E.COSTUMEDATA_TYPE)curCostume, "True");

        // The rebuild runs after the new state is saved, so the lockers and the raised price
        // labels update together.
        InitUniformShop();

        playerAnimator.runtimeAnimatorController = normalPlayerControllers[curCostume];
        playerAnimator.Play("Idle", -1, 0);

        shopPlayerAnimator.Play(normalPlayerStates[curCostume], -1, 0);
    }

    #endregion

    #region # Ball Shop

    /// <summary>
    /// Builds eight ball slots per page, with item index page * 8 + slot and last page (count - 1)
    /// / 8; for example, 7 balls fit on page 0. The equipped ball gets the check mark and full
    /// colour, owned balls a light grey tint, and locked balls a closed door with a fixed 500 price
    /// that matches the cost in ClickBallItem.
    /// </summary>
    private void InitBallShop()
    {
        // Page
        if (ballShopPage == 0)
        {
            ballPrevButtonObj.SetActive(false);
        }
        else
        {
            ballPrevButtonObj.SetActive(true);
        }

        int maxPage = (ballShopDataCount - 1) / 8;
        if (ballShopPage == maxPage)
        {
            ballNextButtonObj.SetActive(false);
        }
        else
        {
            ballNextButtonObj.SetActive(true);
        }

        // Inner Object Set
        for (int i = 0; i < 8; i++)
        {
            int dataIndex = ballShopPage * 8 + i;

            if (ballShopDataCount == dataIndex)
            {
                ballLockerObjs[i].SetActive(false);
                ballComingSoonObjs[i].SetActive(true);
            }
            else
            {
                lockerBallImages[i].sprite = ballItemSprites[dataIndex];

                ballGotchaObjs[i].SetActive(false);
                ballComingSoonObjs[i].SetActive(false);

                if (DataIOUtil.GetBallShopDataByString((E.BALLSHOPDATA_TYPE)dataIndex).Equals("True"))
                {
                    ballLockerObjs[i].SetActive(true);
                    ballCheckObjs[i].SetActive(true);
                    ballLockerDoorObjs[i].SetActive(false);
                    lockerBallImages[i].color = Color.white;
                }
                else if (DataIOUtil.GetBallShopDataByString((E.BALLSHOPDATA_TYPE)dataIndex).Equals("False"))
                {
                    ballLockerObjs[i].SetActive(true);
                    ballCheckObjs[i].SetActive(false);
                    ballLockerDoorObjs[i].SetActive(false);
                    lockerBallImages[i].color = new Color32(200, 200, 200, 255);
                }
                else if (DataIOUtil.GetBallShopDataByString((E.BALLSHOPDATA_TYPE)dataIndex).Equals("Off"))
                {
                    ballLockerObjs[i].SetActive(true);
                    ballCheckObjs[i].SetActive(false);
                    ballLockerDoorObjs[i].SetActive(true);
                    lockerBallImages[i].color = Color.white;
                    ballLockerPriceTexts[i].text = "500";
                }
            }
        }
    }

    /// <summary>
    /// Page bounds are not checked here; InitBallShop hides the next button on the last page and
    /// the prev button on page 0.
    /// </summary>
    public void ClickNextBall()
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);
        ballShopPage++;
        InitBallShop();
    }

    public void ClickPrevBall()
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);
        ballShopPage--;
        InitBallShop();
    }

    /// <summary>
    /// Tapping the equipped ball does nothing. A locked ball costs 500 coins: 620 coins leave 120,
    /// while 450 coins play the kick sound and return. Next, the old ball is unmarked in saved data
    /// and in its slot, and the new ball is saved as True and shown. Finally, both animators switch
    /// and BallEffectManager receives the new index.
    /// </summary>
    public void ClickBallItem(int index)
    {
        int dataIndex = ballShopPage * 8 + index;

        // not selected object => change
        if (curBall == dataIndex)
        {
            return;
        }

        if (DataIOUtil.GetBallShopDataByString((E.BALLSHOPDATA_TYPE)dataIndex).Equals("Off"))
        {
            if (DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN) < 500)
            {
                SFXManager.instance.SFXPlay(SFXManager.SFXType.Kick);
                return;
            }

            int resultCoinValue = DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN) - 500;

            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, resultCoinValue);

            UIManager.instance.SetCoinText(resultCoinValue);

            coinText.text = string.Format("x {0}", resultCoinValue);


            // Shown at once here; the coroutine keeps it on and hides it about 1.5 s after the
            // tap.
            ballGotchaObjs[index].SetActive(true);
            StartCoroutine(CoSetActiveFalseEffect(ballGotchaObjs[index]));

            SFXManager.instance.SFXPlay(SFXManager.SFXType.Gotcha);
        }

        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);

        DataIOUtil.SetBallShopData((E.BALLSHOPDATA_TYPE)curBall, "False");

        // Slot of the previous ball; for example, ball 10 sits in slot 2 of page 1.
        int curX = curBall % 8;

        ballCheckObjs[curX].SetActive(false);
        lockerBallImages[curX].color = new Color32(200, 200, 200, 255);

        curBall = dataIndex;
        DataIOUtil.SetBallShopData((E.BALLSHOPDATA_TYPE)curBall, "True");

        ballLockerDoorObjs[index].SetActive(false);
        ballCheckObjs[index].SetActive(true);
        lockerBallImages[index].color = Color.white;

        ballAnimator.runtimeAnimatorController = ballControllers[curBall];
        ballAnimator.Play("Idle", -1, 0);

        shopBallAnimator.Play(ballStates[curBall], -1, 0);

        BallEffectManager.instance.SetBallEffect(curBall);
    }
    #endregion
    #endregion

    #region # Shop Logic
    /// <summary>
    /// Each tab click sets curTapType before SetTap and SetParentPageButton, which read it. It then
    /// shows only that tab's shop object and rebuilds its page from the page number kept for that
    /// tab.
    /// </summary>
    public void ClickSpecialTap()
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);

        curTapType = TAP_TYPE.SPECIAL;
        SetTap();
        SetParentPageButton();

        specialShopObj.SetActive(true);

        uniformShopObj.SetActive(false);
        ballShopObj.SetActive(false);

        InitSpecialShop();
    }

    public void ClickUniformTap()
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);

        curTapType = TAP_TYPE.UNIFORM;
        SetTap();
        SetParentPageButton();

        specialShopObj.SetActive(false);

        uniformShopObj.SetActive(true);

        ballShopObj.SetActive(false);
        InitUniformShop();
    }

    public void ClickBallTap()
    {
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);

        curTapType = TAP_TYPE.BALL;
        SetTap();
        SetParentPageButton();

        specialShopObj.SetActive(false);
        uniformShopObj.SetActive(false);
        ballShopObj.SetActive(true);

        InitBallShop();
    }

    #endregion

    #endregion

    #region Function
    
    /// <summary>
    /// Loops over TAP_TYPE values 0 to ENUM_LENGTH - 1 (three tabs), turning on the on object of
    /// the current tab and the off object of every other tab.
    /// </summary>
    private void SetTap()
    {
        for (int i = 0; i < (int)TAP_TYPE.ENUM_LENGTH; i++)
        {
            if (i == (int)curTapType)
            {
                onTapObjs[i].SetActive(true);
                offTapObjs[i].SetActive(false);
            }
            else
            {
                onTapObjs[i].SetActive(false);
                offTapObjs[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// ENUM_LENGTH is the tab count used as a loop bound, not a tab.
    /// </summary>
    public enum TAP_TYPE
    {
        SPECIAL,
        UNIFORM,
        BALL,

        ENUM_LENGTH,
    }

    /// <summary>
    /// Moves the saved uniform price one step along a fixed ladder: 30, 60, 120, 240, 300, 360,
    /// 420, 480, 500. Any value not in the list, including 500, stays as it is. Every uniform price
    /// label is then refreshed from the saved value.
    /// </summary>
    private void SetNextUniformPrice()
    {
        switch(DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COSTUMEPRICE))
        {
            case 30:
                DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, 60);
                break;

            case 60:
                DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, 120);
                break;

            case 120:
                DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, 240);
                break;

            case 240:
                DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, 300);
                break;

            case 300:
                DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, 360);
                break;

            case 360:
                DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, 420);
                break;

            case 420:
                DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, 480);
                break;

            case 480:
                DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, 500);
                break;
        }

        for (int i = 0; i < uniformLockerPriceTexts.Length; i++)
        {
            uniformLockerPriceTexts[i].text = DataIOUtil.GetSaveDataByString(E.SAVEDATA_TYPE.COSTUMEPRICE);
        }
    }

    /// <summary>
    /// Moves the current tab's prev/next buttons under activePageButtonRectTr and the other tabs'
    /// buttons under their own holders, so only one pair sits in the active area.
    /// </summary>
    private void SetParentPageButton()
    {
        switch (curTapType)
        {
            case TAP_TYPE.SPECIAL:
                specialPrevButtonObj.transform.SetParent(activePageButtonRectTr);
                specialNextButtonObj.transform.SetParent(activePageButtonRectTr);

                uniformPrevButtonObj.transform.SetParent(uniformPageButtonRectTr);
                uniformNextButtonObj.transform.SetParent(uniformPageButtonRectTr);

                ballPrevButtonObj.transform.SetParent(ballPageButtonRectTr);
                ballNextButtonObj.transform.SetParent(ballPageButtonRectTr);
                break;

            case TAP_TYPE.UNIFORM:
                specialPrevButtonObj.transform.SetParent(specialPageButtonRectTr);
                specialNextButtonObj.transform.SetParent(specialPageButtonRectTr);

                uniformPrevButtonObj.transform.SetParent(activePageButtonRectTr);
                uniformNextButtonObj.transform.SetParent(activePageButtonRectTr);

                ballPrevButtonObj.transform.SetParent(ballPageButtonRectTr);
                ballNextButtonObj.transform.SetParent(ballPageButtonRectTr);
                break;

            case TAP_TYPE.BALL:
                specialPrevButtonObj.transform.SetParent(specialPageButtonRectTr);
                specialNextButtonObj.transform.SetParent(specialPageButtonRectTr);

                uniformPrevButtonObj.transform.SetParent(uniformPageButtonRectTr);
                uniformNextButtonObj.transform.SetParent(uniformPageButtonRectTr);

                ballPrevButtonObj.transform.SetParent(activePageButtonRectTr);
                ballNextButtonObj.transform.SetParent(activePageButtonRectTr);
                break;

        }
    }

    /// <summary>
    /// Waits in real time, so the effect still appears and clears while Time.timeScale is 0.
    /// </summary>
    private IEnumerator CoSetActiveFalseEffect(GameObject obj)
    {
        yield return StartCoroutine(WaitForRealSeconds(0.2f));
        obj.SetActive(true);

        yield return StartCoroutine(WaitForRealSeconds(1.3f));
        obj.SetActive(false);
    }


    /// <summary>
    /// Yields one frame at a time until the given number of unscaled seconds have passed since it
    /// started; a zero or negative time returns at once.
    /// </summary>
    private IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    #endregion

    /// <summary>
    /// Clears the static reference so instance does not point at a destroyed shop.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
    }
}
