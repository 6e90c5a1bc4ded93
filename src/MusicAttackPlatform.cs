using UnityEngine;

public class MusicAttackPlatform : MonoBehaviour {

	public	string AndroidScene ;
	public	string AppleScene ;
	
	void LoadLevelAdditive(){
        // Adds AppleScene to the current scene without unloading what is loaded.
        Application.LoadLevelAdditive(AppleScene);
	}
}
