/*
 * Starts the game and runs its per-frame work on top of the scenery registry in Control. The
 * layout and atlas setters must come first, since Overlay reads both. GameStart initializes every
 * scenery script, enters the first scenery and fades the black overlay out. Loop then advances
 * tweens, runs the one-shot start ad and review prompt, runs the active scenery and fires the
 * back-key action. OpenConfirm is shared by the review prompt and the exit confirmation.
 */
using System;
using UnityEngine;

namespace com.dornetro.unityLibraries {
	//==============================================
	// dornetroのUnity用ライブラリ：シーン切り替え、ループ、LS自身のオーバーレイ
	//==============================================
	public static partial class LS {
		public static bool debugMode = false;

		private static GameObject lsLayout;
		private static UIAtlas lsAtlas;

		public static void Set_LS_Layout(GameObject layout) {
			lsLayout = layout;
			// Calls Overlay, so the atlas should already be set; otherwise null is assigned to
			// these sprites.
			Overlay("FiveStarReview").SetActive(false);
			Overlay("FinishConfirm").SetActive(false);
		}

		public static void Set_LS_AtlasFromHierarchy(UIAtlas atlas) {
			lsAtlas = atlas;
		}

		//登録順に全シーンを初期化してから最初のシーンへ
		public static void GameStart() {
			foreach (ISceneryBase script in Control.scripts.Values) {
				script.Initialize();
			}
			// gameFirstSencery must name a registered scenery.
			Control.changeSencery(Control.gameFirstSencery);
			// Fades from fully opaque to clear in 0.5 s, then deactivates the overlay. The fade
			// advances only as Loop calls Easing.Update.
			Easing.EasyStart("LS_BlackOut", Easing.Type.Linear, 0.5f, 1f, 0f, (float alpha) => {
				Overlay("BlackOut").GetComponent<UISprite>().alpha = alpha;
			}, () => {
				Overlay("BlackOut").SetActive(false);
			});
		}

		public static void Loop() {
			Easing.Update(Time.deltaTime);
			AppStartTimeRectangleAd.RunFirstLoop();
			FiveStarReview.RunFirstLoop();
			// activeLayout is set only by changeSencery, so Loop must not run before GameStart.
			Control.scripts[Control.activeLayout].Loop();
			if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && Control.backKeyEvent != null) {
				Control.backKeyEvent();
			}
		}

		//LSレイアウト上のオーバーレイ（LSのアトラスを使う）
		private static GameObject Overlay(string name) {
			GameObject overlay = lsLayout.transform.Find(name).gameObject;
			// The atlas is assigned on every lookup, and each named overlay needs a UISprite.
			overlay.GetComponent<UISprite>().atlas = lsAtlas;
			return overlay;
		}

		//はい・いいえのポップアップを開く
		private static void OpenConfirm(string name, Action onYes) {
			GameObject popup = Overlay(name);
			// The Yes and No actions are reassigned each time the popup opens, replacing any from
			// an earlier use. The popup is hidden before onYes runs.
			ClickEvent.SetOnClickEvent(popup.transform.Find("Yes"), () => {
				popup.SetActive(false);
				onYes();
			}, UIButtonMessage.Trigger.OnClick);
			ClickEvent.SetOnClickEvent(popup.transform.Find("No"), () => {
				popup.SetActive(false);
			}, UIButtonMessage.Trigger.OnClick);
			popup.SetActive(true);
		}

		public static class Effect {
			public static void InstantBlackOut() {
				GameObject blackOut = Overlay("BlackOut");
				blackOut.GetComponent<UISprite>().alpha = 1f;
				blackOut.SetActive(true);
			}
		}

		//起動時の全画面広告
		public static class AppStartTimeRectangleAd {
			public static bool waitingFirstLoop = false;

			internal static void RunFirstLoop() {
				if (!waitingFirstLoop) {
					return;
				}
				// Cleared first, so the ad is requested only once each time the flag is set.
				waitingFirstLoop = false;
				//ゲームは全画面広告のIDを設定しないので0番
				dornetroUnityPlugin2.initIMobileFullScreenAd(AdManager.GetInstance().publisherId, 0, 0, 0, 0);
				dornetroUnityPlugin2.showIMobileFullScreenAd(0, 0);
			}
		}

		//5回起動ごとにレビューをお願いする
		public static class FiveStarReview {
			private const string COUNT_KEY = "LS_FiveStarReview_count";
			public static bool waitingFirstLoop = false;

			internal static void RunFirstLoop() {
				if (!waitingFirstLoop) {
					return;
				}
				waitingFirstLoop = false;
				// A missing count reads as 0, so the prompt appears on the 5th, 10th and 15th run
				// that sets the flag.
				int count = PlayerPrefs.GetInt(COUNT_KEY) + 1;
				PlayerPrefs.SetInt(COUNT_KEY, count);
				if (count % 5 == 0) {
					OpenConfirm("FiveStarReview", () => {
						Application.OpenURL("market://details?id=" + Globals.androidPackage);
					});
				}
			}
		}

		//終了確認
		public static class AppFinishTimeConfirmAd {
			public static void Run() {
				OpenConfirm("FinishConfirm", () => {
					Application.Quit();
				});
			}
		}
	}
}
