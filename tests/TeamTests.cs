/*
 * Drives the team scenery and its training sceneries through clicks, and checks the Girl level,
 * experience and skill rules directly. OpenTeam starts fresh, unlocks the battle menus and enters
 * the team from bottom button 4. Reopen leaves through Top and comes back, so that changes made
 * straight to Globals, such as scouting a girl, show up in the lists. Battle slots are userData
 * battleMember1 to 3, with 0 marking an empty slot. A girl's level follows her girlExp against
 * GirlsSetting.LVExp.
 */
using com.dornetro.unity.dornetroUnityPlugin2;
using Xunit;

public class TeamTests {
	const string Scroll = "Layout_Team/TeamScroll/";

	static void OpenTeam() {
		Play.Start();
		Play.OpenBattleMenus();
		Play.Click("Layout_FrontPanel/Bottom/bottom_4");
		Assert.Equal("Team", Play.Scenery);
	}

	static void Reopen() {
		Play.Click("Layout_FrontPanel/Bottom/bottom_1");
		Play.Click("Layout_FrontPanel/Bottom/bottom_4");
	}

	[Fact]
	public void MembersGoIntoEmptySlotsAndComeOut() {
		OpenTeam();
		Globals.girlScouted[4] = true;
		Reopen();
		// Only scouted girls get a row, and row 4 sits at y -2380.
		Assert.True(Play.Active(Scroll + "Member_4"));
		Assert.False(Play.Active(Scroll + "Member_5"));
		Assert.Equal(-2380f, Play.Get(Scroll + "Member_4").transform.localPosition.y);
		// All three slots are filled at fresh start, so inserting opens Layout_TeamFull.
		Play.Click(Scroll + "Member_4/team_ButtonInsert");
		Assert.True(Play.Active("Layout_TeamFull"));
		Play.Click("Layout_TeamFull/ButtonClose");
		Assert.False(Play.Active("Layout_TeamFull"));

		// Emptying slot 2 sets it to 0, shows its empty frame and makes girl 2 insertable again;
		// the next insert then fills that free slot.
		Play.Click(Scroll + "SelectedMember2/ButtonRemove");
		Assert.Equal(0, Globals.userData["battleMember2"]);
		Assert.True(Play.Active(Scroll + "SelectedMember2/CharacterBase_Empty"));
		Assert.True(Play.Active(Scroll + "Member_2/team_ButtonInsert"));
		Play.Click(Scroll + "Member_4/team_ButtonInsert");
		Assert.Equal(4, Globals.userData["battleMember2"]);
		Assert.Equal("4_1", Play.Sprite(Scroll + "SelectedMember2/CharacterImage"));
		Assert.True(Play.Active(Scroll + "Member_4/team_CharacterSelected"));
		// The shown attack is the team attack scaled by the current auto-attack percentage and
		// truncated; for example, 1000 with an auto-attack up of 10 shows as 1100.
		int attack = (int)(Girl.GetTeamAttack() * (100f + BattleScript.SkillLevelUtils.currentAutoAttackUp) / 100f);
		Assert.Equal(attack.ToString(), Play.Digits(Scroll + "TeamAttackNumber", "Number_", 19));

		// a member already in the team or a girl not scouted changes nothing
		TeamScript team = (TeamScript)com.dornetro.unityLibraries.LS.Control.scripts["Team"];
		Play.Click(Scroll + "SelectedMember3/ButtonRemove");
		// Girl 4 is already in slot 2 and girl 5 was never scouted, so neither call fills the
		// emptied slot 3.
		team.OnClickInsertBattleMember(4);
		team.OnClickInsertBattleMember(5);
		Assert.Equal(0, Globals.userData["battleMember3"]);
	}

