/*
 * Holds game-wide state: plain statics for the point total and battle position, and named
 * persistent stores for item, girl, stage and user data. Initialize loads the saved point total
 * first, then fills in defaults.
 */
using UnityEngine;
using com.dornetro.unityLibraries;

//==============================================
// ゲーム全体で使われる変数を管理する
// スクリプトの起動前にロードする
//==============================================
public class Globals {
	public static ulong totalPoint = 0;
	public static ulong pps = 0;
	public static double beforTime = 0;
	
	public static int battleStage = 0;
	public static int battleSubStage = 0;
	public static int nowField = 1;
	
	public static LS.Globals.SavableInt itemLv = LS.Globals.SavableInt.GetInstance("itemLv");
	public static LS.Globals.SavableInt girlExp = LS.Globals.SavableInt.GetInstance("girlExp");
	public static LS.Globals.SavableBool girlScouted = LS.Globals.SavableBool.GetInstance("girlScouted");
	public static LS.Globals.SavableInt userData = LS.Globals.SavableInt.GetInstance("userData");
	public static LS.Globals.SavableBool stageClear = LS.Globals.SavableBool.GetInstance("stageClear");
	public static LS.Globals.SavableBool equipGet = LS.Globals.SavableBool.GetInstance("equipGet");
	public static LS.Globals.SavableInt girlEquip = LS.Globals.SavableInt.GetInstance("girlEquip");
	
	//ゲーム起動時に実行する
	public static void Initialize() {
		LoadTotalCount();
		
		// These three are marked scouted on every start, not only the first.
		girlScouted[1] = true;
		girlScouted[2] = true;
		girlScouted[3] = true;
			
		//初回起動時のみ実行する
		if( userData["fisrtBoot"] == 0 ) {
			//スターターを配給しておく
			Globals.totalPoint = 20;
			
			// Setting this flag to 1 stops the block from running again; the starter 20 points
			// above replace what LoadTotalCount just read and are kept only once SaveTotalCount
			// runs.
			userData["fisrtBoot"] = 1;
			userData["EffectSwitch"] = 1;
			
			userData["battleMember1"] = 1;
			userData["battleMember2"] = 2;
			userData["battleMember3"] = 3;
		}
		
		// Zero counts as unset here, so a stored 0 becomes 1 again at each start.
		if( userData["automationHour"] == 0 ) {
			userData["automationHour"] = 1;
		}
		
		if( userData["topDoubleTap"] == 0 ) {
			userData["topDoubleTap"] = 1;
		}
	}
	
	public static void SaveTotalCount() {
		// Both values are stored as strings built by concatenation and read back with ulong.Parse
		// and double.Parse in LoadTotalCount.
		PlayerPrefs.SetString("totalPoint",string.Empty + totalPoint);
		PlayerPrefs.SetString("beforTime",string.Empty + beforTime);
	}
	
	public static void LoadTotalCount() {
		totalPoint = ulong.Parse(PlayerPrefs.GetString("totalPoint","0"));
		beforTime = double.Parse(PlayerPrefs.GetString("beforTime","0"));
	}
}
