/*
 * Drives the battle through Play, which steps the game at 60 frames a second, and checks the story
 * events, the fight, winning, losing, running away and continuing. It also calls BattleScript,
 * Sequencer, SkillLevelUtils and EventSetting directly. Each game test begins with Play.Start,
 * which wipes PlayerPrefs and the statics, and then writes Globals fields before it clicks.
 * StartBattle, SkipEvent and FightUntil chain into one path from the bottom bar to a battle
 * result.
 */
using System.Collections.Generic;
using com.dornetro.unity.dornetroUnityPlugin2;
using com.dornetro.unityLibraries;
using Xunit;

public class BattleTests {
	const string UI = "Layout_Battle_UI/";

	/// <summary>
	/// Opens the battle menus when battleOpenFlag is still 0, and sets the points. It then clicks
	/// bottom bar, stage 1, the sub-stage and the battle button in that order, and takes the
	/// low-points caution if it shows.
	/// </summary>
	static void StartBattle(int subStage, ulong points) {
		if (Globals.userData["battleOpenFlag"] == 0) {
			Play.OpenBattleMenus();
		}
		Globals.totalPoint = points;
		// The sub-stage before the target is marked cleared so the target can be picked; for
		// subStage 1 this writes the key "1-0".
		Globals.stageClear["1-" + (subStage - 1)] = true;
		Play.Click("Layout_FrontPanel/Bottom/bottom_5");
		Play.Click("Layout_Field/Field_stage1");
		Play.Click("Layout_Field/SubWindow/Field_sub_" + subStage);
		Play.Click("Layout_Field/SubWindow/Field_sub_button_battle");
		// The caution only appears below 15 points (see FieldTests), so a call with 10 points goes
		// through this branch.
		if (Play.Active("Layout_FieldCaution")) {
			Play.Click("Layout_FieldCaution/Field_caution_go");
		}
		Assert.Equal("Battle", Play.Scenery);
	}

	/// <summary>
	/// Taps until every story line is gone, then waits about 2.1 seconds of frames for the start
	/// animation to hand over to BattleUI.
	/// </summary>
	static void SkipEvent() {
		while (Play.Active(UI + "EventObject")) {
			Play.Click(UI + "EventObject/EventModeTapArea");
		}
		Play.Seconds(2.1f);
		Assert.True(Play.Active(UI + "BattleUI"));
	}

	/// <summary>
	/// Steps one frame at a time for at most 60 × 120 = 7200 frames, two minutes at 60 a second,
	/// and stops early once the layout shows. The assert after the loop fails the test if the
	/// layout never appeared.
	/// </summary>
	static void FightUntil(string layout) {
		for (int i = 0; i < 60 * 120 && !Play.Active(layout); i++) {
			Play.Frames(1);
		}
		Assert.True(Play.Active(layout));
	}

	[Fact]
	public void StoryLinesShowOneAtATimeThenTheBattleStarts() {
		Play.Start();
		StartBattle(1, 1000);
		Assert.True(Play.Active(UI + "EventObject"));
		Assert.Equal("世界征服の第一歩よ！", Play.Get(UI + "EventObject/EventText").GetComponent<UILabel>().text);
		Assert.Equal("event_face_kyouka_ikari", Play.Sprite(UI + "EventObject/EventFace"));
		Assert.True(LS.Sound.IsPlayingSE(2));
		Play.Click(UI + "EventObject/EventModeTapArea");
		Assert.Equal("まずはこの街から…。", Play.Get(UI + "EventObject/EventText").GetComponent<UILabel>().text);
		Play.Click(UI + "EventObject/EventModeTapArea");
		// The second tap reaches the third line and the third tap closes the event. One more frame
		// then brings up the start text, and BattleUI follows after 2.1 seconds.
		Play.Click(UI + "EventObject/EventModeTapArea");
		Assert.False(Play.Active(UI + "EventObject"));
		Play.Frames(1);
		Assert.True(Play.Active(UI + "Anime_Start_Text"));
		Assert.False(Play.Active(UI + "BattleUI"));
		Play.Seconds(2.1f);
		Assert.True(Play.Active(UI + "BattleUI"));
		Assert.False(Play.Active(UI + "Anime_Start_Text"));
	}

