/*
 * Builds and refreshes a scrolling list of up to 15 scouted characters, each with a one-tap button
 * that pours the whole shared Exp pool into that character. Initialize clones the GirlBase
 * template once per character into the static memberList and wires the buttons. It must run before
 * SetMemberList, which dereferences every entry. OnChangeScenery runs on entering the screen: it
 * prepares the ad, back key and front panels, then calls SetMemberList. Each click changes Globals
 * and calls SetMemberList again to redraw.
 */
using System;
using static com.dornetro.unityLibraries.LS;
using UnityEngine;

public class TrainingIkkatsuScript : SceneryBase, ISceneryBase
{
	public TrainingIkkatsuScript (string layoutName) : base(layoutName)
	{
	}

	/// <summary>
	/// Indexed 1 to 15 by character number; slot 0 is never filled. Being static, it is shared by
	/// all instances of this class.
	/// </summary>
	public static GameObject[] memberList = new GameObject[16];

	public void Initialize ()
	{
		for (var i = 1; i <= 15; i++) {
			memberList [i] = UnityEngine.Object.Instantiate (Find ("IkkatsuScroll/GirlBase")) as GameObject;
			memberList [i].transform.parent = Find ("IkkatsuScroll").transform;
			memberList [i].name = "Girl_" + i;
			
			// A C# for-loop variable is one variable shared across iterations, so capturing i
			// directly would make every handler see 16 once the loop ends; the copy gives each
			// delegate its own number.
			int i_copy = i;
			ClickEvent.SetOnClickEvent (memberList [i].transform.Find ("ikkatsu_button_ikkatsu"), delegate {	
				// Integer Random.Range excludes its upper bound, so this is a coin flip, and each
				// branch picks one of two voice numbers.
				if (UnityEngine.Random.Range (0, 2) == 0) {
					FaceAnimation.PlayVoice_k (UnityEngine.Random.Range (79, 81));
				} else {
					FaceAnimation.PlayVoice_c (UnityEngine.Random.Range (81, 83));
				}

				// The voice still plays, but nothing else happens when GetLV already equals
				// GetIkkatsuLV.
				if (Girl.GetLV (i_copy) == Girl.GetIkkatsuLV (i_copy)) {
					return;
				}
				// If the checked sum overflows, the catch tops girlExp up to the 2103960172
				// ceiling and takes only that gap out of the pool.
				try {
					Globals.girlExp [i_copy] = checked (Globals.girlExp [i_copy] + Globals.userData ["Exp"]);
					Globals.userData ["Exp"] = 0;
				} catch (OverflowException) {
					Globals.userData ["Exp"] -= 2103960172 - Globals.girlExp [i_copy];
					Globals.girlExp [i_copy] = 2103960172;
				}
				// Clamps a sum that did not overflow and returns the excess to the pool. Example:
				// girlExp 2,103,960,000 plus Exp 500 is 328 over the ceiling, so Exp ends at 328
				// and girlExp at 2103960172.
				if (Globals.girlExp [i_copy] > 2103960172) {
					Globals.userData ["Exp"] += Globals.girlExp [i_copy] - 2103960172;
					Globals.girlExp [i_copy] = 2103960172;
				}
				SetMemberList ();
			}
			);
		}
		
		Hide (
			"IkkatsuScroll/GirlBase"
		);

		ClickEvent.SetOnClickEvent (Find ("IkkatsuScroll/ikkatsu_back"), delegate {
			Control.changeSencery ("Training");
		}
		, UIButtonMessage.Trigger.OnClick);
		ClickEvent.SetOnClickEvent (Find ("IkkatsuScroll/ikkatsu_back2"), delegate {
			Control.changeSencery ("Training");
		}
		, UIButtonMessage.Trigger.OnClick);
		
		ClickEvent.SetOnClickEvent (Find ("IkkatsuScroll/team_ButtonTeam"), delegate {
			Control.changeSencery ("Shop");
		}
		, UIButtonMessage.Trigger.OnClick);
		
	}

