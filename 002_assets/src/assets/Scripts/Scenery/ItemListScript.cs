/*
 * Builds and refreshes a scrollable shop list of upgradeable items, one row for each item number
 * from 1 to ITEM_EFFECTIVE.Length - 1. Initialize clones a template row per item, caches that
 * row's digit, comma, level and version sprites in static arrays, and wires each row's tap to
 * BuyItem. It must run before the other methods, which all dereference those arrays and itemList.
 * OnChangeScenery lays out only the unlocked rows and redraws every row through setItemListImage.
 * setItemListImage stores each item's cost and effect in itemRealCost and itemRealEffective, which
 * SetItemBuyable (called from Loop) and BuyItem compare against Globals.totalPoint.
 */
using UnityEngine;
using System.Collections.Generic;
using static com.dornetro.unityLibraries.LS;

public class ItemListScript : SceneryBase, ISceneryBase
{

    public ItemListScript(string layoutName) : base(layoutName)
    {
    }

    /// <summary>
    /// Rows keyed by item number starting at 1; filled once by Initialize.
    /// </summary>
    public static Dictionary<int, GameObject> itemList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Outer arrays have Length + 1 slots so an item number indexes them directly, and slot 0 is
    /// never filled; the inner arrays are 1-based too.
    /// </summary>
    static UISprite[][] itemCostSprites = new UISprite[Setting.ITEM_EFFECTIVE.Length + 1][];
    static UISprite[][] itemCostCommaSprites = new UISprite[Setting.ITEM_EFFECTIVE.Length + 1][];
    static UISprite[][] itemEffectiveSprites = new UISprite[Setting.ITEM_EFFECTIVE.Length + 1][];
    static UISprite[][] itemEffectiveCommaSprites = new UISprite[Setting.ITEM_EFFECTIVE.Length + 1][];
    static UISprite[][] itemLevel = new UISprite[Setting.ITEM_EFFECTIVE.Length + 1][];
    static UISprite[] itemVersion = new UISprite[Setting.ITEM_EFFECTIVE.Length + 1];
    /// <summary>
    /// Price of the next purchase, capped at 99999999999999999 by setItemListImage.
    /// </summary>
    public static ulong[] itemRealCost = new ulong[Setting.ITEM_EFFECTIVE.Length + 1];
    public static ulong[] itemRealEffective = new ulong[Setting.ITEM_EFFECTIVE.Length + 1];
    /// <summary>
    /// X offset of each item's Version sprite, with a 0 placeholder at slot 0 so item i reads entry
    /// i; it needs an entry for every item number Initialize reaches.
    /// </summary>
    public static int[] itemVersionX = { 0,
				-260, -260, -120, -183,  -50,   35, -225, -155, -85 , 20, -45, -105, 60, -55,
				-155, -140, -225, -174,  35,  -30,   50, -120,  -50, -175, -220, -220, -83,
				-190, -115, -115, -115, -18, -115, 20, -183, -183, -290, -85, -10, -183, -60,}; 

