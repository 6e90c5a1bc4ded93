/*
 * Draws a vertical list of selectable items with Unity's GUILayout and returns the picked index.
 * Every overload funnels into one of two workers, one for GUIContent items and one for string
 * items, defaulting to the skin's "List Item" style and no callback. The list stores no selection,
 * so callers must feed the returned index back in on each OnGUI call.
 */
using UnityEngine;
public class GUILayoutx
{
	public delegate void DoubleClickCallback(int index);

	public static int SelectionList(int selected, GUIContent[] list)
	{
		return SelectionList(selected, list, "List Item", null);
	}

	public static int SelectionList(int selected, GUIContent[] list, GUIStyle elementStyle)
	{
		return SelectionList(selected, list, elementStyle, null);
	}

	public static int SelectionList(int selected, GUIContent[] list, DoubleClickCallback callback)
	{
		return SelectionList(selected, list, "List Item", callback);
	}

	/// <summary>
	/// A rect is reserved for every item on every event, keeping the Layout and Repaint passes in
	/// step; the event type only decides hit-testing or drawing. With three items, a MouseDown over
	/// the third returns 2.
	/// </summary>
	public static int SelectionList(int selected, GUIContent[] list, GUIStyle elementStyle, DoubleClickCallback callback)
	{
		for (int i = 0; i < list.Length; i++)
		{
			Rect position = GUILayoutUtility.GetRect(list[i], elementStyle);
			bool hover = position.Contains(Event.current.mousePosition);
			if (hover && Event.current.type == EventType.MouseDown)
			{
				selected = i;
				Event.current.Use();
			}
			else if (hover && callback != null && Event.current.type == EventType.MouseUp && Event.current.clickCount == 2)
			{
				callback(i);
				Event.current.Use();
			}
			else if (Event.current.type == EventType.Repaint)
			{
				elementStyle.Draw(position, list[i], hover, false, i == selected, false);
			}
		}
		return selected;
	}

	public static int SelectionList(int selected, string[] list)
	{
		return SelectionList(selected, list, "List Item", null);
	}

	public static int SelectionList(int selected, string[] list, GUIStyle elementStyle)
	{
		return SelectionList(selected, list, elementStyle, null);
	}

	public static int SelectionList(int selected, string[] list, DoubleClickCallback callback)
	{
		return SelectionList(selected, list, "List Item", callback);
	}

	/// <summary>
	/// Each string is wrapped in a GUIContent only to measure its rect.
	/// </summary>
	public static int SelectionList(int selected, string[] list, GUIStyle elementStyle, DoubleClickCallback callback)
	{
		for (int i = 0; i < list.Length; i++)
		{
			Rect rect = GUILayoutUtility.GetRect(new GUIContent(list[i]), elementStyle);
			bool hover = rect.Contains(Event.current.mousePosition);
			if (hover && Event.current.type == EventType.MouseDown)
			{
				selected = i;
				Event.current.Use();
			}
			else if (hover && callback != null && Event.current.type == EventType.MouseUp && Event.current.clickCount == 2)
			{
				callback(i);
				Event.current.Use();
			}
			else if (Event.current.type == EventType.Repaint)
			{
				elementStyle.Draw(rect, list[i], hover, false, i == selected, false);
			}
		}
		return selected;
	}
}
