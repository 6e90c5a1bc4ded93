using UnityEngine;

public class MusicAttackPlatform : MonoBehaviour {

	public	string AndroidScene ;
	public	string AppleScene ;
	
	void LoadLevelAdditive(){
        // Adds the platform's scene to the current scene without unloading what is loaded.
        Application.LoadLevelAdditive(Settings.instance.IsAndroid ? AndroidScene : AppleScene);
	}
}
