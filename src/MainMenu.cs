/*
 * Shows and hides the main menu's objects for MenuHandler, using Settings to pick which optional
 * buttons appear on each platform. Show enables them, writes the score and starcoin text and
 * schedules repeated starcoin refreshes; Hide turns them off again.
 */
using UnityEngine;
public class MainMenu : MenuObject
{
	public	GameObject [] MainMenuObj ;
	public	GameObject [] SkinnedObj;
	public GameObject ScoreObject;
	public	GameObject TapjoyCurrency;
	public	GameObject TapjoyCurrencyText;
	public	TextMesh TapjoyCurrencyTextMesh;
	public    GameObject GameSettings;
	public	GameObject Quit;
	private Settings	settings ;
	
	// These fields are used to show the score text
	private TextMesh    ScoreMesh ;
	
	public override void Show(){
		settings	=	Settings.instance ;
		
		Camera.mainCamera.transform.SendMessage("CloseAdLoaded");	// Tell other MonoBehaviors we're showing the menus so they should back off
		
		// Entries other than AppleCenter are always activated; AppleCenter appears only on Apple,
		// and the checks for the currency, settings and quit objects run only in that branch, once
		// per entry so named.
		for (int i =0; i < MainMenuObj.Length; i++){
            if(MainMenuObj[i].name != "AppleCenter") MainMenuObj[i].SetActive(true);
            else {
				if(settings.IsApple) MainMenuObj[i].SetActive(true);
	            // Each optional object is activated unconditionally unless it has its expected
	            // name, in which case the listed platforms decide.
	            if(TapjoyCurrency.name != "Starcoins") TapjoyCurrency.SetActive(true);
	            else {
					if(settings.IsApple) TapjoyCurrency.SetActive(true);
					if(settings.IsAndroid) TapjoyCurrency.SetActive(true);
				}
	            if(TapjoyCurrencyText.name != "StarcoinsText") TapjoyCurrencyText.SetActive(true);
				else {
					if(settings.IsApple) {
						TapjoyCurrencyText.SetActive(true);
						TapjoyCurrencyTextMesh = TapjoyCurrencyTextMesh.GetComponent<TextMesh>();
						TapjoyCurrencyTextMesh.text = string.Format("Starcoins " + settings.starcoins);
						// Each such Show schedules UpdateStarcoins first after 1 second, then
						// every 20 seconds.
						InvokeRepeating("UpdateStarcoins", 1f, 20f);
					}
					if(settings.IsAndroid) {
						TapjoyCurrencyText.SetActive(true);
						TapjoyCurrencyTextMesh = TapjoyCurrencyTextMesh.GetComponent<TextMesh>();
						TapjoyCurrencyTextMesh.text = string.Format("Starcoins " + settings.starcoins);
						InvokeRepeating("UpdateStarcoins", 1f, 20f);
					}
				}
	            if(GameSettings.name != "GameSettings") GameSettings.SetActive(true);
	            else{
					if(settings.IsOSX) GameSettings.SetActive(true);
					if(settings.IsWindows) GameSettings.SetActive(true);
				}
	            if(Quit.name != "Quit") Quit.SetActive(true);
	            else{
					if(settings.IsAndroid) Quit.SetActive(true);
					if(settings.IsOSX) Quit.SetActive(true);
					if(settings.IsWindows) Quit.SetActive(true);
				}
	            SkinnedMeshRenderer[] smRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach(SkinnedMeshRenderer smr in smRenderers) 
					smr.enabled = true;
			}
		}
		for (int i = 0; i < SkinnedObj.Length; i++){
			SkinnedMeshRenderer[] smRenderers = SkinnedObj[i].GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(SkinnedMeshRenderer smr in smRenderers) 
				smr.enabled = true;
		}
		// The score is optional and is left untouched when ScoreObject is unset; a score of 120
		// shows as Score, a line break, then 120.
		if(ScoreObject!=null){
			ScoreMesh = ScoreObject.GetComponent<TextMesh>();
			ScoreMesh.text = string.Format("Score\r\n{0}",settings.Score);
		}
	}
	
	/// <summary>
	/// Writes the count held now, then messages Settings to refresh it, so a change made by that
	/// message appears on the next repeat.
	/// </summary>
	void UpdateStarcoins(){
				TapjoyCurrencyTextMesh = TapjoyCurrencyTextMesh.GetComponent<TextMesh>();
				TapjoyCurrencyTextMesh.text = string.Format("Starcoins " + settings.starcoins);
				settings.transform.SendMessage("UpdateStarcoins");
	}

	/// <summary>
	/// Deactivates all menu and optional objects regardless of platform, so it needs no Settings
	/// checks.
	/// </summary>
	public override void Hide(){
		Camera.mainCamera.transform.SendMessage("CloseAdLoaded");	// Tell other MonoBehaviors we're hiding the menu so they should not back off
		
		for (int i =0; i < MainMenuObj.Length; i++)
			MainMenuObj[i].SetActive(false);	// Hide the dude etc
			
		for (int i = 0; i < SkinnedObj.Length; i++){
			SkinnedMeshRenderer[] smRenderers = SkinnedObj[i].GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(SkinnedMeshRenderer smr in smRenderers) 
				smr.enabled = false;
		}
		TapjoyCurrencyText.SetActive(false);
		TapjoyCurrency.SetActive(false);
        GameSettings.SetActive(false);
		Quit.SetActive(false);
		
	}
}
