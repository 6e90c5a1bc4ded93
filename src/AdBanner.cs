using UnityEngine;

/// <summary>
/// Main camera's ad receiver: the menu pages send DisplayAdLoaded and CloseAdLoaded to show and
/// hide the ad network's banner.
/// </summary>
public class AdBanner : MonoBehaviour {
	
	void DisplayAdLoaded () {
		TapjoyPluginIOS.ShowDisplayAd();
	}
	
	void CloseAdLoaded () {
		TapjoyPluginIOS.HideDisplayAd();
	}
}
