// The start: runs a scene on the engine stand-in, delivers a player's steps and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: [--song FILE] [--data DIR] [--library DIR] [--platform NAME] [--device NAME] [--lan] SCENE [steps...]\n" +
		"steps: wait S | click NAME | tap NAME | hold X | release X | touch IMAGE | tilt T | key K | dblclick TEXT | screen\n" +
		"  (X: Fire, Shield, Left, Right or a UIToolkit button image such as shot.png)";

	/// <summary>
	/// Parses everything before running anything, so a bad argument exits with code 2 before a
	/// scene loads. A finished run returns 0, even when it stopped on a quit.
	/// </summary>
	public static int Main(string[] args)
	{
		Options o = new Options();
		string scene;
		// Each step is stored as a pair of its name and its argument. "screen" takes no argument
		// and stores null.
		List<string[]> steps = new List<string[]>();
		try {
			int i = 0;
			// Options are read only before the scene name, and the first argument without "--" is
			// taken as the scene. A value option given last, such as a trailing "--song", reads
			// past the array; the IndexOutOfRangeException is caught below and shown as a usage
			// error.
			for (; i < args.Length && args[i].StartsWith("--"); i++) {
				switch (args[i]) {
				case "--song": o.Song = args[++i]; break;
				case "--data": o.Data = args[++i]; break;
				case "--library": o.Library = args[++i]; break;
				// Enum.Parse ignores case and stores the enum's own spelling, so "android" is kept
				// as "Android". An unknown name throws ArgumentException, which is caught below.
				case "--platform": o.Platform = Enum.Parse(typeof(RuntimePlatform), args[++i], true).ToString(); break;
				case "--device": o.Device = args[++i]; break;
				case "--lan": o.Lan = true; break;
				default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			if (i >= args.Length)
				throw new ArgumentException("no scene given");
			scene = args[i++];
			while (i < args.Length) {
				string step = args[i++];
				if (step == "screen") {
					steps.Add(new[] { step, null });
					continue;
				}
				if (Array.IndexOf(new[] { "wait", "click", "tap", "hold", "release", "touch", "tilt", "key", "dblclick" }, step) < 0)
					throw new ArgumentException("unknown step " + step);
				if (i >= args.Length)
					throw new ArgumentException("step " + step + " needs an argument");
				string arg = args[i++];
				// These values are parsed here only to reject bad input early, and they are parsed
				// again when the step runs. The invariant culture means "0.5" parses the same
				// under every locale.
				if (step == "wait" || step == "tilt")
					float.Parse(arg, CultureInfo.InvariantCulture);
				if (step == "key")
					Enum.Parse(typeof(KeyCode), arg, true);
				steps.Add(new[] { step, arg });
			}
		} catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException) {
			Console.Error.WriteLine(e.Message + "\n" + Usage);
			return 2;
		}

		// Without --data, the folder is .musicinvaders under the user profile.
		string data = o.Data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".musicinvaders");
		EngineHost.Reset(data);
		Scenes.Register(o);	// the scenes set the platform and reachability as they load
		EngineHost.LoadScene(scene);
		// A scene that asks to quit while loading does not get its first frame here; the frame
		// after the loop runs it instead.
		if (!EngineHost.QuitRequested)
			EngineHost.Step();	// the scene's first frame

		bool printed = false;
		// Once a quit is requested, every later step is skipped.
		foreach (string[] s in steps) {
			if (EngineHost.QuitRequested)
				break;
			string arg = s[1];
			// This holds only for the last step run, so a run that ends with "screen" does not
			// print the screen twice.
			printed = s[0] == "screen";
			switch (s[0]) {
			case "wait":
				EngineHost.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "click":
				if (!EngineHost.Click(arg))
					Console.WriteLine("no clickable object " + arg);
				break;
			case "tap":
				if (!Tap(arg))
					Console.WriteLine("no object " + arg + " on screen");
				break;
			case "tilt":
				EngineHost.SetAcceleration(new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0, 0));
				break;
			case "hold":
				Press(arg, true);
				break;
			case "release":
				Press(arg, false);
				break;
			case "touch":
				if (!UIToolkitHost.Touch(arg))
					Console.WriteLine("no button " + arg);
				break;
			case "key":
				// Each key press is followed by exactly one frame; dblclick does the same after
				// its GUI click with a count of 2.
				EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				EngineHost.Step();
				break;
			case "dblclick":
				if (!EngineHost.GuiClick(arg, 2))
					Console.WriteLine("no GUI row " + arg);
				EngineHost.Step();
				break;
			case "screen":
				PrintScreen();
				break;
			}
		}
		// A quit takes effect after the frame that follows it (the level's first frame, when a
		// level quits while it loads).
		bool quit = EngineHost.QuitRequested;
		if (quit)
			EngineHost.Step();
		// The final screen is printed unless the last step already printed it, and it is always
		// printed after a quit.
		if (!printed || quit)
			PrintScreen();
		if (quit)
			Console.WriteLine("quit: the application asked to quit");
		return 0;
	}

	/// <summary>A finger on the screen where the main camera shows that object: it begins, then ends.</summary>
	public static bool Tap(string objectName)
	{
		GameObject go = GameObject.Find(objectName);
		Camera cam = Camera.main;
		// Fails without input when the object is missing or there is no camera tagged MainCamera.
		if (go == null || cam == null)
			return false;
		Vector3 p = cam.WorldToScreenPoint(go.transform.position);
		// The z of WorldToScreenPoint is the depth in front of the camera, so zero or less means
		// the object is behind it and cannot be tapped.
		if (p.z <= 0)
			return false;
		Touch t = new Touch();
		t.position = new Vector2(p.x, p.y);
		t.phase = TouchPhase.Began;
		EngineHost.SetTouches(t);
		// The tap takes two frames: one with the touch in Began, then one with it in Ended at the
		// same position.
		EngineHost.Step();
		t.phase = TouchPhase.Ended;
		EngineHost.SetTouches(t);
		EngineHost.Step();
		return true;
	}

	/// <summary>An input button, the Horizontal axis, or a UIToolkit button by image.</summary>
	static void Press(string what, bool down)
	{
		// Press sets input without advancing a frame; the next wait, key, tap or dblclick step
		// runs it. A release of Left or Right always sets the axis to 0, so holding Left and then
		// releasing Right also stops the movement.
		switch (what) {
		case "Fire":
		case "Shield":
			EngineHost.SetButton(what, down);
			break;
		case "Left":
			EngineHost.SetAxis("Horizontal", down ? -1 : 0);
			break;
		case "Right":
			EngineHost.SetAxis("Horizontal", down ? 1 : 0);
			break;
		default:
			if (!(down ? UIToolkitHost.TouchDown(what) : UIToolkitHost.TouchUp(what)))
				Console.WriteLine("no button " + what);
			break;
		}
	}

	static void PrintScreen()
	{
		Console.WriteLine("--- screen ---");
		// The lines come from EngineHost.Screen, which includes the UIToolkit and ad banner
		// sources that Scenes.Register adds.
		foreach (string line in EngineHost.Screen())
			Console.WriteLine(line);
	}
}
