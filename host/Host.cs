/*
 * Runs the game as a console program. A background thread queues standard-input lines, and the
 * main thread steps the engine at 60 frames a second, taking at most one command per frame.
 * Commands are dispatched through Execute, and after each non-blank command a status line names
 * the active scenery and open sub-layouts. The loop ends on quit, on Application.quitting, or once
 * input has closed and every queued command has been taken.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using com.dornetro.unityLibraries;
using UnityEngine;

//==============================================
// Unityの代わりにゲームを起動し、60fpsでループを回しながら1行ずつコマンドを受け付ける
//==============================================
public static class Host {
	private const float FRAME_SEC = 1f / 60f;

	public static void Main(string[] args) {
		// The first argument, if given, names the PlayerPrefs file.
		PlayerPrefs.SetFilePath(args.Length > 0 ? args[0] : "playerprefs.txt");
		bool quit = false;
		Application.quitting += () => { quit = true; };
		new GameObject("MainScript").AddComponent<MainScript>();

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) {
				commands.Add(line);
			}
			// Marks the end of input so the main loop can stop once the queue is empty.
			commands.CompleteAdding();
		});
		// A background thread does not keep the process alive after Main returns.
		reader.IsBackground = true;
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double nextFrame = 0;
		double waitUntil = 0;
		while (!quit) {
			string command = null;
			// No command is taken before the first frame has run or while a wait is pending.
			if (Time.frameCount > 0 && clock.Elapsed.TotalSeconds >= waitUntil) {
				if (commands.IsCompleted) {
					break;
				}
				commands.TryTake(out command);
			}
			if (command != null) {
				// Splits at the first space only: "click A/B C" gives the name "click" and the
				// argument "A/B C".
				string[] parts = command.Trim().Split(new char[] { ' ' }, 2);
				string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
				if (parts[0] == "quit") {
					break;
				} else if (parts[0] == "wait") {
					// Frames keep running during a wait; only taking commands pauses. "wait 1.5"
					// delays the next command by 1.5 s.
					waitUntil = clock.Elapsed.TotalSeconds + double.Parse(argument, CultureInfo.InvariantCulture);
				} else {
					Print(Execute(parts[0], argument));
				}
			}
			// An exception in a frame is printed, and the loop continues.
			try {
				Engine.Step(FRAME_SEC);
			} catch (Exception e) {
				Console.Error.WriteLine("error: " + e);
			}
			// Printed after the step so the status reflects the command's effects.
			if (command != null && command.Trim() != string.Empty) {
				Console.WriteLine(Status());
			}
			// The schedule advances in fixed steps. When frames run late, no sleep happens until
			// the clock has caught up.
			nextFrame += FRAME_SEC;
			double sleep = nextFrame - clock.Elapsed.TotalSeconds;
			if (sleep > 0) {
				Thread.Sleep(TimeSpan.FromSeconds(sleep));
			}
		}
	}

	public static string Execute(string name, string argument) {
		switch (name) {
			case "click":
				return Click(argument);
			case "back":
				UnityEngine.Input.PressKey(KeyCode.Escape);
				return null;
			case "show":
				return Show(argument);
			case "":
				return null;
			default:
				return "unknown command: " + name;
		}
	}

	//タップ：OnPress(true)、OnPress(false)、OnClick
	public static string Click(string path) {
		GameObject target = Engine.Lookup(path);
		if (target == null) {
			return "not found: " + path;
		}
		if (!target.activeInHierarchy) {
			return "not active: " + path;
		}
		// Sends press, release and click, so a Listener fires once whichever trigger it was set
		// with.
		target.SendMessage("OnPress", true);
		target.SendMessage("OnPress", false);
		target.SendMessage("OnClick");
		return null;
	}

	//その下の全オブジェクトを深さ優先で1行ずつ
	public static string Show(string path) {
		GameObject target = Engine.Lookup(path);
		if (target == null) {
			return "not found: " + path;
		}
		StringBuilder text = new StringBuilder();
		Show(target.transform, path, text);
		return text.ToString().TrimEnd('\n');
	}

	private static void Show(Transform target, string path, StringBuilder text) {
		// activeSelf is reported, so a child can show on while its parent is off.
		text.Append(path).Append(target.gameObject.activeSelf ? " on" : " off");
		UISprite sprite;
		UILabel label;
		// A sprite takes precedence; label text appears only when there is no UISprite.
		if (target.gameObject.TryGetComponent(out sprite)) {
			text.Append(" sprite=").Append(sprite.spriteName);
		} else if (target.gameObject.TryGetComponent(out label)) {
			text.Append(" text=").Append(label.text);
		}
		text.Append('\n');
		for (int i = 0; i < target.childCount; i++) {
			Show(target.GetChild(i), path + "/" + target.GetChild(i).name, text);
		}
	}

	public static string Status() {
		StringBuilder open = new StringBuilder();
		foreach (var pair in LS.Control.subLayouts) {
			if (pair.Value.activeSelf) {
				// Active sub-layouts are joined with commas; with none active the list is empty.
				open.Append(open.Length > 0 ? ", " : string.Empty).Append(pair.Key);
			}
		}
		return "scenery: " + LS.Control.activeLayout + " | open: " + open;
	}

	private static void Print(string text) {
		if (text != null) {
			Console.WriteLine(text);
		}
	}
}