	[Fact]
	public void CostumesAreEquippedAndBought() {
		OpenTeam();
		Play.GiveStones(200);
		// Fresh-start points cannot buy costume 2, so it shows canNotBuy, and tapping its image
		// leaves girlEquip at 0.
		Play.Click(Scroll + "Member_1/CharacterImage");
		Assert.True(Play.Active("Layout_TeamEquip"));
		Assert.True(Play.Active("Layout_TeamEquip/Equip_2/canNotBuy"));
		Play.Click("Layout_TeamEquip/Equip_2/CharacterImage");
		Assert.Equal(0, Globals.girlEquip[1]);
		Play.Click("Layout_TeamEquip/team_PopUp_Peke");
		Assert.False(Play.Active("Layout_TeamEquip"));

		// This total pays for costumes 2 and 3 together, leaving at most 10 points. Buying equips
		// a costume at once, and tapping an owned costume's image switches back to it.
		Globals.totalPoint = 200001500000000;
		Play.Click(Scroll + "Member_1/CharacterImage");
		Play.Click("Layout_TeamEquip/Equip_2/BuyButton");
		Assert.Equal(2, Globals.girlEquip[1]);
		Assert.Equal("1_2", Play.Sprite(Scroll + "SelectedMember1/CharacterImage"));
		Play.Click(Scroll + "Member_1/CharacterImage");
		Play.Click("Layout_TeamEquip/Equip_3/BuyButton");
		Assert.Equal(3, Globals.girlEquip[1]);
		Assert.InRange(Globals.totalPoint, 0UL, 10UL);
		Play.Click(Scroll + "Member_1/CharacterImage");
		Play.Click("Layout_TeamEquip/Equip_2/CharacterImage");
		Assert.Equal(2, Globals.girlEquip[1]);

		Play.Click(Scroll + "Member_1/CharacterImage");
		// Costume 4 is paid in stones through Layout_TeamEquipGet: the 200 stones drop to 50, and
		// equipGet records 1-4.
		Play.Click("Layout_TeamEquip/Equip_4/BuyButton");
		Assert.Equal("1_4", Play.Sprite("Layout_TeamEquipGet/CharacterImage"));
		Play.Click("Layout_TeamEquipGet/ButtonGet");
		Assert.Equal(4, Globals.girlEquip[1]);
		Assert.True(Globals.equipGet["1-4"]);
		Assert.Equal(50, Play.Stones);
		Assert.Equal("1_4", Play.Sprite(Scroll + "Member_1/CharacterImage"));

		Play.GiveStones(100);
		Play.Click(Scroll + "Member_2/CharacterImage");
		Play.Click("Layout_TeamEquip/Equip_4/BuyButton");
		// A server failure on the stone purchase opens the shop's error popup and records nothing.
		dornetroUnityPlugin2Controller.serverDown = true;
		Play.Click("Layout_TeamEquipGet/ButtonGet");
		Assert.True(Play.Active("Layout_ShopError"));
		Assert.False(Globals.equipGet["2-4"]);

		// Girl 10's list shows costume 4 as ButtonGot, and tapping it equips the costume without
		// paying.
		Globals.girlScouted[10] = true;
		Reopen();
		Play.Click(Scroll + "Member_10/CharacterImage");
		Assert.True(Play.Active("Layout_TeamEquip/Equip_4/ButtonGot"));
		Play.Click("Layout_TeamEquip/Equip_4/CharacterImage");
		Assert.Equal(4, Globals.girlEquip[10]);
	}