    public void Initialize()
    {
        // The scroll's children are activated first so that Find can reach the template row and
        // its parts.
        Control.SetChildrenActive(Find("ItemListScroll"), true);

        for (var i = 1; i <= Setting.ITEM_EFFECTIVE.Length - 1; i++)
        {
            // Each row is a clone of ItemListBase; the template itself is hidden after the loop so
            // only the clones show.
            itemList[i] = Object.Instantiate(Find("ItemListScroll/ItemListBase")) as GameObject;
            itemList[i].transform.parent = Find("ItemListScroll").transform;
            itemList[i].name = "item_" + i;
            itemList[i].transform.Find("Icon").GetComponent<UISprite>().spriteName = "item_icon_" + i;
            itemList[i].transform.Find("Title").GetComponent<UISprite>().spriteName = "item_title_" + i;
            itemList[i].transform.Find("Version").transform.localPosition = new Vector3(itemVersionX[i], 3 , 0);

            // Digit slots 1..19 are filled least significant digit first, and comma slots 1..6 sit
            // between groups of three digits; slot 0 stays empty.
            itemCostSprites[i] = new UISprite[20];
            itemCostCommaSprites[i] = new UISprite[7];
            for (var p = 1; p <= 19; p++)
            {
                itemCostSprites[i][p] = itemList[i].transform.Find("CostFolder/ItemCost_" + p).GetComponent<UISprite>();
            }
            for (var p = 1; p <= 6; p++)
            {
                itemCostCommaSprites[i][p] = itemList[i].transform.Find("CostFolder/ItemCostComma_" + p).GetComponent<UISprite>();
            }

            itemEffectiveSprites[i] = new UISprite[20];
            itemEffectiveCommaSprites[i] = new UISprite[7];
            for (var p = 1; p <= 19; p++)
            {
                itemEffectiveSprites[i][p] = itemList[i].transform.Find("PpsFolder/Pps_" + p).GetComponent<UISprite>();
            }
            for (var p = 1; p <= 6; p++)
            {
                itemEffectiveCommaSprites[i][p] = itemList[i].transform.Find("PpsFolder/PpsComma_" + p).GetComponent<UISprite>();
            }

            itemVersion[i] = itemList[i].transform.Find("Version").GetComponent<UISprite>();
            itemLevel[i] = new UISprite[4];
            itemLevel[i][1] = itemList[i].transform.Find("ItemLV1").GetComponent<UISprite>();
            itemLevel[i][2] = itemList[i].transform.Find("ItemLV2").GetComponent<UISprite>();
            itemLevel[i][3] = itemList[i].transform.Find("ItemLV3").GetComponent<UISprite>();

            // A fresh local is captured because a lambda over the for variable would see its final
            // value, making every row buy the same item.
            int i_copy = i;
            ClickEvent.SetOnClickEvent(itemList[i_copy].transform.Find("ListBase"), delegate () { BuyItem(i_copy); });
        }
        Hide(new GameObject[] { Find("ItemListScroll/ItemListBase") });

        // While the help overlay is open, the icon ad is hidden unless ad removal was bought;
        // tapping the overlay closes it and shows the ad again.
        ClickEvent.SetOnClickEvent(Find("ItemListScroll/hatena"), delegate ()
        {
            if (Globals.userData["AdOffBought"] == 0)
            {
                AdManager.GetInstance().Get("IMobileIconAd").Hide();
            }
            Find("ItemListScroll/item_help").SetActive(true);
        }, UIButtonMessage.Trigger.OnClick);
        ClickEvent.SetOnClickEvent(Find("ItemListScroll/item_help"), delegate ()
        {
            if (Globals.userData["AdOffBought"] == 0)
            {
                AdManager.GetInstance().Get("IMobileIconAd").Show();
            }
            Find("ItemListScroll/item_help").SetActive(false);
        }, UIButtonMessage.Trigger.OnClick);

    }
    public void OnChangeScenery()
    {
        if (Globals.userData["AdOffBought"] == 0)
        {
            AdManager manager = AdManager.GetInstance();
            manager.ShowSelect(new string[] { "IMobileIconAd" });
            // The icon ad is shown and moved only when AdOffBought is 0.
            manager.Get("IMobileIconAd").Move(0, -356);
        }

        // The back key returns to the "Top" scenery.
        Control.SetBackKeyEvent(delegate { Control.changeSencery("Top"); });

        Find("ItemListScroll/item_help").SetActive(false);

        // Counts visible rows, starting at 1, and sets the vertical slot of the next unlocked row.
        var itemlistNumber = 1;
        for (var i = 1; i <= Setting.ITEM_EFFECTIVE.Length - 1; i++)
        {
            // Each listed item stays locked until its stage is cleared; item numbers not listed,
            // such as 1, 3 and 5, are always shown.
            if ((i == 2 && !Globals.stageClear["1-1"])
				|| (i == 4 && !Globals.stageClear["1-3"])
				|| (i == 6 && !Globals.stageClear["1-5"])
				|| (i == 8 && !Globals.stageClear["2-1"])
				|| (i == 10 && !Globals.stageClear["2-3"])
				|| (i == 12 && !Globals.stageClear["2-5"])
				|| (i == 14 && !Globals.stageClear["3-3"])
				|| (i == 16 && !Globals.stageClear["3-5"])
				|| (i == 19 && !Globals.stageClear["4-3"])
				|| (i == 21 && !Globals.stageClear["4-5"])
				|| (i == 23 && !Globals.stageClear["6-1"])
				|| (i == 25 && !Globals.stageClear["7-3"])
				|| (i == 27 && !Globals.stageClear["8-3"])
				|| (i == 29 && !Globals.stageClear["9-3"])
				|| (i == 31 && !Globals.stageClear["10-5"])
				|| (i == 32 && !Globals.stageClear["11-1"])
				|| (i == 33 && !Globals.stageClear["12-1"])
				|| (i == 34 && !Globals.stageClear["13-1"])
				|| (i == 35 && !Globals.stageClear["14-1"])
				|| (i == 36 && !Globals.stageClear["15-1"])
				|| (i == 37 && !Globals.stageClear["16-1"])
				|| (i == 38 && !Globals.stageClear["17-1"])
				|| (i == 39 && !Globals.stageClear["18-1"])
				|| (i == 40 && !Globals.stageClear["19-1"])
				|| (i == 41 && !Globals.stageClear["20-1"]))
            {
                // Locked rows are moved off to x = 1500 and deactivated, so they take no slot in
                // the list.
                itemList[i].transform.localPosition = new Vector3(1500, 0, 0);
                itemList[i].transform.localScale = new Vector3(1, 1, 1);
                itemList[i].SetActive(false);
            }
            else
            {
                // Visible rows stack 146 units apart from y = 146: the first row sits at 146, the
                // second at 0 and the third at -146.
                itemList[i].transform.localPosition = new Vector3(0, 146 - (itemlistNumber - 1) * 146, 0);
                itemList[i].transform.localScale = new Vector3(1, 1, 1);
                itemList[i].SetActive(true);
                itemlistNumber++;
            }
        }
        // The dummy goes below the last visible row; with 3 rows itemlistNumber is 4, so y = 130 -
        // 438 = -308, which is 16 units below where a fourth row would sit.
        Find("ItemListScroll/dummy").transform.localPosition = new Vector3(0, 130 - (itemlistNumber - 1) * 146, 0);
        // Every row is redrawn, hidden ones included, so costs are current if they unlock later.
        for (var i = 1; i <= Setting.ITEM_EFFECTIVE.Length - 1; i++)
        {
            setItemListImage(i);
        }

        // Foreground
        Control.subLayouts["FrontPanel"].SetActive(true);
        Control.subLayouts["FrontPanel_point"].SetActive(true);
        // Gray masks are set at once instead of waiting for the next Loop.
        SetItemBuyable();

        // Time
        Utils.SetImageNumbers(Globals.userData["automationHour"], new UISprite[] { null, Find("ItemListScroll/time_number_1").GetComponent<UISprite>(), Find("ItemListScroll/time_number_2").GetComponent<UISprite>() }, "time_number", 2);

        // pps_boost
        if (Globals.userData["ppsBoost"] == 0)
        {
            // The boost panel is hidden when ppsBoost is 0; otherwise it shows up to 5 digits with
            // one comma.
            Find("ItemListScroll/Effect").SetActive(false);
        }
        else
        {
            Utils.SetImageNumbersWithComma(
                Globals.userData["ppsBoost"],
                new UISprite[] { null, Find("ItemListScroll/Effect/Number_1").GetComponent<UISprite>(), Find("ItemListScroll/Effect/Number_2").GetComponent<UISprite>(), Find("ItemListScroll/Effect/Number_3").GetComponent<UISprite>(), Find("ItemListScroll/Effect/Number_4").GetComponent<UISprite>(), Find("ItemListScroll/Effect/Number_5").GetComponent<UISprite>() },
                "item_effect",
                5,
                new UISprite[] { null, Find("ItemListScroll/Effect/comma").GetComponent<UISprite>() },
                "item_effect_comma",
                1
            );
            Find("ItemListScroll/Effect").SetActive(true);
        }

        Sound.PlayBGM("Sound/normal", true, 0.4f);
    }
    public void Loop()
    {
        // Rechecks affordability on every call because totalPoint can change between calls.
        SetItemBuyable();
    }

