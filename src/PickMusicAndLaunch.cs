/*
 * Lets the player choose a track from the device library and starts the MusicAttack scene with it.
 * Start stores Settings and opens the picker, and the MediaPlayerManager events, subscribed only
 * while enabled, drive the rest. The first picked track's title goes to a "GameType" object, the
 * track is exported as a wav file at 22050, and that file is loaded into an AudioClip kept on
 * Settings. An empty pick, a failed export or a failed load goes back to the Menu scene.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class PickMusicAndLaunch : MonoBehaviour
{
	private Settings setting;
	
	void OnEnable()
	{
		MediaPlayerManager.mediaPickerChoseSongsEvent += MusicPicked;
		MediaPlayerManager.exportedFileFromLibraryEvent += TrackExported;
		MediaPlayerManager.exportedFileFromLibraryFailedEvent += TrackFailedExport;
	}
	
	void OnDisable()
	{
		MediaPlayerManager.mediaPickerChoseSongsEvent -= MusicPicked;
		MediaPlayerManager.exportedFileFromLibraryEvent -= TrackExported;
		MediaPlayerManager.exportedFileFromLibraryFailedEvent -= TrackFailedExport;
	}
	
	void MusicPicked(List<MediaPlayerTrack> TrackList)
	{
		if (TrackList.Count < 1) {
			Application.LoadLevel("Menu");
			return;
		}
		GameObject gameType = GameObject.Find ("GameType");
		if (gameType) {
			gameType.transform.SendMessage ("LoadMusicEvent", TrackList [0].title);
		}
		MediaPlayerBinding.exportSongFromLibraryAsWav (TrackList [0].assetURL, "musicattack.wav", true, 22050);
	}
	
	void TrackExported(string path)
	{
		// An exported path that mentions neither "mp3" nor "wav" is ignored, and the scene stays
		// as it is.
		if (path.Contains ("mp3") || path.Contains ("wav")) {
			StartCoroutine (MediaPlayerManager.loadAudioFileAtPath (path, delegate(bool didSucceed, string error, AudioClip clip) {
				if (!didSucceed) {
					Application.LoadLevel ("Menu");
					return;
				}
				setting.MusicAttackClip = clip;
				setting.GalaxianReplace = true;
				Application.LoadLevel ("MusicAttack");
			}));
		}
	}
	
	void TrackFailedExport(string err)
	{
		Application.LoadLevel ("Menu");
	}
	
	void Start()
	{
		setting = Settings.instance;
		MediaPlayerBinding.doNotAutoPlayWhenPickerFinishes (true);
		
		MediaPlayerBinding.useApplicationMusicPlayer (false);
		MediaPlayerBinding.showMediaPicker ();
	}
}
