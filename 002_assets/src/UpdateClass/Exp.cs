/*
 * Draws the experience value as number images on the front panel, caching the panel lookup once so
 * later redraws reuse it.
 */
using UnityEngine;

//==============================================
//経験値を描画します。いきなりUI構造が変わり管理しきれなくなったので。
//==============================================
public class Exp {
	private static GameObject selfLayout;
	
	public static void Initialize() {
		selfLayout = com.dornetro.unityLibraries.LS.Control.subLayouts["FrontPanel_Exp"];
	}
	
	/// <summary>
	/// Needs Initialize first, since selfLayout stays unset until then.
	/// </summary>
	public static void SetExpImage() {
		com.dornetro.unityLibraries.LS.ImageUtils.SetImageNumbersReadableAir(
			Globals.userData["Exp"] ,
			selfLayout.transform.Find("Exp") ,
	        com.dornetro.unityLibraries.LS.ImageUtils.ImageNumbersAlign.Right
	    );
	}
}