    public static void setItemListImage(int number)
    {
        // itemLv packs two values: the hundreds give version minus 1 and the remainder is the
        // level within that version, e.g. 205 gives version 3, level 5.
        var version = Globals.itemLv[number] / 100 + 1;
        var lv = Globals.itemLv[number] % 100;

        // Base cost is scaled by 10^(version - 1), so version 3 costs 100 times the base; Math.Pow
        // returns a double, which is cast back to ulong.
        var price = Setting.ITEM_BASE_COST[number] * (ulong)System.Math.Pow(10, version - 1);
        itemRealCost[number] = price;
        if (itemRealCost[number] >= 99999999999999999)
        {
            itemRealCost[number] = 99999999999999999;
        }
        // Each level adds 15% with integer division, compounding: 1000 at level 2 becomes 1150,
        // then 1150 + 172 = 1322, and the result is capped again at each step.
        for (var i = 1; i <= lv; i++)
        {
            itemRealCost[number] += itemRealCost[number] * 15 / 100;
            if (itemRealCost[number] >= 99999999999999999)
            {
                itemRealCost[number] = 99999999999999999;
                break;
            }
        }
        // Effect uses the same power of ten but does not grow with level and is not capped.
        itemRealEffective[number] = Setting.ITEM_EFFECTIVE[number] * (ulong)System.Math.Pow(10, version - 1);

        itemVersion[number].spriteName = "item_version_" + version;
        // Digits are reversed so that slot 1 gets the ones digit; slots past the string length get
        // the dummy sprite.
        var strLv = lv.ToString();
        strLv = Utils.Reverse(strLv);
        for (var i = 1; i <= 3; i++)
        {
            if (i > strLv.Length)
            {
                itemLevel[number][i].spriteName = "item_lv_dummy";
            }
            else
            {
                itemLevel[number][i].spriteName = "item_lv_" + strLv.Substring(i - 1, 1);
            }
        }

        var strItemCost = itemRealCost[number].ToString();
        strItemCost = Utils.Reverse(strItemCost);
        // Below level 999 the cost digits are drawn. At 999 every digit and comma is blanked,
        // "text_max_lv" goes into slot 19, and the string is set to 19 characters so the folder
        // takes the pos[19] position.
        if (Globals.itemLv[number] < 999)
        {
            for (var i = 1; i <= 19; i++)
            {
                if (i > strItemCost.Length)
                {
                    itemCostSprites[number][i].spriteName = "item_number_dummy";
                }
                else
                {
                    itemCostSprites[number][i].spriteName = "item_number_" + strItemCost.Substring(i - 1, 1);
                }
            }
            for (var i = 1; i <= 6; i++)
            {
                // Comma i shows when there are more than 3·i digits, so a 7-digit cost shows
                // commas 1 and 2.
                if (strItemCost.Length > (i * 3))
                {
                    itemCostCommaSprites[number][i].spriteName = "item_number_comma";
                }
                else
                {
                    itemCostCommaSprites[number][i].spriteName = "item_number_dummy";
                }
            }
        }
        else
        {
            for (var i = 1; i <= 19; i++)
            {
                itemCostSprites[number][i].spriteName = "item_number_dummy";
            }
            for (var i = 1; i <= 6; i++)
            {
                itemCostCommaSprites[number][i].spriteName = "item_number_dummy";
            }
            itemCostSprites[number][19].spriteName = "text_max_lv";
            itemCostSprites[number][19].MakePixelPerfect();
            strItemCost = "9999999999999999999";
        }

        var strItemEffective = itemRealEffective[number].ToString();
        strItemEffective = Utils.Reverse(strItemEffective);
        for (var i = 1; i <= 19; i++)
        {
            if (i > strItemEffective.Length)
            {
                itemEffectiveSprites[number][i].spriteName = "item_number_dummy";
            }
            else
            {
                itemEffectiveSprites[number][i].spriteName = "item_number_" + strItemEffective.Substring(i - 1, 1);
            }
        }
        for (var i = 1; i <= 6; i++)
        {
            if (strItemEffective.Length > (i * 3))
            {
                itemEffectiveCommaSprites[number][i].spriteName = "item_number_comma";
            }
            else
            {
                itemEffectiveCommaSprites[number][i].spriteName = "item_number_dummy";
            }
        }

        // Folder x offset is chosen by digit count 1..19, with slot 0 unused. Steps are 15 per
        // digit and 23 when a new comma group begins, e.g. -459 for 3 digits and -436 for 4.
        var pos = new float[] { 0, -489, -474, -459, -436, -421, -406, -383,
									-368, -353, -330, -315, -300, -277, -262, -247, -224,
									-209, -194, -171 };
        itemList[number].transform.Find("CostFolder").transform.localPosition = new Vector3(pos[strItemCost.Length], -31, 0);
        // The effect folder uses the same table shifted 20 to the right, and sits at y 8 instead
        // of -31.
        itemList[number].transform.Find("PpsFolder").transform.localPosition = new Vector3(pos[strItemEffective.Length] + 20, 8, 0);
    }
    public static void SetItemBuyable()
    {
        for (var i = 1; i <= Setting.ITEM_EFFECTIVE.Length - 1; i++)
        {
            if (itemRealCost[i] > Globals.totalPoint)
            {
                // The gray mask covers an unaffordable row at x = 0 and is moved aside to x = 800
                // otherwise.
                itemList[i].transform.Find("gray").transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                itemList[i].transform.Find("gray").transform.localPosition = new Vector3(800, 0, 0);
            }
        }
    }

