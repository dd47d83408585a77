/*
 * Drives the shop scenery through Play clicks, starting from OpenShop, which sets a stone balance,
 * unlocks the battle menus and enters the shop from bottom button 3. Stones appear in several
 * digit groups (Layout_ShopBuy, Layout_ShopGet and the StoneCount children named by place value),
 * and the tests check them after each change. Purchases go through Layout_ShopGet; a shortage
 * opens Layout_ShopTarinai and a server failure opens Layout_ShopError. The plugin controller's
 * serverDown flag makes server calls fail. Point-ups that could not be sent are kept as a comma
 * list in the GentlemanStone_PointUpError PlayerPrefs string and are retried when the shop is
 * entered again.
 */
using com.dornetro.unity.dornetroUnityPlugin2;
using com.dornetro.unityLibraries;
using UnityEngine;
using Xunit;

public class ShopTests {
	const string Scroll = "Layout_Shop/ShopScroll/";

	static void OpenShop(int stones) {
		Play.Start();
		Play.GiveStones(stones);
		Play.OpenBattleMenus();
		Play.Click("Layout_FrontPanel/Bottom/bottom_3");
		// Asserting the scenery here makes each test fail at setup if bottom button 3 does not
		// reach the shop.
		Assert.Equal("Shop", Play.Scenery);
	}

	[Fact]
	public void EnteringShowsTheStonesOrAnErrorAndRetriesWhatWasLeft() {
		OpenShop(1234);
		// StoneCount children are named by place value, so for 1234 StoneCount_1 shows 4 and
		// StoneCount_1000 shows 1.
		Assert.Equal("shop_stone_number_4", Play.Sprite(Scroll + "StoneCount/StoneCount_1"));
		Assert.Equal("shop_stone_number_1", Play.Sprite(Scroll + "StoneCount/StoneCount_1000"));
		Assert.Equal("1234", Play.Digits("Layout_ShopBuy/StoneCount", "Number_", 19));
		Assert.Equal("1234", Play.Digits("Layout_ShopGet/StoneCount", "Number_", 5));
		Assert.False(Play.Active(Scroll + "error_text"));

		// Two pending point-ups (200 and 50) and two unconsumed purchases (500 and 200 stones) are
		// all settled on re-entry: 1234 + 250 + 700 = 2184, and both queues end up empty.
		PlayerPrefs.SetString("GentlemanStone_PointUpError", "200,50");
		IAP.AddUnconsumedPurchaseForTest("stone_500");
		IAP.AddUnconsumedPurchaseForTest("stone_200");
		Play.Click("Layout_FrontPanel/Bottom/bottom_1");
		Play.Click("Layout_FrontPanel/Bottom/bottom_3");
		Assert.Equal(2184, GentlemanStone.stoneCount);
		Assert.Equal("2184", Play.Digits("Layout_ShopBuy/StoneCount", "Number_", 19));
		Assert.Equal(string.Empty, PlayerPrefs.GetString("GentlemanStone_PointUpError"));
		Assert.Empty(IAP.androidPurchasedItems);

		// With the server down, entering the shop replaces the stone count with error text, both
		// in the scroll and in the buy popup.
		dornetroUnityPlugin2Controller.serverDown = true;
		Play.Click("Layout_FrontPanel/Bottom/bottom_1");
		Play.Click("Layout_FrontPanel/Bottom/bottom_3");
		Assert.True(Play.Active(Scroll + "error_text"));
		Assert.False(Play.Active(Scroll + "StoneCount"));
		Assert.True(Play.Get("Layout_ShopBuy/error_text").activeSelf);
	}

	[Fact]
	public void GirlsFourToNineAreScoutedForPoints() {
		OpenShop(0);
		ulong total = Globals.totalPoint;
		Play.Click(Scroll + "Girl_4/girl_price_base");
		Assert.False(Globals.girlScouted[4]);
		Assert.Equal(total, Globals.totalPoint);

		// The first click changed nothing because the fresh-start points fall short. With 1500
		// points the scout costs 1000, leaving 500, and the total is saved as a string.
		Globals.totalPoint = 1500;
		Play.Click(Scroll + "Girl_4/girl_price_base");
		Assert.True(Globals.girlScouted[4]);
		Assert.Equal(500UL, Globals.totalPoint);
		Assert.Equal("girl_price_souted", Play.Sprite(Scroll + "Girl_4/girl_price_base"));
		Assert.Equal("500", PlayerPrefs.GetString("totalPoint"));
	}

