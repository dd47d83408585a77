/*
 * Boots the game from a scene object. Start configures the plugin and library globals, fixes the
 * design size, registers every screen and popup under a string key, and sets up ads, sound and
 * analytics. Only after all of that does it call LS.GameStart, so every key registered here exists
 * before the first screen named by gameFirstSencery runs. Update forwards each frame to LS.Loop
 * and Counter.Loop, while GameQuit and launchOfferWall_metaps are static entry points for other
 * code.
 */
using UnityEngine;
using com.dornetro.unityLibraries;

public class MainScript : MonoBehaviour {
	void Start () {
		dornetroUnityPlugin2.Initialize();
		com.dornetro.unityLibraries.LS.Globals.init();
		// The library globals are initialized before the app identifiers, category and store ids
		// are assigned into them.
		com.dornetro.unityLibraries.LS.Globals.SetDornetroAppIDs("YOUR_APP_ID_1","YOUR_APP_ID_2");
		com.dornetro.unityLibraries.LS.Globals.dornetroAppCategory = "moe";
        com.dornetro.unityLibraries.LS.Globals.androidPackage = "com.MIVATRA.BlackSecretOrganization";
        com.dornetro.unityLibraries.LS.Globals.appAppleId = "YOUR_APPLE_APP_ID";
		// The 720 by 1120 base size is set before the two cameras are fitted to it.
		dornetroUnityPlugin2.BASE_WIDTH = 720;
		dornetroUnityPlugin2.BASE_HEIGHT = 1120;
		dornetroUnityPlugin2.setStageSizeFitBaseSize(GameObject.Find("Camera(back)"));
		dornetroUnityPlugin2.setStageSizeFitBaseSize(GameObject.Find("Camera(front)"));
		
		LS.Set_LS_Layout(GameObject.Find("Layout_LS"));
		LS.Set_LS_AtlasFromHierarchy(GameObject.Find("Layout_LS").GetComponent<UIAtlas>());
		LS.Effect.InstantBlackOut();
		
		
		// GameObject.Find only returns active objects, so the camera children are switched on
		// before the layout lookups below.
		LS.Control.SetChildrenActive(GameObject.Find("Camera(back)"),true);
		LS.Control.SetChildrenActive(GameObject.Find("Camera(front)"),true);
		
		
		// Each screen gets the same key in layouts and scripts, and its script is built with the
		// name of its layout object.
		LS.Control.layouts["Top"] = GameObject.Find("Layout_Top");
		LS.Control.scripts["Top"] = new TopScript("Layout_Top");

		LS.Control.layouts["ItemList"] = GameObject.Find("Layout_ItemList");
		LS.Control.scripts["ItemList"] = new ItemListScript("Layout_ItemList");
		
		LS.Control.layouts["Shop"] = GameObject.Find("Layout_Shop");
		LS.Control.scripts["Shop"] = new ShopScript("Layout_Shop");
		
		LS.Control.layouts["Team"] = GameObject.Find("Layout_Team");
		LS.Control.scripts["Team"] = new TeamScript("Layout_Team");
		
		LS.Control.layouts["Battle"] = GameObject.Find("Layout_Battle");
		LS.Control.scripts["Battle"] = new BattleScript("Layout_Battle");
		
		LS.Control.layouts["Field"] = GameObject.Find("Layout_Field");
		LS.Control.scripts["Field"] = new FieldScript("Layout_Field");
		
		LS.Control.layouts["Training"] = GameObject.Find("Layout_Training");
		LS.Control.scripts["Training"] = new TrainingScript("Layout_Training");
		
		LS.Control.layouts["TrainingIkkatsu"] = GameObject.Find("Layout_TrainingIkkatsu");
		LS.Control.scripts["TrainingIkkatsu"] = new TrainingIkkatsuScript("Layout_TrainingIkkatsu");
		
		LS.Control.layouts["Field2"] = GameObject.Find("Layout_Field2");
		LS.Control.scripts["Field2"] = new Field2Script("Layout_Field2");
		
		
		// Panels and popups are keyed without the Layout_ prefix; Exp.Initialize reads
		// FrontPanel_Exp, so it has to run after this assignment.
		LS.Control.subLayouts["FrontPanel"]            = GameObject.Find("Layout_FrontPanel");
		LS.Control.subLayouts["FrontPanel_Exp"]        = GameObject.Find("Layout_FrontPanel_Exp");
		LS.Control.subLayouts["FrontPanel_point"]      = GameObject.Find("Layout_FrontPanel_point");
		LS.Control.subLayouts["TeamEquip"     ]        = GameObject.Find("Layout_TeamEquip");
		LS.Control.subLayouts["TeamFull"      ]        = GameObject.Find("Layout_TeamFull");
		LS.Control.subLayouts["TeamEquipGet"  ]        = GameObject.Find("Layout_TeamEquipGet");
		LS.Control.subLayouts["TeamSkill"     ]        = GameObject.Find("Layout_TeamSkill");
		LS.Control.subLayouts["ShopBuy"       ]        = GameObject.Find("Layout_ShopBuy");
		LS.Control.subLayouts["ShopGet"       ]        = GameObject.Find("Layout_ShopGet");
		LS.Control.subLayouts["ShopTarinai"   ]        = GameObject.Find("Layout_ShopTarinai");
		LS.Control.subLayouts["ShopError"     ]        = GameObject.Find("Layout_ShopError");
		LS.Control.subLayouts["ShopTokutei"   ]        = GameObject.Find("Layout_ShopTokutei");
		LS.Control.subLayouts["FieldError"    ]        = GameObject.Find("Layout_FieldError");
		LS.Control.subLayouts["FieldCaution"  ]        = GameObject.Find("Layout_FieldCaution");
		LS.Control.subLayouts["BattleRunaway" ]        = GameObject.Find("Layout_BattleRunaway");
		LS.Control.subLayouts["BattleWin"     ]        = GameObject.Find("Layout_BattleWin");
		LS.Control.subLayouts["BattleLose"    ]        = GameObject.Find("Layout_BattleLose");
		LS.Control.subLayouts["BattleContinue"]        = GameObject.Find("Layout_BattleContinue");
		LS.Control.subLayouts["BattleTarinai" ]        = GameObject.Find("Layout_BattleTarinai");
		LS.Control.subLayouts["BattleTarinai" ]        = GameObject.Find("Layout_BattleTarinai");
		LS.Control.subLayouts["BattleGet"     ]        = GameObject.Find("Layout_BattleGet");
		LS.Control.subLayouts["Battle_UI"     ]        = GameObject.Find("Layout_Battle_UI");
		LS.Control.subLayouts["Battle_SS"     ]        = GameObject.Find("Layout_Battle_SS");
		LS.Control.subLayouts["TopPopup2"     ]        = GameObject.Find("Layout_TopPopup2");
		LS.Control.subLayouts["TopFalling"    ]        = GameObject.Find("Layout_TopFalling");
		
		// Names the Top screen registered above as the one to open first.
		LS.Control.gameFirstSencery = "Top";
		
		
        LS.AdManager adManager = LS.AdManager.GetInstance();
        adManager.Init(0);

        // Each ad parameter set carries a key naming it, and the two sets below differ in fields,
        // one using icon count and size, the other icon columns, width and background colour.
        LS.IMobileIconAd.ParamSet iconParamSet = new LS.IMobileIconAd.ParamSet();
        iconParamSet.key = "IMobileIconAd";
        iconParamSet.android_mediaId = 0;
        iconParamSet.android_spotId = 0;
        iconParamSet.iOS_mediaId = 0;
        iconParamSet.iOS_spotId = 0;
        iconParamSet.y = -355;
        iconParamSet.height = 160;
        iconParamSet.iconNums = 5;
        iconParamSet.size = 65;
        iconParamSet.titleEnable = false;

        LS.DornetroWebViewAd.ParamSet topWvParamSet = new LS.DornetroWebViewAd.ParamSet();
        topWvParamSet.key = "DornetroAdTop";
        topWvParamSet.iconXCount = 4;
        topWvParamSet.height = 113;
        topWvParamSet.width = 470;
        topWvParamSet.background = "ffffff";

        // Both sets are handed to the manager in one call and then hidden, so nothing shows until
        // something asks for it.
        adManager.Add(new LS.IAdParamSet[] { iconParamSet, topWvParamSet });
        adManager.HideAll();
        
        LS.Sound.Initialize();
		// Sound is initialized before its background music volume is set to 0.6.
		LS.Sound.SetBGMVolume(0.6f);
		
		dornetroUnityPlugin2.initialize_metaps("YOUR_METAPS_APP_ID", "YOUR_METAPS_CLIENT_ID", "YOUR_METAPS_SECRET",false);
		dornetroUnityPlugin2.startGoogleAnalyticsCombo("UA-XXXXXXXX-1", "UA-XXXXXXXX-2");
		dornetroUnityPlugin2.sendGoogleAnalyticsEvent("forProgrammer","start","mainScript");
		
		//初起動起動時にスターテスの有効化をする
		LS.AppStartTimeRectangleAd.waitingFirstLoop = true;
		// Both waitingFirstLoop flags are raised before GameStart is called.
		LS.FiveStarReview.waitingFirstLoop = true;
		com.dornetro.unityLibraries.LS.debugMode = true;
		
		
		// Runs last, once every layout, script, ad and sound setting above is in place.
		LS.GameStart();
	}
	
	void Update () {
		// LS.Loop runs before Counter.Loop on every frame.
		LS.Loop();
		Counter.Loop();
	}
	
	public static void GameQuit() {
		// Static, so it can be called without a MainScript instance.
		LS.AppFinishTimeConfirmAd.Run();
	}
	public static void launchOfferWall_metaps() {
		// The user key sent with the offer wall is the device UUID and the app id joined by an
		// underscore, as UUID_appId.
		dornetroUnityPlugin2.launchOfferWall_metaps(com.dornetro.unityLibraries.LS.Globals.UUID + "_" + com.dornetro.unityLibraries.LS.Globals.dornetroAppId ,"scenarioId");
	}
	
	public void OnApplicationPause(bool pauseStatus) {
	}
	
}
