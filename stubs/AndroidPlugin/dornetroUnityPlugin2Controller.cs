// Stand-in for the Android side of dornetroUnityPlugin2 (the Java class
// com.dornetro.unity.dornetroUnityPlugin2.dornetroUnityPlugin2Controller), reached through AndroidJavaClass.
// Each call is logged; static fields are kept; the point-server calls are a plain in-memory point server.
using System.Collections.Generic;
using UnityEngine;

namespace com.dornetro.unity.dornetroUnityPlugin2 {
	public static class dornetroUnityPlugin2Controller {
		public static AndroidJavaObject activity;
		public static int initial_point;
		public static int point;
		public static bool getCurrentPointWithServer_error;
		public static bool getCurrentPointWithServer_successful;
		public static bool pointUseWithServer_error;
		public static bool pointUseWithServer_successful;
		public static bool pointUpWithServer_error;
		public static bool pointUpWithServer_successful;
		public static string webviewCallback = string.Empty;
		public static int dip = 320;
		public static string[] installedPackages = new string[0];

		// ポイントサーバー：appUUIDごとの残高。serverDownの間はエラーを返す
		public static Dictionary<string, int> balances = new Dictionary<string, int>();
		public static bool serverDown;

		public static object Call(string method, object[] args) {
			Debug.Log("[android] " + method + "(" + string.Join(", ", args) + ")");
			switch (method) {
				case "init":
					activity = (AndroidJavaObject)args[0];
					break;
				case "getCurrentPointWithServer":
					getCurrentPointWithServer_successful = !serverDown;
					getCurrentPointWithServer_error = serverDown;
					if (!serverDown) {
						point = Balance((string)args[1]);
					}
					break;
				case "pointUseWithServer":
					bool usable = !serverDown && Balance((string)args[1]) >= (int)args[2];
					if (usable) {
						balances[(string)args[1]] -= (int)args[2];
					}
					pointUseWithServer_successful = usable;
					pointUseWithServer_error = !usable;
					break;
				case "pointUpWithServer":
					if (!serverDown) {
						balances[(string)args[1]] = Balance((string)args[1]) + (int)args[2];
					}
					pointUpWithServer_successful = !serverDown;
					pointUpWithServer_error = serverDown;
					break;
				case "getDIP":
					return dip;
				case "getInstalledPackages":
					return installedPackages;
				case "getWebviewCallback":
					return webviewCallback;
			}
			return null;
		}

		private static int Balance(string appUUID) {
			if (!balances.ContainsKey(appUUID)) {
				balances[appUUID] = initial_point;
			}
			return balances[appUUID];
		}
	}
}
