/*
 * Menu page that toggles its cursors and the skinned renderers under SkinnedObj, and can switch
 * into a loading display for a music track. Start caches the TextMesh on TrackTextObj for
 * LoadMusicEvent to write to, so Start must run first. Both Show and Hide send "CloseAdLoaded" to
 * the main camera.
 */
using UnityEngine;

public class GameType : MenuObject
{
	public GameObject[] cursors;
	public  GameObject[] SkinnedObj;
	public GameObject TrackTextObj;
	private TextMesh TrackTextMesh;
	
	private void Start()
	{
		if (TrackTextObj != null)
			TrackTextMesh = TrackTextObj.GetComponent<TextMesh>();
		
	}
	
	public override void Show()
	{
		Camera.mainCamera.transform.SendMessage("CloseAdLoaded");
		for (int i = 0; i < cursors.Length; i++)
		{
			cursors[i].SetActive(true);
		}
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
		for (int i = 0; i < cursors.Length; i++)
		{
			cursors[i].SetActive(false);
		}
	}

	public void LoadMusicEvent(string TrackTitle)
	{
		// Hide turns the renderers off and the loop below turns them back on, so the net effect is
		// cursors hidden while the models stay visible.
		Hide();

		for(int j=0;j<SkinnedObj.Length;j++)
		{
			SkinnedMeshRenderer[] skinnedObjs=SkinnedObj[j].GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(SkinnedMeshRenderer s in skinnedObjs)
				s.enabled=true;
		}
	
		TrackTextObj.SetActive(true);
		// For the title "Intro" the mesh shows "Loading..." and "Intro" on two lines.
		TrackTextMesh.text =string.Format("Loading...\r\n{0}", TrackTitle);
	}
}
