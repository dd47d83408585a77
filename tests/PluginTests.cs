/*
 * Tests the dornetroUnityPlugin2 wrapper against the in-memory Android controller, which logs each
 * call as "[android] method(args)". Most tests check those log lines, which Play collects from
 * Application's log. The point-server tests also set the controller's success and error flags to
 * show that each callback handler fires once per answer, and that it fires only after an answer
 * arrives.
 */
using System;
using com.dornetro.unity.dornetroUnityPlugin2;
using UnityEngine;
using Xunit;

public class PluginTests {
	const string Activity = "com.unity3d.player.UnityPlayerActivity";

	[Fact]
	public void StartReachesThePluginAndFitsTheCameras() {
		Play.Start();
		// Play.Start calls init with the activity, and the controller stores that activity for
		// later calls.
		Assert.True(Play.Logged("[android] init(" + Activity + ")"));
		Assert.Equal(1.5f, Play.Get("Camera(back)").transform.localScale.x);
		Assert.Equal(1.5f, Play.Get("Camera(front)").transform.localScale.y);
		Assert.True(Play.Logged("initialize_metaps(" + Activity + ", YOUR_METAPS_APP_ID, YOUR_METAPS_CLIENT_ID, YOUR_METAPS_SECRET, False)"));
		Assert.True(Play.Logged("startGoogleAnalytics(" + Activity + ", UA-XXXXXXXX-1)"));
		Assert.True(Play.Logged("sendGoogleAnalyticsEvent(" + Activity + ", forProgrammer, start, mainScript)"));
	}

	[Fact]
	public void AdsAreMadeHiddenAndShownWhereEachSceneryAsks() {
		Play.Start();
		// At startup the icon ad is added and the webview is created, hidden, moved and then
		// shown. The item list then moves the icon and hides the webview again.
		Assert.True(Play.Logged("addIMobileIcon(" + Activity + ", 0, 0, 0, 0, 0, 1372, 1080, 240)"));
		Assert.True(Play.Logged("set_iMobileIconBanner_Number(0, 5)"));
		Assert.True(Play.Logged("addWebview(" + Activity + ", 1, http://ad.dornetro.example/webview/?app_id=YOUR_APP_ID_1&category=moe&icon_x=4&bg=ffffff"));
		Assert.True(Play.Logged("hideWebview(" + Activity + ", 1)"));
		Assert.True(Play.Logged("moveWebview(" + Activity + ", 1, 0, 1452, 705, 169)"));
		Assert.True(Play.Logged("showWebview(" + Activity + ", 1)"));
		Assert.True(Play.Active("Layout_TopFalling/DoubleTapAd"));

		Play.log.Clear();
		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		Assert.True(Play.Logged("moveIMobileIcon(" + Activity + ", 0, 0, 1374, 1080, 240)"));
		Assert.True(Play.Logged("hideWebview(" + Activity + ", 1)"));

		// With AdOffBought set and a restart, the item list makes no show or move calls and the
		// double-tap ad stays hidden.
		Globals.userData["AdOffBought"] = 1;
		Play.Restart();
		Play.Click("Layout_FrontPanel/Bottom/bottom_2");
		Assert.False(Play.Logged("showWebview"));
		Assert.False(Play.Logged("moveIMobileIcon(" + Activity + ", 0, 0,"));
		Assert.False(Play.Active("Layout_TopFalling/DoubleTapAd"));
	}

	[Fact]
	public void FirstLoopShowsTheStartAdAndEveryFifthStartAsksForAReview() {
		Play.Start();
		Play.Frames(10);
		// Within the first 10 frames the full-screen ad is set up and shown exactly once.
		Assert.Single(Play.log, line => line.Contains("initIMobileFullScreenAd(" + Activity + ", 0, 0, 0)"));
		Assert.Single(Play.log, line => line.Contains("showIMobileFullScreenAd(" + Activity + ", 0)"));
		// Starts 2 to 4 show no review prompt, and the 5th start does. Yes opens the store page.
		for (int start = 2; start <= 4; start++) {
			Play.Restart();
			Assert.False(Play.Active("Layout_LS/FiveStarReview"));
		}
		Play.Restart();
		Assert.True(Play.Active("Layout_LS/FiveStarReview"));
		Play.Click("Layout_LS/FiveStarReview/Yes");
		Assert.False(Play.Active("Layout_LS/FiveStarReview"));
		Assert.True(Play.Logged("Application.OpenURL(market://details?id=com.MIVATRA.BlackSecretOrganization)"));
		// Five more restarts bring the start count to 10, so the prompt shows again. No closes it,
		// and nothing is opened in the log cleared by the last restart.
		for (int start = 6; start <= 10; start++) {
			Play.Restart();
		}
		Play.Click("Layout_LS/FiveStarReview/No");
		Assert.False(Play.Active("Layout_LS/FiveStarReview"));
		Assert.False(Play.Logged("Application.OpenURL"));
	}

