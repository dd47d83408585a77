/*
 * Runs the shop screen: Initialize caches digit sprites and wires the buttons and popups once,
 * OnChangeScenery refreshes the screen and the stone balance each time the shop is entered, and
 * the OnClick handlers stage a purchase that BuyItemByStone completes. Girls 4 to 9 are paid for
 * directly from Globals.totalPoint, while girls 10 to 15, gold hours, automation hours, double tap
 * and ad removal are paid in stones through the ShopGet confirmation popup. The pending purchase
 * is held in buyingItemType, buyingItemNumber and buyingPrice; a handler fills them before opening
 * ShopGet, and they are cleared after a successful purchase or when ShopGet is closed with its
 * close button. SetListImage and SetGentlemanStoneImage redraw the list and the stone counts from
 * global state after each change.
 */
using System.Collections.Generic;
using UnityEngine;
using static com.dornetro.unityLibraries.LS;

public class ShopScript : SceneryBase, ISceneryBase {
	/// <summary>
	/// Scroll view of the shop list, taken from the ShopScroll/dummy object. Each buy button gets
	/// its own UIDragScrollView pointed at this scroll view, so a drag that starts on a button
	/// still scrolls the list.
	/// </summary>
	private UIDragScrollView dragScrollView;

	/// <summary>
	/// Static and keyed by girl number; Initialize fills only keys 4 to 15.
	/// </summary>
	public static Dictionary<int, GameObject> girlList = new Dictionary<int, GameObject > ();
	/// <summary>
	/// The outer arrays have 16 slots so that girl numbers index them directly, and slots 0 to 3
	/// stay null. Each inner digit array holds its sprites at indexes 1 to 7 with index 0 unused,
	/// and the comma arrays use indexes 1 and 2.
	/// </summary>
	public static UISprite[][] girlAttack			= new UISprite[16][];
	public static UISprite[][] girlAttackComma		= new UISprite[16][];
	public static UISprite[][] girlAttackTap		= new UISprite[16][];
	public static UISprite[][] girlAttackTapComma	= new UISprite[16][];
	/// <summary>
	/// Stone-count digit sprites go in slots 1 to 5; slot 0 stays null and is passed as is to
	/// Utils.SetImageNumbers.
	/// </summary>
	public static UISprite[] gentlemanStoneUS		= new UISprite[6];

	/// <summary>
	/// Pending stone purchase, shared between the OnClick handlers that fill it and BuyItemByStone
	/// that spends it. An empty type or a zero price means nothing is pending.
	/// </summary>
	public string buyingItemType					= string.Empty;
	/// <summary>
	/// Set only by the girl and gold handlers. It becomes part of the purchase id and selects the
	/// girl, or the number of hours, when the purchase succeeds.
	/// </summary>
	public int buyingItemNumber						= 0;
	public int buyingPrice							= 0;

	public ShopScript (string layoutName) : base (layoutName) { }

