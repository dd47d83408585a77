// Stand-in for the Unity engine (UnityEngine): Object, GameObject and the component classes,
// only the members that the game, LS, the other stubs and the host call.
// Scene rules of the stand-in (no scene files exist): GameObject.Find creates what it does not find,
// Transform.Find creates each missing child, GetComponent adds the component when there is none.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		private string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public static Object Instantiate(Object original) {
			return ((GameObject)original).Clone(null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = ((GameObject)original).Clone(null);
			clone.transform.localPosition = position;
			return clone;
		}

		// 破棄はフレームの終わりに行われる
		public static void Destroy(Object obj) {
			Engine.destroyQueue.Add((GameObject)obj);
		}

		public override string ToString() {
			return name;
		}
	}

	public sealed class GameObject : Object {
		private readonly Transform transformComponent;
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;
		internal bool inScene;
		internal bool madeByFind;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) : this(name, true) {
		}

		internal GameObject(string name, bool inScene) {
			this.inScene = inScene;
			transformComponent = new Transform();
			transformComponent.gameObject = this;
			components.Add(transformComponent);
			base.name = name;
			if (inScene) {
				Engine.roots.Add(transformComponent);
				Engine.Index(this);
			}
		}

		public override string name {
			get { return base.name; }
			set {
				Engine.Unindex(this);
				base.name = value;
				if (inScene) {
					Engine.Index(this);
				}
			}
		}

		public Transform transform {
			get { return transformComponent; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transformComponent.parent == null || transformComponent.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			Attach(component);
			return component;
		}

		// 見つからなければ追加する（シーンの代わり）
		public T GetComponent<T>() where T : Component {
			T component;
			if (TryGetComponent(out component)) {
				return component;
			}
			component = (T)Activator.CreateInstance(typeof(T));
			Attach(component);
			return component;
		}

		public bool TryGetComponent<T>(out T component) where T : Component {
			foreach (Component c in components) {
				if (c is T) {
					component = (T)c;
					return true;
				}
			}
			component = null;
			return false;
		}

		public void SendMessage(string methodName) {
			SendMessage(methodName, null, 0);
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, new object[] { value }, 1);
		}

		private void SendMessage(string methodName, object[] args, int count) {
			foreach (Component c in components.ToArray()) {
				MethodInfo method = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, count == 0 ? Type.EmptyTypes : new Type[] { args[0].GetType() }, null);
				if (method != null) {
					method.Invoke(c, args);
				}
			}
		}

		// パスの先頭はどこにあっても名前で探し、なければルートに作る
		public static GameObject Find(string path) {
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			GameObject found = Engine.FindByName(first);
			if (found == null) {
				found = new GameObject(first);
				found.madeByFind = true;
			}
			return slash < 0 ? found : found.transform.Find(path.Substring(slash + 1)).gameObject;
		}

		private void Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour) {
				Engine.behaviours.Add((MonoBehaviour)component);
			}
		}

		internal GameObject Clone(Transform parent) {
			GameObject clone = new GameObject(name + (parent == null ? "(Clone)" : string.Empty), true);
			clone.active = active;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localScale = transform.localScale;
			foreach (Component c in components) {
				if (c != transformComponent) {
					clone.Attach(c.CloneComponent());
				}
			}
			if (parent != null) {
				clone.transform.parent = parent;
			}
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.Clone(clone.transform);
			}
			return clone;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal Component CloneComponent() {
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	public class Transform : Component {
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				} else {
					Engine.roots.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				} else if (gameObject.inScene) {
					Engine.roots.Add(this);
				}
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public void Rotate(Vector3 eulers) {
			localEulerAngles = localEulerAngles + eulers;
		}

		// 足りない子は作る。GameObject.Findがルートに作ったものは、ここで名前が出たときにこの下へ移る
		public Transform Find(string path) {
			Transform current = this;
			foreach (string part in path.Split('/')) {
				Transform next = current.children.Find(c => c.name == part);
				if (next == null) {
					GameObject adopted = gameObject.inScene ? Engine.FindMadeByFind(part) : null;
					if (adopted != null) {
						adopted.madeByFind = false;
						next = adopted.transform;
					} else {
						next = new GameObject(part, gameObject.inScene).transform;
					}
					next.parent = current;
				}
				current = next;
			}
			return current;
		}
	}
}
