// Stand-in for the Unity engine: the player loop and the scene that the real engine keeps.
// Not part of Unity's API; the host calls it as Unity would, and tests call Reset between runs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
		private static readonly Dictionary<string, List<GameObject>> byName = new Dictionary<string, List<GameObject>>();

		// 1フレーム進める：時間、各コンポーネントのStart（初回のみ）とUpdate、1フレームだけのキー入力の消去
		public static void Step(float deltaTime = 1f / 60f) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
				if (!behaviour.enabled || !behaviour.gameObject.inScene || !behaviour.gameObject.activeInHierarchy) {
					continue;
				}
				if (!behaviour.started) {
					behaviour.started = true;
					Invoke(behaviour, "Start");
				}
				Invoke(behaviour, "Update");
			}
			Input.EndFrame();
			foreach (GameObject go in destroyQueue.ToArray()) {
				Remove(go);
			}
			destroyQueue.Clear();
		}

		// シーンを空にする（テスト用）
		public static void Reset() {
			roots.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			byName.Clear();
			Time.time = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.EndFrame();
			Resources.UnloadUnusedAssets();
		}

		// 作らずに探す：先頭はルート、その先は子を順に
		public static GameObject Lookup(string path) {
			string[] parts = path.Split('/');
			Transform current = roots.Find(t => t.name == parts[0]);
			for (int i = 1; i < parts.Length && current != null; i++) {
				current = current.children.Find(t => t.name == parts[i]);
			}
			return current == null ? null : current.gameObject;
		}

		internal static GameObject FindByName(string name) {
			List<GameObject> list;
			return byName.TryGetValue(name, out list) && list.Count > 0 ? list[0] : null;
		}

		internal static GameObject FindMadeByFind(string name) {
			List<GameObject> list;
			return byName.TryGetValue(name, out list) ? list.Find(go => go.madeByFind && go.transform.parent == null) : null;
		}

		internal static void Index(GameObject go) {
			List<GameObject> list;
			if (!byName.TryGetValue(go.name, out list)) {
				list = new List<GameObject>();
				byName[go.name] = list;
			}
			list.Add(go);
		}

		internal static void Unindex(GameObject go) {
			List<GameObject> list;
			if (byName.TryGetValue(go.name, out list)) {
				list.Remove(go);
			}
		}

		private static void Remove(GameObject go) {
			go.transform.parent = null;
			roots.Remove(go.transform);
			Forget(go);
		}

		private static void Forget(GameObject go) {
			go.inScene = false;
			Unindex(go);
			foreach (Component c in go.components) {
				if (c is MonoBehaviour) {
					behaviours.Remove((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.transform.children) {
				Forget(child.gameObject);
			}
		}

		private static void Invoke(MonoBehaviour behaviour, string methodName) {
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null) {
				try {
					method.Invoke(behaviour, null);
				} catch (TargetInvocationException e) {
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}
	}
}
