/*
 * Drives the faces of two characters, suffixed k and c, through screen sprites. PlayVoice_k and
 * PlayVoice_c start a voice clip on sound slot 1 or 2 and pick the matching expression from k_face
 * or c_face by voice number. change_face_k and change_face_c store that expression and swap the
 * eye, etc and lip sprites. Loop, called every frame, makes each lip flap while that character's
 * slot is still playing, using the static face, open flag and wait fields as state carried between
 * frames.
 */
using UnityEngine;
using System;
using com.dornetro.unityLibraries;

//==============================================
// スクリプト起動前にロードする
// キャラクターの表情と口パクをランダムで実行
//==============================================
public class FaceAnimation{
	//現在の表情。アニメーション描画に利用
	public static string face_k           = "hohoemi";
	/// <summary>
	/// Mouth state and seconds left before the next lip toggle for the k character; these carry
	/// over between clips because the idle branch of lip_action_k does not reset them.
	/// </summary>
	public static bool   mouth_open_k     = true;
	public static float  next_mouth_wait_k= 0.2f;
	
	public static string face_c           = "hohoemi";
	public static bool   mouth_open_c     = true;
	public static float  next_mouth_wait_c= 0.2f;
	

	//その声に対応して適切な表情を返す
	public static string[] k_face = new string[]{
		"",
		"ikari"   ,       //01
		"normal"  ,       //02
		"normal"  ,       //03
		"ikari"   ,       //04
		"ikari"   ,       //05
		"komari"  ,       //06
		"odoroki" ,       //07
		"warai"   ,       //08
		"warai"   ,       //09
		"warai"   ,       //10
		"ikari"   ,       //11
		"warai"   ,       //12
		"ikari"   ,       //13
		"odoroki" ,       //14
		"warai"   ,       //15
		"ikari"   ,       //16
		"warai"   ,       //17
		"ikari"   ,       //18
		"warai"   ,       //19
		"tere"    ,       //20
		"ikari"   ,       //21
		"hohoemi" ,       //22
		"ikari"   ,       //23
		"warai"   ,       //24
		"nigawarai",      //25
		"warai"   ,       //26
		"warai"   ,       //27
		"hohoemi" ,       //28
		"normal"  ,       //29
		"hohoemi" ,       //30
		"warai"   ,       //31
		"normal"  ,       //32
		"tere"    ,       //33
		"normal"  ,       //34
		"odoroki" ,       //35
		"hohoemi" ,       //36
		"warai"   ,       //37
	};

	/// <summary>
	/// Indexed by voice number, with an empty entry at 0 so number n reads entry n; for example
	/// clip y7_ maps to c_face[7], which is ikari.
	/// </summary>
	public static string[] c_face = new string[]{
		"",
		"ikari" ,       		//01
		"ikari" ,       		//02
		"normal",       		//03
		"normal",       		//04
		"komari",       		//05
		"normal",       		//06
		"ikari" ,       		//07
		"odoroki",      		//08
		"warai" ,       		//09
		"normal",       		//10
		"hohoemi",      		//11
		"ikari" ,       		//12
		"hohoemi",      		//13
		"ikari" ,       		//14
		"normal",       		//15
		"ikari" ,       		//16
		"normal",       		//17
		"ikari" ,       		//18
		"komari",       		//19
		"odoroki",      		//20
		"komari",       		//21
		"ikari" ,       		//22
		"normal",       		//23
		"hannnaki",     		//24
		"hohoemi",      		//25
		"normal",       		//26
		"hohoemi",      		//27
		"normal",       		//28
		"komari",       		//29
		"ikari" ,       		//30
		"warai" ,       		//31
		"nigawarai",    		//32
		"warai" ,       		//33
		"normal",       		//34
		"normal",       		//35
		"warai" ,       		//36
		"warai" ,       		//37
		"ikari" ,       		//38
		"odoroki",      		//39
		"hohoemi",      		//40
		"",
	};
	
	//常時更新
	public static void Loop() {
		lip_action_k();
		lip_action_c();
	}
	
