/*
 * Tests the item list. Unlocked rows are stacked 146 units apart and locked rows are left out of
 * the stack. Costs and pps are read from digit sprites. The tests cover buying, versions and the
 * level cap of 999. The cost check traces the formula: 15% more per level, ten times more per
 * version, and a ceiling of 99999999999999999.
 */
using UnityEngine;
using Xunit;

public class ItemListTests {
	const string List = "Layout_ItemList/ItemListScroll/";

	/// <summary>
	/// Returns the local y of an item row; the layout tests compare these values.
	/// </summary>
	static float Y(int item) {
		return Play.Get(List + "item_" + item).transform.localPosition.y;
	}

	[Fact]
	public void OpeningListsTheUnlockedItemsInOrder() {
		Play.Start();
		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		Assert.Equal("ItemList", Play.Scenery);
		// Item 1 sits at 146, item 3 at 0 and item 5 at -146, so the hidden item 2 takes no slot
		// and no row lies between items 3 and 5.
		Assert.Equal(146f, Y(1));
		Assert.False(Play.Active(List + "item_2"));
		Assert.Equal(0f, Y(3));
		Assert.Equal(-146f, Y(5));
		Assert.Equal("item_icon_3", Play.Sprite(List + "item_3/Icon"));
		Assert.Equal("item_title_3", Play.Sprite(List + "item_3/Title"));
		Assert.Equal("item_version_1", Play.Sprite(List + "item_3/Version"));
		Assert.Equal("item_lv_0", Play.Sprite(List + "item_3/ItemLV1"));
		Assert.Equal("34", Play.Digits(List + "item_3/CostFolder", "ItemCost_", 19));
		Assert.Equal("2", Play.Digits(List + "item_3/PpsFolder", "Pps_", 19));
		Assert.Equal("time_number_1", Play.Sprite(List + "time_number_1"));
		Assert.False(Play.Active(List + "Effect"));

		// Clearing "3-1" and starting again shows the Effect badge with 50.
		Globals.stageClear["3-1"] = true;
		Play.Restart();
		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		Assert.True(Play.Active(List + "Effect"));
		Assert.Equal("50", Play.Digits(List + "Effect", "Number_", 5));
	}

	[Fact]
	public void BuyingRaisesTheLevelAndThePps() {
		Play.Start();
		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		// Buying item 1 leaves 5 points, raises its cost to 17 and makes pps 1. The new total is
		// saved to PlayerPrefs at once.
		Play.Click(List + "item_1/ListBase");
		Assert.Equal(1, Globals.itemLv[1]);
		Assert.Equal(5UL, Globals.totalPoint);
		Assert.Equal("17", Play.Digits(List + "item_1/CostFolder", "ItemCost_", 19));
		Assert.Equal("item_lv_1", Play.Sprite(List + "item_1/ItemLV1"));
		Assert.Equal(1UL, Globals.pps);
		Assert.Equal("header_pps_1", Play.Sprite("Layout_FrontPanel_point/Header/Pps_1"));
		Assert.Equal("5", PlayerPrefs.GetString("totalPoint"));
		Assert.True(com.dornetro.unityLibraries.LS.Sound.IsPlayingSE(1) || com.dornetro.unityLibraries.LS.Sound.IsPlayingSE(2));

		// too dear: grayed, and a tap changes nothing
		Assert.Equal(0f, Play.Get(List + "item_3/gray").transform.localPosition.x);
		Play.Click(List + "item_3/ListBase");
		Assert.Equal(0, Globals.itemLv[3]);

		// At 20 points item 1 (cost 17) becomes affordable, and one frame later its cover has
		// moved to x 800.
		Globals.totalPoint = 20;
		Play.Frames(1);
		Assert.Equal(800f, Play.Get(List + "item_1/gray").transform.localPosition.x);
	}

