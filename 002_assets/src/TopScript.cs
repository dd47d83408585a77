/*
 * Drives the top screen of a tap-to-earn game: it wires the screen's buttons, shows offline
 * earnings, turns taps into points and plays floating number effects. Initialize registers click
 * handlers and builds the offline-earnings popup. OnChangeScenery resets the effect slots, ads,
 * back key, sound and voice each time the screen is shown. Loop runs every frame: it unlocks the
 * battle buttons and applies any pending tap. Taps reach Loop only through the static tapped flag
 * that TapMainArea sets. TapNumberEffect cycles through eight reusable TapEffect slots, driven by
 * Easing callbacks.
 */
using System;
using static com.dornetro.unityLibraries.LS;

public class TopScript : SceneryBase, ISceneryBase
{
	/// <summary>
	/// Minimum gap in seconds between two applied taps. Taps that arrive inside the gap only keep
	/// tapped true, so several quick taps collapse into one award.
	/// </summary>
	private const float TAPPABLE_MARGIN_SEC = 0.1f;
	/// <summary>
	/// Set by the static TapMainArea and cleared by Loop once the margin has passed, so no instance
	/// is needed to register a tap.
	/// </summary>
	private static bool tapped = false;
	private static float latestTapTimeSec = 0f;
	/// <summary>
	/// Remaining delayed extra effects for the last tap. It is set to topDoubleTap - 1 and counted
	/// down by Loop.
	/// </summary>
	private int waitingCoinEffectCount;
	/// <summary>
	/// Seconds left before Loop shows the next extra effect. It is reset to 0.06 after each one.
	/// </summary>
	private float nextCoinEffectWait;
	public TopScript (string layoutName)
		: base(layoutName)
	{
	}
	//------------------------------------------
	//  ステージの初期化処理
	//------------------------------------------
	public void Initialize ()
	{
		// 各プロフィールの初期化（LoadAllの必要なし）
		Counter.Initialize ();
		Globals.Initialize ();
		Exp.Initialize ();
		GirlsSetting.Initialize ();
		TopEffect.Initialize ();
		// バトル解放上
		if (Globals.userData ["battleOpenFlag"] == 0) {
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_3").gameObject.SetActive (false);
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_4").gameObject.SetActive (false);
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_5").gameObject.SetActive (false);
									
		} else {
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_3_hatena").gameObject.SetActive (false);
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_4_hatena").gameObject.SetActive (false);
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_5_hatena").gameObject.SetActive (false);
		}
		
		// タップでポイントを増やす
		ClickEvent.SetOnClickEvent (this.Find ("TapArea"), () => {
			TapMainArea ();
		});
		// 自動獲得ポップアップを閉じる
		ClickEvent.SetOnClickEvent (this.Find ("PopupAuto/Top_popup"), () => {
			this.Find ("PopupAuto").SetActive (false);
		});
		// 自動獲得エフェクトOKボタンでショップへ
		ClickEvent.SetOnClickEvent (this.Find ("PopupAuto/Top_popup_shop"), () => {
			Control.layouts ["Shop"].transform.Find ("ShopScroll").GetComponent<UIScrollView> ().MoveRelative (new UnityEngine.Vector3 (0, 5617, 0));
			Control.changeSencery ("Shop");
		});
		
		// ダブルタップ店舗へ
		ClickEvent.SetOnClickEvent (Control.subLayouts ["TopFalling"].transform.Find ("DoubleTapAd/Top_dubletap_banner"), () => {
			// Subtracting the scroll view's current localPosition.y makes the final position the
			// same wherever the list was scrolled. For example, from y = 1000 the move is 5117.
			// The popup shop button above moves by a fixed amount instead.
			Control.layouts ["Shop"].transform.Find ("ShopScroll").GetComponent<UIScrollView> ().MoveRelative (new UnityEngine.Vector3 (0, -Control.layouts ["Shop"].transform.Find ("ShopScroll").localPosition.y + 6117, 0));
			Control.changeSencery ("Shop");
		});

		// トップへ
		ClickEvent.SetOnClickEvent (Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_1"), () => {
			// Each bottom button only switches scenery when that layout is not already active.
			if (Control.activeLayout != "Top")
				Control.changeSencery ("Top");
		});
		// アイテム一覧へ
		ClickEvent.SetOnClickEvent (Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_2"), () => {
			if (Control.activeLayout != "ItemList")
				Control.changeSencery ("ItemList");
		});
		// アイテムショップへ
		ClickEvent.SetOnClickEvent (Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_3"), () => {
			if (Control.activeLayout != "Shop")
				Control.changeSencery ("Shop");
		});
		// バトルステータスへ
		ClickEvent.SetOnClickEvent (Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_4"), () => {
			if (Control.activeLayout != "Team")
				Control.changeSencery ("Team");
		});
		// フィールドへ
		ClickEvent.SetOnClickEvent (Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_5"), () => {
			// Two field layouts exist; a nowField of 1 selects "Field" and any other value selects
			// "Field2".
			if (Control.activeLayout != "Field" && Control.activeLayout != "Field2") {
					if (Globals.nowField == 1) {
						Control.changeSencery ("Field");
					} else {
						Control.changeSencery ("Field2");
					}
			}
		});

		// スイッチボタンのセットアップ
		// サウンド
		ClickEvent.SetOnClickEvent (UnityEngine.GameObject.Find ("SoundSwitch"), () => {
			Sound.SoundEnableToggle (Find ("SoundSwitch"), "Top_button_sound_on", "Top_button_sound_off", false);
			
		});
		// エフェクト
		ClickEvent.SetOnClickEvent (UnityEngine.GameObject.Find ("EffectSwitch"), () => {
			// Toggles the stored switch; any value other than 1 becomes 1. The sprite then follows
			// the new value.
			Globals.userData ["EffectSwitch"] = Globals.userData ["EffectSwitch"] == 1 ? 0 : 1;
				if (Globals.userData ["EffectSwitch"] == 1) {
				Find ("EffectSwitch").GetComponent<UISprite> ().spriteName = "Top_button_effect_on";
			} else {
				Find ("EffectSwitch").GetComponent<UISprite> ().spriteName = "Top_button_effect_off";
			}
			
		});
				
		// デバッグリセットボタン
		ClickEvent.SetOnClickEvent (this.Find ("Debug/debug_reset"), () => {
			// The debug reset clears every stored table, recomputes pps, zeroes the point total
			// and saves it, then re-runs Globals.Initialize.
			Globals.itemLv.DeleteAll ();
			Globals.girlScouted.DeleteAll ();
			Globals.userData.DeleteAll ();
			Globals.equipGet.DeleteAll ();
			Globals.girlExp.DeleteAll ();
			Counter.ReCalculationPps();
			Counter.SetPpsImage();
			Globals.totalPoint = 0;
			Globals.SaveTotalCount ();
			Globals.Initialize ();
			
		});
		ClickEvent.SetOnClickEvent (this.Find ("Debug/debug_1hour"), () => {
			// Grants the points pps would earn in one hour, since pps is multiplied by 3600
			// seconds.
			Globals.totalPoint += Globals.pps * 3600;
				
		});
		ClickEvent.SetOnClickEvent (this.Find ("Debug/debug_3hour"), () => {
			Globals.totalPoint += Globals.pps * 3600 * 3;
				
		});
		ClickEvent.SetOnClickEvent (this.Find ("Debug/debug_150"), () => {
			Globals.totalPoint += 1500000000;
				
		});
		ClickEvent.SetOnClickEvent (this.Find ("Debug/debug_20000"), () => {
			Globals.totalPoint += 200000000000000;
				
		});
		ClickEvent.SetOnClickEvent (this.Find ("Debug/debug_8hour"), () => {
			Globals.totalPoint += Globals.pps * 3600 * 8;
				
		});
		ClickEvent.SetOnClickEvent (this.Find ("Debug/debug_lv100"), () => {
			try {
				// The checked addition raises OverflowException instead of wrapping. Both the
				// catch and the following test clamp Exp to 2000000000.
				Globals.userData ["Exp"] = checked(Globals.userData ["Exp"] + 164296261);
			} catch (OverflowException) {
				Globals.userData ["Exp"] = 2000000000;
			}
			if (Globals.userData ["Exp"] > 2000000000)
				Globals.userData ["Exp"] = 2000000000;
				
		});
		ClickEvent.SetOnClickEvent (this.Find ("Debug/debug_item"), () => {
			Globals.totalPoint += 99999999999999999;
			
		});
	
		// Popup
		//今の時間と差分が多い場合は最大放置数値を使用して計算
		if (Globals.pps != 0) {
			// Offline earnings are pps times the elapsed time since beforTime, capped at
			// automationHour × 3600. Example: pps 10, automationHour 2 and a gap of 10000 gives 10
			// × 2 × 3600 = 72000. A gap of 100 gives 1000.
			double now = Utils.GetUnixMicrotime ();
			ulong gold = 0;
			if (now - Globals.beforTime > Globals.userData ["automationHour"] * 3600) {
				gold = Globals.pps * (ulong)Globals.userData ["automationHour"] * 3600;
			} else {
				gold = (ulong)(Globals.pps * (now - Globals.beforTime));
			}
			
			// Index 0 is left empty; slots 1–18 and 1–5 are filled to match the digit and comma
			// counts passed to SetImageNumbersWithComma.
			UISprite[] goldNumbers = new UISprite[19];
			UISprite[] goldCommas = new UISprite[6];
			for (int count = 1; count <= 18; count++) {
				goldNumbers [count] = this.Find ("PopupAuto/Gold/Number_" + count).GetComponent<UISprite> ();
			}
			for (int count = 1; count <= 5; count++) {
				goldCommas [count] = this.Find ("PopupAuto/Gold/Comma_" + count).GetComponent<UISprite> ();
			}
			Utils.SetImageNumbersWithComma (gold, goldNumbers, "Top_popup_number", 18, goldCommas, "Top_popup_comma", 5);
			
			// The leading null keeps the same 1-based layout for the two hour digits.
			Utils.SetImageNumbers (Globals.userData ["automationHour"], new UISprite[]{ null, this.Find ("PopupAuto/Hour/Number_1").GetComponent<UISprite> (), this.Find ("PopupAuto/Hour/Number_2").GetComponent<UISprite> () }, "Top_popup_time", 2); 
		} else {
			// With no production there is nothing to report, so the popup is hidden.
			this.Find ("PopupAuto").SetActive (false);
		}
		// TopPopupOpenSet
		ClickEvent.SetOnClickEvent (Control.subLayouts ["TopPopup2"].transform.Find ("Top_popup2_peke"), () => {
			Control.subLayouts ["TopPopup2"].SetActive (false); 
		});
	}
	//------------------------------------------
	//  レイアウト表示時の初期化処理
	//------------------------------------------
	private
	static bool firstOnChangeScenery = false;
	public void OnChangeScenery ()
	{
		// The first showing keeps the offline-earnings popup set up in Initialize. Every later
		// return to this screen hides it.
		if (!firstOnChangeScenery) {
			firstOnChangeScenery = true;
		} else {
			this.Find ("PopupAuto").SetActive (false);
		}		

		
		// タップエフェクトファーストアニメも止め
		this.Find ("TapEffect1").SetActive (false);
		// All eight slots used by TapNumberEffect are hidden so no half-finished effect remains
		// visible.
		this.Find ("TapEffect2").SetActive (false);
		this.Find ("TapEffect3").SetActive (false);
		this.Find ("TapEffect4").SetActive (false);
		this.Find ("TapEffect5").SetActive (false);
		this.Find ("TapEffect6").SetActive (false);
		this.Find ("TapEffect7").SetActive (false);
		this.Find ("TapEffect8").SetActive (false);

		// 広告非表示の場合はダブルタップ画像を非表示
		if (Globals.userData ["AdOffBought"] == 0) {
			// バナー広告の表示
			AdManager adManager = AdManager.GetInstance ();
			// The banner and the double-tap ad link appear only while AdOffBought is 0.
			adManager.ShowSelect (new string[]{"DornetroAdTop"});
			adManager.Get ("DornetroAdTop").Move (-125, -384);
			Control.subLayouts ["TopFalling"].transform.Find ("DoubleTapAd").gameObject.SetActive (true);
		} else {
			Control.subLayouts ["TopFalling"].transform.Find ("DoubleTapAd").gameObject.SetActive (false);
		}
		
		// 戻るボタン時の処理
		Control.SetBackKeyEvent (() => {
			// On this screen the back key quits the game rather than changing scenery.
			MainScript.GameQuit ();
		});
		
		Control.subLayouts ["FrontPanel"].SetActive (true);
		Control.subLayouts ["FrontPanel_point"].SetActive (true);
		Control.subLayouts ["TopFalling"].SetActive (true);

		// 音！
		Sound.SoundEnableToggle (Find ("SoundSwitch"), "Top_button_sound_on", "Top_button_sound_off",true);
		if (Globals.userData ["EffectSwitch"] == 1) {
			Find ("EffectSwitch").GetComponent<UISprite> ().spriteName = "Top_button_effect_on";
		} else {
			Find ("EffectSwitch").GetComponent<UISprite> ().spriteName = "Top_button_effect_off";
		}
		
		// The integer Range excludes its upper bound, so rand is 1–3. The coin flip of 0 or 1
		// picks one of the two voice sets.
		int rand = UnityEngine.Random.Range (1, 4);
		if (UnityEngine.Random.Range (0, 2) == 0) {
			FaceAnimation.PlayVoice_k (rand);
		} else {
			FaceAnimation.PlayVoice_c (rand);
		}
		Sound.PlayBGM ("Sound/normal", true, 0.4f);
	}
	//------------------------------------------
	//  レイアウト表示時のアップデート処理
	//------------------------------------------
	public void Loop ()
	{	
		// すでに解放しているか確認
		if (Globals.userData ["battleOpenFlag"] == 0 && Globals.totalPoint >= 100) {
			// The flag is stored, so this block runs once, when totalPoint first reaches 100. It
			// swaps the placeholders for the real buttons and opens TopPopup2.
			Globals.userData ["battleOpenFlag"] = 1;
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_3").gameObject.SetActive (true);
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_4").gameObject.SetActive (true);
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_5").gameObject.SetActive (true);
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_3_hatena").gameObject.SetActive (false);
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_4_hatena").gameObject.SetActive (false);
			Control.subLayouts ["FrontPanel"].transform.Find ("Bottom/bottom_5_hatena").gameObject.SetActive (false);
			Control.subLayouts ["TopPopup2"].SetActive (true);
		}
		//処理項目-------------------------
		// ポイントオブジェクトエフェクトの処理
		TopEffect.ObjectFalling ();
		// フェイスアニメーションの処理
		FaceAnimation.Loop ();
		
		// 倍数分の追加タップエフェクトを時間差で表示
		if (waitingCoinEffectCount > 0) {
			// Extra effects are staggered. For example, with topDoubleTap 3 the tap shows one
			// effect at once, then two scattered ones about 0.06 s apart.
			nextCoinEffectWait -= UnityEngine.Time.deltaTime;
			if (nextCoinEffectWait < 0f) {
				TapNumberEffect (true);
				waitingCoinEffectCount--;
				nextCoinEffectWait = 0.06f;
			}
		}
		
		// タップ後に呼ばれます
		if (tapped && UnityEngine.Time.time > latestTapTimeSec + TAPPABLE_MARGIN_SEC) {
			// The timestamp is taken when the tap is applied, not when it arrived, so applied taps
			// are at least TAPPABLE_MARGIN_SEC apart.
			latestTapTimeSec = UnityEngine.Time.time;
			tapped = false;
			
			// ダブルタップでタップ倍数
			if (Globals.totalPoint < 9999999999999999999) {
				try {
					Globals.totalPoint = checked(Globals.totalPoint + ((Globals.pps > 0) ? Globals.pps : 1) * (ulong)Globals.userData ["topDoubleTap"]);
				} catch (OverflowException) {
					Globals.totalPoint = 9999999999999999999;
				}
			}
			
			// タップ連撃部分TapNumberEffect呼び出し
			TapNumberEffect (false);
			// A topDoubleTap of 1 gives zero extra effects, so only the immediate one is shown.
			waitingCoinEffectCount = Globals.userData ["topDoubleTap"] - 1;
			nextCoinEffectWait = 0.06f;
		}
	}
	//
	//-------------------------------
	// 関数群
	//-------------------------------
	//
	// 画面をタップした際の処理
	public
	static void TapMainArea ()
	{
		// Points are not added here; Loop awards them on its next frame that is outside the tap
		// margin.
		tapped = true;
		TopEffect.AddObject ();
	}
	//
	// インデックス0がないので1から数える
	private static UISprite[] TapNumber = new UISprite[19];
	private static UISprite[] TapNumberComma = new UISprite[6];
	/// <summary>
	/// Which TapEffect slot (1–8) the next call uses; it wraps after 8.
	/// </summary>
	private int nextCoinEffectNumber = 1;
	//
	// タップ時の数値エフェクト表示（scattersで位置をばらつかせる）
	public void TapNumberEffect (bool scatters = false)
	{
		// The lambdas below capture this copy, so their callbacks keep addressing this slot after
		// the field advances at the end of the method.
		int nextCoinEffectNumber_copy = nextCoinEffectNumber;

		// The value is rendered first and every digit and comma is then set to alpha 0, so the
		// fade-in below starts from invisible.
		ImageUtils.SetImageNumbersReadableAir ((Globals.pps > 0) ? Globals.pps : 1, this.Find ("TapEffect" + nextCoinEffectNumber), ImageUtils.ImageNumbersAlign.Disable);
		for (int count = 1; count <= 19; count++) {
			this.Find ("TapEffect" + nextCoinEffectNumber_copy).transform.Find ("Number_" + count).GetComponent<UISprite> ().alpha = 0;
		}
		for (int count = 1; count <= 6; count++) {
			this.Find ("TapEffect" + nextCoinEffectNumber_copy).transform.Find ("Comma_" + count).GetComponent<UISprite> ().alpha = 0;
		}
		// 光の星
		this.Find ("TapEffect" + nextCoinEffectNumber_copy + "/spark").GetComponent<UISprite> ().spriteName = "top_effect_1";
		
		// 画面左上を基準、桁数ごとのと位置調整
		float[] adjust = {
			0,
			-385,
			-374,
			-363,
			-346,
			-335,
			-324,
			-312,
			-301,
			-290,
			-273,
			-262,
			-251,
			-239,
			-228,
			-217,
			-210,
			-205,
			-188,
			-175
		};
		
		// デフォルトの位置算出のためにタップ位置を取得
		UnityEngine.Vector3 mPos = Input.GetMousePosition ();
				
		// 光の星消す
		this.Find ("TapEffect" + nextCoinEffectNumber_copy + "/spark").SetActive (false);
		
		// ばらつき
		float scattersX = 0f;
		float scattersY = 0f;
		if (scatters) {
			// With integer arguments the upper bound is excluded, so each offset is -30 to 29.
			scattersX = UnityEngine.Random.Range (-30, 30);
			scattersY = UnityEngine.Random.Range (-30, 30);
		}
		
		// 位置調整して表示
		this.Find ("TapEffect" + nextCoinEffectNumber_copy).transform.localPosition = new UnityEngine.Vector3 (mPos.x + adjust [Globals.pps.ToString ().Length] + scattersX, mPos.y + 20 + scattersY, 0);
		this.Find ("TapEffect" + nextCoinEffectNumber_copy).SetActive (true);
		
		// フェードアウトアニメ
		Easing.EasyStart ("TopTapEffectAlpha" + nextCoinEffectNumber_copy, Easing.Type.QuinticJump, 0.6f, 0.0f, 1.0f, (float progress) => {
			for (int count = 1; count <= 19; count++) {
				this.Find ("TapEffect" + nextCoinEffectNumber_copy).transform.Find ("Number_" + count).GetComponent<UISprite> ().alpha = progress;
			}
			for (int count = 1; count <= 6; count++) {
				this.Find ("TapEffect" + nextCoinEffectNumber_copy).transform.Find ("Comma_" + count).GetComponent<UISprite> ().alpha = progress;
			}

		}, () => {
		});
		// 上昇アニメ
		Easing.EasyStart ("TopTapEffectY" + nextCoinEffectNumber_copy, Easing.Type.QuadraticOut, 0.35f, 0.0f, 50.0f, (float progress) => {
				// Only y changes; it is rebuilt from the tap position plus the eased rise and the
				// same scatter used at placement.
				this.Find ("TapEffect" + nextCoinEffectNumber_copy).transform.localPosition = new UnityEngine.Vector3 (this.Find ("TapEffect" + nextCoinEffectNumber_copy).transform.localPosition.x, mPos.y + 20 + progress + scattersY, 0);
		}, () => {
		});
		// フル表示待ち
		Easing.EasyStart ("TopTapEffectWait" + nextCoinEffectNumber_copy, Easing.Type.QuadraticOut, 0.6f, 0.0f, 1.0f, (float progress) => {
				
		}, () => {
				this.Find ("TapEffect" + nextCoinEffectNumber_copy).SetActive (false);
		});
		// 次のナンバーに移る
		nextCoinEffectNumber++;
		// Eight slots let up to eight effects overlap before a slot is reused.
		if (nextCoinEffectNumber > 8) {
			nextCoinEffectNumber = 1;
		}
	}
}
