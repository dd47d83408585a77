/*
 * Holds app-wide identifiers and values stored in PlayerPrefs. init loads a per-install id, or
 * creates and saves one. SavableInt and SavableBool are named tables that read and write
 * PlayerPrefs entries under a shared prefix. Each records the keys it writes through SavableKeys,
 * so DeleteAll can remove them later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.dornetro.unityLibraries {
	public static partial class LS {
		public static class Globals {
			private const string UUID_KEY = "LS_UUID";
			public static string UUID = string.Empty;
			public static string dornetroAppId = string.Empty;
			public static string dornetroAppCategory = string.Empty;
			public static string androidPackage = string.Empty;
			public static string appAppleId = string.Empty;

			//端末のUUIDを読み込む。なければ作って保存する
			public static void init() {
				UUID = PlayerPrefs.GetString(UUID_KEY, string.Empty);
				if (UUID == string.Empty) {
					// "N" gives 32 hex digits with no hyphens. The value is saved at once so later
					// launches read the same id.
					UUID = Guid.NewGuid().ToString("N");
					PlayerPrefs.SetString(UUID_KEY, UUID);
				}
			}

			//Android版なのでAndroidのIDを使う
			public static void SetDornetroAppIDs(string androidAppId, string iOSAppId) {
				// iOSAppId is not used.
				dornetroAppId = androidAppId;
			}

			//PlayerPrefsに直接読み書きする整数の表。名前ごとに1つ
			public class SavableInt {
				private static Dictionary<string, SavableInt> instances = new Dictionary<string, SavableInt>();
				private readonly SavableKeys keys;

				private SavableInt(string name) {
					keys = new SavableKeys(name);
				}

				/// <summary>
				/// One instance is cached per name, so every caller using a name shares the same
				/// key list.
				/// </summary>
				public static SavableInt GetInstance(string name) {
					if (!instances.ContainsKey(name)) {
						instances[name] = new SavableInt(name);
					}
					return instances[name];
				}

				public int this[int key] {
					get { return this[key.ToString()]; }
					set { this[key.ToString()] = value; }
				}

				public int this[string key] {
					// Reading uses Of rather than Add, so it never grows the key list. A missing
					// entry reads as 0.
					get { return PlayerPrefs.GetInt(keys.Of(key)); }
					set { PlayerPrefs.SetInt(keys.Add(key), value); }
				}

				public void DeleteAll() {
					keys.DeleteAll();
				}
			}

			//PlayerPrefsに直接読み書きする真偽値の表。名前ごとに1つ
			public class SavableBool {
				private static Dictionary<string, SavableBool> instances = new Dictionary<string, SavableBool>();
				private readonly SavableKeys keys;

				private SavableBool(string name) {
					keys = new SavableKeys(name);
				}

				public static SavableBool GetInstance(string name) {
					if (!instances.ContainsKey(name)) {
						instances[name] = new SavableBool(name);
					}
					return instances[name];
				}

				public bool this[int key] {
					get { return this[key.ToString()]; }
					set { this[key.ToString()] = value; }
				}

				public bool this[string key] {
					// Stored as 1 or 0, and a missing entry reads as false.
					get { return PlayerPrefs.GetInt(keys.Of(key)) == 1; }
					set { PlayerPrefs.SetInt(keys.Add(key), value ? 1 : 0); }
				}

				public void DeleteAll() {
					keys.DeleteAll();
				}
			}

			//表のキーの一覧もPlayerPrefsに置き、DeleteAllで消せるようにする
			private class SavableKeys {
				private readonly string prefix;

				public SavableKeys(string name) {
					// The prefix on its own is also the PlayerPrefs key for the comma-separated
					// key list. For name "stage" and keys 1 and 2, the values sit at "LS_stage.1"
					// and "LS_stage.2", and "LS_stage." holds "1,2".
					prefix = "LS_" + name + ".";
				}

				public string Of(string key) {
					return prefix + key;
				}

				public string Add(string key) {
					string list = PlayerPrefs.GetString(prefix, string.Empty);
					// A key is appended only once, so writing the same key again leaves the list
					// unchanged.
					if (Array.IndexOf(list.Split(','), key) < 0) {
						PlayerPrefs.SetString(prefix, list == string.Empty ? key : list + "," + key);
					}
					return prefix + key;
				}

				public void DeleteAll() {
					// An empty list splits into one empty entry, so the loop then deletes the
					// prefix key itself, and the next line deletes it again.
					foreach (string key in PlayerPrefs.GetString(prefix, string.Empty).Split(',')) {
						PlayerPrefs.DeleteKey(prefix + key);
					}
					PlayerPrefs.DeleteKey(prefix);
				}
			}
		}
	}
}
