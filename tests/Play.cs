using System;
using System.Collections.Generic;
using com.dornetro.unityLibraries;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does and drives it frame by frame.
public static class Play {
	public static readonly List<string> log = new List<string>();
	public static bool quitRequested;

	static Play() {
		// Assigning rather than adding replaces any earlier handler, so this is the only one that
		// fills the log.
		Application.logMessageReceived = (condition, stackTrace, type) => log.Add(condition);
		Application.quitting += () => quitRequested = true;
	}

	// Cleared scene, PlayerPrefs, point server and store; then the first frame.
	public static void Start() {
		PlayerPrefs.DeleteAll();
		// Namespaces starting with UnityEngine keep their statics here; every other type in the
		// store's assembly starts over. PlayerPrefs are emptied first, so nothing saved survives a
		// Start.
		ResetStatics(typeof(IAP).Assembly, t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine"));
		Restart();
	}

	// The app starts again: saved data and the point server stay.
	public static void Restart() {
		// Every type in the game's assembly is reset with no filter. PlayerPrefs are left alone,
		// which is how saved data outlives a Restart.
		ResetStatics(typeof(MainScript).Assembly, t => true);
		Engine.Reset();
		// The log and quit flag are cleared after the reset, so checks only see what this run
		// produced.
		log.Clear();
		quitRequested = false;
		new GameObject("MainScript").AddComponent<MainScript>();
		// The first frame runs here, so a test can look at the scene straight after Start or
		// Restart.
		Engine.Step();
	}

	// The runtime runs a type initializer once; calling its code again gives the statics their first values.
	private static unsafe void ResetStatics(System.Reflection.Assembly assembly, Func<Type, bool> which) {
		// DeclaredOnly limits the fields to those the type declares itself; a base type's fields
		// are cleared when that type comes up in the loop.
		var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
		foreach (Type type in assembly.GetTypes()) {
			// Open generic types are skipped because they have no single set of statics to clear.
			if (type.ContainsGenericParameters || !which(type)) {
				continue;
			}
			// default values have no initializer, so clear every field before running the type initializer again
			foreach (var field in type.GetFields(flags)) {
				if (!field.IsLiteral && !field.IsInitOnly) {
					// Value types get their boxed default, such as 0 or false; reference types get
					// null.
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			}
			// A type with no static constructor and no field initializers keeps the defaults just
			// set.
			if (type.TypeInitializer != null) {
				((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
			}
		}
	}

	public static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			Engine.Step();
		}
	}

	public static void Seconds(float seconds) {
		// Assumes 60 frames per second and rounds up, so 0.25 s runs 15 frames and 0.01 s still
		// runs 1.
		Frames((int)Math.Ceiling(seconds * 60));
	}

	public static void Click(string path) {
		// A non-null answer from Host.Click fails the test. A frame follows so the click takes
		// effect.
		Assert.Null(Host.Click(path));
		Engine.Step();
	}

	public static void Back() {
		UnityEngine.Input.PressKey(KeyCode.Escape);
		Engine.Step();
	}

	public static GameObject Get(string path) {
		GameObject found = Engine.Lookup(path);
		Assert.True(found != null, "not found: " + path);
		return found;
	}

	public static bool Active(string path) {
		return Get(path).activeInHierarchy;
	}

	public static string Sprite(string path) {
		return Get(path).GetComponent<UISprite>().spriteName;
	}

	public static string Scenery {
		get { return LS.Control.activeLayout; }
	}

	// Reads the digits that Utils/ImageUtils wrote, most significant first.
	public static string Digits(string path, string prefix, int count) {
		string text = string.Empty;
		// Slot 1 holds the units, so counting down reads most significant first. Inactive slots
		// and sprite names not ending in a digit are skipped, which drops blank leading places.
		for (int i = count; i >= 1; i--) {
			GameObject digit = Get(path + "/" + prefix + i);
			string name = digit.GetComponent<UISprite>().spriteName;
			char last = name[name.Length - 1];
			if (digit.activeSelf && char.IsDigit(last)) {
				text += last;
			}
		}
		return text;
	}

	public static int Stones {
		get { return LS.PointServerUtils.GetInstance().GetPointByServer(LS.Globals.UUID + "_" + LS.Globals.dornetroAppId, 0); }
	}

	public static void GiveStones(int count) {
		LS.PointServerUtils.GetInstance().ServerPointUp(count, LS.Globals.UUID + "_" + LS.Globals.dornetroAppId);
	}

	// Reaches 100 points so that Shop, Team and Field open on the bottom bar.
	public static void OpenBattleMenus() {
		Globals.totalPoint += 100;
		// This frame lets the game see the new total before the popup is closed.
		Engine.Step();
		Click("Layout_TopPopup2/Top_popup2_peke");
	}

	public static bool Logged(string text) {
		// This matches a substring in any line logged since the last Start, Restart or Clear.
		return log.Exists(line => line.Contains(text));
	}
}