	public void OnChangeScenery ()
	{
		if (Globals.userData ["AdOffBought"] == 0) {
			AdManager adManager = AdManager.GetInstance ();
			adManager.ShowSelect (new string[]{ "IMobileIconAd" });
			adManager.Get ("IMobileIconAd").Move (0, -356);
		}
		
		Control.SetBackKeyEvent (delegate {
			Control.changeSencery ("Training");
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
		// scoutCount starts at 1, so slot 0 is unused; scouted characters fill slots in order with
		// no gaps, alternating x −170 and +170, with rows 740 apart. Example: if only characters
		// 2, 5 and 9 are scouted, they sit at (−170, −320), (170, −320) and (−170, −1060).
		Vector3[] positionList = {
			new Vector3 (0, 0, 0),
			new Vector3 (-170, -320, 0),
			new Vector3 (+170, -320, 0),
			new Vector3 (-170, -1060, 0),
			new Vector3 (+170, -1060, 0),
			new Vector3 (-170, -1800, 0),
			new Vector3 (+170, -1800, 0),
			new Vector3 (-170, -2540, 0),
			new Vector3 (+170, -2540, 0),
			new Vector3 (-170, -3280, 0),			
			new Vector3 (+170, -3280, 0),
			new Vector3 (-170, -4020, 0),
			new Vector3 (+170, -4020, 0),
			new Vector3 (-170, -4760, 0),
			new Vector3 (+170, -4760, 0),
			new Vector3 (-170, -5500, 0)
		};
		
		for (var i = 1; i <= 15; i++) {
			if (!Globals.girlScouted [i]) {
				memberList [i].SetActive (false);
				continue;
			} 

			memberList [i].SetActive (true);
			
			memberList [i].transform.localScale = new Vector3 (1, 1, 1);
			memberList [i].transform.localPosition = positionList [scoutCount];
			
			// Characters 1 to 8 draw from the Girls_1 atlas and 9 to 15 from Girls_2.
			if (i <= 8) {
				memberList [i].transform.Find ("CharacterImage").GetComponent <UISprite> ().atlas = GameObject.Find ("Textures").transform.Find ("Girls_1").GetComponent <UIAtlas> ();
			} else {
				memberList [i].transform.Find ("CharacterImage").GetComponent <UISprite> ().atlas = GameObject.Find ("Textures").transform.Find ("Girls_2").GetComponent <UIAtlas> ();
			}

			// The sprite name is the number plus the equipment, e.g. 3_2 for character 3 with
			// equipment 2.
			ImageUtils.ChangeSprite (memberList [i].transform.Find ("CharacterImage"), i + "_" + Girl.GetEquip (i));
			
			// Index 0 of each digit array stays null, and the digits fill slots 1 to 3. The
			// current level uses the plain sprite set, while GetIkkatsuLV beside it uses the red
			// set.
			Utils.SetImageNumbers (Girl.GetLV (i), new UISprite[]{
				null,
				memberList [i].transform.Find ("LV/Number_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("LV/Number_2").GetComponent<UISprite> (),
				memberList [i].transform.Find ("LV/Number_3").GetComponent<UISprite> ()
			}, "training_LV_number", 3);
			Utils.SetImageNumbers (Girl.GetIkkatsuLV (i), new UISprite[]{
				null,
				memberList [i].transform.Find ("LVNext/Number_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("LVNext/Number_2").GetComponent<UISprite> (),
				memberList [i].transform.Find ("LVNext/Number_3").GetComponent<UISprite> ()
			}, "training_LV_number_red", 3);
				
			Utils.SetImageNumbersWithComma (Girl.GetIkkatsuAttack (i), new UISprite[]{
				null,
				memberList [i].transform.Find ("Attack/number_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_2").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_3").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_4").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_5").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_6").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/number_7").GetComponent<UISprite> ()
			}, "training_data_number_red", 7, new UISprite[]{
				null,
				memberList [i].transform.Find ("Attack/Comma_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("Attack/Comma_2").GetComponent<UISprite> ()
			}, "training_data_red_comma", 2);

			Utils.SetImageNumbersWithComma (Girl.GetIkkatsuTapAttack (i), new UISprite[]{
				null,
				memberList [i].transform.Find ("TapAttack/number_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_2").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_3").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_4").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_5").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_6").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/number_7").GetComponent<UISprite> ()
			}, "training_data_number_red", 7, new UISprite[]{
				null,
				memberList [i].transform.Find ("TapAttack/Comma_1").GetComponent<UISprite> (),
				memberList [i].transform.Find ("TapAttack/Comma_2").GetComponent<UISprite> ()
			}, "training_data_red_comma", 2);
				
			// A skill level of 14 shows the Max label in place of the three digits.
			if (Girl.GetIkkatsuSkillLV (i) == 14) {
				memberList [i].transform.Find ("SkillLV/Max").gameObject.SetActive (true);
				memberList [i].transform.Find ("SkillLV/Number_1").gameObject.SetActive (false);
				memberList [i].transform.Find ("SkillLV/Number_2").gameObject.SetActive (false);
				memberList [i].transform.Find ("SkillLV/Number_3").gameObject.SetActive (false);
			} else {
				memberList [i].transform.Find ("SkillLV/Max").gameObject.SetActive (false);
				memberList [i].transform.Find ("SkillLV/Number_1").gameObject.SetActive (true);
				memberList [i].transform.Find ("SkillLV/Number_2").gameObject.SetActive (true);
				memberList [i].transform.Find ("SkillLV/Number_3").gameObject.SetActive (true);
				Utils.SetImageNumbers (Girl.GetIkkatsuSkillLV (i), new UISprite[]{
					null,
					memberList [i].transform.Find ("SkillLV/Number_1").GetComponent<UISprite> (),
					memberList [i].transform.Find ("SkillLV/Number_2").GetComponent<UISprite> (),
					memberList [i].transform.Find ("SkillLV/Number_3").GetComponent<UISprite> (),
				}, "training_data_number_red", 3);
			}
			
			// Only one of the button and its gray twin is shown. The gray one appears when both
			// levels match, the same case the click handler ignores.
			if (Girl.GetLV (i) != Girl.GetIkkatsuLV (i)) {
				memberList [i].transform.Find ("ikkatsu_button_ikkatsu").gameObject.SetActive (true);
				memberList [i].transform.Find ("ikkatsu_button_ikkatsu_g").gameObject.SetActive (false);
			} else {
				memberList [i].transform.Find ("ikkatsu_button_ikkatsu").gameObject.SetActive (false);
				memberList [i].transform.Find ("ikkatsu_button_ikkatsu_g").gameObject.SetActive (true);
			}
			
			
			if (Globals.userData ["battleMember1"] == i || Globals.userData ["battleMember2"] == i || Globals.userData ["battleMember3"] == i) {
				memberList [i].transform.Find ("Selected").gameObject.SetActive (true);
			} else {
				memberList [i].transform.Find ("Selected").gameObject.SetActive (false);
			}

			lastYpos = -1 * positionList [scoutCount].y;
			scoutCount += 1;
		}

		// lastYpos is the depth of the last placed entry, or 0 when none is scouted. Example: with
		// the last entry at y −1060, ikkatsu_back2 goes to −1520 and team_ButtonTeam to −1660. The
		// dummy gets height 2760, and its collider is centered at −1380, so it spans 0 to −2760.
		Find ("IkkatsuScroll/ikkatsu_back2").transform.localPosition = new Vector3 (0, -1 * lastYpos - 460, 0);		
		Find ("IkkatsuScroll/team_ButtonTeam").transform.localPosition = new Vector3 (0, -1 * lastYpos - 600, 0);

		Find ("IkkatsuScroll/dummy").GetComponent<UISprite> ().height = (int)lastYpos + 1700;
		Find ("IkkatsuScroll/dummy").GetComponent<BoxCollider> ().size = new Vector3 (720, lastYpos + 1700, 0);
		Find ("IkkatsuScroll/dummy").GetComponent<BoxCollider> ().center = new Vector3 (0, -1 * (lastYpos + 1700) / 2, 0);
	}
}
