// Stand-in for the Unity engine: Input (axes, buttons, keys, touches, tilt) as state that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, N = 110 }

	public enum TouchPhase { Began, Stationary, Ended, Canceled }

	public enum DeviceOrientation { Unknown, LandscapeRight }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> buttons = new HashSet<string>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static Touch[] touchList = new Touch[0];
		static Vector3 accel;

		public static float GetAxisRaw(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0;
		}

		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Vector3 acceleration { get { return accel; } }
		// The host has no way to turn the device.
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }

		// End of each frame: presses last one frame, a touch that began is held, an ended one goes.
		internal static void EndFrame()
		{
			keysDown.Clear();
			List<Touch> kept = new List<Touch>();
			foreach (Touch t in touchList) {
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				Touch k = t;
				k.phase = TouchPhase.Stationary;
				kept.Add(k);
			}
			touchList = kept.ToArray();
		}

		internal static void Reset()
		{
			axes.Clear();
			buttons.Clear();
			keysDown.Clear();
			touchList = new Touch[0];
			accel = Vector3.zero;
		}

		internal static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void SetButton(string name, bool down)
		{
			if (down) buttons.Add(name);
			else buttons.Remove(name);
		}

		internal static void PressKey(KeyCode key) { keysDown.Add(key); }
		internal static void SetTouches(Touch[] t) { touchList = t == null ? new Touch[0] : (Touch[])t.Clone(); }
		internal static void SetAcceleration(Vector3 a) { accel = a; }
	}

	public static partial class EngineHost
	{
		// Horizontal and other axes for GetAxisRaw, until set again.
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
		// Held for GetButton until released.
		public static void SetButton(string name, bool down) { Input.SetButton(name, down); }
		// GetKeyDown during the next frame only.
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		// The touches of the next frame; Began turns Stationary after it, Ended and Canceled go.
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
		public static void SetAcceleration(Vector3 a) { Input.SetAcceleration(a); }
	}
}
