using UnityEngine;
using System.Collections ;

/// <summary>
/// Caps the frame rate at 60 and quits when Application.genuine is false.
/// </summary>
public class PerfSettings : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        Application.targetFrameRate = 60;
        MobileSettings() ;
	}
    IEnumerator GoogleAnalyticsPirate()
    {  
        // Each analytics call sits in its own try block, so an error there doesn't stop the
        // coroutine.
        try
        {
            GoogleAnalyticsHelper.Instance.Settings("YOUR_TRACKING_ID", "analytics.example") ;
        }
        catch{}
        
		// Gives the setup a second before the event is logged.
		yield return new WaitForSeconds(1f);
		
        
        try
        {
            // Send event with category "Pirated APP", event name as the current
            // scene, title as the scene name, value as a model of device used, and
            // as non-interactive event
            GoogleAnalyticsHelper.Instance.LogEvent(
                "Pirated APP",
                Application.loadedLevelName.ToString(),
                Application.loadedLevelName.ToString(),
                SystemInfo.deviceModel.ToString(),
                0);
            Application.Quit();
        }
        catch {}
        yield return new WaitForSeconds(1f);
    }
	
	void MobileSettings()
    {
        if (!Application.genuine)
        {
            // Reports only over a local-area network, not over mobile data.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                // Start as a coroutine so if there is a web fault it doesn't break execution.
                StartCoroutine(GoogleAnalyticsPirate());
            }
            // Quit is requested right away, whether or not the report has run. Application.Quit
            // does nothing in the editor.
            Application.Quit();
        }
    }
}