    public static void BuyItem(int item_number)
    {
        // Returns with no change when the item costs more than totalPoint or is already at level
        // 999.
        if (itemRealCost[item_number] > Globals.totalPoint)
        {
            return;
        }

        if (Globals.itemLv[item_number] == 999)
        {
            return;
        }


        // itemRealCost still holds the pre-purchase price until setItemListImage runs, so the
        // charge matches the price shown. Level 99 + 1 = 100 rolls over into version 2, level 0.
        Globals.itemLv[item_number]++;
        if (Globals.itemLv[item_number] >= 999)
        {
            Globals.itemLv[item_number] = 999;
        }

        // subtract
        Globals.totalPoint -= itemRealCost[item_number];

        // update
        setItemListImage(item_number);

        // Voice index: item numbers above 21 wrap down by 21, then 40 is added, and item 2 uses
        // 55; e.g. item 25 gives 44.
        var stampNumber = item_number;
        if (stampNumber > 21)
        {
            stampNumber -= 21;
        }
        int stampNumberForAnimation = 40 + stampNumber;
        if (item_number == 2)
        {
            stampNumberForAnimation = 55;
        }
        // Random.Range(0, 2) returns 0 or 1, choosing one of two voices; the _k voice takes the
        // index minus 3.
        if (Random.Range(0, 2) == 0)
        {
            FaceAnimation.PlayVoice_k(stampNumberForAnimation - 3);
        }
        else
        {
            FaceAnimation.PlayVoice_c(stampNumberForAnimation);
        }

        // Points per second are recalculated and redrawn after the level change, and the totals
        // are then saved.
        Counter.ReCalculationPps();
        Counter.SetPpsImage();

        // save
        Globals.SaveTotalCount();
    }
}
