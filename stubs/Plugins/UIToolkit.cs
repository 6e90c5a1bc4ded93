// Stand-in for the UIToolkit plug-in: HUD texts, buttons and bars kept as records the host can list and touch.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The toolkit a scene holds; texts are made through it, nothing is drawn.</summary>
public class UIToolkit : MonoBehaviour
{
}

public enum UITextAlignMode { Left, Center, Right }

public enum UITextVerticalAlignMode { Top }

/// <summary>
/// What every element shares: its own hidden GameObject (so a scene load removes it), the
/// hidden flag and its placement, recorded on that GameObject's transform in screen pixels
/// from the top left.
/// </summary>
public abstract class UIObject
{
	internal GameObject gameObject;
	bool destroyed;

	public bool hidden;

	protected UIObject(string name)
	{
		gameObject = new GameObject("UIToolkit " + name);
		UIToolkitHost.elements.Add(this);
	}

	internal bool live { get { return !destroyed && gameObject != null; } }

	public Vector3 eulerAngles {
		set { gameObject.transform.eulerAngles = value; }
	}

	void place(float x, float y)
	{
		gameObject.transform.position = new Vector3(x, y, 0);
	}

	public void positionFromTopLeft(float top, float left)
	{
		place(left * Screen.width, top * Screen.height);
	}

	public void positionFromTopRight(float top, float right)
	{
		place((1 - right) * Screen.width, top * Screen.height);
	}

	public void positionFromBottomLeft(float bottom, float left)
	{
		place(left * Screen.width, (1 - bottom) * Screen.height);
	}

	public void positionFromBottomRight(float bottom, float right)
	{
		place((1 - right) * Screen.width, (1 - bottom) * Screen.height);
	}

	public void positionCenter()
	{
		place(Screen.width / 2f, Screen.height / 2f);
	}

	public void destroy()
	{
		destroyed = true;
		UIToolkitHost.elements.Remove(this);
		if (gameObject != null)
			UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>The element's screen line, or null when it shows nothing.</summary>
	internal abstract string screenLine();
}

/// <summary>A font over a texture; its text instances are the elements.</summary>
public class UIText
{
	public UITextAlignMode alignMode;

	public UIText(UIToolkit manager, string fontName, string textureName)
	{
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth, Color color, UITextAlignMode alignMode, UITextVerticalAlignMode verticalAlignMode)
	{
		UITextInstance t = new UITextInstance(text, color);
		t.gameObject.transform.position = new Vector3(xPos, yPos, 0);
		t.gameObject.transform.localScale = new Vector3(scale, scale, scale);
		return t;
	}
}

public class UITextInstance : UIObject
{
	public string text;
	public Color color;

	internal UITextInstance(string text, Color color) : base("text")
	{
		this.text = text;
		this.color = color;
	}

	internal override string screenLine()
	{
		string shown = (text ?? "").Replace("\r\n", " ").Replace("\n", " ").Trim();
		return shown.Length == 0 ? null : "ui text: " + shown;
	}
}

public class UIButton : UIObject
{
	public event System.Action<UIButton> onTouchDown;
	public event System.Action<UIButton> onTouchUp;
	public AudioClip touchDownSound;

	internal string image, highlightedImage;
	internal bool highlighted;

	UIButton(string image, string highlightedImage) : base(image)
	{
		this.image = image;
		this.highlightedImage = highlightedImage;
	}

	public static UIButton create(string filename, string highlightedFilename, int xPos, int yPos)
	{
		UIButton b = new UIButton(filename, highlightedFilename);
		b.gameObject.transform.position = new Vector3(xPos, yPos, 0);
		return b;
	}

	public Vector3 scale {
		get { return gameObject.transform.localScale; }
		set { gameObject.transform.localScale = value; }
	}

	internal void touchDown()
	{
		highlighted = true;
		if (onTouchDown != null)
			onTouchDown(this);
	}

	internal void touchUp()
	{
		highlighted = false;
		if (onTouchUp != null)
			onTouchUp(this);
	}

	internal override string screenLine()
	{
		return "ui button: " + (highlighted ? highlightedImage : image);
	}
}

public class UIProgressBar : UIObject
{
	public float value;
	public bool resizeTextureOnChange;

	internal string image;

	UIProgressBar(string image) : base(image)
	{
		this.image = image;
	}

	public static UIProgressBar create(string filename, int xPos, int yPos)
	{
		UIProgressBar b = new UIProgressBar(filename);
		b.gameObject.transform.position = new Vector3(xPos, yPos, 0);
		return b;
	}

	internal override string screenLine()
	{
		return "ui bar: " + image + " " + value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
	}
}

/// <summary>An on-screen stick; the host never moves it, so it stays centred.</summary>
public class UIGhostJoystick
{
	public Vector2 joystickPosition;
}

/// <summary>The host's view of the toolkit: list the live elements, touch a button by its image.</summary>
public static class UIToolkitHost
{
	internal static List<UIObject> elements = new List<UIObject>();

	static List<UIObject> Live()
	{
		elements.RemoveAll(e => !e.live);
		return new List<UIObject>(elements);
	}

	/// <summary>Lines for live, not hidden texts, buttons and bars, in the order they were made.</summary>
	public static List<string> ScreenLines()
	{
		List<string> lines = new List<string>();
		foreach (UIObject e in Live()) {
			string line = e.hidden ? null : e.screenLine();
			if (line != null)
				lines.Add(line);
		}
		return lines;
	}

	/// <summary>The newest live, shown button with that image (normal or highlighted), or null.</summary>
	static UIButton Find(string image)
	{
		List<UIObject> live = Live();
		for (int i = live.Count - 1; i >= 0; i--) {
			UIButton b = live[i] as UIButton;
			if (b != null && !b.hidden && (b.image == image || b.highlightedImage == image))
				return b;
		}
		return null;
	}

	public static bool TouchDown(string image) { return Press(image, true); }

	public static bool TouchUp(string image) { return Press(image, false); }

	public static bool Touch(string image) { return TouchDown(image) && TouchUp(image); }

	static bool Press(string image, bool down)
	{
		UIButton b = Find(image);
		if (b == null)
			return false;
		if (down)
			b.touchDown();
		else
			b.touchUp();
		return true;
	}
}
