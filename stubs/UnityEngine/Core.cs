// Stand-in for the Unity engine (UnityEngine): values, time, input, logging and assets,
// only the members that the game, LS, the other stubs and the host call.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator /(Vector3 a, float d) {
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		public override string ToString() {
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Quaternion {
		public static Quaternion identity {
			get { return new Quaternion(); }
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Random {
		private static readonly System.Random random = new System.Random();

		// maxは含まない
		public static int Range(int min, int max) {
			return max <= min ? min : random.Next(min, max);
		}

		// maxも含む
		public static float Range(float min, float max) {
			return min + (max - min) * (float)(random.Next(0x1000001) / (double)0x1000000);
		}
	}

	// 端末の画面（縦長の1080x1920）
	public static class Screen {
		public static int width {
			get { return 1080; }
		}

		public static int height {
			get { return 1920; }
		}
	}

	public enum LogType {
		Log
	}

	public static class Debug {
		public static void Log(object message) {
			Console.Error.WriteLine(message);
			if (Application.logMessageReceived != null) {
				Application.logMessageReceived(message.ToString(), string.Empty, LogType.Log);
			}
		}
	}

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static LogCallback logMessageReceived;
		public static event Action quitting;

		public static void OpenURL(string url) {
			Debug.Log("Application.OpenURL(" + url + ")");
		}

		public static void Quit() {
			Debug.Log("Application.Quit()");
			if (quitting != null) {
				quitting();
			}
		}
	}

	public class UnityException : Exception {
		public UnityException(string message) : base(message) {
		}
	}

	// 素材は無いので、頼まれた型の空の代わりを返す（音は1秒の無音）
	public static class Resources {
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) {
			return Load(path, typeof(GameObject));
		}

		public static T Load<T>(string path) where T : Object {
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type) {
			string key = type.Name + ":" + path;
			Object asset;
			if (!loaded.TryGetValue(key, out asset)) {
				asset = type == typeof(GameObject) ? new GameObject(string.Empty, false) : (Object)Activator.CreateInstance(type);
				asset.name = path.Substring(path.LastIndexOf('/') + 1);
				loaded[key] = asset;
			}
			return asset;
		}

		public static void UnloadUnusedAssets() {
			loaded.Clear();
		}
	}

	public enum KeyCode {
		Escape
	}

	public static class Input {
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}

		// スタンドイン：次のフレームの間だけキーが押される
		public static void PressKey(KeyCode key) {
			keysDown.Add(key);
		}

		internal static void EndFrame() {
			keysDown.Clear();
		}
	}

	public class BoxCollider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
		public Vector3 center;
	}

	public class AudioClip : Object {
		public float length {
			get { return 1f; }
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		private bool playing;
		private float startTime;

		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time < startTime + clip.length); }
		}

		public void Play() {
			playing = true;
			startTime = Time.time;
		}

		public void Stop() {
			playing = false;
		}
	}
}
