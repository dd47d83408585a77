/*
 * Drives the Top scenery and the clock-driven income through Play taps, frames and simulated
 * seconds. The point rate follows item levels after Counter.ReCalculationPps. Clock income comes
 * from how far Globals.beforTime lies behind the present, capped at automationHour hours. Tapping
 * adds points, shows numbered tap effects and, while effects are on, drops falling objects. Other
 * tests cover the 100-point unlock of the battle menus, the sound and effect switches, the debug
 * buttons, the bottom bar, the away-income popup on restart, the back key and the voice-driven
 * face animation.
 */
using System.Linq;
using com.dornetro.unityLibraries;
using UnityEngine;
using Xunit;

public class TopTests {
	[Fact]
	public void TapAddsPointsDropsAnObjectAndShowsTheNumber() {
		Play.Start();
		// One tap at fresh start drops one falling object and adds 1 point to the 20, shown in the
		// header after eight frames. The tap effect hides by 0.7 s, and the object is gone within
		// 5 s.
		Play.Click("Layout_Top/TapArea");
		Assert.Equal(1, Play.Get("falling_object").transform.childCount);
		Play.Frames(8);
		Assert.Equal(21UL, Globals.totalPoint);
		Assert.Equal("21", Play.Digits("Layout_FrontPanel_point/Header", "TotalPoint_", 19));
		Assert.True(Play.Active("Layout_Top/TapEffect1"));
		Assert.Equal("1", Play.Sprite("Layout_Top/TapEffect1/Number_1"));
		Play.Seconds(0.7f);
		Assert.False(Play.Active("Layout_Top/TapEffect1"));
		Play.Seconds(5);
		Assert.Equal(0, Play.Get("falling_object").transform.childCount);
	}

	[Fact]
	public void TapAddsPpsTimesDoubleTapAndRepeatsTheEffect() {
		Play.Start();
		Globals.itemLv[1] = 7;
		Counter.ReCalculationPps();
		Globals.userData["topDoubleTap"] = 4;
		Play.Seconds(0.2f);
		ulong before = Globals.totalPoint;
		// With topDoubleTap at 4 one click counts four times, and the range 28 to 30 allows four
		// taps' worth plus a little income over the two frames.
		Play.Click("Layout_Top/TapArea");
		Play.Frames(2);
		Assert.InRange(Globals.totalPoint - before, 28UL, 30UL);
		// The repeated tap effects appear in turn, with the fourth showing within 0.3 s.
		Play.Seconds(0.3f);
		Assert.True(Play.Active("Layout_Top/TapEffect4"));
	}

	[Fact]
	public void HundredPointsUnlockTheBattleMenus() {
		Play.Start();
		Assert.False(Play.Active("Layout_FrontPanel/Bottom/bottom_3"));
		// Reaching 100 points unlocks bottom buttons 3 to 5 within one frame, opens
		// Layout_TopPopup2 and saves battleOpenFlag, so the buttons stay open after a restart.
		Globals.totalPoint = 100;
		Play.Frames(1);
		for (int i = 3; i <= 5; i++) {
			Assert.True(Play.Active("Layout_FrontPanel/Bottom/bottom_" + i));
			Assert.False(Play.Active("Layout_FrontPanel/Bottom/bottom_" + i + "_hatena"));
		}
		Assert.True(Play.Active("Layout_TopPopup2"));
		Assert.Equal(1, PlayerPrefs.GetInt("LS_userData.battleOpenFlag"));
		Play.Click("Layout_TopPopup2/Top_popup2_peke");
		Assert.False(Play.Active("Layout_TopPopup2"));
		Play.Restart();
		Assert.True(Play.Active("Layout_FrontPanel/Bottom/bottom_5"));
		Assert.False(Play.Active("Layout_FrontPanel/Bottom/bottom_5_hatena"));
	}