	/// <summary>
	/// Call this once, after Control.subLayouts holds ShopBuy, ShopGet, ShopTarinai, ShopError and
	/// ShopTokutei. The popup buttons are looked up through those keys, and indexing a missing key
	/// throws. GentlemanStone.Initialize runs first.
	/// </summary>
	public void Initialize() {
		GentlemanStone.Initialize ();

		this.dragScrollView = Find ("ShopScroll/dummy").GetComponent<UIDragScrollView> ();
		// Girls 4 to 15 are the shop entries. Each gets its list object, its attack and tap-attack
		// digit sprites, and a buy button.
		for (int i = 4; i <= 15; i++) {
			girlList [i] = Find ("ShopScroll/Girl_" + i);

			// Eight slots, so the seven digit sprites sit at indexes 1 to 7. This matches the 7
			// digits and 2 commas that SetListImage passes to Utils.SetImageNumbersWithComma.
			girlAttack	[i]			= new UISprite[8];
			girlAttack	[i][1]		= Find ("ShopScroll/Girl_" + i + "/Attack/number_1").GetComponent<UISprite> ();
			girlAttack	[i][2]		= Find ("ShopScroll/Girl_" + i + "/Attack/number_2").GetComponent<UISprite> ();
			girlAttack	[i][3]		= Find ("ShopScroll/Girl_" + i + "/Attack/number_3").GetComponent<UISprite> ();
			girlAttack	[i][4]		= Find ("ShopScroll/Girl_" + i + "/Attack/number_4").GetComponent<UISprite> ();
			girlAttack	[i][5]		= Find ("ShopScroll/Girl_" + i + "/Attack/number_5").GetComponent<UISprite> ();
			girlAttack	[i][6]		= Find ("ShopScroll/Girl_" + i + "/Attack/number_6").GetComponent<UISprite> ();
			girlAttack	[i][7]		= Find ("ShopScroll/Girl_" + i + "/Attack/number_7").GetComponent<UISprite> ();
			girlAttackComma [i]		= new UISprite[3];
			girlAttackComma [i][1]	= Find ("ShopScroll/Girl_" + i + "/Attack/Comma_1").GetComponent<UISprite> ();
			girlAttackComma [i][2]	= Find ("ShopScroll/Girl_" + i + "/Attack/Comma_2").GetComponent<UISprite> ();

			girlAttackTap	[i]			= new UISprite[8];
			girlAttackTap	[i][1]		= Find ("ShopScroll/Girl_" + i + "/TapAttack/number_1").GetComponent<UISprite> ();
			girlAttackTap	[i][2]		= Find ("ShopScroll/Girl_" + i + "/TapAttack/number_2").GetComponent<UISprite> ();
			girlAttackTap	[i][3]		= Find ("ShopScroll/Girl_" + i + "/TapAttack/number_3").GetComponent<UISprite> ();
			girlAttackTap	[i][4]		= Find ("ShopScroll/Girl_" + i + "/TapAttack/number_4").GetComponent<UISprite> ();
			girlAttackTap	[i][5]		= Find ("ShopScroll/Girl_" + i + "/TapAttack/number_5").GetComponent<UISprite> ();
			girlAttackTap	[i][6]		= Find ("ShopScroll/Girl_" + i + "/TapAttack/number_6").GetComponent<UISprite> ();
			girlAttackTap	[i][7]		= Find ("ShopScroll/Girl_" + i + "/TapAttack/number_7").GetComponent<UISprite> ();
			girlAttackTapComma [i]		= new UISprite[3];
			girlAttackTapComma [i][1]	= Find ("ShopScroll/Girl_" + i + "/TapAttack/Comma_1").GetComponent<UISprite> ();
			girlAttackTapComma [i][2]	= Find ("ShopScroll/Girl_" + i + "/TapAttack/Comma_2").GetComponent<UISprite> ();

			// A for loop variable is shared by every delegate created in the loop. Without this
			// copy, each button would call OnClickGirlBuyButton with i's final value, 16.
			int copyI = i;
			ClickEvent.SetOnClickEvent (Find ("ShopScroll/Girl_" + i + "/girl_price_base"),delegate(){ this.OnClickGirlBuyButton (copyI); }, UIButtonMessage.Trigger.OnClick);
			// Lets a drag that starts on the buy button scroll the list instead of stopping at the
			// button.
			Find ("ShopScroll/Girl_" + i + "/girl_price_base").gameObject.AddComponent<UIDragScrollView> ().scrollView = this.dragScrollView.scrollView;
		}

		gentlemanStoneUS [1] = Find ("ShopScroll/StoneCount/StoneCount_1").GetComponent<UISprite> ();
		gentlemanStoneUS [2] = Find ("ShopScroll/StoneCount/StoneCount_10").GetComponent<UISprite> ();
		gentlemanStoneUS [3] = Find ("ShopScroll/StoneCount/StoneCount_100").GetComponent<UISprite> ();
		gentlemanStoneUS [4] = Find ("ShopScroll/StoneCount/StoneCount_1000").GetComponent<UISprite> ();
		gentlemanStoneUS [5] = Find ("ShopScroll/StoneCount/StoneCount_10000").GetComponent<UISprite> ();

		// Gold buttons pass the hour count. OnClickGoldBuyButton uses it both as the
		// HOURLY_GOLD_PRICE index and as the number of hours paid out. Like many buttons here,
		// these hide the icon ad first while AdOffBought is 0, because a popup opens next.
		ClickEvent.SetOnClickEvent (Find ("ShopScroll/Gold/Buy1Hour"), delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } this.OnClickGoldBuyButton (1); }, UIButtonMessage.Trigger.OnClick);
		ClickEvent.SetOnClickEvent (Find ("ShopScroll/Gold/Buy3Hour"), delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } this.OnClickGoldBuyButton (3); }, UIButtonMessage.Trigger.OnClick);
		ClickEvent.SetOnClickEvent (Find ("ShopScroll/Gold/Buy8Hour"), delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } this.OnClickGoldBuyButton (8); }, UIButtonMessage.Trigger.OnClick);

		Find ("ShopScroll/Gold/Buy1Hour").gameObject.AddComponent<UIDragScrollView>().scrollView = this.dragScrollView.scrollView;
		Find ("ShopScroll/Gold/Buy3Hour").gameObject.AddComponent<UIDragScrollView>().scrollView = this.dragScrollView.scrollView;
		Find ("ShopScroll/Gold/Buy8Hour").gameObject.AddComponent<UIDragScrollView>().scrollView = this.dragScrollView.scrollView;

		ClickEvent.SetOnClickEvent (Find ("ShopScroll/Automation/ButtonBuy"), delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } this.OnClickAutomationBuyButton();}, UIButtonMessage.Trigger.OnClick);
		Find ("ShopScroll/Automation/ButtonBuy").gameObject.AddComponent<UIDragScrollView>().scrollView = this.dragScrollView.scrollView;

		ClickEvent.SetOnClickEvent (Find ("ShopScroll/DoubleTap/shop_double_tap_price"), delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } this.OnClickDoubleTapBuyButton();}, UIButtonMessage.Trigger.OnClick);
		Find ("ShopScroll/DoubleTap/shop_double_tap_price").gameObject.AddComponent<UIDragScrollView>().scrollView = this.dragScrollView.scrollView;

		ClickEvent.SetOnClickEvent (Find ("ShopScroll/AD/ButtonBuy"), delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } this.OnClickAdOffBuyButton();}, UIButtonMessage.Trigger.OnClick);
		Find ("ShopScroll/AD/ButtonBuy").gameObject.AddComponent<UIDragScrollView>().scrollView = this.dragScrollView.scrollView;

		// The help panel moves the icon ad in step with itself. Opening the panel hides the ad;
		// tapping the panel closes it and shows the ad again. Both happen only while AdOffBought
		// is 0.
		ClickEvent.SetOnClickEvent (Find ("ShopScroll/shop_button_about"),		delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } Find("ShopScroll/shop_help").SetActive(true); }, UIButtonMessage.Trigger.OnClick);
		ClickEvent.SetOnClickEvent (Find ("ShopScroll/shop_help"),				delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Show(); } Find("ShopScroll/shop_help").SetActive(false); }, UIButtonMessage.Trigger.OnClick);
		// Draws the list once now; OnChangeScenery redraws it on each entry.
		this.SetListImage ();

		ClickEvent.SetOnClickEvent (Find ("ShopScroll/shop_button_top"), delegate() { Control.changeSencery ("Top"); }, UIButtonMessage.Trigger.OnClick);
		// Two buttons, at the top and bottom of the list, open the same stone purchase popup.
		ClickEvent.SetOnClickEvent (Find ("ShopScroll/shop_stone_get_buy"), delegate() { if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } Control.subLayouts ["ShopBuy"].SetActive (true); }, UIButtonMessage.Trigger.OnClick);
		ClickEvent.SetOnClickEvent (Find ("ShopScroll/shop_stone_get_buy_bottom"), delegate() { if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } Control.subLayouts ["ShopBuy"].SetActive (true); }, UIButtonMessage.Trigger.OnClick);

		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopBuy"].transform.Find ("stonePopup_buy_peke"),		delegate(){ Control.subLayouts ["ShopBuy"].SetActive (false); });
		// The four stone packs differ only in the amount passed to GentlemanStone.BuyStone. On
		// success the stone counts are redrawn; the failure callback does nothing.
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopBuy"].transform.Find ("stonePopup_buy_button1"),	delegate(){ GentlemanStone.BuyStone(200,	delegate(){ this.SetGentlemanStoneImage(true); }, delegate() {}); });
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopBuy"].transform.Find ("stonePopup_buy_button2"),	delegate(){ GentlemanStone.BuyStone(500,	delegate(){ this.SetGentlemanStoneImage(true); }, delegate() {}); });
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopBuy"].transform.Find ("stonePopup_buy_button3"),	delegate(){ GentlemanStone.BuyStone(2000,	delegate(){ this.SetGentlemanStoneImage(true); }, delegate() {}); });
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopBuy"].transform.Find ("stonePopup_buy_button4"),	delegate(){ GentlemanStone.BuyStone(10000,	delegate(){ this.SetGentlemanStoneImage(true); }, delegate() {}); });
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopBuy"].transform.Find ("stonePopup_buy_tokutei"),	delegate(){ Control.subLayouts ["ShopTokutei"].SetActive (true); });
		// Opens an external info page in the browser, passing the app id and the device UUID as
		// query parameters.
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopBuy"].transform.Find ("stonePopup_buy_info"),		delegate(){ Application.OpenURL("http://app-point.example/info/?app_id=" + com.dornetro.unityLibraries.LS.Globals.dornetroAppId + "&uuid=" + com.dornetro.unityLibraries.LS.Globals.UUID); });

		// Closing the confirmation clears the pending type and price, so a later ButtonGet tap
		// stops at the first guard in BuyItemByStone.
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopGet"].transform.Find ("stonePopup_get_peke"),	delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Show(); } this.buyingItemType = string.Empty; this.buyingPrice = 0; Control.subLayouts ["ShopGet"].SetActive (false); });
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopGet"].transform.Find ("ButtonGet"),			delegate(){ this.BuyItemByStone(); });
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopGet"].transform.Find ("StoneBuy"),				delegate(){ if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } Control.subLayouts ["ShopBuy"].SetActive (true); });

		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopTarinai"].transform.Find ("stonePopup_tarinai_peke"), delegate() { if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Hide(); } Control.subLayouts["ShopTarinai"].SetActive (false); });
		// Goes from the not-enough-stones popup straight to the stone purchase popup.
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopTarinai"].transform.Find ("StoneBuy"),			delegate() { Control.subLayouts ["ShopTarinai"].SetActive (false); Control.subLayouts ["ShopBuy"].SetActive (true) ; });
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopError"].transform.Find ("stonePopup_tarinai_peke"), delegate() { if (Globals.userData ["AdOffBought"] == 0) { AdManager.GetInstance().Get("IMobileIconAd").Show(); } Control.subLayouts ["ShopError"].SetActive (false); });

		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopTokutei"].transform.Find ("stonePopup_buy_peke"),	delegate(){ Control.subLayouts ["ShopTokutei"].SetActive (false); });

		// Both free-stone buttons open the offer wall through MainScript, as do the matching
		// buttons in the ShopGet and ShopTarinai popups below.
		ClickEvent.SetOnClickEvent (Find ("ShopScroll/shop_stone_get_free"),	delegate { MainScript.launchOfferWall_metaps (); }, UIButtonMessage.Trigger.OnClick);
		ClickEvent.SetOnClickEvent (Find ("ShopScroll/shop_stone_get_free_bottom"), delegate { MainScript.launchOfferWall_metaps (); }, UIButtonMessage.Trigger.OnClick);

		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopGet"].transform.Find ("stonePopup_stone_free"), delegate() { MainScript.launchOfferWall_metaps (); });
		ClickEvent.SetOnClickEvent (Control.subLayouts ["ShopTarinai"].transform.Find ("stonePopup_stone_free"), delegate() { MainScript.launchOfferWall_metaps (); });
	}
	/// <summary>
	/// Runs on every entry to the shop. Unlike Initialize, it only resets visibility and reloads
	/// state, so it can run any number of times.
	/// </summary>
	public void OnChangeScenery() {
		if (Globals.userData ["AdOffBought"] == 0) {
			AdManager adManager = AdManager.GetInstance();
			// While ads are not bought off, only the icon ad is shown, and it is moved to (0,
			// -356).
			adManager.ShowSelect (new string[]{"IMobileIconAd"});
			adManager.Get ("IMobileIconAd").Move(0, -356);
		}
		// The back key returns to the Top scenery, the same as the top button.
		Control.SetBackKeyEvent (delegate{ Control.changeSencery("Top"); });
		// The help panel starts closed on each entry.
		Find ("ShopScroll/shop_help").SetActive (false);
		Control.subLayouts ["FrontPanel"].SetActive (true);
		Control.subLayouts ["FrontPanel_point"].SetActive (true);

		this.SetListImage ();
		// Stones are refreshed twice. RetryConsumeAndPointUp redraws the counts when it calls
		// back. LoadFromServer redraws them on success, or on failure switches the three stone
		// areas to their error text. Until either calls back, the previous count stays on screen.
		GentlemanStone.RetryConsumeAndPointUp(delegate {
			this.SetGentlemanStoneImage (true);
		});
		GentlemanStone.LoadFromServer (delegate {
			this.SetGentlemanStoneImage (true);
		}, delegate {
			this.SetGentlemanStoneImage (false);
		});
		// The antiDoubleBuy flag is cleared on every entry.
		GentlemanStone.antiDoubleBuy = false;
		Sound.PlayBGM ("Sound/normal", true, 0.4f);
	}

	/// <summary>
	/// Empty; the shop does no per-frame work.
	/// </summary>
	public void Loop () {
	}

	/// <summary>
	/// Redraws the list from global state: stats and buy or scouted sprites for girls 4 to 15, the
	/// automation hours, the double tap panel and the ad removal button.
	/// </summary>
	public void SetListImage() {
		for (int i = 4; i <= 15; i++) {
			// The list shows each girl's level 100 attack and tap attack, in up to 7 digits with 2
			// commas. The ShopGet popup shows level 1 values instead.
			Utils.SetImageNumbersWithComma (GirlsSetting.LVAttack [i] [100], girlAttack [i], "girl_data_number", 7, girlAttackComma [i], "girl_data_number_comma", 2);
			Utils.SetImageNumbersWithComma (GirlsSetting.LVTapAttack [i] [100], girlAttackTap [i], "girl_data_number", 7, girlAttackTapComma [i], "girl_data_number_comma", 2);
			// Girls below 10 use a point price sprite named per girl, and girls 10 and up share
			// one stone price sprite. This matches the payment split in OnClickGirlBuyButton.
			if (i < 10) {
				if (Globals.girlScouted [i] == true) {
					ImageUtils.ChangeSprite (girlList [i].transform.Find ("girl_price_base"), "girl_price_souted");
				} else {
					ImageUtils.ChangeSprite (girlList [i].transform.Find ("girl_price_base"), "shop_buton_buy_" + i);
				}
			} else {
				if (Globals.girlScouted [i] == true) {
					ImageUtils.ChangeSprite (girlList [i].transform.Find ("girl_price_base"), "girl_price_base_stone_scouted");
				} else {
					ImageUtils.ChangeSprite (girlList [i].transform.Find ("girl_price_base"), "shop_buton_buy_stone");
				}
			}
		}
		// Two digit sprites show automationHour; index 0 is null, as in the other digit arrays.
		Utils.SetImageNumbers (Globals.userData ["automationHour"], new UISprite[] { null, Find ("ShopScroll/Automation/AutoNumber_1").GetComponent<UISprite> (), Find ("ShopScroll/Automation/AutoNumber_2").GetComponent<UISprite> () }, "shop_auto_number", 2);
		// 24 is the same cap checked in OnClickAutomationBuyButton; once it is reached, the buy
		// button is hidden.
		if (Globals.userData ["automationHour"] >= 24) {
			Find ("ShopScroll/Automation/ButtonBuy").SetActive (false);
		}

		// At 8 or more, the maxed image and Number3 replace the price button and the
		// current-to-next numbers.
		if (Globals.userData ["topDoubleTap"] >= 8) {
			Find ("ShopScroll/DoubleTap/shop_double_tap_1").SetActive(false);
			Find ("ShopScroll/DoubleTap/shop_double_tap_2").SetActive(true);
			Find ("ShopScroll/DoubleTap/Number1").SetActive (false);
			Find ("ShopScroll/DoubleTap/Number2").SetActive (false);
			Find ("ShopScroll/DoubleTap/Number3").SetActive (true);
			Find ("ShopScroll/DoubleTap/shop_double_tap_price").SetActive (false);		
		} else {
			// Number2 shows the value after one more purchase, because BuyItemByStone doubles
			// topDoubleTap. Multiplication binds before string concatenation, so a value of 4
			// gives the sprite shop_double_tap_number_8.
			Find ("ShopScroll/DoubleTap/Number1").GetComponent<UISprite>().spriteName = "shop_double_tap_number_" + Globals.userData ["topDoubleTap"];
			Find ("ShopScroll/DoubleTap/Number2").GetComponent<UISprite>().spriteName = "shop_double_tap_number_" + Globals.userData ["topDoubleTap"] * 2;
			Find ("ShopScroll/DoubleTap/shop_double_tap_1").SetActive(true);
			Find ("ShopScroll/DoubleTap/shop_double_tap_2").SetActive(false);
			Find ("ShopScroll/DoubleTap/Number1").SetActive (true);
			Find ("ShopScroll/DoubleTap/Number2").SetActive (true);
			Find ("ShopScroll/DoubleTap/Number3").SetActive (false);
			Find ("ShopScroll/DoubleTap/shop_double_tap_price").SetActive (true);
		}

		// Once ads are bought off, the buy button is swapped for the bought marker.
		if (Globals.userData ["AdOffBought"] == 0) {
			Find("ShopScroll/AD/ButtonBuy").SetActive (true);
			Find("ShopScroll/AD/ButtonAdOffBought").SetActive (false);
		} else {
			Find("ShopScroll/AD/ButtonBuy").SetActive (false);
			Find("ShopScroll/AD/ButtonAdOffBought").SetActive (true);
		}
	}

	/// <summary>
	/// When loaded is true, shows the stone count in three places: the list header, the ShopBuy
	/// popup and the ShopGet popup. Otherwise it hides all three counts and shows their error text.
	/// </summary>
	public void SetGentlemanStoneImage(bool loaded) {
		if (loaded == true) {
			Find ("ShopScroll/StoneCount").SetActive (true);
			Find ("ShopScroll/error_text").SetActive (false);
			// Uses five digit slots here. ShopBuy instead uses
			// ImageUtils.SetImageNumbersReadableAir on its StoneCount object rather than a sprite
			// array.
			Utils.SetImageNumbers (GentlemanStone.stoneCount, gentlemanStoneUS, "shop_stone_number", 5);

			Control.subLayouts ["ShopBuy"].transform.Find ("StoneCount").gameObject.SetActive (true);
			Control.subLayouts ["ShopBuy"].transform.Find ("error_text").gameObject.SetActive (false);
			ImageUtils.SetImageNumbersReadableAir (GentlemanStone.stoneCount, Control.subLayouts ["ShopBuy"].transform.Find ("StoneCount"));

			Control.subLayouts ["ShopGet"].transform.Find ("StoneCount").gameObject.SetActive (true);
			Control.subLayouts ["ShopGet"].transform.Find ("error_text").gameObject.SetActive (false);
			// The ShopGet digit array is rebuilt on each call from the popup's Number_1 to
			// Number_5 objects, again with a null slot 0.
			Utils.SetImageNumbers (GentlemanStone.stoneCount, new UISprite[] {
				null,
				Control.subLayouts ["ShopGet"].transform.Find ("StoneCount/Number_1").GetComponent<UISprite>(),
				Control.subLayouts ["ShopGet"].transform.Find ("StoneCount/Number_2").GetComponent<UISprite>(),
				Control.subLayouts ["ShopGet"].transform.Find ("StoneCount/Number_3").GetComponent<UISprite>(),
				Control.subLayouts ["ShopGet"].transform.Find ("StoneCount/Number_4").GetComponent<UISprite>(),
				Control.subLayouts ["ShopGet"].transform.Find ("StoneCount/Number_5").GetComponent<UISprite>()
			}, "stonePopup_number", 5);
		} else {
			Find ("ShopScroll/StoneCount").SetActive (false);
			Find ("ShopScroll/error_text").SetActive (true);
			Control.subLayouts ["ShopBuy"].transform.Find ("StoneCount").gameObject.SetActive (false);
			Control.subLayouts ["ShopBuy"].transform.Find ("error_text").gameObject.SetActive (true);
			Control.subLayouts ["ShopGet"].transform.Find ("StoneCount").gameObject.SetActive (false);
			Control.subLayouts ["ShopGet"].transform.Find ("error_text").gameObject.SetActive (true);
		}
	}

	// 女の子買う。
	public void OnClickGirlBuyButton(int girlNumber) {
		// A tap on an already scouted girl is ignored; the list shows such girls with a scouted
		// sprite.
		if (Globals.girlScouted [girlNumber] == true) {
			return;
		}
		// Girls 10 to 15 cost stones. The purchase is staged and ShopGet is opened, and nothing is
		// spent until ButtonGet calls BuyItemByStone.
		if (girlNumber >= 10) {
			// The icon ad is hidden here without checking AdOffBought.
			AdManager.GetInstance().Get("IMobileIconAd").Hide();

			// Cast to int because buyingPrice is an int.
			buyingPrice = (int)Setting.GIRL_PRICE [girlNumber];
			buyingItemType = "Girl";
			buyingItemNumber = girlNumber;

			SetBuyingPrice ();
			SetBuyingImageFolder ("Girl");

			if (girlNumber <= 8) {
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/GirlImage").GetComponent<UISprite>().atlas = GameObject.Find ("Textures").transform.Find ("Girls_1").GetComponent<UIAtlas>();
			} else {
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/GirlImage").GetComponent<UISprite>().atlas = GameObject.Find ("Textures").transform.Find ("Girls_2").GetComponent<UIAtlas>();
			}
			// Popup sprites are named from the girl number; for example, girl 12 uses 12_1,
			// stonePopup_get_name12 and skill_12.
			ImageUtils.ChangeSprite (Control.subLayouts ["ShopGet"].transform.Find ("Girl/GirlImage"), girlNumber + "_1");
			ImageUtils.ChangeSprite (Control.subLayouts ["ShopGet"].transform.Find ("Girl/Name"), "stonePopup_get_name" + girlNumber);
			ImageUtils.ChangeSprite (Control.subLayouts ["ShopGet"].transform.Find ("Girl/Skill"), "skill_" + girlNumber);
			// The popup shows level 1 stats, unlike the level 100 stats in the list.
			Utils.SetImageNumbersWithComma(GirlsSetting.LVAttack[girlNumber][1], new UISprite[]{
				null,
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/Attack/number_1").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/Attack/number_2").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/Attack/number_3").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/Attack/number_4").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/Attack/number_5").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/Attack/number_6").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/Attack/number_7").GetComponent<UISprite> ()
			},"girl_data_number", 7, new UISprite[]{
				null,
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/Attack/Comma_1").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/Attack/Comma_2").GetComponent<UISprite> ()
			}, "girl_data_number_comma", 2);
			Utils.SetImageNumbersWithComma(GirlsSetting.LVTapAttack[girlNumber][1], new UISprite[]{
				null,
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/TapAttack/number_1").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/TapAttack/number_2").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/TapAttack/number_3").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/TapAttack/number_4").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/TapAttack/number_5").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/TapAttack/number_6").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/TapAttack/number_7").GetComponent<UISprite> ()
			}, "girl_data_number", 7, new UISprite[]{
				null,
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/TapAttack/Comma_1").GetComponent<UISprite> (),
				Control.subLayouts ["ShopGet"].transform.Find ("Girl/TapAttack/Comma_2").GetComponent<UISprite> ()
			}, "girl_data_number_comma", 2);
			Control.subLayouts ["ShopGet"].SetActive (true);

			// Maps girl numbers 4 to 15 to the label sent with the analytics event. Here the event
			// is sent when the popup opens, before anything is bought; BuyItemByStone builds the
			// same table again.
			Dictionary<int, string> girlNameList = new Dictionary<int, string> ();
			girlNameList [4] = "angel";
			girlNameList [5] = "airis";
			girlNameList [6] = "azuki";
			girlNameList [7] = "peter";
			girlNameList [8] = "sabaN";
			girlNameList [9] = "kagura";
			girlNameList [10] = "sanae";
			girlNameList [11] = "kyouka";
			girlNameList [12] = "yukime";
			girlNameList [13] = "tsubaki";
			girlNameList [14] = "shadona";
			girlNameList [15] = "belldina";
			dornetroUnityPlugin2.sendGoogleAnalyticsEvent ("director", "girl", girlNameList [girlNumber]);
		} else if (Globals.totalPoint >= Setting.GIRL_PRICE [girlNumber]) {
			Globals.girlScouted [girlNumber] = true;
			Globals.totalPoint -= Setting.GIRL_PRICE [girlNumber];
			this.SetListImage ();
			// SetListImage runs before saving, so the scouted sprite appears right away.
			Globals.SaveTotalCount ();
		}
	}

	// 時間の買う。
	public void OnClickGoldBuyButton(int buyHour) {
		// HOURLY_GOLD_PRICE is indexed by the hour count from the button: 1, 3 or 8.
		buyingPrice = Setting.HOURLY_GOLD_PRICE[buyHour];
		buyingItemType = "Gold";
		buyingItemNumber = buyHour;

		SetBuyingPrice ();
		SetBuyingImageFolder ("Gold");

		// The popup's hour sprite comes from the hour count; for example, 3 gives
		// stonePopup_get_3hour.
		Control.subLayouts ["ShopGet"].transform.Find ("Gold/Hour").GetComponent<UISprite>().spriteName = "stonePopup_get_" + buyHour + "hour";
		Control.subLayouts ["ShopGet"].SetActive (true);
	}
	// 自動放置の買う。
	public void OnClickAutomationBuyButton() {
		// The same 24-hour cap that hides the button in SetListImage.
		if (Globals.userData ["automationHour"] >= 24) {
			return;
		}

		buyingPrice = Setting.AUTOMATION_PRICE;
		buyingItemType = "Auto";
		SetBuyingPrice ();
		SetBuyingImageFolder("Auto");
		Control.subLayouts ["ShopGet"].SetActive (true);
	}
	// 2倍タップの買う。
	public void OnClickDoubleTapBuyButton() {
		// The same cap of 8 used in SetListImage.
		if (Globals.userData ["topDoubleTap"] >= 8) {
			return;
		}

		// The price comes from Setting.AUTOMATION_DOUBLETAP.
		buyingPrice = Setting.AUTOMATION_DOUBLETAP;
		buyingItemType = "DoubleTap";
		SetBuyingPrice ();
		SetBuyingImageFolder("DoubleTap");
		Control.subLayouts ["ShopGet"].SetActive (true);
	}
	public void OnClickAdOffBuyButton() {
		// When ads are already bought off, only the AdOff flag is set and no popup opens;
		// SetListImage hides this button in that state.
		if (Globals.userData ["AdOffBought"] == 1) {
			Globals.userData ["AdOff"] = 1;
			return;
		}
		buyingPrice = Setting.ADD_OFF_PRICE;
		buyingItemType = "Ad";
		SetBuyingPrice ();
		SetBuyingImageFolder("Ad");
		Control.subLayouts ["ShopGet"].SetActive (true);
	}

	/// <summary>
	/// Shows only the requested group among Ad, Auto, Gold, Girl and DoubleTap inside ShopGet. The
	/// folder must name a child of ShopGet: Transform.Find returns null otherwise, and .gameObject
	/// then throws.
	/// </summary>
	public void SetBuyingImageFolder(string folder) {
		Control.subLayouts ["ShopGet"].transform.Find ("Ad").gameObject.SetActive (false);
		Control.subLayouts ["ShopGet"].transform.Find ("Auto").gameObject.SetActive (false);
		Control.subLayouts ["ShopGet"].transform.Find ("Gold").gameObject.SetActive (false);
		Control.subLayouts ["ShopGet"].transform.Find ("Girl").gameObject.SetActive (false);
		Control.subLayouts ["ShopGet"].transform.Find ("DoubleTap").gameObject.SetActive (false);
		Control.subLayouts ["ShopGet"].transform.Find (folder).gameObject.SetActive (true);
	}

	/// <summary>
	/// Draws buyingPrice into ShopGet's four price digit slots, so each handler sets buyingPrice
	/// before calling this.
	/// </summary>
	public void SetBuyingPrice() {
		Utils.SetImageNumbers (this.buyingPrice, new UISprite[]{
			null,
			Control.subLayouts ["ShopGet"].transform.Find ("Price/Number_1").GetComponent<UISprite> (),
			Control.subLayouts ["ShopGet"].transform.Find ("Price/Number_2").GetComponent<UISprite> (),
			Control.subLayouts ["ShopGet"].transform.Find ("Price/Number_3").GetComponent<UISprite> (),
			Control.subLayouts ["ShopGet"].transform.Find ("Price/Number_4").GetComponent<UISprite> ()
		}, "stonePopup_number", 4);
	}

	/// <summary>
	/// Completes the purchase staged by an OnClick handler, once the ShopGet popup confirms it.
	/// </summary>
	public void BuyItemByStone() {
		// Nothing is pending: no handler has run since the last purchase finished, or the popup
		// was closed.
		if (this.buyingItemType == string.Empty || this.buyingPrice == 0) {
			return;
		}
		// Checks locally against the cached stone count. If stones are short, the not-enough popup
		// opens and the pending purchase stays set.
		if (GentlemanStone.stoneCount < this.buyingPrice) {
			Control.subLayouts ["ShopTarinai"].SetActive (true);
			return;
		}

		// The purchase id joins type and number; for example, Gold_3 for three hours of gold, or
		// Girl_12.
		string purchaseId = this.buyingItemType + "_" + this.buyingItemNumber;

		// UseStone takes the price, the id, a success callback that applies the item and a failure
		// callback that opens ShopError. On failure the pending purchase is kept, so ButtonGet can
		// be tapped again.
		GentlemanStone.UseStone (this.buyingPrice,
			purchaseId,
			delegate() {
				// Only girls 10 to 15 are staged as stone purchases, so the number here has an
				// entry in the name table below.
				if (this.buyingItemType == "Girl" && this.buyingItemNumber != 0) {
					Globals.girlScouted [this.buyingItemNumber] = true;

					Dictionary<int, string> girlNameList = new Dictionary<int, string> ();
					girlNameList [4] = "angel";
					girlNameList [5] = "airis";
					girlNameList [6] = "azuki";
					girlNameList [7] = "peter";
					girlNameList [8] = "sabaN";
					girlNameList [9] = "kagura";
					girlNameList [10] = "sanae";
					girlNameList [11] = "kyouka";
					girlNameList [12] = "yukime";
					girlNameList [13] = "tsubaki";
					girlNameList [14] = "shadona";
					girlNameList [15] = "belldina";
					dornetroUnityPlugin2.sendGoogleAnalyticsEvent ("director", "girl", girlNameList [this.buyingItemNumber]);
				} else if (this.buyingItemType == "Gold" && this.buyingItemNumber != 0) {
					// 自動放置倍率は時速/60/60/同じ　なので、最終的には普通に時速*時間で増やしても同じ
					Globals.totalPoint += (Globals.pps > 0) ? Globals.pps * (ulong)this.buyingItemNumber * 60 * 60 : 1 * (ulong)this.buyingItemNumber * 60 * 60;
					// The line above pays pps times hours times 3600 seconds, using 1 when pps is
					// 0. For example, pps 50 with 3 hours adds 540,000, and pps 0 with 8 hours
					// adds 28,800.
					Globals.SaveTotalCount ();
					dornetroUnityPlugin2.sendGoogleAnalyticsEvent ("director", "item", this.buyingItemNumber + "h-gold");
				} else if (this.buyingItemType == "Auto") {
					// Each purchase adds one automation hour, up to the 24 cap that is checked
					// before staging.
					Globals.userData ["automationHour"]++;
					dornetroUnityPlugin2.sendGoogleAnalyticsEvent ("director", "item", "1h-enchou");
				} else if (this.buyingItemType == "Ad") {
					// AdOffBought records the purchase, and AdOff is set along with it.
					Globals.userData ["AdOffBought"] = 1;
					Globals.userData ["AdOff"] = 1;
					dornetroUnityPlugin2.sendGoogleAnalyticsEvent ("director", "adoff", string.Empty);
				} else if (this.buyingItemType == "DoubleTap") {
					// Doubles the tap multiplier: for example, 2 becomes 4 and 4 becomes 8, and at
					// 8 the shop stops offering it.
					Globals.userData ["topDoubleTap"] = Globals.userData ["topDoubleTap"] * 2;
					dornetroUnityPlugin2.sendGoogleAnalyticsEvent ("director", "w-tap", string.Empty);
				}
				// After any item, the list and stone counts are redrawn, the pending purchase is
				// cleared and ShopGet is closed.
				this.SetListImage ();
				this.SetGentlemanStoneImage (true);
				this.buyingItemType = string.Empty;
				this.buyingPrice = 0;
				Control.subLayouts ["ShopGet"].SetActive (false);
			},
			delegate() {
				// Failure only shows ShopError and changes no state.
				Control.subLayouts ["ShopError"].SetActive (true);
			}
		);
	}
}
