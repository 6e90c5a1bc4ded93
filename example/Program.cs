// The start: runs a scene on the engine stand-in, delivers a player's steps and prints the screen.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: [--song FILE] [--data DIR] [--library DIR] [--platform NAME] [--lan] SCENE [steps...]\n" +
		"steps: wait S | click NAME | hold X | release X | touch IMAGE | key K | dblclick TEXT | screen\n" +
		"  (X: Fire, Shield, Left, Right or a UIToolkit button image such as shot.png)";

	public static int Main(string[] args)
	{
		Options o = new Options();
		int i = 0;
		try {
			for (; i < args.Length && args[i].StartsWith("--"); i++) {
				switch (args[i]) {
				case "--song": o.Song = args[++i]; break;
				case "--data": o.Data = args[++i]; break;
				case "--library": o.Library = args[++i]; break;
				case "--platform": o.Platform = args[++i]; break;
				case "--lan": o.Lan = true; break;
				default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			if (i >= args.Length)
				throw new ArgumentException("no scene given");
		} catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException) {
			Console.Error.WriteLine(e.Message + "\n" + Usage);
			return 2;
		}
		string scene = args[i++];

		string data = o.Data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".musicinvaders");
		Directory.CreateDirectory(data);
		EngineHost.Reset(data);
		if (o.Platform != null)
			EngineHost.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), o.Platform, true);
		if (o.Lan)
			EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		EngineHost.AddScreenSource(UIToolkitHost.ScreenLines);
		Scenes.Register(o);

		EngineHost.LoadScene(scene);
		// the scene's first frame
		if (!EngineHost.QuitRequested)
			EngineHost.Step();
		bool printed = false;
		while (i < args.Length && !EngineHost.QuitRequested) {
			string step = args[i++];
			printed = step == "screen";
			string arg = step == "screen" ? null : (i < args.Length ? args[i++] : null);
			if (step != "screen" && arg == null) {
				Console.Error.WriteLine("step " + step + " needs an argument\n" + Usage);
				return 2;
			}
			switch (step) {
			case "wait": EngineHost.Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "click": EngineHost.Click(arg); break;
			case "hold": Press(arg, true); break;
			case "release": Press(arg, false); break;
			case "touch":
				if (!UIToolkitHost.Touch(arg))
					Console.WriteLine("no button " + arg);
				break;
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); EngineHost.Step(); break;
			case "dblclick":
				if (!EngineHost.GuiClick(arg, 2))
					Console.WriteLine("no GUI row " + arg);
				EngineHost.Step();
				break;
			case "screen": PrintScreen(); break;
			default:
				Console.Error.WriteLine("unknown step " + step + "\n" + Usage);
				return 2;
			}
		}
		// A quit takes effect after the frame that follows it (the level's first frame, when a
		// level quits while it loads).
		bool quit = EngineHost.QuitRequested;
		if (quit)
			EngineHost.Step();
		if (!printed || quit)
			PrintScreen();
		if (quit)
			Console.WriteLine("quit: the application asked to quit");
		return 0;
	}

	/// <summary>An input button, the Horizontal axis, or a UIToolkit button by image.</summary>
	static void Press(string what, bool down)
	{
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
			bool found = down ? UIToolkitHost.TouchDown(what) : UIToolkitHost.TouchUp(what);
			if (!found)
				Console.WriteLine("no button " + what);
			break;
		}
	}

	static void PrintScreen()
	{
		Console.WriteLine("--- screen ---");
		foreach (string line in EngineHost.Screen())
			Console.WriteLine(line);
	}
}