	[Fact]
	public void MembersAttackTheEnemyHitsBackAndTapsHelp() {
		Play.Start();
		Globals.itemLv[1] = 20;
		Counter.ReCalculationPps();
		StartBattle(2, 1000);
		Assert.False(Play.Active(UI + "EventObject"));
		// The enemy HP is read from 19 digit sprites, most significant first, before the fight
		// begins.
		Assert.Equal("4210", Play.Digits("Layout_Battle/EnemyHP", "Number_", 19));
		Play.Seconds(1.3f);
		Assert.True(Play.Active(UI + "Anime_Start_Text"));
		Play.Seconds(2.1f);
		Assert.True(Play.Active(UI + "BattleUI"));
		Play.Seconds(1);
		ulong enemy = ulong.Parse(Play.Digits("Layout_Battle/EnemyHP", "Number_", 19));
		// The checks use ranges rather than exact values, because damage and the meter width
		// depend on how many frames have passed.
		Assert.InRange(enemy, 3000UL, 4100UL);
		Assert.InRange(ulong.Parse(Play.Digits("Layout_Battle/SelfHP", "Number_", 19)), 900UL, 999UL);
		Assert.InRange(Play.Get("Layout_Battle/EnemyHpMater").GetComponent<UISprite>().width, 390, 540);

		Play.Click(UI + "BattleUI/TapArea");
		Assert.True(Play.Active("Layout_Battle/TapAttackPoints"));
		Assert.StartsWith("battle_attacknum_", Play.Sprite("Layout_Battle/TapAttackPoints/num1"));
		Assert.True(Play.Active("Layout_Battle/HealPoints"));

		Play.Seconds(5);
		// Only the first 19 characters are compared, which is exactly the length of
		// "battle_healKirakira", so a suffix on the sprite name still passes.
		Assert.Equal("battle_healKirakira", Play.Sprite("battle_healKirakira").Substring(0, 19));
		Assert.True(Play.Get("Layout_Battle_UI/ThrowableItems").transform.childCount >= 100);

		// Each tap moves the speed toggle one step in the cycle 2, 4, 1.
		string[] speeds = { "speed_2", "speed_4", "speed_1" };
		foreach (string speed in speeds) {
			Play.Click(UI + "BattleUI/BattleSpeedToggleButton");
			Assert.Equal(speed, Play.Sprite(UI + "BattleUI/BattleSpeedToggleButton"));
		}
	}

	[Fact]
	public void WinningClearsTheStageAndGivesExp() {
		Play.Start();
		StartBattle(1, 1000);
		SkipEvent();
		FightUntil("Layout_BattleWin");
		Assert.True(Globals.stageClear["1-1"]);
		Assert.Equal(32, Globals.userData["Exp"]);
		Assert.Equal("32", Play.Digits("Layout_BattleWin/Exp_Sum", "Number_", 9));
		Assert.True(Play.Active("Layout_BattleWin/Exp_Bonus"));
		Assert.True(Globals.totalPoint < 1000);
		Assert.True(Globals.totalPoint > 800);

		Play.Click("Layout_BattleWin/Battle_sns");
		Assert.True(Play.Logged("sendPlaneTextIntent(com.unity3d.player.UnityPlayerActivity, 世界征服はじめました"));
		// The first OK in the first 1.1 seconds keeps the Battle scene. The second OK, after the
		// wait, opens the reward layout.
		Play.Click("Layout_BattleWin/Battle_win_ok");
		Assert.Equal("Battle", Play.Scenery);
		Play.Seconds(1.1f);
		Play.Click("Layout_BattleWin/Battle_win_ok");
		Assert.True(Play.Active("Layout_BattleGet"));
		Assert.Equal("get_1_1", Play.Sprite("Layout_BattleGet/get"));
		Play.Click("Layout_BattleGet/Battle_win_ok");
		Assert.Equal("Field", Play.Scenery);

		// a second clear has no bonus and goes back to the field; training is one tap away
		Play.Click("Layout_Field/Field_stage1");
		// The first clear ended on the field, so this second run starts there without StartBattle.
		Play.Click("Layout_Field/SubWindow/Field_sub_1");
		Play.Click("Layout_Field/SubWindow/Field_sub_button_battle");
		SkipEvent();
		FightUntil("Layout_BattleWin");
		Assert.False(Play.Active("Layout_BattleWin/Exp_Bonus"));
		Play.Seconds(1.1f);
		Play.Click("Layout_BattleWin/Battle_win_training");
		Assert.Equal("Training", Play.Scenery);
	}

