/*
 * Switches the game between named sceneries and connects NGUI input to actions. Control keeps the
 * layouts, sub-layouts and scenery scripts keyed by name. changeSencery turns every layout and
 * sub-layout off, turns the named one on and notifies its script, and LS.Loop reads the stored
 * back-key action. SceneryBase finds child objects under one layout, and ClickEvent sets the
 * action that a Listener runs when NGUI sends it a press or click message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.dornetro.unityLibraries {
	public static partial class LS {
		public static class Control {
			public static Dictionary<string, GameObject> layouts = new Dictionary<string, GameObject>();
			public static Dictionary<string, GameObject> subLayouts = new Dictionary<string, GameObject>();
			public static Dictionary<string, ISceneryBase> scripts = new Dictionary<string, ISceneryBase>();
			public static string gameFirstSencery;
			public static string activeLayout;
			internal static Action backKeyEvent;

			/// <summary>
			/// The name must be a key in both layouts and scripts; otherwise KeyNotFoundException
			/// is thrown after everything is already hidden. activeLayout is set before
			/// OnChangeScenery, so both the script and the next LS.Loop see the new scenery.
			/// </summary>
			public static void changeSencery(string name) {
				foreach (GameObject layout in layouts.Values) {
					layout.SetActive(false);
				}
				foreach (GameObject subLayout in subLayouts.Values) {
					subLayout.SetActive(false);
				}
				layouts[name].SetActive(true);
				activeLayout = name;
				scripts[name].OnChangeScenery();
			}

			/// <summary>
			/// Only one action is kept. A later call replaces it, and null turns the back key off.
			/// </summary>
			public static void SetBackKeyEvent(Action backKeyAction) {
				backKeyEvent = backKeyAction;
			}

			public static void SetChildrenActive(GameObject parent, bool active) {
				for (int i = 0; i < parent.transform.childCount; i++) {
					parent.transform.GetChild(i).gameObject.SetActive(active);
				}
			}
		}

		public interface ISceneryBase {
			void Initialize();
			void OnChangeScenery();
			void Loop();
		}

		public class SceneryBase {
			private readonly GameObject layout;

			public SceneryBase(string layoutName) {
				// Found once, by name, at construction. Find throws NullReferenceException if the
				// layout or a path under it is missing.
				layout = GameObject.Find(layoutName);
			}

			public GameObject Find(string path) {
				return layout.transform.Find(path).gameObject;
			}

			public void Hide(params string[] paths) {
				foreach (string path in paths) {
					Find(path).SetActive(false);
				}
			}

			public void Hide(params GameObject[] objects) {
				foreach (GameObject target in objects) {
					target.SetActive(false);
				}
			}

			public void Show(params string[] paths) {
				foreach (string path in paths) {
					Find(path).SetActive(true);
				}
			}

			public void Show(params GameObject[] objects) {
				foreach (GameObject target in objects) {
					target.SetActive(true);
				}
			}
		}

		public static class ClickEvent {
			public static void SetOnClickEvent(GameObject target, Action action, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnPress) {
				// The target must already have a Listener; otherwise GetComponent returns null and
				// the assignment throws. With the default OnPress trigger the action runs on
				// press-down, not on release.
				Listener listener = target.GetComponent<Listener>();
				listener.action = action;
				listener.trigger = trigger;
			}

			public static void SetOnClickEvent(Transform target, Action action, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnPress) {
				SetOnClickEvent(target.gameObject, action, trigger);
			}

			public static void ModificationColliderSize(GameObject target, float x, float y) {
				BoxCollider collider = target.GetComponent<BoxCollider>();
				// Scales the current size, so calls compound: two calls with x = 2 make the
				// collider four times as wide. Depth is left unchanged.
				collider.size = new Vector3(collider.size.x * x, collider.size.y * y, collider.size.z);
			}

			//NGUIから届くメッセージでアクションを実行する
			public class Listener : MonoBehaviour {
				public Action action;
				public UIButtonMessage.Trigger trigger;

				void OnClick() {
					if (trigger == UIButtonMessage.Trigger.OnClick) {
						action();
					}
				}

				void OnPress(bool isPressed) {
					// isPressed is true on press-down and false on release, so a press-triggered
					// action runs once per tap.
					if (isPressed && trigger == UIButtonMessage.Trigger.OnPress) {
						action();
					}
				}
			}
		}
	}
}
