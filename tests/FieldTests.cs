/*
 * Tests the world map. The sub-stage window follows the "stage-sub" keys in Globals.stageClear,
 * and the second map holds stages 11 to 20. A battle needs at least one member and warns below 15
 * points. OpenField starts the game fresh and opens the bottom-bar field on each call, so every
 * use resets all state.
 */
using Xunit;

public class FieldTests {
	static void OpenField() {
		Play.Start();
		Play.OpenBattleMenus();
		Play.Click("Layout_FrontPanel/Bottom/bottom_5");
		Assert.Equal("Field", Play.Scenery);
	}

	[Fact]
	public void FieldOneOpensStagesAndSubStages() {
		OpenField();
		Assert.False(Play.Active("Layout_Field/Field_stage2"));
		Assert.False(Play.Active("Layout_Field/Field_move_stage"));
		Assert.False(Play.Active("Layout_Field/SubWindow"));
		// With "1-1" cleared, opening stage 1 selects sub-stage 2 as current. Sub 3 shows only its
		// off image, and sub 1 gets a clear mark.
		Globals.stageClear["1-1"] = true;
		Play.Click("Layout_Field/Field_stage1");
		Assert.True(Play.Active("Layout_Field/SubWindow"));
		Assert.Equal(2, Globals.battleSubStage);
		Assert.True(Play.Active("Layout_Field/SubWindow/Field_now_2"));
		Assert.True(Play.Active("Layout_Field/SubWindow/Field_sub_2"));
		Assert.False(Play.Active("Layout_Field/SubWindow/Field_sub_3"));
		Assert.True(Play.Active("Layout_Field/SubWindow/Field_off_3"));
		Assert.True(Play.Active("Layout_Field/SubWindow/Field_sub_clear_1"));
		Assert.Equal("Field_sub_text_1", Play.Sprite("Layout_Field/SubWindow/StageNumber"));
		Play.Click("Layout_Field/SubWindow/Field_sub_1");
		Assert.True(Play.Active("Layout_Field/SubWindow/Field_now_1"));
		Assert.False(Play.Active("Layout_Field/SubWindow/Field_now_2"));
		// Tapping the dummy area outside the window closes it.
		Play.Click("Layout_Field/SubWindow/dummy");
		Assert.False(Play.Active("Layout_Field/SubWindow"));
		// The field reads stageClear when it opens, so stage 2 appears only after leaving and
		// coming back.
		Play.Click("Layout_FrontPanel/Bottom/bottom_1");
		Play.Click("Layout_FrontPanel/Bottom/bottom_5");
		Assert.True(Play.Active("Layout_Field/Field_stage2"));

		string[][] moves = {
			new[] { "Layout_Field/Field_button_team", "Team" }, new[] { "Layout_Field/Field_button_training", "Training" },
		};
		foreach (string[] move in moves) {
			Play.Click(move[0]);
			Assert.Equal(move[1], Play.Scenery);
			Play.Click("Layout_FrontPanel/Bottom/bottom_5");
		}
		Play.Click("Layout_Field/Field_stage1");
		Play.Click("Layout_Field/SubWindow/Field_shop");
		Assert.Equal("Shop", Play.Scenery);
		Play.Click("Layout_FrontPanel/Bottom/bottom_5");
		// After the shop and a return to the field, Back goes to Top.
		Play.Back();
		Assert.Equal("Top", Play.Scenery);
	}

	[Fact]
	public void FieldTwoHoldsStagesElevenToTwenty() {
		OpenField();
		Globals.stageClear["10-1"] = true;
		Globals.stageClear["11-1"] = true;
		Play.Click("Layout_FrontPanel/Bottom/bottom_1");
		Play.Click("Layout_FrontPanel/Bottom/bottom_5");
		Play.Click("Layout_Field/Field_move_stage");
		Assert.Equal("Field2", Play.Scenery);
		Assert.True(Play.Active("Layout_Field2/Field2_stage2"));
		Assert.False(Play.Active("Layout_Field2/Field2_stage3"));
		Play.Click("Layout_Field2/Field2_stage2");
		Assert.Equal(12, Globals.battleStage);
		Assert.Equal("Field2_sub_text_2", Play.Sprite("Layout_Field2/SubWindow/StageNumber"));
		// Back from the second map returns to the first, and so does its own move button.
		Play.Back();
		Assert.Equal("Field", Play.Scenery);
		Play.Click("Layout_Field/Field_move_stage");
		Play.Click("Layout_Field2/Field2_move_stage");
		Assert.Equal("Field", Play.Scenery);
	}

	[Fact]
	public void BattleNeedsAMemberAndWarnsOfFewPoints() {
		OpenField();
		// With all three battle slots at 0 the battle button shows an error instead of starting,
		// and its team button leads to Team.
		for (int i = 1; i <= 3; i++) {
			Globals.userData["battleMember" + i] = 0;
		}
		Play.Click("Layout_Field/Field_stage1");
		Play.Click("Layout_Field/SubWindow/Field_sub_button_battle");
		Assert.True(Play.Active("Layout_FieldError"));
		Play.Click("Layout_FieldError/Peke");
		Assert.False(Play.Active("Layout_FieldError"));
		Play.Click("Layout_Field/SubWindow/Field_sub_button_battle");
		Play.Click("Layout_FieldError/Button_team");
		Assert.Equal("Team", Play.Scenery);

		Globals.userData["battleMember1"] = 1;
		// 14 points shows the caution and 15 does not, so the threshold is 15.
		Globals.totalPoint = 14;
		Play.Click("Layout_FrontPanel/Bottom/bottom_5");
		Play.Click("Layout_Field/Field_stage1");
		Play.Click("Layout_Field/SubWindow/Field_sub_button_battle");
		Assert.True(Play.Active("Layout_FieldCaution"));
		Play.Click("Layout_FieldCaution/Field_caution_cancel");
		Assert.False(Play.Active("Layout_FieldCaution"));
		Globals.totalPoint = 15;
		Play.Click("Layout_Field/SubWindow/Field_sub_button_battle");
		Assert.Equal("Battle", Play.Scenery);
		Assert.False(Play.Active("Layout_FieldCaution"));

		// A fresh start restores the default members, so at 14 points only the caution stands in
		// the way, and go enters the battle.
		OpenField();
		Globals.totalPoint = 14;
		Play.Click("Layout_Field/Field_stage1");
		Play.Click("Layout_Field/SubWindow/Field_sub_button_battle");
		Play.Click("Layout_FieldCaution/Field_caution_go");
		Assert.Equal("Battle", Play.Scenery);
	}
}