	[Fact]
	public void SwitchesFlipSoundAndEffects() {
		Play.Start();
		Assert.Equal("Top_button_sound_on", Play.Sprite("Layout_Top/SoundSwitch"));
		// Sound off mutes the LS_Sound AudioSource and stores 0 under LS_SoundEnable.
		Play.Click("Layout_Top/SoundSwitch");
		Assert.Equal("Top_button_sound_off", Play.Sprite("Layout_Top/SoundSwitch"));
		AudioSource bgm;
		Play.Get("LS_Sound").TryGetComponent(out bgm);
		Assert.True(bgm.mute);
		Assert.Equal(0, PlayerPrefs.GetInt("LS_SoundEnable"));
		Play.Click("Layout_Top/SoundSwitch");
		Assert.False(bgm.mute);

		// Effects off saves EffectSwitch as 0, and a tap then drops no falling object.
		Play.Click("Layout_Top/EffectSwitch");
		Assert.Equal("Top_button_effect_off", Play.Sprite("Layout_Top/EffectSwitch"));
		Assert.Equal(0, Globals.userData["EffectSwitch"]);
		Play.Click("Layout_Top/TapArea");
		Assert.Equal(0, Play.Get("falling_object").transform.childCount);
		Play.Click("Layout_Top/EffectSwitch");
		Assert.Equal("Top_button_effect_on", Play.Sprite("Layout_Top/EffectSwitch"));
	}

	[Fact]
	public void DebugButtonsAddAndReset() {
		Play.Start();
		// Item level 10 earns 10 points a second, so the hour buttons add 3600 × 10 = 36,000 per
		// hour; each step allows 10 points of clock income.
		Globals.itemLv[1] = 10;
		Counter.ReCalculationPps();
		Play.Frames(1);
		ulong total = Globals.totalPoint;
		(string button, ulong added)[] buttons = {
			("debug_1hour", 36000), ("debug_3hour", 108000), ("debug_8hour", 288000),
			("debug_150", 1500000000), ("debug_20000", 200000000000000), ("debug_item", 99999999999999999),
		};
		foreach (var (button, added) in buttons) {
			Play.Click("Layout_Top/Debug/" + button);
			Assert.InRange(Globals.totalPoint - total - added, 0UL, 10UL);
			total = Globals.totalPoint;
		}
		// debug_lv100 adds 164,296,261 exp to an empty pool. The pool stops at 2,000,000,000, even
		// when it starts at int.MaxValue.
		Play.Click("Layout_Top/Debug/debug_lv100");
		Assert.Equal(164296261, Globals.userData["Exp"]);
		Globals.userData["Exp"] = 1999999999;
		Play.Click("Layout_Top/Debug/debug_lv100");
		Assert.Equal(2000000000, Globals.userData["Exp"]);
		Globals.userData["Exp"] = int.MaxValue;
		Play.Click("Layout_Top/Debug/debug_lv100");
		Assert.Equal(2000000000, Globals.userData["Exp"]);

		Globals.girlScouted[5] = true;
		// Reset returns scouts, items, exp and points to first-boot values, including 20 points
		// and automationHour 1, and redraws the header rate as 0.
		Play.Click("Layout_Top/Debug/debug_reset");
		Assert.Equal(0, Globals.itemLv[1]);
		Assert.False(Globals.girlScouted[5]);
		Assert.Equal(0, Globals.userData["Exp"]);
		Assert.Equal(20UL, Globals.totalPoint);
		Assert.Equal(1, Globals.userData["automationHour"]);
		Assert.Equal("header_pps_0", Play.Sprite("Layout_FrontPanel_point/Header/Pps_1"));
	}

	[Fact]
	public void BottomBarGoesToEachScenery() {
		Play.Start();
		Play.OpenBattleMenus();
		string[] sceneries = { "Top", "ItemList", "Shop", "Team", "Field" };
		// Going from button 5 down to 1 visits Field, Team, Shop, ItemList and Top in that order.
		for (int i = 5; i >= 1; i--) {
			Play.Click("Layout_FrontPanel/Bottom/bottom_" + i);
			Assert.Equal(sceneries[i - 1], Play.Scenery);
		}
		// With stage 10-1 cleared the field can move on, and bottom button 5 then opens Field2
		// instead of Field.
		Globals.stageClear["10-1"] = true;
		Play.Click("Layout_FrontPanel/Bottom/bottom_5");
		Play.Click("Layout_Field/Field_move_stage");
		Play.Click("Layout_FrontPanel/Bottom/bottom_1");
		Play.Click("Layout_FrontPanel/Bottom/bottom_5");
		Assert.Equal("Field2", Play.Scenery);
	}

