/*
 * Menu page that, when shown, turns on its planets, their particle emitters, its cursors and every
 * SkinnedMeshRenderer under the SkinnedObj roots, and turns them all off when hidden. Show and
 * Hide also message the main camera, and Show clears any MusicAttackClip held by the Settings
 * singleton. FocusOperation keeps only the planet whose name matches and hides all cursors.
 */
using UnityEngine;

public class GameSettings : MenuObject
{
	public GameObject[] planets;
	public GameObject[] cursors;
	public  GameObject[] SkinnedObj;
	
	public override void Show()
	{
		Camera.mainCamera.transform.SendMessage("DisplayAdLoaded");
		// Guarded because Settings.instance can be null.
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
	
	// Each pass toggles the SkinnedMeshRenderers under one SkinnedObj entry.
	for(int j=0;j<SkinnedObj.Length;j++)
	{
		SkinnedMeshRenderer[] skinnedObjs=SkinnedObj[j].GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer s in skinnedObjs)
			s.enabled=true;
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
		
		for(int j=0;j<SkinnedObj.Length;j++)
		{
			SkinnedMeshRenderer[] skinnedObjs=SkinnedObj[j].GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(SkinnedMeshRenderer s in skinnedObjs)
				s.enabled=false;
		}
	}
	public void FocusOperation(string objname)
	{
		for (int i = 0; i < planets.Length; i++)
		{
			// Matching is by exact GameObject name; if no planet matches, every planet is
			// deactivated.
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
