/*
 * Registers each child menu under a fixed name and switches between them so that one MenuObject is
 * active at a time, starting with the splash menu.
 */
using UnityEngine;
using System.Collections;

public class MenuHandler : MonoBehaviour {
	private Hashtable Menus ;
	private MenuObject ActiveMenu ;
	private MainMenu mainMenu ;
	private SplashMenu splashMenu ;
		
	// Use this for initialization
	void Start () {
		// Restores normal time speed, since timeScale persists across scene loads.
		Time.timeScale = 1.0f ;
		Menus	= new Hashtable() ;
		
		mainMenu	=	gameObject.GetComponentInChildren<MainMenu>() ;
		splashMenu	=	gameObject.GetComponentInChildren<SplashMenu>() ;
		// Wired before Show below, because SplashMenu.Show may call LoadMenu straight away.
		splashMenu.menuHandler	=	this ;
		splashMenu.mainMenu		=	mainMenu ;
		
		Menus.Add("SplashMenu",	splashMenu ) ;
		Menus.Add("MainMenu",	mainMenu ) ;
		Menus.Add("GameType",	gameObject.GetComponentInChildren<GameType>()) ;
		Menus.Add("LevelMenu",	gameObject.GetComponentInChildren<LevelMenu>() )  ;
		Menus.Add("LevelMenu1",	gameObject.GetComponentInChildren<LevelMenu1>() )  ;
		Menus.Add("LevelMenu2",	gameObject.GetComponentInChildren<LevelMenu2>() )  ;
		Menus.Add("LevelMenu3",	gameObject.GetComponentInChildren<LevelMenu3>() )  ;
		Menus.Add("LevelMenu4",	gameObject.GetComponentInChildren<LevelMenu4>() )  ;
		Menus.Add("Achievements",gameObject.GetComponentInChildren<Achievements>()) ;
		Menus.Add("AchievementsWeapons",gameObject.GetComponentInChildren<AchievementsWeapons>()) ;
		Menus.Add("Credits",	gameObject.GetComponentInChildren<Credits>()) ;
		Menus.Add("GameSettings",	gameObject.GetComponentInChildren<GameSettings>()) ;
		
		ActiveMenu = Menus["SplashMenu"] as MenuObject ;
		ActiveMenu.Show();
	}
	
	
	/// <summary>
	/// Hides the current menu, then looks up name; an unregistered name, or a menu missing from the
	/// children, gives null and Show throws.
	/// </summary>
	public void LoadMenu( string name ){
		// Get rid of the current menu
		ActiveMenu.Hide() ;
		ActiveMenu		= 	Menus[ name ] as MenuObject ;
		ActiveMenu.Show();
	}
	// Update is called once per frame
	void Update () {
		
	}
}
