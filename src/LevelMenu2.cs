/*
 * Menu page whose Show turns on its planets, any particle emitters on them and its cursors, and
 * whose Hide turns all of them off; each first messages the main camera. FocusOperation leaves
 * only the planet named objname untouched and hides the rest together with every cursor.
 */
using UnityEngine;
public class LevelMenu2 : MenuObject
{
	public GameObject[] planets;
	public GameObject[] cursors;
	public override void Show()
	{
		Camera.mainCamera.transform.SendMessage("DisplayAdLoaded");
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
			// An exact name match is required; with no match, all planets end up inactive.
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
