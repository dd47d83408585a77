/*
 * Keeps a running point total and a points-per-second rate, and draws each as a row of digit and
 * comma sprites on a header panel. Initialize caches and blanks the sprites, then computes the
 * rate and draws it. Loop subtracts Time.deltaTime from a save timer, so it expects one call per
 * frame; each call credits points for elapsed time and saves the total when the timer runs out.
 * The rate comes from item levels plus a percentage boost from cleared stages. Both numbers are
 * clamped at 9999999999999999999, which fills all 19 digit slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

//==============================================
// カウンタ・数字の値に関連する値を描画から管理まで担う
//==============================================
public class Counter {
	private static GameObject selfLayout;
	
	/// <summary>
	/// Keys such as "TotalPoint_3" exist only after Initialize, so the Set methods throw
	/// KeyNotFoundException if they run first.
	/// </summary>
	private static Dictionary<string,UISprite> sprites = new Dictionary<string,UISprite>();
	//小数単位の数値
	private static float miniPoint  = 0;
	//オートセーブインターバル
	private static float autoSaveCycle = 60; //秒間隔
	/// <summary>
	/// Starting at 0 means the first Loop call with a positive deltaTime saves at once and then
	/// re-arms the timer to autoSaveCycle.
	/// </summary>
	private static float autoSaveWait  = 0;  //秒間隔
	
	public static void Initialize() {
		selfLayout = GameObject.Find("Layout_FrontPanel_point");
		
		//出来るだけ先に読み込んでおく
		for( int i = 1; i <= 19;i++) {
			// Slots are 1-based: 19 digit slots and 6 comma slots per number, all starting on
			// dummy (blank) sprites.
			sprites["TotalPoint_" + i] = selfLayout.transform.Find("Header/TotalPoint_" + i).GetComponent<UISprite>();
			sprites["TotalPoint_" + i].spriteName = "header_total_point_dummy";
			sprites["Pps_" + i] = selfLayout.transform.Find("Header/Pps_" + i).GetComponent<UISprite>();
			sprites["Pps_" + i].spriteName = "header_pps_dummy";
		}
		for( int i = 1; i <= 6;i++) {
			sprites["TotalPointComma_" + i] = selfLayout.transform.Find("Header/TotalPointComma_" + i).GetComponent<UISprite>();
			sprites["TotalPointComma_" + i].spriteName = "header_total_point_,_dummy";
			sprites["PpsComma_" + i] = selfLayout.transform.Find("Header/PpsComma_" + i).GetComponent<UISprite>();
			sprites["PpsComma_" + i].spriteName = "header_pps_,_dummy";
		}
		
		// The rate must be computed before it can be drawn.
		ReCalculationPps();
		SetPpsImage();
	}
	
	public static void Loop() {
		//オートでカウントアップ
		AutoCounterUp();
		//定期的にセーブ
		autoSaveWait -= Time.deltaTime;
		
		if( autoSaveWait < 0 ){
			autoSaveWait = autoSaveCycle;
			Globals.SaveTotalCount();
		}
	}
	
	//自動でカウントアップします
	public static void AutoCounterUp() {
		double nowMicrotime = Utils.GetUnixMicrotime();
		
		//automationHour時間以上経過している場合は、その時間分しか増額しない
		if( Globals.beforTime < nowMicrotime - Globals.userData["automationHour"] * 60 * 60 ) {
			// The difference is used as seconds, so automationHour 2 credits at most 7200 seconds
			// of points, however long the gap was.
			Globals.beforTime = nowMicrotime - Globals.userData["automationHour"] * 60 * 60;
		}
		
		float time = (float)(nowMicrotime - Globals.beforTime);
		
		// A clock that moved backwards returns without touching beforTime, so nothing is credited
		// until the clock passes the stored time again.
		if( time < 0 ){
			return;
		}
		
		//5000を超えたら少数点を無視
		if( Globals.pps > 5000 ) {
			// Above 5000 the fraction is simply truncated and no carry is kept.
			Globals.totalPoint += (ulong)(Globals.pps * time);
		}
		else {
			double finalPoint = (double)Globals.pps * time;
			Globals.totalPoint += (ulong)finalPoint;
			// Example: pps 3 over 0.5 s gives 1.5, so 1 is added now and 0.5 goes to miniPoint.
			// Only one whole point is carried per call, and only once miniPoint exceeds 1.
			float fractionPoint = (float)finalPoint % 1;
			//端数切り捨て小数点も利用
			miniPoint += fractionPoint;
			if( miniPoint > 1){
				Globals.totalPoint += 1;
				miniPoint -= 1;
			}
		}
		//9999999999999999999に達した場合はHOLD
		if( Globals.totalPoint >= 9999999999999999999 ){
			Globals.totalPoint = 9999999999999999999;
		}
		
		// beforTime moves forward only after crediting, so the next call measures from here.
		Globals.beforTime = nowMicrotime;
		SetTotalCounterImage();
	}
	
	/// <summary>
	/// Each item level is split into blocks of 100. For level 250 with effect E: basePoint 3,
	/// nokori 50. That gives E·100 + 10E·100 + 100E·50 = 6100E. Index 0 of ITEM_EFFECTIVE is never
	/// read.
	/// </summary>
	public static void ReCalculationPps() {
		ulong pps = 0;
		ulong bairitu = 0;
		
		//itemのレベルを全部調べて足す
		for(int i=1; i<=Setting.ITEM_EFFECTIVE.Length-1; i++ ) {
			//itemが空ならスキップ
			if( Globals.itemLv[i] == 0 ) {
				continue;
			}
			//始点となる学年
			int basePoint = Globals.itemLv[i] / 100 + 1;
			ulong nokori  = (ulong)Globals.itemLv[i] % 100;
			
			for( int j = 1; j <= basePoint; j++ ) {
				//並列HOLD
				if( bairitu >= 9999999999999999999 ) {
					bairitu = 9999999999999999999;
					break;
				}
				//オーバーフローに値したらHOLDに移行
				try {
					// A checked overflow lands in the catch and pins bairitu to the cap. The next
					// j iteration then breaks out.
					ulong effective = checked( Setting.ITEM_EFFECTIVE[i] * (ulong)Math.Pow(10, j-1) );
					//通常
					if( j == basePoint ) {
						bairitu = checked( bairitu + effective * nokori );
					}
					//繰り上げ分
					else {
						bairitu = checked( bairitu + effective * 100 );
					}
				}
				catch(OverflowException e) {
					//チェックオーバー
					bairitu = 9999999999999999999;
				}
			}
		}
		
		pps = bairitu;
		
		if( pps >= 9999999999999999999 ) {
			pps = 9999999999999999999;
		}
		
		//値が超えてたら飛ばす
		if( pps >= 9999999999999999999 ) {
			pps = 9999999999999999999;
		}
		
		//値が超えてたらスキップ
		if( pps < 9999999999999999999 ) {
			//ボスを倒した数を集計して加算する
			int bossBairitu = 0;
			if( Globals.stageClear["3-1"]  ) {bossBairitu +=  50;}
			if( Globals.stageClear["4-1"]  ) {bossBairitu +=  50;}
			if( Globals.stageClear["5-1"]  ) {bossBairitu +=  50;}
			if( Globals.stageClear["5-3"]  ) {bossBairitu +=  50;}
			if( Globals.stageClear["5-5"]  ) {bossBairitu +=  50;}
			if( Globals.stageClear["6-3"]  ) {bossBairitu += 100;}
			if( Globals.stageClear["6-5"]  ) {bossBairitu += 100;}
			if( Globals.stageClear["7-1"]  ) {bossBairitu += 100;}
			if( Globals.stageClear["7-5"]  ) {bossBairitu += 100;}
			if( Globals.stageClear["8-1"]  ) {bossBairitu += 100;}
			if( Globals.stageClear["8-5"]  ) {bossBairitu += 100;}
			if( Globals.stageClear["9-1"]  ) {bossBairitu += 100;}
			if( Globals.stageClear["9-5"]  ) {bossBairitu += 100;}
			if( Globals.stageClear["10-1"] ) {bossBairitu += 100;}
			if( Globals.stageClear["10-3"] ) {bossBairitu += 200;}
			if( Globals.stageClear["11-3"] ) {bossBairitu += 200;}
			if( Globals.stageClear["11-5"] ) {bossBairitu += 200;}
			if( Globals.stageClear["12-3"] ) {bossBairitu += 200;}
			if( Globals.stageClear["12-5"] ) {bossBairitu += 600;}
			if( Globals.stageClear["13-3"] ) {bossBairitu += 200;}
			if( Globals.stageClear["13-5"] ) {bossBairitu += 600;}
			if( Globals.stageClear["14-3"] ) {bossBairitu += 200;}
			if( Globals.stageClear["14-5"] ) {bossBairitu += 600;}
			if( Globals.stageClear["15-3"] ) {bossBairitu += 200;}
			if( Globals.stageClear["15-5"] ) {bossBairitu += 600;}
			if( Globals.stageClear["16-3"] ) {bossBairitu += 200;}
			if( Globals.stageClear["16-5"] ) {bossBairitu += 600;}
			if( Globals.stageClear["17-3"] ) {bossBairitu += 200;}
			if( Globals.stageClear["17-5"] ) {bossBairitu += 600;}
			if( Globals.stageClear["18-3"] ) {bossBairitu += 200;}
			if( Globals.stageClear["18-5"] ) {bossBairitu += 600;}
			if( Globals.stageClear["19-3"] ) {bossBairitu += 600;}
			if( Globals.stageClear["19-5"] ) {bossBairitu += 600;}
			if( Globals.stageClear["20-3"] ) {bossBairitu += 600;}
			if( Globals.stageClear["20-5"] ) {bossBairitu += 600;}
			
			//セーブ
			Globals.userData["ppsBoost"] = bossBairitu;
			
			//ボスを倒して強くなろう作戦
			try {
				if( Globals.userData["ppsBoost"] != 0 ) {
					// The boost is a percentage applied to bairitu in two parts. Example: boost
					// 250 and bairitu 1000 add 2000 for the whole hundreds, then 0.5·1000 = 500,
					// so pps becomes 3500.
					pps = checked( pps + bairitu * (ulong)(Globals.userData["ppsBoost"] / 100 ) );
					pps = checked( pps + (ulong)(Globals.userData["ppsBoost"]%100 / 100d * bairitu ) );
				}
			}
			catch(OverflowException e) {
				//チェックオーバー
				pps = 9999999999999999999;
			}
		}
		
		//ここまでに9999999999999999999を超えていたら上限値で止める
		if( pps >= 9999999999999999999 ) {
			pps = 9999999999999999999;
		}
		
		// The display is not refreshed here; Initialize follows this with SetPpsImage.
		Globals.pps = pps;
	}
	
	public static void SetTotalCounterImage() {
		if( Globals.totalPoint >= 9999999999999999999 ){Globals.totalPoint = 9999999999999999999;}
		string totalPoint = Globals.totalPoint.ToString();
		// After reversing, slot 1 holds the ones digit, and each digit character selects a sprite
		// named after it.
		totalPoint = Utils.Reverse(totalPoint);
		//文字を利用して各画像を配置する
		for( int i = 1; i <= 19; i++){
			//桁数をオーバーしていたら空白画像を配置し次へ
			if( i > totalPoint.Length ) {
				sprites["TotalPoint_" + i].spriteName = "header_total_point_dummy";
				continue;
			}
			sprites["TotalPoint_" + i].spriteName = "header_total_point_" + totalPoint.Substring(i-1,1);
		}
		//文字を利用してコンマを配置する
		for( int i = 1; i <= 6; i++){
			//桁数をオーバーしていたら空白画像を配置し次へ
			if( totalPoint.Length > i * 3 ) {
				sprites["TotalPointComma_" + i].spriteName = "header_total_point_,";
				continue;
			}
			sprites["TotalPointComma_" + i].spriteName = "header_total_point_,_dummy";
		}
	}
	/// <summary>
	/// Same layout as the total counter. There is no clamp here because ReCalculationPps already
	/// caps the rate.
	/// </summary>
	public static void SetPpsImage() {
		string pps = Globals.pps.ToString();
		pps = Utils.Reverse(pps);
		//文字を利用して各画像を配置する
		for( int i = 1; i <= 19; i++){
			//桁数をオーバーしていたら空白画像を配置し次へ
			if( i > pps.Length ) {
				sprites["Pps_" + i].spriteName = "header_pps_dummy";
				continue;
			}
			sprites["Pps_" + i].spriteName = "header_pps_" + pps.Substring(i-1,1);
		}
		//文字を利用してコンマを配置する
		for( int i = 1; i <= 6; i++){
			//桁数をオーバーしていたら空白画像を配置し次へ
			if( pps.Length > i * 3 ) {
				sprites["PpsComma_" + i].spriteName = "header_pps_,";
				continue;
			}
			sprites["PpsComma_" + i].spriteName = "header_pps_,_dummy";
		}
	}
}
