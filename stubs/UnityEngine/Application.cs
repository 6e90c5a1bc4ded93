// Stand-in for the Unity engine: Application, scene loading, Time, Debug, Screen, SystemInfo, yield instructions
using System;

namespace UnityEngine
{
	public static class Application
	{
		internal static string levelName = "";
		internal static string dataPath = "";

		public static string loadedLevelName { get { return levelName; } }

		// The scene is built at the end of the frame, after every object not kept by
		// DontDestroyOnLoad is destroyed.
		public static void LoadLevel(string name)
		{
			EngineHost.QueueLoad(name, false);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return EngineHost.QueueLoad(name, false);
		}

		// Built at the end of the frame beside the objects already there.
		public static void LoadLevelAdditive(string name)
		{
			EngineHost.QueueLoad(name, true);
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static int targetFrameRate { get; set; } = -1;

		public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }

		public static RuntimePlatform platform { get { return EngineHost.Platform; } }

		public static string persistentDataPath { get { return dataPath; } }

		// The store's check: false here; only the Tests assembly can set it.
		public static bool genuine { get; internal set; }
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	// The simulated clock: the host steps it a frame at a time.
	public static class Time
	{
		internal static double now;       // scaled
		internal static double real;      // unscaled
		internal static float delta;
		internal static float scale = 1f;
		internal static int frames;

		public static float time { get { return (float)now; } }
		public static float fixedTime { get { return (float)now; } }
		public static float deltaTime { get { return delta; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get { return frames; } }

		public static float timeScale {
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}
	}

	// Every line goes to the console and to EngineHost.Log.
	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Write(Text(message));
		}

		public static void LogWarning(object message)
		{
			EngineHost.Write("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			EngineHost.Write("Error: " + Text(message));
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}

	public static class Screen
	{
		internal static int w = 1024, h = 768;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return EngineHost.DeviceModel; } }
	}
}
