/*
 * Level menu page that activates its planets, their particle emitters and its cursors on Show and
 * deactivates them on Hide, messaging the main camera each time. Show also clears the Settings
 * singleton's MusicAttackClip when an instance exists. FocusOperation hides every planet except
 * the one whose GameObject name equals objname, plus all cursors.
 */
using UnityEngine;

public class LevelMenu : MenuObject
{
	public GameObject[] planets;
	public GameObject[] cursors;
	public override void Show()
	{
		Camera.mainCamera.transform.SendMessage("DisplayAdLoaded");
		if (Settings.instance != null)
		{
			Settings.instance.MusicAttackClip = null;
		}
		
		
		for (int i = 0; i < planets.Length; i++)
		{
			planets[i].SetActive(true);
			if (planets[i].particleEmitter) planets[i].particleEmitter.enabled = true;
		}
		
		for (int i = 0; i < cursors.Length; i++)
		{
			cursors[i].SetActive(true);
		}
	}

	public override void Hide()
	{
		Camera.mainCamera.transform.SendMessage("CloseAdLoaded");
		for (int i = 0; i < planets.Length; i++)
		{
			planets[i].SetActive(false);
			if (planets[i].particleEmitter) planets[i].particleEmitter.enabled = false;
		}

		for (int i = 0; i < cursors.Length; i++)
		{
			cursors[i].SetActive(false);
		}
	}
	public void FocusOperation(string objname)
	{
		for (int i = 0; i < planets.Length; i++)
		{
			// If no name matches, all planets are hidden.
			if (planets[i].name != objname)
			{
				planets[i].SetActive(false);
				if (planets[i].particleEmitter) planets[i].particleEmitter.enabled = false;
			}
		}
		
		for (int i = 0; i < cursors.Length; i++)
		{
			cursors[i].SetActive(false);
		}
	}
}
