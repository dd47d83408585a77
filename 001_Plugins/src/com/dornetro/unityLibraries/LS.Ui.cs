/*
 * Provides NGUI sprite helpers, a keyed tween runner and a tap position in base-layout units.
 * SetImageNumbersReadableAir writes a number into digit and comma sprites found by child name.
 * Easing keeps tweens by key; its Update, called from LS.Loop, advances them and passes eased
 * values to callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.dornetro.unityLibraries {
	public static partial class LS {
		public static class ImageUtils {
			public enum ImageNumbersAlign {
				Right,
				Disable,
			}

			public static void ChangeSprite(GameObject target, string spriteName) {
				target.GetComponent<UISprite>().spriteName = spriteName;
			}

			public static void ChangeSprite(Transform target, string spriteName) {
				ChangeSprite(target.gameObject, spriteName);
			}

			public static void SetImageNumbersReadableAir(int number, GameObject parent, ImageNumbersAlign align = ImageNumbersAlign.Right) {
				SetImageNumbersReadableAir((ulong)number, parent.transform, align);
			}

			public static void SetImageNumbersReadableAir(int number, Transform parent, ImageNumbersAlign align = ImageNumbersAlign.Right) {
				SetImageNumbersReadableAir((ulong)number, parent, align);
			}

			public static void SetImageNumbersReadableAir(ulong number, GameObject parent, ImageNumbersAlign align = ImageNumbersAlign.Right) {
				SetImageNumbersReadableAir(number, parent.transform, align);
			}

			//子のNumber_1（一の位）～Number_19とComma_1～Comma_6に数字を書く。画像名は最後の「_」までを残す
			public static void SetImageNumbersReadableAir(ulong number, Transform parent, ImageNumbersAlign align = ImageNumbersAlign.Right) {
				// Digits are counted from the right. For 1234567, Number_1 gets 7, Number_7 gets
				// 1, and Number_8 and up get none. Comma_1 and Comma_2 are used because 7 > 3 and
				// 7 > 6, but Comma_3 is not because 7 > 9 fails. Every named child must exist, or
				// SetPart throws.
				string digits = number.ToString();
				for (int i = 1; i <= 19; i++) {
					SetPart(parent.Find("Number_" + i), i <= digits.Length ? digits.Substring(digits.Length - i, 1) : null, align);
				}
				for (int i = 1; i <= 6; i++) {
					SetPart(parent.Find("Comma_" + i), digits.Length > i * 3 ? "," : null, align);
				}
			}

			private static void SetPart(Transform part, string text, ImageNumbersAlign align) {
				UISprite sprite = part.GetComponent<UISprite>();
				// Keeps the name up to and including its last underscore, so "num_3" becomes
				// "num_" plus the new digit. With no underscore the stem is empty.
				string stem = sprite.spriteName.Substring(0, sprite.spriteName.LastIndexOf('_') + 1);
				sprite.spriteName = stem + (text ?? "dummy");
				// Unused positions get the dummy sprite. Right hides them, and Disable leaves them
				// shown.
				part.gameObject.SetActive(text != null || align == ImageNumbersAlign.Disable);
			}
		}

		public static class Easing {
			public enum Type {
				Linear,
				QuadraticOut,
				QuarticIn,
				QuinticJump,
				OutBounce,
			}

			private class Tween {
				public Type type;
				public float seconds;
				public float from;
				public float to;
				public float elapsed;
				public Action<float> onUpdate;
				public Action onFinished;
			}

			private static Dictionary<string, Tween> tweens = new Dictionary<string, Tween>();

			//同じキーのものは置き換える
			public static void EasyStart(string key, Type type, float seconds, float from, float to, Action<float> onUpdate, Action onFinished) {
				// The old tween under the key is dropped without running its onFinished.
				tweens[key] = new Tween() { type = type, seconds = seconds, from = from, to = to, onUpdate = onUpdate, onFinished = onFinished };
			}

			internal static void Update(float deltaTime) {
				// Iterates a copy so callbacks may add or remove tweens. Entries that were
				// replaced or removed earlier in this pass are skipped.
				foreach (KeyValuePair<string, Tween> pair in new List<KeyValuePair<string, Tween>>(tweens)) {
					Tween tween = pair.Value;
					if (!tweens.ContainsKey(pair.Key) || tweens[pair.Key] != tween) {
						continue;
					}
					tween.elapsed += deltaTime;
					// A duration of zero or less jumps straight to the end. From 1 to 0 over 0.5
					// s, linear, after 0.25 s gives 0.5.
					float progress = tween.seconds <= 0 ? 1f : Math.Min(tween.elapsed / tween.seconds, 1f);
					tween.onUpdate(tween.from + (tween.to - tween.from) * Ease(tween.type, progress));
					if (progress < 1f) {
						continue;
					}
					// onUpdate may have started a new tween under the same key, and that one is
					// kept. onFinished runs after removal, so it can start a new tween under the
					// key.
					if (tweens[pair.Key] == tween) {
						tweens.Remove(pair.Key);
					}
					tween.onFinished();
				}
			}

			private static float Ease(Type type, float t) {
				switch (type) {
					case Type.QuadraticOut:
						return t * (2 - t);
					case Type.QuarticIn:
						return t * t * t * t;
					case Type.QuinticJump:
						// Rises to 1 at t = 0.5 and falls back to 0 at t = 1, so the final value
						// equals from.
						return 1 - (float)Math.Pow(Math.Abs(2 * t - 1), 5);
					case Type.OutBounce:
						if (t < 1 / 2.75f) {
							return 7.5625f * t * t;
						} else if (t < 2 / 2.75f) {
							t -= 1.5f / 2.75f;
							return 7.5625f * t * t + 0.75f;
						} else if (t < 2.5f / 2.75f) {
							t -= 2.25f / 2.75f;
							return 7.5625f * t * t + 0.9375f;
						}
						// At t = 1 this gives 7.5625 × (0.125 / 2.75)² + 0.984375 = 1.
						t -= 2.625f / 2.75f;
						return 7.5625f * t * t + 0.984375f;
					default:
						return t;
				}
			}
		}

		public static class Input {
			//基準レイアウト（720x1120）の単位でのタップ位置
			public static Vector3 GetMousePosition() {
				// The smaller ratio is used. A screen twice the base size in both directions gives
				// 2, so (720, 1120) becomes (360, 560). The result is still measured from the
				// bottom-left corner, not from the centre that Ad uses.
				float scale = Math.Min(Screen.width / dornetroUnityPlugin2.BASE_WIDTH, Screen.height / dornetroUnityPlugin2.BASE_HEIGHT);
				return UnityEngine.Input.mousePosition / scale;
			}
		}
	}
}
