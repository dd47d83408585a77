/*
 * Builds and refreshes the team screen: a scrolling list of scouted girls, three battle slots,
 * team attack totals, and popups for skills, costume changes and costume purchases. Initialize
 * runs once. It clones one list entry per girl from a hidden template and wires every button.
 * OnChangeScenery runs on each visit: it closes leftover popups and calls SetMemberList, which
 * redraws everything from Globals. Handlers edit the battle slots in Globals.userData,
 * Globals.girlEquip and Globals.equipGet, then call SetMemberList again so the screen follows the
 * data. The static equipmentGirl links OpenEquipWindow to the purchase handlers and EquipChange,
 * and gentlemanStoneInited limits stone-count loading to one request per visit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static com.dornetro.unityLibraries.LS;


/// <summary>
/// 「チーム」シーンの表示、動作
/// </summary>
public class TeamScript : SceneryBase , ISceneryBase {

	// メンバー一覧のスクロールビューへのドラッグスクロールビューコンポーネント
	UIDragScrollView dragScrollView;
	// メンバー一覧の部分
	public static GameObject[] memberList = new GameObject[16];
	// 選択中の３人の攻撃力の数字表示
	public static UISprite[] teamAttackUS   = new UISprite[20];
	/// <summary>
	/// Comma sprites for the team attack total. Initialize fills indices 1 to 6 and index 0 stays
	/// null, the same 1-based layout as the 19 digit sprites in teamAttackUS.
	/// </summary>
	public static UISprite[] teamAttackCommaUS  = new UISprite[7];
	/// <summary>
	/// Digit sprites for the tap attack total, taken from TeamTapAttackNumber and laid out like
	/// teamAttackUS.
	/// </summary>
	public static UISprite[] teamTapAttackUS  = new UISprite[20];
	/// <summary>
	/// Comma sprites for the tap attack total, indices 1 to 6.
	/// </summary>
	public static UISprite[] teamTapAttackCommaUS = new UISprite[7];
	// コスチューム切り替え画面で現在選択中の女の子は誰か
	public static int equipmentGirl = 1;

	// 紳士の石の残り個数等の情報を読み込み済みならtrue
	public static bool gentlemanStoneInited = false;

	// 各女の子のキャラクター名
	static Dictionary<int, string> forAnalytics = new Dictionary<int, string>();

	/// <summary>
	/// Only forwards the layout name to SceneryBase; all scene setup waits for Initialize.
	/// </summary>
	public TeamScript(string layoutName) : base(layoutName)
	{
	}

	/// <summary>
	/// 「シーン」の一回のみの初期化。
	/// </summary>
	public void Initialize()
	{
		// Keys 1 to 9 map girl numbers to the labels sent with costume purchase analytics events;
		// girls 10 to 15 get no entry here.
		forAnalytics[1] = "kaoru";
		forAnalytics[2] = "tendou";
		forAnalytics[3] = "mi-tan";
		forAnalytics[4] = "angel";
		forAnalytics[5] = "airis";
		forAnalytics[6] = "azuki";
		forAnalytics[7] = "peter";
		forAnalytics[8] = "sabaN";
		forAnalytics[9] = "kagura";

		// Every button below gets its own UIDragScrollView pointing at this dummy's scroll view,
		// so a drag that starts on a button still scrolls the list.
		dragScrollView = Find("TeamScroll/dummy").GetComponent<UIDragScrollView>();
		// Girls are numbered 1 to 15 and memberList index 0 is never used; the same numbers build
		// the skill and character sprite names.
		for (int i = 1; i <= 15; ++i) {
			// メンバー一覧の各女の子パーツをinstantiateで複製
			memberList[i] = GameObject.Instantiate(Find("TeamScroll/Member_base")) as GameObject;
			// TeamScrollの子として配置
			memberList[i].transform.parent = Find("TeamScroll").transform;
			// Unique names keep the clones apart under TeamScroll, since each one starts as a copy
			// of Member_base.
			memberList[i].name = "Member_" + i;

			// スキルアイコンを設定
			ImageUtils.ChangeSprite(memberList[i].transform.Find("Skill"), "skill_" + i);

			// 待機に入れるボタンに対応する関数を設定
			int copy_i = i;
			// copy_i is a new variable on each pass, so each delegate keeps its own girl number. A
			// C# for loop shares one i across passes, so capturing i directly would leave every
			// button seeing 16 after the loop ends.
			ClickEvent.SetOnClickEvent(memberList[i].transform.Find("team_ButtonInsert"), delegate() {OnClickInsertBattleMember(copy_i);} );

			// ドラッグスクロールビューコンポーネントを「待機に入れるボタン」に追加
			memberList[i].transform.Find("team_ButtonInsert").gameObject.AddComponent<UIDragScrollView>().scrollView = dragScrollView.scrollView;

			// 女の子のキャラクター画像をタップした時の関数を設定
			ClickEvent.SetOnClickEvent(memberList[i].transform.Find("CharacterImage"), delegate() {
				// AdOffBought 0 means ad removal was not bought, and only then is the icon ad
				// touched. It is hidden while the costume popup is open; the popup's close button
				// and EquipChange show it again.
				if (Globals.userData["AdOffBought"] == 0)
				{
					AdManager.GetInstance().Get("IMobileIconAd").Hide();
				}
				// Opens the costume window for this entry's own girl number, fixed at setup.
				OpenEquipWindow(copy_i);
			} );

			// ドラッグスクロールビューコンポーネントを「キャラクター画像」に追加
			memberList[i].transform.Find("CharacterImage").gameObject.AddComponent<UIDragScrollView>().scrollView = dragScrollView.scrollView;
		}

		// Member_baseは複製元のベースパーツなので非表示状態にする
		Hide("TeamScroll/Member_base");


		// 攻撃力のカンマ区切り表示で使う数字を用意

		for (int i = 1; i <= 19; ++i) {
			// Digit sprites 1 to 19 for both totals; SetMemberList passes these arrays with the
			// count 19.
			teamAttackUS[i] = Find("TeamScroll/TeamAttackNumber/Number_" + i).GetComponent<UISprite>();
			teamTapAttackUS[i] = Find("TeamScroll/TeamTapAttackNumber/Number_" + i).GetComponent<UISprite>();
		}
		for (int i = 1; i <= 6; ++i) {
			// Comma sprites 1 to 6, passed with the count 6.
			teamAttackCommaUS[i] = Find("TeamScroll/TeamAttackNumber/Comma_" + i).GetComponent<UISprite>();
			teamTapAttackCommaUS[i] = Find("TeamScroll/TeamTapAttackNumber/Comma_" + i).GetComponent<UISprite>();
		}

		// 「選ばれている３人」の部分
		for (int i = 1; i <= 3; ++i) {
			// Per-slot copy, for the same closure reason as copy_i in the member loop.
			int copy_i = i;

			// 「外す」ボタンに対応する関数を設定
			ClickEvent.SetOnClickEvent(Find("TeamScroll/SelectedMember" + i + "/ButtonRemove"), delegate () {
				// ランダムでボイスを再生
				if(UnityEngine.Random.Range(0,  2) == 0 ) {
					// Integer Random.Range excludes its upper bound, so this picks voice 59 or 60,
					// and the other branch picks 62 or 63.
					FaceAnimation.PlayVoice_k(UnityEngine.Random.Range(59, 61));
				} else {
					FaceAnimation.PlayVoice_c(UnityEngine.Random.Range(62, 64));
				}

				// Setting the slot to 0 marks it empty. The other slots keep their girls, and the
				// next insert fills the lowest-numbered empty slot.
				Globals.userData["battleMember" + copy_i] = 0;
				// Redraws at once so the slot shows the empty placeholder and the girl's list
				// entry gets its insert button back.
				SetMemberList();
			}, UIButtonMessage.Trigger.OnClick);

			// ドラッグスクロールビューコンポーネントを「外すボタン」に追加
			Find("TeamScroll/SelectedMember" + i + "/ButtonRemove").gameObject.AddComponent<UIDragScrollView>().scrollView = dragScrollView.scrollView;

			// 女の子のキャラクター画像をタップした時の関数を設定
			ClickEvent.SetOnClickEvent(Find("TeamScroll/SelectedMember" + i + "/CharacterImage"), delegate () {
				if (Globals.userData["AdOffBought"] == 0)
				{
					AdManager.GetInstance().Get("IMobileIconAd").Hide();
				}
				// Reads the slot's girl when tapped rather than at setup, because a slot's
				// occupant changes over time.
				OpenEquipWindow(Globals.userData["battleMember" + copy_i]);
			}, UIButtonMessage.Trigger.OnClick );

			// ドラッグスクロールビューコンポーネントを「キャラクター画像」に追加
			Find("TeamScroll/SelectedMember" + i + "/CharacterImage").gameObject.AddComponent<UIDragScrollView>().scrollView = dragScrollView.scrollView;
		}

		// 「トレーニング」ボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Find("TeamScroll/team_ButtonTraining"), delegate () {Control.changeSencery("Training");}, UIButtonMessage.Trigger.OnClick);
		// Lets drags that start on the training button scroll the list.
		Find("TeamScroll/team_ButtonTraining").AddComponent<UIDragScrollView>().scrollView = dragScrollView.scrollView;

		// 「メンバーがいっぱいです」ポップアップ上の「×」のボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Control.subLayouts["TeamFull"].transform.Find("ButtonClose"), delegate () {
			// Only hides the full-team popup; the slots are left unchanged.
			Control.subLayouts["TeamFull"].SetActive(false);
		});

		// 「衣装切り替え」ポップアップ上の「×」ボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Control.subLayouts["TeamEquip"].transform.Find("team_PopUp_Peke"), delegate () {
			if (Globals.userData["AdOffBought"] == 0)
			{
				// Closing the costume popup restores the icon ad that opening it hid.
				AdManager.GetInstance().Get("IMobileIconAd").Show();
			}
			Control.subLayouts["TeamEquip"].SetActive(false);
		});



		// 「ショップ」ボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Find("TeamScroll/team_ButtonTeam"), delegate () {
			// The button named team_ButtonTeam switches to the Shop scenery; SetMemberList moves
			// it below the last shown member.
			Control.changeSencery("Shop");
		}, UIButtonMessage.Trigger.OnClick);


		// 「現在のキャラのスキル」ボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Find("TeamScroll/team_button_skill"), delegate () {
			if (Globals.userData["AdOffBought"] == 0)
			{
				// Hides the icon ad while the skill popup is open; the popup's close button shows
				// it again.
				AdManager.GetInstance().Get("IMobileIconAd").Hide();
			}
			// Recomputes the skill bonuses from the current battle members before reading them, so
			// slot changes made since the last refresh count. The (int) casts below drop
			// fractions, so a bonus of 12.7 shows as 12.
			BattleScript.SkillLevelUtils.UpdateWithCurrentMemberSkill();
			//攻撃力
			ImageUtils.SetImageNumbersReadableAir((int)BattleScript.SkillLevelUtils.currentAutoAttackUp, Control.subLayouts["TeamSkill"].transform.Find("Attack"));
			//ため攻撃力
			ImageUtils.SetImageNumbersReadableAir((int)BattleScript.SkillLevelUtils.currentTapAttackUp, Control.subLayouts["TeamSkill"].transform.Find("TapAttack"));
			//回復量
			ImageUtils.SetImageNumbersReadableAir((int)BattleScript.SkillLevelUtils.currentAutoHealUp, Control.subLayouts["TeamSkill"].transform.Find("Heal"));
			//ため回復量
			ImageUtils.SetImageNumbersReadableAir((int)BattleScript.SkillLevelUtils.currentTapHealUp, Control.subLayouts["TeamSkill"].transform.Find("TapHeal"));

			//獲得経験値
			if (BattleScript.SkillLevelUtils.currentExperienceUp == 0f)
			{
				// A zero experience bonus shows the team_PopUp_skill_nashi sprite and any other
				// value shows team_PopUp_skill_ari; the guard bonus below follows the same rule.
				ImageUtils.ChangeSprite(Control.subLayouts["TeamSkill"].transform.Find("ExpUP"), "team_PopUp_skill_nashi");
			}
			else
			{
				ImageUtils.ChangeSprite(Control.subLayouts["TeamSkill"].transform.Find("ExpUP"), "team_PopUp_skill_ari");
			}

			//与ダメージ
			if (BattleScript.SkillLevelUtils.currentGuardUp == 0f)
			{
				ImageUtils.ChangeSprite(Control.subLayouts["TeamSkill"].transform.Find("DamageOff"), "team_PopUp_skill_nashi");
			}
			else
			{
				ImageUtils.ChangeSprite(Control.subLayouts["TeamSkill"].transform.Find("DamageOff"), "team_PopUp_skill_ari");
			}

			// Shown only after every field is filled, so the popup never appears with stale
			// numbers.
			Control.subLayouts["TeamSkill"].SetActive(true);
			}, UIButtonMessage.Trigger.OnClick);

		// 「現在のキャラのスキル」ポップアップ上の「×」ボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Control.subLayouts["TeamSkill"].transform.Find("team_PopUp_Peke"), delegate () {
			if (Globals.userData["AdOffBought"] == 0)
			{
				AdManager.GetInstance().Get("IMobileIconAd").Show();
			}
			// Hides the skill popup after restoring the icon ad.
			Control.subLayouts["TeamSkill"].SetActive(false);
		});

		// 「衣装切り替えの着せ替えポップアップの各衣装」に対応する関数を設定
		for (int i = 1; i <= 4; ++i) {
			int copy_i = i;
			// Each of the four costume tiles calls EquipChange, which does nothing for a costume
			// other than 1 that is not owned.
			ClickEvent.SetOnClickEvent(Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/CharacterImage"), delegate() {EquipChange(copy_i);} );
		}

		// 「衣装２をポイントで購入する」ボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Control.subLayouts["TeamEquip"].transform.Find("Equip_2/BuyButton"), delegate () {
			// Costume 2 costs 1,500,000,000 points. The check is repeated here because the
			// button's visibility was decided when the window opened.
			if (Globals.totalPoint < 1500000000ul) {
				return;
			}
			// The subtraction happens only after the check, so the unsigned total cannot wrap
			// below zero.
			Globals.totalPoint -= 1500000000ul;
			// Owned-costume keys are girl number, dash, costume number; for example, girl 3
			// costume 2 is "3-2". The flag must be set before EquipChange, which rejects unowned
			// costumes.
			Globals.equipGet[equipmentGirl + "-2"] = true;
			EquipChange(2);
			// The event label joins the girl's name with the costume number; for example, girl 2
			// gives "tendou-2".
			dornetroUnityPlugin2.sendGoogleAnalyticsEvent("director", "costume", forAnalytics[equipmentGirl] + "-2");
		});

		// 「衣装３をポイントで購入する」ボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Control.subLayouts["TeamEquip"].transform.Find("Equip_3/BuyButton"), delegate () {
			// Costume 3 costs 200,000,000,000,000 points and follows the same check, deduct, mark,
			// equip order as costume 2.
			if (Globals.totalPoint < 200000000000000ul) {
				return;
			}
			Globals.totalPoint -= 200000000000000ul;
			Globals.equipGet[equipmentGirl + "-3"] = true;
			EquipChange(3);
			dornetroUnityPlugin2.sendGoogleAnalyticsEvent("director", "costume", forAnalytics[equipmentGirl] + "-3");
		});

		// 「衣装４を紳士の石で購入する」ボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Control.subLayouts["TeamEquip"].transform.Find("Equip_4/BuyButton"), delegate () {
			// 女の子の番号に応じたアトラスを設定
			if (equipmentGirl <= 8) {
				// Girls 1 to 8 are drawn from the Girls_1 atlas and later girls from Girls_2; the
				// same split is used everywhere in this class.
				Control.subLayouts["TeamEquipGet"].transform.Find("CharacterImage").GetComponent<UISprite>().atlas = GameObject.Find("Textures").transform.Find("Girls_1").GetComponent<UIAtlas>();
			} else {
				Control.subLayouts["TeamEquipGet"].transform.Find("CharacterImage").GetComponent<UISprite>().atlas = GameObject.Find("Textures").transform.Find("Girls_2").GetComponent<UIAtlas>();
			}
			// The preview sprite is the girl number plus "_4"; for example, girl 5 gives "5_4".
			ImageUtils.ChangeSprite(Control.subLayouts["TeamEquipGet"].transform.Find("CharacterImage"), equipmentGirl + "_4");
			// Opens only the confirmation popup; stones are spent when its ButtonGet is tapped.
			Control.subLayouts["TeamEquipGet"].SetActive(true);
		});

		// 「紳士の石確認用のポップアップ」のキャンセルボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Control.subLayouts["TeamEquipGet"].transform.Find("stonePopup_get_peke"), delegate () {
			Control.subLayouts["TeamEquipGet"].SetActive(false);
		});

		// 「紳士の石確認用のポップアップ」の入手ボタンに対応する関数を設定
		ClickEvent.SetOnClickEvent(Control.subLayouts["TeamEquipGet"].transform.Find("ButtonGet"), delegate {
			// Asks to spend 150 stones under an identifier such as "Equip_3-4". The first delegate
			// is the success path and the second shows ShopError.
			GentlemanStone.UseStone(150, "Equip_" + equipmentGirl + "-4", delegate () {
				Control.subLayouts["TeamEquipGet"].SetActive(false);
				Globals.equipGet[equipmentGirl + "-4"] = true;
				// Clearing the flag makes the next OpenEquipWindow reload the stone count, which
				// has just changed.
				TeamScript.gentlemanStoneInited = false;
				// Runs after the owned flag is set, so EquipChange accepts costume 4 and closes
				// the costume window.
				EquipChange(4);
				
				dornetroUnityPlugin2.sendGoogleAnalyticsEvent("director", "costume", forAnalytics[equipmentGirl] + "-4");
				}, delegate () {
				Control.subLayouts["ShopError"].SetActive(true);
				}
			);
		});
	}

	/// <summary>
	/// このシーンに遷移したときにこのシーンで使うデータの読み込みなどを行う
	/// </summary>
	public void OnChangeScenery()
	{

		// 広告非表示を購入していなければアイコン広告を表示する
		if (Globals.userData["AdOffBought"] == 0) {
			AdManager ad = AdManager.GetInstance();
			// The icon ad is shown and then moved to (0, -356) for this screen only when ad
			// removal was not bought.
			ad.ShowSelect("IMobileIconAd");
			ad.Get("IMobileIconAd").Move( 0, -356 );
		}

		// ポップアップを閉じておく
		Control.subLayouts["TeamEquip"].SetActive(false);
		// Both popups are closed so one left open on an earlier visit does not reappear.
		Control.subLayouts["TeamFull"].SetActive(false);

		// 戻るキーが押された時にトップに遷移する
		Control.SetBackKeyEvent(() => {
			// On this screen the back key leads to the Top scenery.
			Control.changeSencery("Top");
		});

		// 前面パネルを表示する
		Control.subLayouts["FrontPanel"].SetActive(true);
			// Both front panels are turned on for this screen.
			Control.subLayouts["FrontPanel_point"].SetActive(true);



		// Forces a stone-count reload the first time a costume window opens on this visit.
		gentlemanStoneInited = false;
		// Draws the whole screen from the current Globals data.
		SetMemberList();

		// BGMを再生
		Sound.PlayBGM("Sound/normal", true, 0.4f);
	}

	/// <summary>
	/// 毎フレーム呼ばれる関数
	/// </summary>
	public void Loop()
	{

	}

	/// <summary>
	/// メンバー一覧の女の子の一覧情報の表示を更新する
	/// </summary>
	public void SetMemberList()
	{

		// 獲得済みの経験値表示
		ImageUtils.SetImageNumbersReadableAir(Globals.userData["Exp"], Find("TeamScroll/ExpNumber"), ImageUtils.ImageNumbersAlign.Right);

		// スキル獲得に応じて増加する「ちから」「ためちから」「かいふく」「ためかいふく」の倍率を読み込み
		BattleScript.SkillLevelUtils.UpdateWithCurrentMemberSkill();

		// 攻撃力の数値表示を更新
		Utils.SetImageNumbersWithComma((int)(Girl.GetTeamAttack() * (100f + BattleScript.SkillLevelUtils.currentAutoAttackUp) / 100f)
			,TeamScript.teamAttackUS
			,"team_DataNumber"
			,19
			,TeamScript.teamAttackCommaUS
			,"team_DataNumber_comma"
			,6
		);
		// Same formula as the attack total above, using the tap bonus. For example, a team value
		// of 1000 with a bonus of 25 gives 1000 × 125 / 100 = 1250, and the int cast drops any
		// fraction.
		Utils.SetImageNumbersWithComma((int)(Girl.GetTeamTapAttack() * (100f + BattleScript.SkillLevelUtils.currentTapAttackUp) / 100f)
			,TeamScript.teamTapAttackUS
			,"team_DataNumber"
			,19
			,TeamScript.teamTapAttackCommaUS
			,"team_DataNumber_comma"
			,6
		);

		// 選ばれている３人の部分
		for (int i = 1; i <= 3; ++i) {
			// 0 marks an empty slot: the empty placeholder and the gray remove button show, and
			// the working remove button is hidden.
			if (Globals.userData["battleMember" + i] == 0) {
				Find("TeamScroll/SelectedMember" + i + "/CharacterBase_Empty").SetActive(true);
				Find("TeamScroll/SelectedMember" + i + "/ButtonRemove_Gray").SetActive(true);
				Find("TeamScroll/SelectedMember" + i + "/ButtonRemove").SetActive(false);
			} else {
				Find("TeamScroll/SelectedMember" + i + "/CharacterBase_Empty").SetActive(false);
				Find("TeamScroll/SelectedMember" + i + "/ButtonRemove_Gray").SetActive(false);
				Find("TeamScroll/SelectedMember" + i + "/ButtonRemove").SetActive(true);
				// Girls up to 8 use the Girls_1 atlas and the rest use Girls_2, matching the
				// sprite sets the atlases hold.
				if (Globals.userData["battleMember" + i] <= 8) {
					Find("TeamScroll/SelectedMember" + i + "/CharacterImage").GetComponent<UISprite>().atlas = GameObject.Find("Textures").transform.Find("Girls_1").GetComponent<UIAtlas>();
				} else {
					Find("TeamScroll/SelectedMember" + i + "/CharacterImage").GetComponent<UISprite>().atlas = GameObject.Find("Textures").transform.Find("Girls_2").GetComponent<UIAtlas>();
				}
				// The sprite name is girl number, underscore, costume; for example, girl 4 in
				// costume 2 gives "4_2".
				ImageUtils.ChangeSprite(Find("TeamScroll/SelectedMember" + i + "/CharacterImage"), Globals.userData["battleMember" + i] + "_" + Girl.GetEquip(Globals.userData["battleMember" + i]));
				ImageUtils.ChangeSprite(Find("TeamScroll/SelectedMember" + i + "/Skill"), "skill_" + Globals.userData["battleMember" + i]);
				// The level sprites go ones, tens, hundreds at indices 1 to 3, behind a null index
				// 0, with the count 3.
				Utils.SetImageNumbers(Girl.GetLV(Globals.userData["battleMember" + i])
					,new UISprite[]  {
						null
						,Find("TeamScroll/SelectedMember" + i + "/LV_1").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/LV_10").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/LV_100").GetComponent<UISprite>()
					}
					,"team_LV"
					,3
				);

				// Each slot shows up to 7 attack digits and 2 commas, in the same 1-based array
				// form.
				Utils.SetImageNumbersWithComma(Girl.GetRealAttack(Globals.userData["battleMember" + i])
					,new UISprite[] {
						null
						,Find("TeamScroll/SelectedMember" + i + "/Attack/number_1").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/Attack/number_2").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/Attack/number_3").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/Attack/number_4").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/Attack/number_5").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/Attack/number_6").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/Attack/number_7").GetComponent<UISprite>()
					}
					,"girl_data_number"
					,7
					,new UISprite[] {
						null
						,Find("TeamScroll/SelectedMember" + i + "/Attack/Comma_1").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/Attack/Comma_2").GetComponent<UISprite>()
					}
					,"girl_data_number_comma"
					,2
				);
				// Tap attack uses the same 7-digit, 2-comma layout under the TapAttack child.
				Utils.SetImageNumbersWithComma(Girl.GetRealTapAttack(Globals.userData["battleMember" + i])
					,new UISprite[] {
						null
						,Find("TeamScroll/SelectedMember" + i + "/TapAttack/number_1").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/TapAttack/number_2").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/TapAttack/number_3").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/TapAttack/number_4").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/TapAttack/number_5").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/TapAttack/number_6").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/TapAttack/number_7").GetComponent<UISprite>()
					}
					,"girl_data_number"
					,7
					,new UISprite[] {
						null
						,Find("TeamScroll/SelectedMember" + i + "/TapAttack/Comma_1").GetComponent<UISprite>()
						,Find("TeamScroll/SelectedMember" + i + "/TapAttack/Comma_2").GetComponent<UISprite>()
					}
					,"girl_data_number_comma"
					,2
				);
			}
		}

		// メンバー一覧の部分
		// お迎え済みの女の子だけ、順番に位置を決めて表示
		int scoutCount = 1;
		// Holds the positive depth of the last placed entry and stays 0 when no girl is scouted;
		// it sizes the scroll area below.
		float memberDirY = 0;
		Vector3[] memberVector = {
			new Vector3(   0,    0, 0),
			new Vector3(-228,-1640, 0),
			new Vector3(   0,-1640, 0),
			new Vector3( 228,-1640, 0),
			new Vector3(-228,-2380, 0),
			new Vector3(   0,-2380, 0),
			new Vector3( 228,-2380, 0),
			new Vector3(-228,-3120, 0),
			new Vector3(   0,-3120, 0),
			new Vector3( 228,-3120, 0),
			new Vector3(-228,-3860, 0),
			new Vector3(   0,-3860, 0),
			new Vector3( 228,-3860, 0),
			new Vector3(-228,-4600, 0),
			new Vector3(   0,-4600, 0),
			new Vector3( 228,-4600, 0),
		};

		for (int i = 1; i <= 15; ++i) {
			// Unscouted girls are hidden and take no position, so the scouted ones pack into
			// consecutive slots.
			if (Globals.girlScouted[i] == false) {
				memberList[i].SetActive(false);
				continue;
			}
			memberList[i].SetActive(true);
			// Scale is reset to 1 on each refresh.
			memberList[i].transform.localScale = new Vector3(1, 1, 1);
			// memberVector[0] is unused. Slots 1 to 15 form rows of three at x -228, 0 and 228,
			// with rows 740 apart starting at y -1640. With girls 1, 2, 4 and 5 scouted, girl 4
			// takes slot 3 at (228, -1640) and girl 5 takes slot 4 at (-228, -2380).
			memberList[i].transform.localPosition = memberVector[scoutCount];

			// 「編成中かどうかの表示」を更新
			if (Globals.userData["battleMember1"] == i || Globals.userData["battleMember2"] == i || Globals.userData["battleMember3"] == i) {
				// A girl in any battle slot shows the selected marker and team_ButtonInsert_h in
				// place of the insert button.
				memberList[i].transform.Find("team_CharacterSelected").gameObject.SetActive(true);
				memberList[i].transform.Find("team_ButtonInsert_h").gameObject.SetActive(true);
				memberList[i].transform.Find("team_ButtonInsert").gameObject.SetActive(false);
			} else {
				memberList[i].transform.Find("team_CharacterSelected").gameObject.SetActive(false);
				memberList[i].transform.Find("team_ButtonInsert_h").gameObject.SetActive(false);
				memberList[i].transform.Find("team_ButtonInsert").gameObject.SetActive(true);
			}

			if (i <= 8) {
				memberList[i].transform.Find("CharacterImage").GetComponent<UISprite>().atlas = GameObject.Find("Textures").transform.Find("Girls_1").GetComponent<UIAtlas>();
			} else {
				memberList[i].transform.Find("CharacterImage").GetComponent<UISprite>().atlas = GameObject.Find("Textures").transform.Find("Girls_2").GetComponent<UIAtlas>();
			}
			// The list image uses the same number, underscore, costume sprite naming as the slots.
			ImageUtils.ChangeSprite(memberList[i].transform.Find("CharacterImage"), i + "_" + Girl.GetEquip(i));

			// Lvの表示を更新
			Utils.SetImageNumbers(Girl.GetLV(i)
				,new UISprite[] {
					null
					,memberList[i].transform.Find("LV_1").GetComponent<UISprite>()
					,memberList[i].transform.Find("LV_10").GetComponent<UISprite>()
					,memberList[i].transform.Find("LV_100").GetComponent<UISprite>()
				}
				,"team_LV"
				,3
			);

			// ちからの表示を更新
			Utils.SetImageNumbersWithComma(Girl.GetRealAttack(i)
				,new UISprite[] {
					null
					,memberList[i].transform.Find("Attack/number_1").GetComponent<UISprite>()
					,memberList[i].transform.Find("Attack/number_2").GetComponent<UISprite>()
					,memberList[i].transform.Find("Attack/number_3").GetComponent<UISprite>()
					,memberList[i].transform.Find("Attack/number_4").GetComponent<UISprite>()
					,memberList[i].transform.Find("Attack/number_5").GetComponent<UISprite>()
					,memberList[i].transform.Find("Attack/number_6").GetComponent<UISprite>()
					,memberList[i].transform.Find("Attack/number_7").GetComponent<UISprite>()
				}
				,"girl_data_number"
				,7
				,new UISprite[] {
					null
					,memberList[i].transform.Find("Attack/Comma_1").GetComponent<UISprite>()
					,memberList[i].transform.Find("Attack/Comma_2").GetComponent<UISprite>()
				}
				, "girl_data_number_comma"
				, 2
			);

			// ためちからの表示を更新
			Utils.SetImageNumbersWithComma(Girl.GetRealTapAttack(i)
				,new UISprite[] {
					null
					,memberList[i].transform.Find("TapAttack/number_1").GetComponent<UISprite>()
					,memberList[i].transform.Find("TapAttack/number_2").GetComponent<UISprite>()
					,memberList[i].transform.Find("TapAttack/number_3").GetComponent<UISprite>()
					,memberList[i].transform.Find("TapAttack/number_4").GetComponent<UISprite>()
					,memberList[i].transform.Find("TapAttack/number_5").GetComponent<UISprite>()
					,memberList[i].transform.Find("TapAttack/number_6").GetComponent<UISprite>()
					,memberList[i].transform.Find("TapAttack/number_7").GetComponent<UISprite>()
				}
				,"girl_data_number"
				,7
				,new UISprite[] {
					null
					,memberList[i].transform.Find("TapAttack/Comma_1").GetComponent<UISprite>()
					,memberList[i].transform.Find("TapAttack/Comma_2").GetComponent<UISprite>()
				}
				,"girl_data_number_comma"
				,2
			);

			// Records how far down this entry sits before moving to the next slot.
			memberDirY = -memberVector[scoutCount].y;
			// scoutCount tops out at 16, because memberVector covers slots 1 to 15 for girls 1 to
			// 15.
			++scoutCount;
		}

		// 最後に表示したメンバーの下に「ショップ」ボタンを置く
		Find("TeamScroll/team_ButtonTeam").transform.localPosition =
			new Vector3(0
				, -(memberDirY) - 490f
				, 0
			);

		// 最下部までスクロールできるように、スクロール領域の高さを合わせる
		Find("TeamScroll/dummy").GetComponent<UISprite>().height = (int)(memberDirY) + 1500;

		// コライダーの大きさと位置も合わせる
		Find("TeamScroll/dummy").GetComponent<BoxCollider>().size = new Vector3(720, (memberDirY) + 1500, 0);
		// With memberDirY 2380, the shop button goes to y -2870, the dummy is 3880 tall, and the
		// 720 by 3880 collider is centered at -1940 so it spans from 0 down to -3880. With no
		// girls scouted, it is 1500 tall and centered at -750.
		Find("TeamScroll/dummy").GetComponent<BoxCollider>().center = new Vector3(0, - ((memberDirY) + 1500) / 2, 0);
	}

	/// <summary>
	/// 待機に入れるボタンを押した時
	/// </summary>
	public void OnClickInsertBattleMember(int girlNumber)
	{
		// お迎えしていない女の子なら反応しない
		if (!Globals.girlScouted[girlNumber]) {
			// Taps on unscouted girls are ignored.
			return;
		}

		// すでに選択している３人のどれかだった場合待機には入れられない
		for (int i = 1; i <= 3; ++i) {
			// A girl already in a slot is left alone, with no popup and no voice.
			if (Globals.userData["battleMember" + i] == girlNumber) {
				return;
			}
		}

		// 空いている場所に入れる
		for (int i = 1; i <= 3; ++i) {
			// Slots are scanned from 1, so the girl takes the lowest empty one; for example, slots
			// (3, 0, 7) put her in slot 2.
			if (Globals.userData["battleMember" + i] == 0) {
				Globals.userData["battleMember" + i] = girlNumber;
				// The redraw happens before the voice plays, so the list and slots update in the
				// same tap.
				SetMemberList();

				// ランダムでボイスを再生
				if(UnityEngine.Random.Range(0,  2) == 0 ) {
					// Plays voice 61, 62 or 63 on this branch and 64 or 65 on the other.
					FaceAnimation.PlayVoice_k(UnityEngine.Random.Range(61, 64));
				} else {
					FaceAnimation.PlayVoice_c(UnityEngine.Random.Range(64, 66));
				}
				// Returning here skips the full-team popup below, which only shows when all three
				// slots are taken.
				return;
			}
		}

		// 空いてなかった場合
		Control.subLayouts["TeamFull"].SetActive(true);
	}

	/// <summary>
	/// コスチューム着替えのウィンドウを開く
	/// </summary>
	public void OpenEquipWindow(int girlNumber)
	{
		// Stored statically because the purchase buttons and EquipChange get no girl number of
		// their own.
		equipmentGirl = girlNumber;

		// 10番以降の女の子は全衣装を入手済み扱いにする
		if (girlNumber >= 10) {
			// Girls 10 and up have all four costumes marked owned each time their window opens.
			Globals.equipGet[girlNumber + "-1"] = true;
			Globals.equipGet[girlNumber + "-2"] = true;
			Globals.equipGet[girlNumber + "-3"] = true;
			Globals.equipGet[girlNumber + "-4"] = true;
		}

		// 初回に画面を開く時だけ紳士の石の数を読み込む
		if (TeamScript.gentlemanStoneInited == false) {
			// The flag is set right after this call, so further opens on this visit do not request
			// again, whatever the outcome. The failure delegate shows error_text instead of the
			// count in both popups.
			GentlemanStone.LoadFromServer(delegate () {
				Control.subLayouts["TeamEquip"].transform.Find("error_text").gameObject.SetActive(false);
				Control.subLayouts["TeamEquip"].transform.Find("StoneCount").gameObject.SetActive(true);
				// Five stone digits, from ones to ten-thousands, at indices 1 to 5; the trailing
				// comma in the initializer adds no element.
				Utils.SetImageNumbers(GentlemanStone.stoneCount
					,new UISprite[] {
						null
						,Control.subLayouts["TeamEquip"].transform.Find("StoneCount/StoneCount_1").GetComponent<UISprite>()
						,Control.subLayouts["TeamEquip"].transform.Find("StoneCount/StoneCount_10").GetComponent<UISprite>()
						,Control.subLayouts["TeamEquip"].transform.Find("StoneCount/StoneCount_100").GetComponent<UISprite>()
						,Control.subLayouts["TeamEquip"].transform.Find("StoneCount/StoneCount_1000").GetComponent<UISprite>()
						,Control.subLayouts["TeamEquip"].transform.Find("StoneCount/StoneCount_10000").GetComponent<UISprite>()
						,
					}
					,"shop_stone_number"
					,5
				);

				// The purchase confirmation popup gets the same count, using its own Number_1 to
				// Number_5 sprites.
				Control.subLayouts["TeamEquipGet"].transform.Find("error_text").gameObject.SetActive(false);
				Control.subLayouts["TeamEquipGet"].transform.Find("StoneCount").gameObject.SetActive(true);
				Utils.SetImageNumbers(GentlemanStone.stoneCount
					,new UISprite[] {
						null
						,Control.subLayouts["TeamEquipGet"].transform.Find("StoneCount/Number_1").GetComponent<UISprite>()
						,Control.subLayouts["TeamEquipGet"].transform.Find("StoneCount/Number_2").GetComponent<UISprite>()
						,Control.subLayouts["TeamEquipGet"].transform.Find("StoneCount/Number_3").GetComponent<UISprite>()
						,Control.subLayouts["TeamEquipGet"].transform.Find("StoneCount/Number_4").GetComponent<UISprite>()
						,Control.subLayouts["TeamEquipGet"].transform.Find("StoneCount/Number_5").GetComponent<UISprite>()
						,
					}
					,"shop_stone_number"
					,5
				);
			}, delegate() {
				// On a failed load both popups swap the count for their error text.
				Control.subLayouts["TeamEquip"].transform.Find("error_text").gameObject.SetActive(true);
				Control.subLayouts["TeamEquip"].transform.Find("StoneCount").gameObject.SetActive(false);
				Control.subLayouts["TeamEquipGet"].transform.Find("error_text").gameObject.SetActive(true);
				Control.subLayouts["TeamEquipGet"].transform.Find("StoneCount").gameObject.SetActive(false);
			});
			TeamScript.gentlemanStoneInited = true;
		}

		// Each of the four tiles gets its atlas and the sprite girl number, underscore, tile
		// number.
		for (int i = 1; i <= 4; ++i) {
			if (girlNumber <= 8) {
				Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/CharacterImage").GetComponent<UISprite>().atlas = GameObject.Find("Textures").transform.Find("Girls_1").GetComponent<UIAtlas>();
			} else {
				Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/CharacterImage").GetComponent<UISprite>().atlas = GameObject.Find("Textures").transform.Find("Girls_2").GetComponent<UIAtlas>();
			}
			ImageUtils.ChangeSprite(Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/CharacterImage"), girlNumber + "_" + i);

			// Only the tile matching the girl's current costume shows the Selected marker.
			if (i == Globals.girlEquip[girlNumber]) {
				Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/Selected").gameObject.SetActive(true);
			} else {
				Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/Selected").gameObject.SetActive(false);
			}
		}

		// 1番は最初から持っている
		if (Globals.girlEquip[girlNumber] == 0) {
			// A stored costume of 0 is treated as costume 1, which every girl owns from the start.
			Control.subLayouts["TeamEquip"].transform.Find("Equip_1/Selected").gameObject.SetActive(true);
		}

		for (int i = 2; i <= 4; ++i) {
			// 入手済み、または10番以降の女の子なら入手済み表示
			if (Globals.equipGet[girlNumber + "-" + i] || girlNumber >= 10) {
				// Owned costumes show ButtonGot and hide both the buy button and the canNotBuy
				// mark.
				Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/ButtonGot").gameObject.SetActive(true);
				Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/BuyButton").gameObject.SetActive(false);
				Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/canNotBuy").gameObject.SetActive(false);
			} else {
				Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/ButtonGot").gameObject.SetActive(false);
				// Each unowned costume shows either BuyButton or canNotBuy: costume 2 needs
				// 1,500,000,000 points, costume 3 needs 200,000,000,000,000 points, and costume 4
				// needs 150 stones.
				if (i == 2) {
					if (Globals.totalPoint >= 1500000000ul) {
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/BuyButton").gameObject.SetActive(true);
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/canNotBuy").gameObject.SetActive(false);
					} else {
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/BuyButton").gameObject.SetActive(false);
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/canNotBuy").gameObject.SetActive(true);
					}
				} else if (i == 3) {
					if (Globals.totalPoint >= 200000000000000ul) {
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/BuyButton").gameObject.SetActive(true);
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/canNotBuy").gameObject.SetActive(false);
					} else {
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/BuyButton").gameObject.SetActive(false);
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/canNotBuy").gameObject.SetActive(true);
					}
				} else if (i == 4) {
					// Uses whatever stoneCount holds when the window opens; the load callback
					// above redraws only the count sprites, not these buttons.
					if (GentlemanStone.stoneCount >= 150) {
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/BuyButton").gameObject.SetActive(true);
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/canNotBuy").gameObject.SetActive(false);
					} else {
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/BuyButton").gameObject.SetActive(false);
						Control.subLayouts["TeamEquip"].transform.Find("Equip_" + i + "/canNotBuy").gameObject.SetActive(true);
					}
				}
			}
		}
		// Shown after every tile is set up.
		Control.subLayouts["TeamEquip"].SetActive(true);
	}

	/// <summary>
	/// コスチュームを置き換える
	/// </summary>
	public void EquipChange(int EquipNumber)
	{
		// 入手してない衣装の場合は何もしない
		if (EquipNumber != 1 && !Globals.equipGet[equipmentGirl + "-" + EquipNumber]) {
			// Costume 1 is always allowed; any other costume must be marked owned for
			// equipmentGirl.
			return;
		}

		// Stores the costume number for equipmentGirl, whose number OpenEquipWindow set when the
		// window opened.
		Globals.girlEquip[equipmentGirl] = EquipNumber;

		if (Globals.userData["AdOffBought"] == 0)
		{
			// The costume window is closing, so the icon ad hidden when it opened comes back.
			AdManager.GetInstance().Get("IMobileIconAd").Show();
		}
		Control.subLayouts["TeamEquip"].SetActive(false);
		// Redraws so the list and slots show the new costume sprite.
		SetMemberList();

		// ランダムでボイスを再生
		if(UnityEngine.Random.Range(0,  2) == 0 ) {
			// Plays voice 64 or 65 on this branch and 66 or 67 on the other.
			FaceAnimation.PlayVoice_k(UnityEngine.Random.Range(64, 66));
		} else {
			FaceAnimation.PlayVoice_c(UnityEngine.Random.Range(66, 68));
		}
	}
}
