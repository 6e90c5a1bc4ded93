/*
 * Credits page that scrolls a fixed text block upward through OnGUI. Show and Hide turn the
 * decorative objects, their particle emitters and the cursors on or off, and message the main
 * camera. Update moves the text offset every frame, and OnGUI draws the text only while GUIEnabled
 * is set.
 */
using UnityEngine;

public class Credits : MenuObject {
	MenuHandler menuHandler;
	
	public GameObject[] galaxian;
	public GameObject[] cursors;
	
	/// <summary>
	/// Top edge of the text in GUI pixels. It starts at the screen height, so the text enters from
	/// the bottom.
	/// </summary>
	public float offset;
	public float speed = 39;
	public GUIStyle style;
	bool GUIEnabled;
	
	// Use this for initialization
	void Start () {
			menuHandler = GameObject.Find("MenuHandler").GetComponent<MenuHandler>();
			offset = Screen.height;
	}
	
	public override void  Show ()
	{
		Camera.mainCamera.SendMessage("DisplayAdLoaded");
	
		for(int i = 0; i < galaxian.Length; i++)
		{
			galaxian[i].SetActive(true);
			if(galaxian[i].particleEmitter)
			{
				galaxian[i].particleEmitter.enabled = true;
			}
		}
		
		for(int i = 0; i < cursors.Length; i++)
		{
			cursors[i].SetActive(true);
		}
		
		GUIEnabled = !GUIEnabled;
	}
	
	public override void  Hide ()
	{
		Camera.mainCamera.SendMessage("CloseAdLoaded");
		
		for(int i = 0; i < galaxian.Length; i++)
		{
			galaxian[i].SetActive(false);
			if(galaxian[i].particleEmitter)
			{
				galaxian[i].particleEmitter.enabled = false;
			}
		}
		
		for(int i = 0; i < cursors.Length; i++)
		{
			cursors[i].SetActive(false);
		}
		
		GUIEnabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	// Scrolls up at speed pixels per second, independent of frame rate. Once the top passes -1250
	// it restarts at 600, so at 39 px/s one loop of 1850 pixels takes about 47 seconds.
	offset -= Time.deltaTime * speed;
	
		if(offset < -1250)
	{
			offset = 600;
		}
	}
	
	void OnGUI()
	{
		if(GUIEnabled)
		{
			Rect labelRect = new Rect(0, offset, Screen.width, Screen.height); 
			// The font size is set to 22 on every draw, replacing whatever size the style carries.
			style.fontSize = 22;
			string text = "Produced by Cymeno Interactive Corporation\n\n"  +
						"www.cymenointeractive.com\n\n"  +
						"Original music by\n\n"  +
						"Tronic Journey into cyberspace - System Startup - Alex Sample\n\n"  +
						"Speedy - Jordan Tester\n\n"  +
						"Once upon a time in ... - Sam Example\n"  +
						"\twww.sam-music.example\n\n"  +
						"Hard Noise - Sam Example\n"  +
						"\twww.sam-music.example\n\n"  +
						"Strangled - Sam Example\n"  +
						"\twww.sam-music.example\n\n"  +
						"Right where I want you!!! - Sam Example\n"  +
						"\twww.sam-music.example\n\n"  +
						"Crushed out - Sam Example\n"  +
						"\twww.sam-music.example\n\n"  +
						"Nantem\n\n"  +
						"Trade Off - Sam Example\n"  +
						"\twww.sam-music.example\n\n"  +
						"Finding Happiness - Sam Example\n"  +
						"\twww.sam-music.example\n\n"  +
						"Machine one - Sam Example\n"  +
						"\twww.sam-music.example\n\n"  +
						"Stunt - Sam Example\n"  +
						"\twww.sam-music.example\n\n"  +
						"ElectroRock - Placeholder Sound Studio\n"  +
						"\twww.sound-studio.example\n\n"  +
						"Ghostapocalypse - 7 Master - Robin Demo\n"  +
						"\twww.robin-music.example";
			GUI.Label(labelRect, text, style);
		}
	}
}
