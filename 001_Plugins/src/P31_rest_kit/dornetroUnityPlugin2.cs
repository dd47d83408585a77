/*
 * Wraps a Java controller class on Android so Unity scripts can drive native web views, banner and
 * full-screen ads, analytics, offer walls, server-side point requests and small utilities through
 * static methods. Initialize must run first: it loads the Java class, fetches the current activity
 * and passes it to the controller's init, and most later calls forward that activity along with
 * their arguments. Screen fitting computes one scale factor from a 720x1120 base size and caches
 * it. Server point requests are asynchronous: a start method sets a C# flag and calls Java, then a
 * matching poll method reads Java static result flags and fires an assignable EventHandler once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class dornetroUnityPlugin2 : MonoBehaviour {
	
	/// <summary>
	/// Handle to the Java controller class; it stays null until Initialize runs, so any method that
	/// uses it throws NullReferenceException before then.
	/// </summary>
	public static AndroidJavaClass plugin;
	public static AndroidJavaClass unityPlayer;
	/// <summary>
	/// The current Android activity read from UnityPlayer; passed as the first argument of most
	/// controller calls.
	/// </summary>
	public static AndroidJavaObject activity;
	
	/// <summary>
	/// -1 marks the scale as not yet computed; once set it is never recomputed, so later screen
	/// size changes are not picked up.
	/// </summary>
	private static float screenScale = -1;
	public static float BASE_WIDTH = 720f;
	public static float BASE_HEIGHT = 1120f;
	/// <summary>
	/// Copy of screenScale taken on the first getRatioCalculatedSize call; stays -1 until then.
	/// </summary>
	public static float latestRatioCalculatedSize = -1;
	
	public static void Initialize () {
		plugin = new AndroidJavaClass("com.dornetro.unity.dornetroUnityPlugin2.dornetroUnityPlugin2Controller");
		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		plugin.CallStatic("init", activity);
	}
	
	public static void setStageSizeFitBaseSize(GameObject GO){
		setScreenScaleToFitBaseSize();
		// Applies the same factor on all three axes so the object keeps its proportions while
		// fitting the base layout on screen.
		GO.transform.localScale = new Vector3(screenScale, screenScale, screenScale); 
	}
	
	private static void setScreenScaleToFitBaseSize() {
		// Takes the smaller of the two ratios so content sized for the base fits inside the screen
		// on both axes. Example: a 1080x1920 screen gives x_diff 1.5 and y_diff about 1.714, so
		// screenScale becomes 1.5; equal ratios take the else branch with the same value.
		if(screenScale == -1){
			float x_diff = Screen.width / BASE_WIDTH ;
			float y_diff = Screen.height / BASE_HEIGHT;
			
			if(x_diff > y_diff){
				screenScale = y_diff;
			}else{
				screenScale  = x_diff;
			}
		}
	}
	
	public static float getIOSScreenScale(){
		return 1f;
	}
	
	public static int getRatioCalculatedSize(int size){
		
		if(latestRatioCalculatedSize == -1){
			setScreenScaleToFitBaseSize();
			latestRatioCalculatedSize = screenScale;
		}
		
		// The cast truncates toward zero: with a scale of 1.5, size 100 gives 150 and size 7 gives
		// 10, since 10.5 is truncated.
		return (int)(size * latestRatioCalculatedSize);
	}
	
	
	public static int getScreenHeight(){
		
		return Screen.height;
	}
	
	public static int getScreenWidth(){
		
		return Screen.width;
	}
	
	//Webview ----------------------------------------------------------------
	
	public static void setWebview(int webView_number, string url, int x, int y, int width, int height){
		// webView_number identifies the view for the later hide, show, move, reload and remove
		// calls. Position and size go to Java without scaling; getRatioCalculatedSize can convert
		// values from the base layout.
		plugin.CallStatic("addWebview", activity, webView_number, url, x, y, width, height);
	}
	
	public static void setWebviewTransparent(int webView_number, string url, int x, int y, int width, int height){
		
		plugin.CallStatic("addWebviewTransparent", activity, webView_number, url, x, y, width, height);
		
	}
	
	
	public static void hideWebview(int webView_number){
		plugin.CallStatic("hideWebview", activity, webView_number);
	}
	public static void showWebview(int webView_number){
		plugin.CallStatic("showWebview", activity, webView_number);
	}
	public static void removeWebview(int webView_number){
		
		plugin.CallStatic("removeWebview", activity, webView_number);
	}
	
	public static void moveWebview(int webView_number, int x, int y, int width, int height){
		
		plugin.CallStatic("moveWebview", activity, webView_number, x, y, width, height);
	}
	
	//	URLに設定されているパラメータをPHPから変更したい時用　その１
	//	(例：「sp/once/?point=0」を「sp/once/?point=500」にしたい)
	public static string getWebviewCallbackString() {
		return plugin.CallStatic<string>("getWebviewCallback");
	}
	
	//	URLに設定されているパラメータをPHPから変更したい時用　その２
	//	(例：「sp/once/?point=0」を「sp/once/?point=500」にしたい)
	public static void reloadWebview(int webView_number, string url) {
		plugin.CallStatic("reloadWebview", activity, webView_number, url);
	}
	
	//imobile --------------------------------
	private static int iMobilePublisherId = -1;
	/// <summary>
	/// Stores the publisher id that setIMobileBanner and setIMobileIconBanner send to Java; until
	/// this is called they send -1.
	/// </summary>
	public static void setIMobilePublisherId(int _iMobilePublisherId){
		iMobilePublisherId = _iMobilePublisherId;
	}
	
	public static int setIMobileBanner(int number, int android_mediaId, int android_spotId, int iOS_mediaId, int iOS_spotId, int x, int y, int width, int height){
		
		plugin.CallStatic("addIMobile", activity, number, iMobilePublisherId, android_mediaId, android_spotId, x, y, width, height);
		
		// Always returns -1; nothing is read back from the Java call.
		return -1;
	}
	
	public static void moveIMobileBanner(int number, int x, int y, int width, int height){
		plugin.CallStatic("moveIMobile", activity, number, x, y, width, height);
	}
	
	public static int setIMobileIconBanner(int number, int android_mediaId, int android_spotId, int iOS_mediaId, int iOS_spotId, int x, int y, int width, int height){
		
		plugin.CallStatic("addIMobileIcon", activity, number, iMobilePublisherId, android_mediaId, android_spotId, x, y, width, height);
		
		return -1;
	}
	public static void moveIMobileIconBanner(int number, int x, int y, int width, int height){
		plugin.CallStatic("moveIMobileIcon", activity, number, x, y, width, height);
	}
	
	public static void setIMobileIconBanner_Number(int number, int value){
		// Unlike the add and move calls, these icon setters pass no activity, only the banner
		// number and the value.
		plugin.CallStatic("set_iMobileIconBanner_Number", number, value);
	}
	
	public static void setIMobileIconBanner_Size(int number, int value){
		plugin.CallStatic("set_iMobileIconBanner_Size", number, value);
	}
	
	public static void setIMobileIconBanner_TitleEnable(int number, bool value){
		plugin.CallStatic("set_iMobileIconBanner_TitleEnable", number, value);
	}
	
	public static void setIMobileIconBanner_TitleFontColor(int number, string value){
		plugin.CallStatic("set_iMobileIconBanner_TitleFontColor", number, value);
	}
	
	public static void setIMobileIconBanner_TitleShadowColor(int number, string value){
		plugin.CallStatic("set_iMobileIconBanner_TitleShadowColor", number, value);
	}
	
	/// <summary>
	/// Keyed by the Android spot id; entries are only ever set to true, so a present key means that
	/// spot's full-screen ad was initialized.
	/// </summary>
	private static Dictionary<int, bool> imobileFullScreenSpotIdInited = new Dictionary<int, bool>();
	public static void initIMobileFullScreenAd(int publisherId, int android_mediaId, int android_spotId, int iOS_mediaId, int iOS_spotId){
		
		// Skips the Java init when this spot id was already initialized, so repeated calls with
		// the same id reach Java only once; a different publisherId or mediaId for the same spot
		// is ignored after the first call.
		if( !(( imobileFullScreenSpotIdInited.ContainsKey(android_spotId) ) && ( imobileFullScreenSpotIdInited[android_spotId] ) )){
			//Android
			plugin.CallStatic("initIMobileFullScreenAd", activity, publisherId, android_mediaId, android_spotId);
			
			imobileFullScreenSpotIdInited[android_spotId] = true;
		}
	}
	public static void showIMobileFullScreenAd(int android_spotId, int iOS_spotId){
		
		int targetSpotId = android_spotId;
		
		// Showing requires an earlier initIMobileFullScreenAd with the same Android spot id;
		// otherwise a UnityException is thrown before Java is called.
		if( !(( imobileFullScreenSpotIdInited.ContainsKey(targetSpotId) ) && ( imobileFullScreenSpotIdInited[targetSpotId] ) )){
			throw new UnityException("dornetroUnityPlugin2 - i-mobile全画面広告ID「" + targetSpotId + "」は初期化されていません！");
		}
		
		//Android
		plugin.CallStatic("showIMobileFullScreenAd", activity, targetSpotId);
		
		return;
	}
	
	//test ----------------------------------
	public static void CallThetestMethod2(){
		plugin.CallStatic("testMethod2", activity);
	}
	
	
	//Google Analytics ----------------------
	
	/**
	 * プラグインにトラッカーIDを渡す
	 */
	public static void startGoogleAnalytics(string trackingId) {
		plugin.CallStatic("startGoogleAnalytics", activity, trackingId);
	}
	
	/**
	 * プラグインにトラッカーIDを渡す
	 * 全OS間共通で管理するためにPCIOS、Android用
	 */
	public static void startGoogleAnalyticsCombo(string androidTrackingId, string pcAndIOS_webTrackingId) {
		plugin.CallStatic("startGoogleAnalytics", activity, androidTrackingId);
	}
	
	/**
	 * android side: Send an event type to GAnalytics
	 */
	public static void sendGoogleAnalyticsEvent(string value1, string value2, string value3) {
		plugin.CallStatic("sendGoogleAnalyticsEvent", activity, value1, value2, value3);
	}
	
	
	//metaps ----------------------------
	
	/**
	 * あんどろ用、あっぷら初期化メソッド、metaps初期化
	 */
	public static void initialize_metaps(string userId,string appId,string appKey,bool test_mode) {
		plugin.CallStatic("initialize_metaps", activity, userId,appId,appKey,test_mode);
	}
	
	/**
	 * 表示オファーには次のシナリオIDが必要です
	 * - 無償オファー：0000000001
	 * - インストールオファー：0000000002
	 * - ゲーム特化オファー：0000000004
	 */
	public static void launchOfferWall_metaps(string userId,string scenario) {
		plugin.CallStatic("launchOfferWall_metaps", activity, userId,scenario);
	}
	
	//dornetro ----------------------
	
	public static bool callingCurrentPointWithServerFlag = false;
	/// <summary>
	/// The default handler only logs. Assigning a new delegate replaces it rather than combining
	/// with it, so the log message goes away once a handler is set.
	/// </summary>
	public static EventHandler currentPointWithServerSuccessfulEvent = (sender, e) => {
		Debug.Log("dornetroUnityPlugin currentPointWithServerSuccessfulEvent is not set!");
	};
	public static EventHandler currentPointWithServerErrorEvent = (sender, e) => {
		Debug.Log("dornetroUnityPlugin currentPointWithServerErrorEvent is not set!");
	};
	public static void getCurrentPointWithServer(string appUUID){
		
		// Set before the Java call so CurrentPointWithServerCallbackEvent starts checking the
		// result flags; this method does not wait for the reply.
		callingCurrentPointWithServerFlag = true;
		
		plugin.CallStatic("getCurrentPointWithServer", activity, appUUID);
		
	}
	public static void setInitial_point(int initial_point){
		plugin.SetStatic("initial_point", initial_point);
	}
	
	public static int getServeredPoint() {
		return plugin.GetStatic<int>("point");
	}
	
	public static bool isCurrentPointWithServer_error() {
		return plugin.GetStatic<bool>("getCurrentPointWithServer_error");
	}
	
	public static bool isCurrentPointWithServer_successful() {
		return plugin.GetStatic<bool>("getCurrentPointWithServer_successful");
	}
	
	/// <summary>
	/// Poll this repeatedly, for example each frame, after getCurrentPointWithServer. It returns at
	/// once when no request is pending or when neither Java flag is set yet. Once a flag is set it
	/// clears the pending flag before invoking a handler, so each request fires at most one
	/// handler; if both flags are true, only the success handler runs.
	/// </summary>
	public static void CurrentPointWithServerCallbackEvent() {
		if(!callingCurrentPointWithServerFlag){
			return;
		}
		
		bool isSuccess = isCurrentPointWithServer_successful();
		bool isError = isCurrentPointWithServer_error();
		
		if( !(isSuccess || isError) ){
			return;
		}
		
		// Cleared before the handler runs, so a handler that starts a new request keeps its
		// pending flag set.
		callingCurrentPointWithServerFlag = false;
		
		if(isSuccess){
			currentPointWithServerSuccessfulEvent(null, EventArgs.Empty);
		}else{
			if(isError){
				currentPointWithServerErrorEvent(null, EventArgs.Empty);
			}
		}
		
	}
	
	public static bool callingPointUseWithServerFlag = false;
	public static EventHandler pointUseWithServerSuccessfulEvent = (sender, e) => {
		Debug.Log("dornetroUnityPlugin currentPointUseWithServerSuccessfulEvent is not set!");
	};
	public static EventHandler pointUseWithServerErrorEvent = (sender, e) => {
		Debug.Log("dornetroUnityPlugin currentPointUseWithServerErrorEvent is not set!");
	};
	public static void pointUseWithServer(string appUUID, int usePoint, string value1, string value2, string value3){
		
		callingPointUseWithServerFlag = true;
		
		plugin.CallStatic("pointUseWithServer", activity, appUUID, usePoint, value1, value2, value3);
		
	}
	public static bool isPointUseWithServer_error() {
		return plugin.GetStatic<bool>("pointUseWithServer_error");
	}
	
	public static bool isPointUseWithServer_successful() {
		return plugin.GetStatic<bool>("pointUseWithServer_successful");
	}
	
	/// <summary>
	/// Same polling pattern as CurrentPointWithServerCallbackEvent, reading the pointUseWithServer
	/// result flags instead.
	/// </summary>
	public static void PointUseWithServerCallbackEvent() {
		if(!callingPointUseWithServerFlag){
			return;
		}
		
		bool isSuccess = isPointUseWithServer_successful();
		bool isError = isPointUseWithServer_error();
		
		if( !(isSuccess || isError) ){
			return;
		}
		
		callingPointUseWithServerFlag = false;
		
		if(isSuccess){
			pointUseWithServerSuccessfulEvent(null, EventArgs.Empty);
		}else{
			if(isError){
				pointUseWithServerErrorEvent(null, EventArgs.Empty);
			}
		}
		
	}
	
	public static bool callingPointUpWithServerFlag = false;
	public static EventHandler pointUpWithServerSuccessfulEvent = (sender, e) => {
		Debug.Log("dornetroUnityPlugin pointUpWithServerSuccessfulEvent is not set!");
	};
	public static EventHandler pointUpWithServerErrorEvent = (sender, e) => {
		Debug.Log("dornetroUnityPlugin pointUpWithServerErrorEvent is not set!");
	};
	public static void pointUpWithServer(string appUUID, int upPoint, string extra_value){
		
		callingPointUpWithServerFlag = true;
		
		plugin.CallStatic("pointUpWithServer", activity, appUUID, upPoint, extra_value);
		
	}
	/// <summary>
	/// Clears the Java-side flags that PointUpWithServerCallbackEvent reads. Until Java sets either
	/// flag true again, that poll keeps returning without firing a handler.
	/// </summary>
	public static void setPointUpCheckFlagToFalse() {
		plugin.SetStatic("pointUpWithServer_error", false);
		plugin.SetStatic("pointUpWithServer_successful", false);
	}
	
	public static bool isPointUpWithServer_error() {
		return plugin.GetStatic<bool>("pointUpWithServer_error");
	}
	
	public static bool isPointUpWithServer_successful() {
		return plugin.GetStatic<bool>("pointUpWithServer_successful");
	}
	
	/// <summary>
	/// Same polling pattern as the other callback events; setPointUpCheckFlagToFalse can reset the
	/// Java flags it reads.
	/// </summary>
	public static void PointUpWithServerCallbackEvent() {
		if(!callingPointUpWithServerFlag){
			return;
		}
		
		bool isSuccess = isPointUpWithServer_successful();
		bool isError = isPointUpWithServer_error();
		
		if( !(isSuccess || isError) ){
			return;
		}
		
		callingPointUpWithServerFlag = false;
		
		if(isSuccess){
			pointUpWithServerSuccessfulEvent(null, EventArgs.Empty);
		}else{
			if(isError){
				pointUpWithServerErrorEvent(null, EventArgs.Empty);
			}
		}
		
	}
	
	//---------------------------------------
	public static int getDIP() {
		return plugin.CallStatic<int>("getDIP", activity);
	}
	
	//-----------------------------------
	public static string[] GetInstalledPackages() {
		return plugin.CallStatic<string[]>("getInstalledPackages", activity);
	}
	
	public static void toaster(string value) {
		plugin.CallStatic("toaster", activity, value);
	}
	
	public static void sendPlaneTextIntent(string value) {
		plugin.CallStatic("sendPlaneTextIntent", activity, value);
	}
	
}
