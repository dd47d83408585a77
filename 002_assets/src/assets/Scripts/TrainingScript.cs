/*
 * Shows a scrolling two-column list of up to 15 scouted characters, each with a button that spends
 * exactly the Exp needed for that character's next step. Initialize clones TrainingScroll/GirlBase
 * into the static memberList and wires the per-character and navigation buttons. It must come
 * before SetMemberList, which uses every entry. OnChangeScenery prepares the ad, back key and
 * front panels, then draws the list. Each successful click updates Globals and redraws it.
 */
using System;
using static com.dornetro.unityLibraries.LS;
using UnityEngine;

public class TrainingScript : SceneryBase, ISceneryBase
{
	public TrainingScript (string layoutName) : base(layoutName)
	{
	}

	/// <summary>
	/// This static array is separate from the one in TrainingIkkatsuScript; index 0 stays empty.
	/// </summary>
	public static GameObject[] memberList = new GameObject[16];

	public void Initialize ()
	{
		for (var i = 1; i <= 15; i++) {
			memberList [i] = UnityEngine.Object.Instantiate (Find ("TrainingScroll/GirlBase")) as GameObject;
			memberList [i].transform.parent = Find ("TrainingScroll").transform;
			memberList [i].name = "Girl_" + i;
			
			// Captures a per-iteration copy, because every delegate would otherwise share the
			// single loop variable and see 16.
			int i_copy = i;
			ClickEvent.SetOnClickEvent (memberList [i].transform.Find ("ButtonKyouka"), delegate {
				if (UnityEngine.Random.Range (0, 2) == 0) {
					FaceAnimation.PlayVoice_k (UnityEngine.Random.Range (77, 79));
				} else {
					FaceAnimation.PlayVoice_c (UnityEngine.Random.Range (79, 81));
				}
				
				// Nothing is spent when the pool holds less than GetNextExp. Otherwise that amount
				// leaves the pool and goes to the character; all three reads happen before girlExp
				// changes. Example: with Exp 1,000 and a cost of 300, the pool drops to 700 and
				// girlExp rises by 300.
				if (Globals.userData ["Exp"] < Girl.GetNextExp (i_copy)) {
					return;
				}
				Globals.userData ["Exp"] -= Girl.GetNextExp (i_copy);
				Globals.girlExp [i_copy] += Girl.GetNextExp (i_copy);
				SetMemberList ();
			}
			);
		}
		
		Hide (
			"TrainingScroll/GirlBase"
		);

		// Back returns to Team, training_button_ikkatsu opens the TrainingIkkatsu screen, and
		// team_ButtonTeam opens Shop.
		ClickEvent.SetOnClickEvent (Find ("TrainingScroll/training_back"), delegate {
			Control.changeSencery ("Team");
		}
		, UIButtonMessage.Trigger.OnClick);
		ClickEvent.SetOnClickEvent (Find ("TrainingScroll/training_button_ikkatsu"), delegate {
			Control.changeSencery ("TrainingIkkatsu");
		}
		, UIButtonMessage.Trigger.OnClick);
		
		ClickEvent.SetOnClickEvent (Find ("TrainingScroll/team_ButtonTeam"), delegate {
			Control.changeSencery ("Shop");
		}
		, UIButtonMessage.Trigger.OnClick);
		
	}

	public void OnChangeScenery ()
	{
		// The icon ad is shown and moved only while AdOffBought is 0.
		if (Globals.userData ["AdOffBought"] == 0) {
			AdManager adManager = AdManager.GetInstance ();
			adManager.ShowSelect (new string[]{ "IMobileIconAd" });
			adManager.Get ("IMobileIconAd").Move (0, -356);
		}
		
		Control.SetBackKeyEvent (delegate {
			Control.changeSencery ("Team");
		});
		
		Control.subLayouts ["FrontPanel_Exp"].SetActive (true);		
		Control.subLayouts ["FrontPanel"].SetActive (true);
		
		SetMemberList ();
		
		Sound.PlayBGM ("Sound/normal", true, 0.4f);
	}
	
	public void Loop ()
	{
	}
	
