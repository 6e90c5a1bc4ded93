// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, Event) recording what is drawn, and its host.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public int fontSize;

		// A style named in a string is looked up in the current skin.
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

		public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			GUIHost.Record(position, content == null ? "" : content.text, this);
		}

		public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			GUIHost.Record(position, text, this);
		}

		// one text line: the font size (14 unless set) and a little padding
		internal float lineHeight { get { return (fontSize > 0 ? fontSize : 14) + 6; } }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName)
		{
			if (string.Equals(styleName, "label", StringComparison.OrdinalIgnoreCase)) return label;
			if (string.Equals(styleName, "button", StringComparison.OrdinalIgnoreCase)) return button;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
						return s;
			return null;
		}

		// Unity draws a missing style with a stand-in one.
		public GUIStyle GetStyle(string styleName)
		{
			return FindStyle(styleName) ?? new GUIStyle { name = styleName };
		}
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8, Used = 12 }

	public class Event
	{
		public EventType type;
		public Vector2 mousePosition;
		public int clickCount;

		// the event being handled, during OnGUI only
		public static Event current { get; internal set; }

		public void Use() { type = EventType.Used; }
	}

	public static class GUI
	{
		static GUISkin current;

		// null sets the default skin back; every OnGUI call begins with the default skin
		public static GUISkin skin
		{
			get { return (object)current == null ? GUIHost.DefaultSkin : current; }
			set { current = value; }
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			GUIHost.Record(position, text, style);
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { GUIHost.BeginArea(screenRect); }
		public static void EndArea() { GUIHost.EndArea(); }

		public static void Label(string text)
		{
			GUIStyle style = GUI.skin.label;
			GUI.Label(GUILayoutUtility.GetRect(new GUIContent(text), style), text, style);
		}

		// true on the mouse release over it
		public static bool Button(string text)
		{
			GUIStyle style = GUI.skin.button;
			Rect r = GUILayoutUtility.GetRect(new GUIContent(text), style);
			Event e = Event.current;
			bool inside = r.Contains(e.mousePosition);
			if (e.type == EventType.MouseDown && inside) {
				e.Use();
			} else if (e.type == EventType.MouseUp && inside) {
				e.Use();
				return true;
			} else if (e.type == EventType.Repaint) {
				GUIHost.Record(r, text, style);
			}
			return false;
		}
	}

	public static class GUILayoutUtility
	{
		// The next row of the current area: rows stack down from its top, one a call.
		public static Rect GetRect(GUIContent content, GUIStyle style) { return GUIHost.NextRow(style); }
	}

	// Runs OnGUI each frame (a Layout pass, a pass for each queued mouse event, a Repaint pass)
	// and keeps what the last Repaint drew.
	internal static class GUIHost
	{
		internal class Drawn
		{
			public Rect rect;
			public string text;
			public float lineHeight;
		}

		class Area
		{
			public Rect rect;
			public float used;
		}

		static List<Drawn> drawing = new List<Drawn>();
		static List<Drawn> shown = new List<Drawn>();
		static List<Event> queue = new List<Event>();
		static List<Area> areas = new List<Area>();
		static Vector2 mouse = new Vector2(-1, -1);
		static GUISkin defaultSkin;
		static Dictionary<Type, MethodInfo> methods = new Dictionary<Type, MethodInfo>();

		internal static GUISkin DefaultSkin
		{
			get
			{
				if ((object)defaultSkin == null) defaultSkin = new GUISkin();
				return defaultSkin;
			}
		}

		internal static void Reset()
		{
			shown = new List<Drawn>();
			drawing = new List<Drawn>();
			queue.Clear();
			areas.Clear();
			mouse = new Vector2(-1, -1);
			GUI.skin = null;
			Event.current = null;
		}

		static MethodInfo OnGUIOf(Type t)
		{
			MethodInfo m;
			if (methods.TryGetValue(t, out m)) return m;
			for (Type k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
				m = k.GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, Type.EmptyTypes, null);
			methods[t] = m;
			return m;
		}

		internal static void Frame(List<MonoBehaviour> live)
		{
			List<MonoBehaviour> targets = new List<MonoBehaviour>();
			foreach (MonoBehaviour b in live)
				if (b != null && OnGUIOf(b.GetType()) != null) targets.Add(b);
			List<Event> events = new List<Event>(queue);
			queue.Clear();
			Pass(targets, new Event { type = EventType.Layout, mousePosition = mouse });
			foreach (Event e in events) {
				mouse = e.mousePosition;
				Pass(targets, e);
			}
			drawing = new List<Drawn>();
			Pass(targets, new Event { type = EventType.Repaint, mousePosition = mouse });
			shown = drawing;
		}

		static void Pass(List<MonoBehaviour> targets, Event e)
		{
			foreach (MonoBehaviour b in targets) {
				if (b == null || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				Event.current = e;
				GUI.skin = null;
				areas.Clear();
				try {
					OnGUIOf(b.GetType()).Invoke(b, null);
				} catch (TargetInvocationException x) {
					Debug.LogError(x.InnerException.ToString());
				}
			}
			Event.current = null;
		}

		static Area Top
		{
			get
			{
				if (areas.Count == 0) areas.Add(new Area { rect = new Rect(0, 0, Screen.width, Screen.height) });
				return areas[areas.Count - 1];
			}
		}

		internal static void BeginArea(Rect r)
		{
			_ = Top;    // makes the screen area the bottom one
			areas.Add(new Area { rect = r });
		}

		internal static void EndArea()
		{
			if (areas.Count > 1) areas.RemoveAt(areas.Count - 1);
		}

		internal static Rect NextRow(GUIStyle style)
		{
			Area a = Top;
			float h = style == null ? 20 : style.lineHeight;
			Rect r = new Rect(a.rect.x, a.rect.y + a.used, a.rect.width, h);
			a.used += h;
			return r;
		}

		internal static void Record(Rect r, string text, GUIStyle style)
		{
			if (Event.current == null || Event.current.type != EventType.Repaint) return;
			drawing.Add(new Drawn { rect = r, text = text ?? "", lineHeight = style == null ? 20 : style.lineHeight });
		}

		// The text lines of a draw that are on the screen, with the y of each.
		static List<KeyValuePair<string, float>> Visible(Drawn d)
		{
			List<KeyValuePair<string, float>> lines = new List<KeyValuePair<string, float>>();
			string[] parts = d.text.Split('\n');
			for (int i = 0; i < parts.Length; i++) {
				float y = d.rect.y + i * d.lineHeight;
				string line = parts[i].Trim();
				if (line.Length > 0 && y >= 0 && y + d.lineHeight <= Screen.height)
					lines.Add(new KeyValuePair<string, float>(line, y));
			}
			return lines;
		}

		// "gui: <text>" for each line on the screen that the last Repaint drew
		internal static List<string> ScreenLines()
		{
			List<string> lines = new List<string>();
			foreach (Drawn d in shown)
				foreach (KeyValuePair<string, float> l in Visible(d))
					lines.Add("gui: " + l.Key);
			return lines;
		}

		// Queues clickCount presses and releases at the middle of the last drawn line holding text.
		internal static bool Click(string text, int clickCount)
		{
			for (int i = shown.Count - 1; i >= 0; i--) {
				Drawn d = shown[i];
				foreach (KeyValuePair<string, float> l in Visible(d)) {
					if (!l.Key.Contains(text)) continue;
					Vector2 p = new Vector2(d.rect.x + d.rect.width / 2, l.Value + d.lineHeight / 2);
					for (int k = 1; k <= Math.Max(1, clickCount); k++) {
						queue.Add(new Event { type = EventType.MouseDown, mousePosition = p, clickCount = k });
						queue.Add(new Event { type = EventType.MouseUp, mousePosition = p, clickCount = k });
					}
					return true;
				}
			}
			return false;
		}
	}

	public static partial class EngineHost
	{
		// Clicks (clickCount 2: double-clicks) the last GUI row or label drawn with that text; the
		// events arrive at the next Step. False when no such text is on the screen.
		public static bool GuiClick(string text, int clickCount) { return GUIHost.Click(text, clickCount); }
	}
}
