/*
 * Tests song input: sine-wave WAV files written with NAudio under Data, the Menu-to-MusicAttack
 * launch, picker failures, the folder browser, the clip-loading coroutine, frequency-band analysis
 * and the handoff of a picked clip. Lib and Options.Library point the game at the generated files
 * before a scene starts.
 */
using System;
using System.IO;
using System.Reflection;
using NAudio.Wave;
using UnityEngine;
using Xunit;

public class MusicTests : Game
{
	string Wav(string name, float hz, int rate = 8000, float secs = 2)
	{
		string p = Path.Combine(Data, name);
		Directory.CreateDirectory(Path.GetDirectoryName(p));
		using (var w = new WaveFileWriter(p, new WaveFormat(rate, 16, 1)))
			for (int i = 0; i < rate * secs; i++) w.WriteSample((float)Math.Sin(2 * Math.PI * hz * i / rate) / 2);
		return p;
	}

	string Lib(string song)
	{
		Wav("lib/" + song, 440, 11025, 25);
		// The 25 s file at 11025 Hz is the only song in the library folder.
		return Options.Library = Path.Combine(Data, "lib");
	}

	static Music Music() { return Find<Music>("Main Camera"); }

	[Fact]
	public void PickedSongLaunchesMusicAttack()
	{
		Lib("Orbit.wav");
		Start("Menu");
		Wait(3.5f);
		EngineHost.Click("Music");
		EngineHost.Click("MusicAttack");
		EngineHost.Step();
		Assert.Contains("text TrackText: Loading... / Orbit", Screen());
		Wait(0.1f);
		Assert.Equal("MusicAttack", Application.loadedLevelName);
		AudioClip c = Music().audio.clip;
		Assert.Same(Settings.instance.MusicAttackClipRetry, c);
		// The 11025 Hz file comes back as a 22050 Hz clip that still lasts 25 s.
		Assert.Equal(22050, c.frequency);
		Assert.Equal(25, c.length, 1);
		Assert.True(Music().audio.isPlaying);
	}

	[Fact]
	public void AndroidLoadsItsOwnScene()
	{
		Options.Platform = "Android";
		Start("Menu");
		Wait(3.5f);
		EngineHost.Click("Music");
		// AndroidScene is redirected to Mp3Finder, so the Android branch shows up as a
		// Mp3FileFinder in the scene.
		Find<MusicAttackPlatform>("MusicAttackPlatform").AndroidScene = "Mp3Finder";
		EngineHost.Click("MusicAttack");
		EngineHost.Step();
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(Mp3FileFinder)));
	}

	[Theory]
	[InlineData(null)]      // empty pick
	[InlineData("bad.wav")] // export fails
	[InlineData("gone.wav")] // load fails
	public void PickerFailureGoesBackToMenu(string file)
	{
		if (file == "bad.wav") {
			Directory.CreateDirectory(Options.Library = Path.Combine(Data, "lib"));
			File.WriteAllText(Path.Combine(Options.Library, file), "junk");
		}
		if (file == "gone.wav")
			Lib("ok.wav");
		Application.genuine = true;
		EngineHost.LoadScene("MusicPicker");
		// In the gone.wav case the library holds ok.wav, but the export hands over a path that was
		// never written, so loading fails.
		if (file == "gone.wav")
			GameObject.Find("PickMusicAndLaunch").SendMessage("TrackExported", Path.Combine(Data, file));
		EngineHost.Step();
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("Cancel", 1)]
	[InlineData("song.wav", 2)]
	public void BrowserChoosesFileOrCancels(string row, int clicks)
	{
		string song = Wav("lib/Album/song.wav", 440);
		Options.Library = Path.Combine(Data, "lib");
		Start("Mp3Finder");
		Assert.Contains("gui: Album/", Screen());
		// A double click on a folder row opens it. Below, Cancel takes one click and choosing the
		// song takes two.
		Assert.True(EngineHost.GuiClick("Album/", 2));
		EngineHost.Step();
		Assert.Contains("gui: song.wav", Screen());
		Assert.True(EngineHost.GuiClick(row, clicks));
		Wait(0.05f);
		Assert.DoesNotContain("gui:", Screen());
		object kept = typeof(Mp3FileFinder).GetField("m_textPath", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(Find<Mp3FileFinder>("Mp3FileFinder"));
		// The private m_textPath keeps the full path after a choice and stays null after Cancel.
		Assert.Equal(clicks == 2 ? song : null, kept);
	}

	[Theory]
	[InlineData("ok.wav", true)]
	[InlineData("bad.wav", false)]
	public void LoadAudioFileHandsClipOrError(string file, bool good)
	{
		if (good)
			Wav(file, 440);
		else
			File.WriteAllText(Path.Combine(Data, file), "junk");
		string err = "unset";
		AudioClip clip = null;
		var run = Mp3FileFinder.loadAudioFileAtPath(Path.Combine(Data, file), (ok, e, c) => { err = e; clip = c; Assert.Equal(good, ok); });
		// The coroutine is drained right here, so the callback has run before the assertions.
		while (run.MoveNext()) { }
		if (good) {
			Assert.Null(err);
			Assert.Equal(2, clip.length, 2);
		} else {
			Assert.NotNull(err);
			Assert.Null(clip);
		}
	}

	[Fact]
	public void ToneRaisesItsBand()
	{
		int band = 2;
		Options.Song = Wav("tone.wav", 700, 22050);
		Scenes.Register(Options);
		Start("Level1");
		Wait(0.1f);
		float[] f = Music().FreqVal;
		for (int i = 0; i < 8; i++)
			if (i != band) Assert.True(f[band] > 2 * f[i], "band " + i + ": " + string.Join(" ", f));
	}

	[Fact]
	public void PickedSongReplacesLevelSongOnce()
	{
		Start("Level1");
		AudioClip song = Music().LevelAudioClip, picked = AudioClip.Create("Picked", 30 * 8000, 1, 8000, false, false);
		Settings.instance.MusicAttackClip = picked;
		Start("MusicAttack");
		Assert.Same(picked, Music().audio.clip);
		Assert.Same(picked, Settings.instance.MusicAttackClipRetry);
		// The picked clip is used once: it moves into MusicAttackClipRetry, and MusicAttackClip is
		// cleared.
		Assert.Null(Settings.instance.MusicAttackClip);
		// The picked clip has 30 × 8000 samples at 8000 Hz, which is 30 s.
		Assert.Equal(10, Find<GalaxianWave>("GalaxianWave").SpawnSecond);
		Start("Level2");
		// Level2 then plays the same level song that Level1 had, not the picked clip.
		Assert.Same(song, Music().audio.clip);
	}
}