	[Fact]
	public void StoneItemsAreBoughtThroughShopGet() {
		OpenShop(2000);
		(string button, string folder, string price)[] items = {
			("Girl_10/girl_price_base", "Girl", "300"), ("Gold/Buy1Hour", "Gold", "30"), ("Automation/ButtonBuy", "Auto", "100"),
			("DoubleTap/shop_double_tap_price", "DoubleTap", "150"), ("AD/ButtonBuy", "Ad", "500"),
		};
		// Running expected balance: 2000 − 300 − 30 − 100 − 150 − 500 leaves 920 after the loop.
		int stones = 2000;
		foreach (var (button, folder, price) in items) {
			ulong total = Globals.totalPoint;
			Play.Click(Scroll + button);
			Assert.True(Play.Active("Layout_ShopGet/" + folder));
			Assert.Equal(price, Play.Digits("Layout_ShopGet/Price", "Number_", 4));
			Play.Click("Layout_ShopGet/ButtonGet");
			Assert.False(Play.Active("Layout_ShopGet"));
			stones -= int.Parse(price);
			Assert.Equal(stones, Play.Stones);
			Assert.Equal(stones.ToString(), Play.Digits("Layout_ShopBuy/StoneCount", "Number_", 19));
			// The one-hour gold pack adds 3600 points, which is one hour at one point per second;
			// the slack of 10 covers clock income during the click.
			if (folder == "Gold") {
				Assert.InRange(Globals.totalPoint - total, 3600UL, 3610UL);
			}
		}
		Assert.Equal("10_1", Play.Sprite("Layout_ShopGet/Girl/GirlImage"));
		Assert.Equal("stonePopup_get_1hour", Play.Sprite("Layout_ShopGet/Gold/Hour"));
		Assert.True(Globals.girlScouted[10]);
		// Each pack raises its counter by one from the fresh-start value of 1, which gives 2 for
		// both automationHour and topDoubleTap.
		Assert.Equal(2, Globals.userData["automationHour"]);
		Assert.Equal("shop_auto_number_2", Play.Sprite(Scroll + "Automation/AutoNumber_1"));
		Assert.Equal(2, Globals.userData["topDoubleTap"]);
		Assert.Equal(1, Globals.userData["AdOffBought"]);
		Assert.Equal(1, Globals.userData["AdOff"]);
		Assert.True(Play.Active(Scroll + "AD/ButtonAdOffBought"));

		// At 24 automation hours and 8 double taps, the reentered shop no longer offers those two
		// purchases.
		Globals.userData["automationHour"] = 24;
		Globals.userData["topDoubleTap"] = 8;
		Play.Click("Layout_FrontPanel/Bottom/bottom_1");
		Play.Click("Layout_FrontPanel/Bottom/bottom_3");
		Assert.False(Play.Active(Scroll + "Automation/ButtonBuy"));
		Assert.False(Play.Active(Scroll + "DoubleTap/shop_double_tap_price"));
	}

	[Fact]
	public void TooFewStonesOrAServerErrorOpenTheirPopups() {
		OpenShop(100);
		// 100 stones are too few for Girl_11, so ButtonGet opens Layout_ShopTarinai instead of
		// scouting, and its StoneBuy button swaps it for the buy popup.
		Play.Click(Scroll + "Girl_11/girl_price_base");
		Play.Click("Layout_ShopGet/ButtonGet");
		Assert.True(Play.Active("Layout_ShopTarinai"));
		Assert.False(Globals.girlScouted[11]);
		Play.Click("Layout_ShopTarinai/StoneBuy");
		Assert.False(Play.Active("Layout_ShopTarinai"));
		Assert.True(Play.Active("Layout_ShopBuy"));
		Play.Click("Layout_ShopBuy/stonePopup_buy_peke");
		Assert.False(Play.Active("Layout_ShopBuy"));

		Play.Click(Scroll + "Gold/Buy1Hour");
		// The server goes down only after the gold popup is open, so just the purchase request
		// fails. The error popup and the get popup then close separately, and no stones are taken.
		dornetroUnityPlugin2Controller.serverDown = true;
		Play.Click("Layout_ShopGet/ButtonGet");
		Assert.True(Play.Active("Layout_ShopError"));
		Play.Click("Layout_ShopError/stonePopup_tarinai_peke");
		Assert.False(Play.Active("Layout_ShopError"));
		Play.Click("Layout_ShopGet/stonePopup_get_peke");
		Assert.False(Play.Active("Layout_ShopGet"));
		dornetroUnityPlugin2Controller.serverDown = false;
		Assert.Equal(100, Play.Stones);
	}

