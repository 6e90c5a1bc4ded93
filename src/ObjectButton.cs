/*
 * Makes a clickable object act as a menu button: pressing scales it up, and releasing runs every
 * action whose field is set.
 */
using UnityEngine;

class ObjectButton : MonoBehaviour {
	public	AudioClip	TouchSound ;
	public	string		MenuName ;
	public	string		OpenUrl ;
	public	string		Tapjoy ;
	public	GameObject	MsgToObject ;
	public	string		MessageName ;
	public	string		MessageArg ;
	public	string		SceneLoad ;
	public string   SceneLoadNotAddittive; 
	private Vector3		objScale ;
	private MenuHandler	menuHandler ;
	
	void Start () {
		// Unset strings become empty so the comparisons in DoAction treat them as no action.
		if(MenuName == null) 	MenuName = string.Empty ;
		if(OpenUrl == null)  	OpenUrl  = string.Empty ;
		if(Tapjoy == null)	 	Tapjoy   = string.Empty ;
		
		menuHandler	= GameObject.Find("MenuHandler").GetComponent<MenuHandler>() ;	
		objScale	= transform.localScale ;
	}
	
	/// <summary>
	/// The checks are independent, so one button may switch menu, open a URL, send messages and
	/// load scenes in that order. The Tapjoy field is the name of the message sent to the main
	/// camera.
	/// </summary>
	void DoAction(){
		// Only play our sound for menu options
		if( (MenuName != string.Empty) || (OpenUrl != string.Empty)) {
			if( TouchSound != null){
				audio.clip	= TouchSound ;
				audio.Play();
			}
		}
		if( MenuName != string.Empty ) menuHandler.LoadMenu( MenuName ) ;
		
		if( OpenUrl != string.Empty)  Application.OpenURL( OpenUrl ) ;
		
		if( Tapjoy != string.Empty){
			if( TouchSound != null){
				audio.clip	= TouchSound ;
				audio.Play();
			}
			Camera.mainCamera.transform.SendMessage( Tapjoy );
		}
		
		if( MessageName != string.Empty) {
			if( MsgToObject != null){
				MsgToObject.SendMessage( MessageName, MessageArg ) ;
			}
		}
		if(SceneLoad != string.Empty){
			Application.LoadLevelAdditive(SceneLoad);
		}
        if(SceneLoadNotAddittive != string.Empty){
            Application.LoadLevel(SceneLoadNotAddittive);
        }
	}
	
	void OnMouseDown() {
		transform.localScale	= objScale * 1.2f ;
	}
	
	void OnMouseExit() {
		transform.localScale	= objScale ;
	}
	
	/// <summary>
	/// Unity calls OnMouseUp even when released away from the object, so the action still runs
	/// then.
	/// </summary>
	void OnMouseUp(){
		transform.localScale	= objScale ;
		DoAction() ;
	} 
	// Update is called once per frame
	void Update () {
	}
}