	public static void change_face_k(string expression) {
		face_k = expression;
		
		// Sprite names follow character_expression_part, so expression warai gives
		// kyouka_warai_eye, kyouka_warai_etc and kyouka_warai_lip; GameObject.Find runs on every
		// call and only finds active objects.
		GameObject.Find("kyouka_eye").GetComponent<UISprite>().spriteName = "kyouka_" + expression + "_eye";
		GameObject.Find("kyouka_etc").GetComponent<UISprite>().spriteName = "kyouka_" + expression + "_etc";
		GameObject.Find("kyouka_lip").GetComponent<UISprite>().spriteName = "kyouka_" + expression + "_lip";
	}
	public static void change_face_c(string expression) {
		face_c = expression;
		
		GameObject.Find("charlotte_eye").GetComponent<UISprite>().spriteName = "charlotte_" + expression + "_eye";
		GameObject.Find("charlotte_etc").GetComponent<UISprite>().spriteName = "charlotte_" + expression + "_etc";
		GameObject.Find("charlotte_lip").GetComponent<UISprite>().spriteName = "charlotte_" + expression + "_lip";
	}
	
	
	
	//恐らく台詞は話しているので、それにそって描画していきます。
	public static void lip_action_k() {
		// Slot 1 is the one PlayVoice_k passes to PlaySE; with nothing playing there, the open lip
		// of the current face is reapplied each frame, so the mouth rests open.
		if( !LS.Sound.IsPlayingSE(1) ) {
			GameObject.Find("kyouka_lip").GetComponent<UISprite>().spriteName = "kyouka_" + face_k + "_lip";
			return;
		}
		
		//開始待ち
		next_mouth_wait_k -= Time.deltaTime;
		// Wait for the timer to run out; a wait of 0.2 at 60 frames per second lasts about 12
		// frames.
		if( next_mouth_wait_k > 0) { return; }
		if( mouth_open_k ) {
			GameObject.Find("kyouka_lip").GetComponent<UISprite>().spriteName = "kyouka_" + face_k + "_lip_close";
			mouth_open_k = false;
			// A closed mouth is always held for 0.1 seconds.
			next_mouth_wait_k = 0.1f;
		}
		else {
			GameObject.Find("kyouka_lip").GetComponent<UISprite>().spriteName = "kyouka_" + face_k + "_lip";
			mouth_open_k = true;
			// Integer Random.Range excludes its upper bound, so this yields 1 or 2, giving an open
			// period of 0.1 or 0.2 seconds.
			next_mouth_wait_k = UnityEngine.Random.Range(1,3) / 10f;
		}
	}
	//恐らく台詞は話しているので、それにそって描画していきます。
	public static void lip_action_c() {
		// Same steps as lip_action_k, watching slot 2, the one PlayVoice_c uses.
		if( !LS.Sound.IsPlayingSE(2) ) {
			GameObject.Find("charlotte_lip").GetComponent<UISprite>().spriteName = "charlotte_" + face_c + "_lip";
			return;
		}
		
		//開始待ち
		next_mouth_wait_c -= Time.deltaTime;
		if( next_mouth_wait_c > 0) { return; }
		if( mouth_open_c ) {
			GameObject.Find("charlotte_lip").GetComponent<UISprite>().spriteName = "charlotte_" + face_c + "_lip_close";
			mouth_open_c = false;
			next_mouth_wait_c = 0.1f;
		}
		else {
			GameObject.Find("charlotte_lip").GetComponent<UISprite>().spriteName = "charlotte_" + face_c + "_lip";
			mouth_open_c = true;
			next_mouth_wait_c = UnityEngine.Random.Range(1,3) / 10f;
		}
	}

	///==============================================
	// 声を再生する
	//==============================================
	public static void PlayVoice_k(int number){
		LS.Sound.PlaySE("Sound/Voice/s" + number + "_" , 1, 1f);
		// k_face has entries for 0 to 37, so higher numbers still play their clip but keep the
		// previous face.
		if( number <= 37 ) {
			change_face_k(k_face[number]);
		}
	}
	public static void PlayVoice_c(int number){
		LS.Sound.PlaySE("Sound/Voice/y" + number + "_" , 2, 1f);
		// Numbers above 40 play their clip with the face unchanged.
		if( number <= 40 ) {
			change_face_c(c_face[number]);
		}
	}
	public static void PlayVoice_other(int number){
		// Neither lip routine watches slot 3, so these voices move no mouth.
		LS.Sound.PlaySE("Sound/Voice/m" + number + "_" , 3, 1f);
	}
}
