/*
 * Quit button that grows by 1.2 times while pressed; on release it restores its size, plays
 * TouchSound if one is set, and quits the application.
 */
using UnityEngine;

public class ApplicationQuit : MonoBehaviour {
	Vector3 objScale;
	public  AudioClip TouchSound;
	MenuHandler menuHandler;
	
	void Start ()
	{
		objScale = transform.localScale;
	}
	
	void DoAction () 
	{
	     if(TouchSound != null)
		 {
		 	audio.clip = TouchSound;
		 	audio.Play();
		 }
	     Application.Quit();
	}
	
	void OnMouseDown()
	{
		transform.localScale = objScale * 1.2f;
	}
	
	void OnMouseUp()
	{
		transform.localScale = objScale;	
		DoAction();
	}
}
