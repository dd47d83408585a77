// Stand-in for Unity's PlayerPrefs: values in memory and, once SetFilePath is called (the host does), in that file.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class PlayerPrefs {
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private static string filePath;

		// スタンドイン：保存先のファイルを決めて、あれば読み込む
		public static void SetFilePath(string path) {
			filePath = path;
			values.Clear();
			if (!File.Exists(path)) {
				return;
			}
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				values[Unescape(parts[1])] = parts[0] == "i" ? (object)int.Parse(parts[2]) : Unescape(parts[2]);
			}
		}

		public static int GetInt(string key, int defaultValue = 0) {
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue = "") {
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetString(string key, string value) {
			values[key] = value;
			Save();
		}

		public static void DeleteKey(string key) {
			values.Remove(key);
			Save();
		}

		public static void DeleteAll() {
			values.Clear();
			Save();
		}

		public static void Save() {
			if (filePath == null) {
				return;
			}
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values) {
				lines.Add((pair.Value is int ? "i" : "s") + "\t" + Escape(pair.Key) + "\t" + Escape(pair.Value.ToString()));
			}
			File.WriteAllLines(filePath, lines);
		}

		private static string Escape(string text) {
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		}

		private static string Unescape(string text) {
			return text.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
		}
	}
}