	[Fact]
	public void LosingOrRunningAwayAndContinuing() {
		Play.Start();
		Globals.itemLv[1] = 50;
		Counter.ReCalculationPps();
		StartBattle(2, 1000);
		Play.Seconds(6);
		Play.Click(UI + "BattleUI/Battle_runaway");
		Assert.True(Play.Active("Layout_BattleRunaway"));
		Play.Click("Layout_BattleRunaway/Battle_runaway_no");
		Assert.False(Play.Active("Layout_BattleRunaway"));
		Play.Click(UI + "BattleUI/Battle_runaway");
		Play.Click("Layout_BattleRunaway/Battle_runaway_yes");
		Assert.True(Play.Active("Layout_BattleLose"));
		int exp = Globals.userData["Exp"];
		Assert.InRange(exp, 1, 22);
		Assert.Equal(exp.ToString(), Play.Digits("Layout_BattleLose/Exp_Get", "Number_", 9));

		// Sixty stones pay for one continue and leave 10 (60 → 10), which the next assert checks.
		Play.GiveStones(60);
		Play.Seconds(1.1f);
		Play.Click("Layout_BattleLose/Battle_lose_continue");
		Assert.True(Play.Active("Layout_BattleContinue"));
		Assert.Equal("60", Play.Digits("Layout_BattleContinue/StoneCount", "Number_", 5));
		Play.Click("Layout_BattleContinue/Battle_continue_buy");
		Assert.False(Play.Active("Layout_BattleLose"));
		Assert.Equal(10, Play.Stones);
		Assert.True(BattleScript.continueFlag);
		Play.Seconds(2.1f);
		Assert.True(Play.Active(UI + "BattleUI"));

		Play.Click(UI + "BattleUI/Battle_runaway");
		Play.Click("Layout_BattleRunaway/Battle_runaway_yes");
		Play.Seconds(1.1f);
		Play.Click("Layout_BattleLose/Battle_lose_continue");
		// Only 10 stones are left, so the second continue opens the not-enough popup instead of
		// resuming.
		Play.Click("Layout_BattleContinue/Battle_continue_buy");
		Assert.True(Play.Active("Layout_BattleTarinai"));
		Play.Click("Layout_BattleTarinai/stonePopup_tarinai_peke");
		Assert.False(Play.Active("Layout_BattleTarinai"));
		Play.Click("Layout_BattleLose/Battle_lose_runaway");
		Assert.Equal("Field", Play.Scenery);

		// with too few points the enemy wins, and the lost HP is paid from them
		Globals.itemLv[1] = 0;
		Counter.ReCalculationPps();
		// With 10 points the caution appears and StartBattle accepts it. With item 1 back at level
		// 0, the fight ends in a loss that takes the points to 0.
		StartBattle(2, 10);
		FightUntil("Layout_BattleLose");
		Assert.Equal(0UL, Globals.totalPoint);
	}

	[Fact]
	public void UnittestReportsHealsForBothPps() {
		Play.Start();
		string report = BattleScript.Unittest();
		Assert.Contains("【正常想定値のテスト】", report);
		Assert.Contains("10,000", report);
		Assert.Contains("106,971,956,480", report);
	}

	[Fact]
	public void SequencerRunsInOrderAndCanBeForcedPausedAndResumed() {
		Sequencer.Reset();
		List<string> done = new List<string>();
		Sequencer.Add("a", 1f, () => done.Add("first"));
		Sequencer.Add("a", 1f, () => done.Add("second"));
		for (float t = 0; t <= 1.5f; t += 0.1f) {
			Sequencer.Update(t);
		}
		Assert.Equal(new[] { "first" }, done);
		Sequencer.Pause("a");
		for (float t = 1.5f; t <= 4f; t += 0.1f) {
			Sequencer.Update(t);
		}
		Assert.Single(done);
		Sequencer.Resume("a");
		for (float t = 4f; t <= 6f; t += 0.1f) {
			Sequencer.Update(t);
		}
		Assert.Equal(new[] { "first", "second" }, done);

		Sequencer.Add("b", 5f, () => done.Add("third"));
		Sequencer.Add("b", 5f, () => done.Add("fourth"));
		Sequencer.Update(10f);
		// Forcing tag "b" runs both of its pending steps on the next Update. IsFinished still
		// answers false for "b" afterwards, and for the default tag after the untagged force.
		Sequencer.SetForceFinish("b");
		Sequencer.Update(10.1f);
		Assert.Equal(new[] { "first", "second", "third", "fourth" }, done);
		Assert.False(Sequencer.IsFinished("b"));
		Sequencer.SetForceFinish();
		Assert.False(Sequencer.IsFinished("DEFAULT_TAG"));
	}

	[Fact]
	public void SkillLevelRulesForEnemyAttackAndExp() {
		Play.Start();
		Globals.battleStage = 1;
		Globals.battleSubStage = 1;
		Assert.Equal(5UL, BattleScript.SkillLevelUtils.GetEnemyAttackWithGuardPointSkill());
		Assert.Equal(22, BattleScript.SkillLevelUtils.GetExperienceWithUpSkill());
		Globals.girlScouted[10] = true;
		Globals.girlScouted[11] = true;
		BattleScript.SkillLevelUtils.UpdateWithCurrentMemberSkill();
		Assert.Equal(4UL, BattleScript.SkillLevelUtils.GetEnemyAttackWithGuardPointSkill());
		Assert.Equal(28, BattleScript.SkillLevelUtils.GetExperienceWithUpSkill());
		Assert.Equal(13, BattleScript.SkillLevelUtils.GetBonusExperienceWithUpSkill());
		Assert.Null(EventSetting.GetEvent(1, 2));
		Assert.Equal(3, EventSetting.GetEvent(1, 1).Length);
	}
}