	public void SetMemberList ()
	{
		Exp.SetExpImage ();
		
		var scoutCount = 1;
		var lastYpos = 0f;
		// Slot 0 is unused because scoutCount starts at 1. Slots alternate x −170 and +170, with
		// rows 790 apart starting at y −180.
		Vector3[] positionList = {
			new Vector3 (0, 0, 0),
			new Vector3 (-170, -180, 0),
			new Vector3 (+170, -180, 0),
			new Vector3 (-170, -970, 0),
			new Vector3 (+170, -970, 0),
			new Vector3 (-170, -1760, 0),
			new Vector3 (+170, -1760, 0),
			new Vector3 (-170, -2550, 0),
			new Vector3 (+170, -2550, 0),
			new Vector3 (-170, -3340, 0),			
			new Vector3 (+170, -3340, 0),
			new Vector3 (-170, -4130, 0),
			new Vector3 (+170, -4130, 0),
			new Vector3 (-170, -4920, 0),
			new Vector3 (+170, -4920, 0),
			new Vector3 (-170, -5710, 0)
		};
		
		for (var i = 1; i <= 15; i++) {
			// Unscouted characters are hidden and take no slot, so the grid stays packed.
			if (!Globals.girlScouted [i]) {
				memberList [i].SetActive (false);
				continue;
			} 

			memberList [i].SetActive (true);
			
			memberList [i].transform.localScale = new Vector3 (1, 1, 1);
			memberList [i].transform.localPosition = positionList [scoutCount];
			
			if (i <= 8) {
				memberList [i].transform.Find ("CharacterImage").GetComponent <UISprite> ().atlas = GameObject.Find ("Textures").transform.Find ("Girls_1").GetComponent <UIAtlas> ();
			} else {
				memberList [i].transform.Find ("CharacterImage").GetComponent <UISprite> ().atlas = GameObject.Find ("Textures").transform.Find ("Girls_2").GetComponent <UIAtlas> ();
			}

			ImageUtils.ChangeSprite (memberList [i].transform.Find ("CharacterImage"), i + "_" + Girl.GetEquip (i));
			
			Utils.SetImageNumbers (Girl.GetLV (i), new UISprite[]{
				null,
				memberList [i].transform.Find ("LV/Number_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("LV/Number_2").GetComponent<UISprite> (),
				memberList [i].transform.Find ("LV/Number_3").GetComponent<UISprite> ()
			}, "training_LV_number", 3);
			
			// nextExp is read once and used twice: for the right-aligned NeedExp display and for
			// the button rule below.
			var nextExp = Girl.GetNextExp (i);
			ImageUtils.SetImageNumbersReadableAir (nextExp, memberList [i].transform.Find ("NeedExp"), ImageUtils.ImageNumbersAlign.Right);

			// These values come from GetRealAttack and GetRealTapAttack and use the plain sprite
			// set. Each has seven digit slots and two comma slots after a null index 0.
			Utils.SetImageNumbersWithComma (Girl.GetRealAttack (i), new UISprite[]{
				null,
				memberList [i].transform.Find ("Attack/number_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_2").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_3").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_4").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_5").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_6").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_7").GetComponent<UISprite> ()
			}, "training_data_number", 7, new UISprite[]{
				null,
				memberList [i].transform.Find ("Attack/Comma_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/Comma_2").GetComponent<UISprite> ()
			}, "training_data_comma", 2);

			Utils.SetImageNumbersWithComma (Girl.GetRealTapAttack (i), new UISprite[]{
				null,
				memberList [i].transform.Find ("TapAttack/number_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_2").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_3").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_4").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_5").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_6").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_7").GetComponent<UISprite> ()
			}, "training_data_number", 7, new UISprite[]{
				null,
				memberList [i].transform.Find ("TapAttack/Comma_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/Comma_2").GetComponent<UISprite> ()
			}, "training_data_comma", 2);

			// A skill level of 14 shows the Max label and hides the three digits.
			if (Girl.GetSkillLV (i) == 14) {
				memberList [i].transform.Find ("SkillLV/Max").gameObject.SetActive (true);
				memberList [i].transform.Find ("SkillLV/Number_1").gameObject.SetActive (false);
				memberList [i].transform.Find ("SkillLV/Number_2").gameObject.SetActive (false);
				memberList [i].transform.Find ("SkillLV/Number_3").gameObject.SetActive (false);
			} else {
				memberList [i].transform.Find ("SkillLV/Max").gameObject.SetActive (false);
				memberList [i].transform.Find ("SkillLV/Number_1").gameObject.SetActive (true);
				memberList [i].transform.Find ("SkillLV/Number_2").gameObject.SetActive (true);
				memberList [i].transform.Find ("SkillLV/Number_3").gameObject.SetActive (true);
				Utils.SetImageNumbers (Girl.GetSkillLV (i), new UISprite[]{
					null,
					memberList [i].transform.Find ("SkillLV/Number_1").GetComponent<UISprite> (),
					memberList [i].transform.Find ("SkillLV/Number_2").GetComponent<UISprite> (),
					memberList [i].transform.Find ("SkillLV/Number_3").GetComponent<UISprite> (),
				}, "training_data_number", 3);
			}
			
			// The active button appears only when the pool covers the next cost and the level is
			// not 200; otherwise the gray twin shows. Example: Exp 500 against a cost of 600 shows
			// gray.
			if (Globals.userData ["Exp"] >= nextExp && Girl.GetLV (i) != 200) {
				memberList [i].transform.Find ("ButtonKyouka").gameObject.SetActive (true);
				memberList [i].transform.Find ("ButtonKyouka_gray").gameObject.SetActive (false);
			} else {
				memberList [i].transform.Find ("ButtonKyouka").gameObject.SetActive (false);
				memberList [i].transform.Find ("ButtonKyouka_gray").gameObject.SetActive (true);
			}
			
			
			// Marks characters placed in any of the three battle member slots.
			if (Globals.userData ["battleMember1"] == i || Globals.userData ["battleMember2"] == i || Globals.userData ["battleMember3"] == i) {
				memberList [i].transform.Find ("Selected").gameObject.SetActive (true);
			} else {
				memberList [i].transform.Find ("Selected").gameObject.SetActive (false);
			}

			lastYpos = -1 * positionList [scoutCount].y;
			scoutCount += 1;
		}
		
		// lastYpos is the depth of the last placed entry. Example: four scouted characters end at
		// y −970, so team_ButtonTeam goes to −1500, and the dummy gets height 2470 with its
		// collider centered at −1235. With none scouted, lastYpos stays 0 and the button sits at
		// −530.
		Find ("TrainingScroll/team_ButtonTeam").transform.localPosition = new Vector3 (0, -1 * lastYpos - 530, 0);

		Find ("TrainingScroll/dummy").GetComponent<UISprite> ().height = (int)lastYpos + 1500;
		Find ("TrainingScroll/dummy").GetComponent<BoxCollider> ().size = new Vector3 (720, lastYpos + 1500, 0);
		Find ("TrainingScroll/dummy").GetComponent<BoxCollider> ().center = new Vector3 (0, -1 * (lastYpos + 1500) / 2, 0);
	}
}
