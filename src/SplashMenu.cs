/*
 * Shows the splash object, then after Seconds reveals the background and skinned objects and hands
 * over to the main menu through MenuHandler.
 */
using UnityEngine;
using System.Collections;

public class SplashMenu : MenuObject {
	public float 		Seconds  ;
	public MenuHandler	menuHandler ;
	public MainMenu		mainMenu ;
	public GameObject[] bgobjects ;
	public GameObject[]	SkinnedObj;
	private Vector3 FromScale;
	private Vector3 TargetScale;
	private Vector3 tmpScale;
	private float StartTime;
	
	
	IEnumerator SplashRoutine(){
  		
		yield return new WaitForSeconds(Seconds);
		for (int i =0; i < bgobjects.Length; i++){
			bgobjects[i].SetActive(true);
		}
		for (int i = 0; i < SkinnedObj.Length; i++){
            SkinnedMeshRenderer[] smRenderers = SkinnedObj[i].GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(SkinnedMeshRenderer smr in smRenderers) 
				smr.enabled = true;
		}
		menuHandler.LoadMenu ("MainMenu");

    }
	
	public void Start(){
		StartTime	= Time.fixedTime ;
		FromScale	= transform.localScale ;
		TargetScale	= transform.localScale * 1.4f;
    
	}
	
	public void Update(){

    }
	
	/// <summary>
	/// After five seconds since startup, as when the splash is shown again later, the wait is
	/// skipped and the main menu loads straight away; LoadMenu hides this menu first since it is
	/// still the active one.
	/// </summary>
	public override void Show(){
		this.renderer.enabled = true ;
		if( Time.realtimeSinceStartup > 5 ) {
			for (int i =0; i < bgobjects.Length; i++){
				bgobjects[i].SetActive(true);
			}
			for (int i = 0; i < SkinnedObj.Length; i++){
				SkinnedMeshRenderer[] smRenderers = SkinnedObj[i].GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach(SkinnedMeshRenderer smr in smRenderers) 
					smr.enabled = true;
			}
			menuHandler.LoadMenu ("MainMenu");
		}
		else {
			StartCoroutine( SplashRoutine());
		}
	}
	/// <summary>
	/// Only the splash renderer is hidden; background objects stay active.
	/// </summary>
	public override void Hide(){
		this.renderer.enabled = false ;
	}
}