	[Fact]
	public void PointServerCallsFireTheirEventOnce() {
		Play.Start();
		int successes = 0, errors = 0;
		EventHandler success = (s, e) => successes++;
		EventHandler error = (s, e) => errors++;
		dornetroUnityPlugin2.currentPointWithServerSuccessfulEvent = success;
		dornetroUnityPlugin2.pointUpWithServerSuccessfulEvent = success;
		dornetroUnityPlugin2.pointUseWithServerSuccessfulEvent = success;
		dornetroUnityPlugin2.pointUseWithServerErrorEvent = error;

		// The controller seeds a new appUUID with initial_point, so "u" starts at 5 and the
		// point-up of 30 brings it to 35.
		dornetroUnityPlugin2.setInitial_point(5);
		dornetroUnityPlugin2.pointUpWithServer("u", 30, "x");
		dornetroUnityPlugin2.PointUpWithServerCallbackEvent();
		// Each callback is called twice, but each answer fires only one event, so successes is 2
		// after the two operations.
		dornetroUnityPlugin2.PointUpWithServerCallbackEvent();
		dornetroUnityPlugin2.getCurrentPointWithServer("u");
		dornetroUnityPlugin2.CurrentPointWithServerCallbackEvent();
		dornetroUnityPlugin2.CurrentPointWithServerCallbackEvent();
		Assert.Equal(2, successes);
		Assert.Equal(35, dornetroUnityPlugin2.getServeredPoint());
		Assert.True(Play.Logged("pointUpWithServer(" + Activity + ", u, 30, x)"));
		Assert.True(Play.Logged("getCurrentPointWithServer(" + Activity + ", u)"));

		// Using 40 of 35 fails and fires the error handler once. Using exactly 35 succeeds and
		// leaves the balance at 0.
		dornetroUnityPlugin2.pointUseWithServer("u", 40, "a", "b", "c");
		dornetroUnityPlugin2.PointUseWithServerCallbackEvent();
		dornetroUnityPlugin2.PointUseWithServerCallbackEvent();
		Assert.Equal(1, errors);
		dornetroUnityPlugin2.pointUseWithServer("u", 35, "a", "b", "c");
		dornetroUnityPlugin2.PointUseWithServerCallbackEvent();
		Assert.Equal(3, successes);
		Assert.Equal(0, dornetroUnityPlugin2Controller.balances["u"]);
		Assert.True(Play.Logged("pointUseWithServer(" + Activity + ", u, 35, a, b, c)"));
	}

	[Fact]
	public void CallbackEventsWaitForAnAnswerAndFireSuccessOrError() {
		Play.Start();
		var cases = new (Action call, Action callback, string successFlag, string errorFlag, Action<EventHandler, EventHandler> handlers)[] {
			(() => dornetroUnityPlugin2.getCurrentPointWithServer("v"), dornetroUnityPlugin2.CurrentPointWithServerCallbackEvent,
				"getCurrentPointWithServer_successful", "getCurrentPointWithServer_error",
				(s, e) => { dornetroUnityPlugin2.currentPointWithServerSuccessfulEvent = s; dornetroUnityPlugin2.currentPointWithServerErrorEvent = e; }),
			(() => dornetroUnityPlugin2.pointUseWithServer("v", 1, "", "", ""), dornetroUnityPlugin2.PointUseWithServerCallbackEvent,
				"pointUseWithServer_successful", "pointUseWithServer_error",
				(s, e) => { dornetroUnityPlugin2.pointUseWithServerSuccessfulEvent = s; dornetroUnityPlugin2.pointUseWithServerErrorEvent = e; }),
			(() => dornetroUnityPlugin2.pointUpWithServer("v", 1, ""), dornetroUnityPlugin2.PointUpWithServerCallbackEvent,
				"pointUpWithServer_successful", "pointUpWithServer_error",
				(s, e) => { dornetroUnityPlugin2.pointUpWithServerSuccessfulEvent = s; dornetroUnityPlugin2.pointUpWithServerErrorEvent = e; }),
		};
		foreach (var c in cases) {
			string fired = string.Empty;
			// For each of the three operations, no handler fires before a call. None fires either
			// when the call's answer has both flags false.
			c.handlers((s, e) => fired += "S", (s, e) => fired += "E");
			c.callback();
			Assert.Equal(string.Empty, fired);

			c.call();
			// The flags are written straight into the controller's statics, which overrides what
			// its call just set.
			dornetroUnityPlugin2.plugin.SetStatic(c.successFlag, false);
			dornetroUnityPlugin2.plugin.SetStatic(c.errorFlag, false);
			c.callback();
			Assert.Equal(string.Empty, fired);
			// With success set, two callback calls still add only one "S". An error answer on the
			// next call then adds "E".
			dornetroUnityPlugin2.plugin.SetStatic(c.successFlag, true);
			c.callback();
			c.callback();
			Assert.Equal("S", fired);

			c.call();
			dornetroUnityPlugin2.plugin.SetStatic(c.successFlag, false);
			dornetroUnityPlugin2.plugin.SetStatic(c.errorFlag, true);
			c.callback();
			Assert.Equal("SE", fired);
		}
	}