	[Fact]
	public void VersionsAndTheMaximumLevel() {
		Play.Start();
		Globals.itemLv[1] = 99;
		Globals.totalPoint = 99999999999999999;
		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		// The buy from level 99 to 100 starts version 2: the cost reads 150 and the pps 10.
		Play.Click(List + "item_1/ListBase");
		Assert.Equal("item_version_2", Play.Sprite(List + "item_1/Version"));
		Assert.Equal("150", Play.Digits(List + "item_1/CostFolder", "ItemCost_", 19));
		Assert.Equal("10", Play.Digits(List + "item_1/PpsFolder", "Pps_", 19));

		Globals.itemLv[1] = 998;
		ItemListScript.setItemListImage(1);
		Play.Click(List + "item_1/ListBase");
		Assert.Equal(999, Globals.itemLv[1]);
		Assert.Equal("text_max_lv", Play.Sprite(List + "item_1/CostFolder/ItemCost_19"));
		ulong total = Globals.totalPoint;
		// At 999 the cost shows the max-level sprite and a tap leaves the level alone. The total
		// may still grow by up to one pps tick during that frame.
		Play.Click(List + "item_1/ListBase");
		Assert.Equal(999, Globals.itemLv[1]);
		Assert.InRange(Globals.totalPoint, total, total + Globals.pps);
	}

	[Fact]
	public void HelpHidesAndShowsTheIconAd() {
		Play.Start();
		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		Play.log.Clear();
		// Opening help moves the icon ad to y -1080, out of view, and closing it moves the ad
		// back. With AdOffBought set, no icon call is logged at all.
		Play.Click(List + "hatena");
		Assert.True(Play.Active(List + "item_help"));
		Assert.True(Play.Logged("moveIMobileIcon(com.unity3d.player.UnityPlayerActivity, 0, -1080, 1920"));
		Play.Click(List + "item_help");
		Assert.False(Play.Active(List + "item_help"));
		Assert.True(Play.Logged("moveIMobileIcon(com.unity3d.player.UnityPlayerActivity, 0, 0, 1374, 1080, 240)"));

		Globals.userData["AdOffBought"] = 1;
		Play.log.Clear();
		Play.Click(List + "hatena");
		Play.Click(List + "item_help");
		Assert.False(Play.Logged("IMobileIcon"));
	}

	[Fact]
	public void BackReturnsToTop() {
		Play.Start();
		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		Play.Back();
		Assert.Equal("Top", Play.Scenery);
	}

	[Fact]
	public void CostRisesFifteenPercentALevelAndTenfoldAVersionUpToTheCap() {
		Play.Start();
		// Traced for item 5 from a base of 76: level 1 is 76 × 1.15 = 87.4 → 87, and level 3 is 76
		// × 1.15³ ≈ 115.6 → 115. Level 100 is version 2 at level 0, so 760. Level 203 is version 3
		// at level 3, so 7600 × 1.521 ≈ 11558.
		int[] levels = { 0, 1, 3, 100, 203 };
		ulong[] costs = { 76, 87, 115, 760, 11558 };
		for (int i = 0; i < levels.Length; i++) {
			Globals.itemLv[5] = levels[i];
			ItemListScript.setItemListImage(5);
			Assert.Equal(costs[i], ItemListScript.itemRealCost[5]);
		}
		// The effect at level 203 is 4 × 100, which fits two tenfold version steps.
		Assert.Equal(4UL * 100, ItemListScript.itemRealEffective[5]);
		// Both high levels hit the cost ceiling and are held there.
		Globals.itemLv[41] = 950;
		ItemListScript.setItemListImage(41);
		Assert.Equal(99999999999999999UL, ItemListScript.itemRealCost[41]);
		Globals.itemLv[40] = 899;
		ItemListScript.setItemListImage(40);
		Assert.Equal(99999999999999999UL, ItemListScript.itemRealCost[40]);
	}

	[Fact]
	public void AnItemUnlocksWhenItsStageIsCleared() {
		Play.Start();
		// Clearing "1-1" unlocks item 2, which pushes item 3 down to -146. Clearing "20-1" unlocks
		// item 41 but not item 40, whose row is parked at x 1500.
		Globals.stageClear["1-1"] = true;
		Globals.stageClear["20-1"] = true;
		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		Assert.Equal(0f, Y(2));
		Assert.Equal(-146f, Y(3));
		Assert.True(Play.Active(List + "item_41"));
		Assert.False(Play.Active(List + "item_40"));
		Assert.Equal(1500f, Play.Get(List + "item_40").transform.localPosition.x);
	}
}