	[Fact]
	public void SkillPopupShowsTheTeamsSkillUps() {
		OpenTeam();
		Play.Click(Scroll + "team_button_skill");
		Assert.True(Play.Active("Layout_TeamSkill"));
		// These are the fresh team totals: attack 10, tap attack 0, heal 50 and tap heal 50, the
		// same values SkillLevelUtils reports in the last test.
		Assert.Equal("10", Play.Digits("Layout_TeamSkill/Attack", "Number_", 19));
		Assert.Equal("0", Play.Digits("Layout_TeamSkill/TapAttack", "Number_", 19));
		Assert.Equal("50", Play.Digits("Layout_TeamSkill/Heal", "Number_", 19));
		Assert.Equal("50", Play.Digits("Layout_TeamSkill/TapHeal", "Number_", 19));
		Assert.Equal("team_PopUp_skill_nashi", Play.Sprite("Layout_TeamSkill/ExpUP"));
		Play.Click("Layout_TeamSkill/team_PopUp_Peke");
		Assert.False(Play.Active("Layout_TeamSkill"));

		// Scouting girl 10 turns on the ExpUP mark the next time the popup opens, without
		// reopening the team scenery.
		Globals.girlScouted[10] = true;
		Play.Click(Scroll + "team_button_skill");
		Assert.Equal("team_PopUp_skill_ari", Play.Sprite("Layout_TeamSkill/ExpUP"));
		Assert.Equal("team_PopUp_skill_nashi", Play.Sprite("Layout_TeamSkill/DamageOff"));
	}

	[Fact]
	public void TrainingSpendsTheExpOfTheNextLevel() {
		OpenTeam();
		// With 20 exp, level 2 costs 15 and leaves 5. That is below the next cost, so the button
		// turns gray.
		Globals.userData["Exp"] = 20;
		Play.Click(Scroll + "team_ButtonTraining");
		Assert.Equal("Training", Play.Scenery);
		const string Girl1 = "Layout_Training/TrainingScroll/Girl_1/";
		Assert.Equal("15", Play.Digits(Girl1 + "NeedExp", "Number_", 19));
		Play.Click(Girl1 + "ButtonKyouka");
		Assert.Equal(15, Globals.girlExp[1]);
		Assert.Equal(5, Globals.userData["Exp"]);
		Assert.Equal("training_LV_number_2", Play.Sprite(Girl1 + "LV/Number_1"));
		Assert.False(Play.Active(Girl1 + "ButtonKyouka"));
		Assert.True(Play.Active(Girl1 + "ButtonKyouka_gray"));

		// At LVExp[200] girl 2 is at the top level and cannot train; at LVExp[130] girl 3's skill
		// level already shows Max.
		Globals.girlExp[2] = GirlsSetting.LVExp[200];
		Globals.girlExp[3] = GirlsSetting.LVExp[130];
		Play.Click("Layout_Training/TrainingScroll/training_back");
		Play.Click(Scroll + "team_ButtonTraining");
		Assert.True(Play.Active("Layout_Training/TrainingScroll/Girl_2/ButtonKyouka_gray"));
		Assert.True(Play.Active("Layout_Training/TrainingScroll/Girl_3/SkillLV/Max"));
		Play.Back();
		Assert.Equal("Team", Play.Scenery);
	}

	[Fact]
	public void BulkTrainingSpendsAllExpAndShowsTheOutcome() {
		OpenTeam();
		// 100 exp takes girl 1 to level 5 in one step. Before anything is spent, the preview shows
		// that level in red and its attack from LVAttack[1][5].
		Globals.userData["Exp"] = 100;
		Play.Click(Scroll + "team_ButtonTraining");
		Play.Click("Layout_Training/TrainingScroll/training_button_ikkatsu");
		Assert.Equal("TrainingIkkatsu", Play.Scenery);
		const string Girl1 = "Layout_TrainingIkkatsu/IkkatsuScroll/Girl_1/";
		Assert.Equal("training_LV_number_red_5", Play.Sprite(Girl1 + "LVNext/Number_1"));
		Assert.Equal(GirlsSetting.LVAttack[1][5].ToString(), Play.Digits(Girl1 + "Attack", "number_", 7));
		Play.Click(Girl1 + "ikkatsu_button_ikkatsu");
		Assert.Equal(100, Globals.girlExp[1]);
		Assert.Equal(0, Globals.userData["Exp"]);
		Assert.Equal(5, Girl.GetLV(1));
		Assert.True(Play.Active(Girl1 + "ikkatsu_button_ikkatsu_g"));

		// Girl exp 2,000,000,000 plus a pool of 200,000,000 makes 2,200,000,000, which is above
		// int.MaxValue. Training spends only 103,960,172, stopping girl 2 at 2,103,960,172 and
		// leaving 96,039,828 in the pool.
		Globals.girlExp[2] = 2000000000;
		Globals.userData["Exp"] = 200000000;
		Play.Click("Layout_TrainingIkkatsu/IkkatsuScroll/ikkatsu_back");
		Play.Click("Layout_Training/TrainingScroll/training_button_ikkatsu");
		Play.Click("Layout_TrainingIkkatsu/IkkatsuScroll/Girl_2/ikkatsu_button_ikkatsu");
		Assert.Equal(2103960172, Globals.girlExp[2]);
		Assert.Equal(96039828, Globals.userData["Exp"]);
		Play.Back();
		Assert.Equal("Training", Play.Scenery);
	}