	[Fact]
	public void BuyingStonesAnswersUnpaidUnlessTheTestPays() {
		OpenShop(0);
		Play.Click(Scroll + "shop_stone_get_buy");
		Assert.True(Play.Active("Layout_ShopBuy"));
		// Without a paying test store the purchase ends unpaid: no stones are added, antiDoubleBuy
		// is released and the product names are logged.
		Play.Click("Layout_ShopBuy/stonePopup_buy_button1");
		Assert.Equal(0, Play.Stones);
		Assert.False(GentlemanStone.antiDoubleBuy);
		Assert.True(Play.Logged("sinnsiseki, sinnsi100en"));

		IAP.SetPayingForTest(true);
		Play.Click("Layout_ShopBuy/stonePopup_buy_button2");
		Assert.Equal(500, Play.Stones);
		Assert.Equal("500", Play.Digits("Layout_ShopBuy/StoneCount", "Number_", 19));

		// A paid purchase whose point-up fails is queued as 2000 in GentlemanStone_PointUpError
		// for the retry path shown in the first test, and the balance stays at 500.
		dornetroUnityPlugin2Controller.serverDown = true;
		Play.Click("Layout_ShopBuy/stonePopup_buy_button3");
		Assert.Equal("2000", PlayerPrefs.GetString("GentlemanStone_PointUpError"));
		dornetroUnityPlugin2Controller.serverDown = false;
		Assert.Equal(500, Play.Stones);
	}

	[Fact]
	public void OfferWallInfoTokuteiHelpAndTop() {
		OpenShop(0);
		string user = LS.Globals.UUID + "_YOUR_APP_ID_1, scenarioId";
		Play.Click(Scroll + "shop_stone_get_free");
		Assert.True(Play.Logged("launchOfferWall_metaps(com.unity3d.player.UnityPlayerActivity, " + user));
		// The log is cleared so that the next check proves the bottom button makes its own
		// offer-wall call.
		Play.log.Clear();
		Play.Click(Scroll + "shop_stone_get_free_bottom");
		Assert.True(Play.Logged("launchOfferWall_metaps"));

		Play.Click(Scroll + "shop_stone_get_buy_bottom");
		Play.Click("Layout_ShopBuy/stonePopup_buy_info");
		Assert.True(Play.Logged("Application.OpenURL(http://app-point.example/info/?app_id=YOUR_APP_ID_1&uuid=" + LS.Globals.UUID + ")"));
		Play.Click("Layout_ShopBuy/stonePopup_buy_tokutei");
		Assert.True(Play.Active("Layout_ShopTokutei"));
		Play.Click("Layout_ShopTokutei/stonePopup_buy_peke");
		Assert.False(Play.Active("Layout_ShopTokutei"));

		Play.Click(Scroll + "shop_button_about");
		Assert.True(Play.Active(Scroll + "shop_help"));
		Play.Click(Scroll + "shop_help");
		Assert.False(Play.Active(Scroll + "shop_help"));
		Play.Click(Scroll + "shop_button_top");
		Assert.Equal("Top", Play.Scenery);
	}

	[Fact]
	public void GentlemanStoneBranches() {
		Play.Start();
		Play.GiveStones(40);
		bool succeeded = false, failed = false;
		// Using 50 stones against a balance of 40 calls only the failure callback and spends
		// nothing.
		GentlemanStone.UseStone(50, "test", () => succeeded = true, () => failed = true);
		Assert.True(failed && !succeeded);
		Assert.Equal(40, Play.Stones);

		// With the server down, loading reports failure, stoneCount reads 0, and the point helpers
		// return their failure values: Error, -1 and false.
		dornetroUnityPlugin2Controller.serverDown = true;
		failed = false;
		GentlemanStone.LoadFromServer(() => succeeded = true, () => failed = true);
		Assert.True(failed && !succeeded);
		Assert.Equal(0, GentlemanStone.stoneCount);
		Assert.Equal(LS.PointServerUtils.PointUpResult.Error, LS.PointServerUtils.GetInstance().ServerPointUp(10, "someone"));
		Assert.Equal(-1, LS.PointServerUtils.GetInstance().GetPointByServer("someone", 0));
		Assert.False(LS.PointServerUtils.GetInstance().ServerPointUse("someone", 1, new string[] { "a", "b" }));

		// a failed retry keeps the points for the next one
		PlayerPrefs.SetString("GentlemanStone_PointUpError", "200,x");
		// Of the queued entries only the numeric 200 remains; the x entry is not kept.
		GentlemanStone.RetryConsumeAndPointUp(() => succeeded = true);
		Assert.Equal("200", PlayerPrefs.GetString("GentlemanStone_PointUpError"));
		dornetroUnityPlugin2Controller.serverDown = false;
		// Once the server is back, the retry adds the 200 to the 40 stones, giving 240, and calls
		// the success callback.
		GentlemanStone.RetryConsumeAndPointUp(() => succeeded = true);
		Assert.True(succeeded);
		Assert.Equal(240, Play.Stones);
	}
}