	[Fact]
	public void IncomeFollowsTheClockUpToTheAutomationHours() {
		Play.Start();
		Globals.itemLv[1] = 10;
		Counter.ReCalculationPps();
		Play.Frames(1);
		ulong total = Globals.totalPoint;
		// Moving beforTime 100 seconds back earns 100 × 10 = 1000 on the next frame.
		Globals.beforTime -= 100;
		Play.Frames(1);
		Assert.InRange(Globals.totalPoint - total, 1000UL, 1010UL);
		Assert.Equal(Globals.totalPoint.ToString(), Play.Digits("Layout_FrontPanel_point/Header", "TotalPoint_", 19));

		total = Globals.totalPoint;
		// Ten hours away would earn 360,000, but fresh-start automationHour is 1, so only 3600 ×
		// 10 = 36,000 is added.
		Globals.beforTime -= 10 * 3600;
		Play.Frames(1);
		Assert.InRange(Globals.totalPoint - total, 36000UL, 36010UL);

		string saved = PlayerPrefs.GetString("totalPoint");
		// The total is saved to PlayerPrefs again within 61 seconds.
		Play.Seconds(61);
		Assert.NotEqual(saved, PlayerPrefs.GetString("totalPoint"));
	}

	[Fact]
	public void RestartShowsTheIncomeEarnedWhileAway() {
		Play.Start();
		Globals.itemLv[1] = 10;
		// Three hours away with automationHour 2 at 10 points a second pays 2 × 3600 × 10 =
		// 72,000. The restart popup shows it with its comma and an hour count of 2.
		Globals.userData["automationHour"] = 2;
		Globals.beforTime = Utils.GetUnixMicrotime() - 3 * 3600;
		Globals.SaveTotalCount();
		Play.Restart();
		Assert.True(Play.Active("Layout_Top/PopupAuto"));
		Assert.Equal("72000", Play.Digits("Layout_Top/PopupAuto/Gold", "Number_", 18));
		Assert.Equal("Top_popup_comma", Play.Sprite("Layout_Top/PopupAuto/Gold/Comma_1"));
		Assert.Equal("Top_popup_time_2", Play.Sprite("Layout_Top/PopupAuto/Hour/Number_1"));
		Play.Click("Layout_Top/PopupAuto/Top_popup");
		Assert.False(Play.Active("Layout_Top/PopupAuto"));

		// The popup appears again on the next restart, and its shop button goes to the Shop
		// scenery.
		Play.Restart();
		Play.Click("Layout_Top/PopupAuto/Top_popup_shop");
		Assert.Equal("Shop", Play.Scenery);
	}

	[Fact]
	public void BackKeyOnTopAsksBeforeQuitting() {
		Play.Start();
		// Back on Top asks before quitting, and only Yes sets quitRequested. Back on another
		// scenery, such as ItemList, returns to Top.
		Play.Back();
		Assert.True(Play.Active("Layout_LS/FinishConfirm"));
		Play.Click("Layout_LS/FinishConfirm/No");
		Assert.False(Play.Active("Layout_LS/FinishConfirm"));
		Assert.False(Play.quitRequested);
		Play.Back();
		Play.Click("Layout_LS/FinishConfirm/Yes");
		Assert.True(Play.quitRequested);

		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		Play.Back();
		Assert.Equal("Top", Play.Scenery);
	}

	[Fact]
	public void VoicesChangeTheFaceAndMoveTheLips() {
		Play.Start();
		// The start voice is sound effect 1 or 2, and the face sprites follow the girl and the
		// face it picked.
		bool kyouka = LS.Sound.IsPlayingSE(1);
		Assert.True(kyouka || LS.Sound.IsPlayingSE(2));
		string girl = kyouka ? "kyouka" : "charlotte";
		string face = kyouka ? FaceAnimation.face_k : FaceAnimation.face_c;
		Assert.Equal(girl + "_" + face + "_eye", Play.Sprite(girl + "_eye"));
		Assert.Equal(girl + "_" + face + "_etc", Play.Sprite(girl + "_etc"));
		// Over 40 frames the lip sprite takes both the closed and the open names; 1.5 s later it
		// rests open.
		var lips = Enumerable.Range(0, 40).Select(i => { Play.Frames(1); return Play.Sprite(girl + "_lip"); }).ToList();
		Assert.Contains(girl + "_" + face + "_lip_close", lips);
		Assert.Contains(girl + "_" + face + "_lip", lips);
		Play.Seconds(1.5f);
		Assert.Equal(girl + "_" + face + "_lip", Play.Sprite(girl + "_lip"));

		// PlayVoice_c sets charlotte's eyes to warai and plays sound effect 2, and PlayVoice_other
		// plays sound effect 3.
		FaceAnimation.PlayVoice_c(9);
		Assert.Equal("charlotte_warai_eye", Play.Sprite("charlotte_eye"));
		Assert.True(LS.Sound.IsPlayingSE(2));
		FaceAnimation.PlayVoice_other(1);
		Assert.True(LS.Sound.IsPlayingSE(3));
	}
}
