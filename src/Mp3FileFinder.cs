using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Full-screen file browser for choosing an mp3. Keeps the chosen path.
/// </summary>
public class Mp3FileFinder : MonoBehaviour {
	public GUISkin	MusicInvadersGUI ;
	// The filename obtained by browsing for it
	protected string m_textPath ;
	private	Settings setting ;
    /// <summary>
    /// A <see cref="FileBrowser"/> instance that is created to active browsing for text file
    /// </summary>
    protected FileBrowser m_fileBrowser;
    
    [SerializeField]
    protected Texture2D m_directoryImage, m_fileImage;
		
	public void Awake(){		
			setting = Settings.instance ;
			 // Sized to the screen once, in Awake. Later resolution changes don't resize it.
			 m_fileBrowser = new FileBrowser(
           		 new Rect(0, 0, Screen.width, Screen.height),
           		 "Choose Mp3 File",
           		 FileSelectedCallback  // delegate will be called when the desired text file was selected 
        		);
	}	
	
	protected void OnGUI() {
        GUI.skin = MusicInvadersGUI;
        // The browser is null once a file has been chosen, which stops it being drawn.
        if (m_fileBrowser != null)
           m_fileBrowser.OnGUI();
       
    }
	public static  IEnumerator loadAudioFileAtPath( string finalFilePath, System.Action<bool, string, AudioClip> onComplete ) {
		// we might be missing prefix file:// as you can expect, so let's check it here...
		if( !finalFilePath.StartsWith("file:")) {
			finalFilePath = "file://" + finalFilePath;
        	}

		WWW www = new WWW( finalFilePath );

		yield return www;
		
		if( www.error != null) {

		   onComplete.Invoke( false, www.error, null );
		}
		else onComplete.Invoke( true, null, www.audioClip );
		
		Debug.Log("loaded audio file from disk");

		www.Dispose();
		
	}
		
	
	protected void FileSelectedCallback(string path)
    {
        GUI.skin = MusicInvadersGUI;
		// Dropping the browser hides it. path is stored even when null.
		m_fileBrowser = null;
        m_textPath = path;
        if (path == null)
            return;
    }
}