	[Fact]
	public void OtherCallsReachThePluginWithTheirArguments() {
		Play.Start();
		dornetroUnityPlugin2.setWebviewTransparent(2, "http://w.example/", 1, 2, 3, 4);
		dornetroUnityPlugin2.reloadWebview(2, "http://w.example/2");
		dornetroUnityPlugin2.removeWebview(2);
		dornetroUnityPlugin2Controller.webviewCallback = "sp/once/?point=500";
		Assert.Equal("sp/once/?point=500", dornetroUnityPlugin2.getWebviewCallbackString());
		// The log line for this banner carries 3, 0, 10 and 11 followed by the last four
		// arguments; 12 and 13 are not in it.
		dornetroUnityPlugin2.setIMobileBanner(3, 10, 11, 12, 13, 5, 6, 7, 8);
		dornetroUnityPlugin2.moveIMobileBanner(3, 9, 8, 7, 6);
		dornetroUnityPlugin2.setIMobileIconBanner_TitleFontColor(0, "ff0000");
		dornetroUnityPlugin2.setIMobileIconBanner_TitleShadowColor(0, "000000");
		dornetroUnityPlugin2.CallThetestMethod2();
		dornetroUnityPlugin2.startGoogleAnalytics("UA-1");
		dornetroUnityPlugin2.toaster("hello");
		dornetroUnityPlugin2.sendPlaneTextIntent("share");
		MainScript.launchOfferWall_metaps();
		Assert.Equal(320, dornetroUnityPlugin2.getDIP());
		dornetroUnityPlugin2Controller.installedPackages = new[] { "com.example.a" };
		Assert.Equal(new[] { "com.example.a" }, dornetroUnityPlugin2.GetInstalledPackages());
		string[] expected = {
			"addWebviewTransparent(" + Activity + ", 2, http://w.example/, 1, 2, 3, 4)",
			"reloadWebview(" + Activity + ", 2, http://w.example/2)",
			"removeWebview(" + Activity + ", 2)",
			"getWebviewCallback()",
			"addIMobile(" + Activity + ", 3, 0, 10, 11, 5, 6, 7, 8)",
			"moveIMobile(" + Activity + ", 3, 9, 8, 7, 6)",
			"set_iMobileIconBanner_TitleFontColor(0, ff0000)",
			"set_iMobileIconBanner_TitleShadowColor(0, 000000)",
			"testMethod2(" + Activity + ")",
			"startGoogleAnalytics(" + Activity + ", UA-1)",
			"toaster(" + Activity + ", hello)",
			"sendPlaneTextIntent(" + Activity + ", share)",
			"launchOfferWall_metaps(" + Activity + ", " + com.dornetro.unityLibraries.LS.Globals.UUID + "_YOUR_APP_ID_1, scenarioId)",
			"getDIP(" + Activity + ")",
			"getInstalledPackages(" + Activity + ")",
		};
		foreach (string call in expected) {
			Assert.True(Play.Logged("[android] " + call), call);
		}
		// A full-screen ad number of 99 throws UnityException.
		Assert.Throws<UnityException>(() => dornetroUnityPlugin2.showIMobileFullScreenAd(99, 99));
	}
}