	[Fact]
	public void GirlLevelRules() {
		Play.Start();
		// 14 exp is one short of level 2, so the next-level need is 1. At LVExp[200] the level is
		// 200, no more exp is needed, and the skill level is 14.
		Globals.girlExp[1] = 14;
		Assert.Equal(1, Girl.GetLV(1));
		Assert.Equal(1, Girl.GetNextExp(1));
		Globals.girlExp[1] = GirlsSetting.LVExp[200];
		Assert.Equal(200, Girl.GetLV(1));
		Assert.Equal(0, Girl.GetNextExp(1));
		Assert.Equal(14, Girl.GetSkillLV(1));

		Globals.girlExp[2] = 0;
		// GetIkkatsuLV gives the level that girl exp plus the pool would reach: 0 + 75 gives 5,
		// and a very large sum stops at 200.
		Globals.userData["Exp"] = 75;
		Assert.Equal(5, Girl.GetIkkatsuLV(2));
		Globals.girlExp[2] = 2000000000;
		Globals.userData["Exp"] = 2000000000;
		Assert.Equal(200, Girl.GetIkkatsuLV(2));
		Globals.girlExp[2] = GirlsSetting.LVExp[200];
		Globals.girlEquip[2] = 4;
		Assert.Equal(14, Girl.GetIkkatsuSkillLV(2));
		// Emptying slot 1 drops girl 1 from the team attack, leaving girl 2 at level 200 plus girl
		// 3 at level 1.
		Globals.userData["battleMember1"] = 0;
		Assert.Equal((ulong)(GirlsSetting.LVAttack[2][200] + GirlsSetting.LVAttack[3][1]), Girl.GetTeamAttack());
	}

	[Fact]
	public void SkillUpsAddUpOverScoutedGirlsAndTheirLevels() {
		Play.Start();
		BattleScript.SkillLevelUtils.UpdateWithCurrentMemberSkill();
		Assert.Equal(10f, BattleScript.SkillLevelUtils.currentAutoAttackUp);
		Assert.Equal(50f, BattleScript.SkillLevelUtils.currentAutoHealUp);
		// Girls 4 and 14 are scouted but sit in no slot, and girl 1 reaches level 20. The totals
		// then rise to heal 170 and attack 40, while tap attack stays at 0.
		Globals.girlScouted[4] = true;
		Globals.girlScouted[14] = true;
		Globals.girlExp[1] = GirlsSetting.LVExp[20];
		BattleScript.SkillLevelUtils.UpdateWithCurrentMemberSkill();
		Assert.Equal(70f + 100f, BattleScript.SkillLevelUtils.currentAutoHealUp);
		Assert.Equal(10f + 30f, BattleScript.SkillLevelUtils.currentAutoAttackUp);
		Assert.Equal(0f, BattleScript.SkillLevelUtils.currentTapAttackUp);
	}
}
