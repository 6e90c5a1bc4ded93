/*
 * Scene-level menu switcher that registers its child MainMenu, GameType and Credits pages by name
 * and opens Credits first. LoadMenu hides the active page and shows the named one; a name that is
 * not registered yields null, and the following Show call then throws.
 */
using UnityEngine;
using System.Collections;

public class CreditsHandler : MonoBehaviour {
	Hashtable 					Menus;
	MenuObject 					ActiveMenu;
	MainMenu 					mainMenu;
	
	
	void Start () {
		Time.timeScale = 1;
		Menus = new Hashtable();
		
		mainMenu = gameObject.GetComponentInChildren<MainMenu>();
		Menus.Add("MainMenu", mainMenu );
		Menus.Add("GameType",  gameObject.GetComponentInChildren<GameType>());
		Menus.Add("Credits",  gameObject.GetComponentInChildren<Credits>());
		
		ActiveMenu = (MenuObject) Menus ["Credits"];
		ActiveMenu.Show();
	}
	
	public void	LoadMenu (string name)
	{
		ActiveMenu.Hide();
		ActiveMenu = (MenuObject) Menus[name];
		ActiveMenu.Show();
	}
	
	void Update () {
	}
}
