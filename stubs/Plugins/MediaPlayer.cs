// Stand-in for the device media library plug-in: the picker returns the audio files of a folder the host names, export writes them as WAV.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using UnityEngine;

/// <summary>One song of the device library.</summary>
public class MediaPlayerTrack
{
	public string title;
	public string assetURL;
}

public static class MediaPlayerManager
{
	public static event System.Action<List<MediaPlayerTrack>> mediaPickerChoseSongsEvent;
	public static event System.Action<string> exportedFileFromLibraryEvent;
	public static event System.Action<string> exportedFileFromLibraryFailedEvent;

	internal static void raisePicked(List<MediaPlayerTrack> tracks)
	{
		if (mediaPickerChoseSongsEvent != null)
			mediaPickerChoseSongsEvent(tracks);
	}

	internal static void raiseExported(string path)
	{
		if (exportedFileFromLibraryEvent != null)
			exportedFileFromLibraryEvent(path);
	}

	internal static void raiseExportFailed(string error)
	{
		if (exportedFileFromLibraryFailedEvent != null)
			exportedFileFromLibraryFailedEvent(error);
	}

	/// <summary>Loads an audio file as a clip: the same job as the project's own loader.</summary>
	public static IEnumerator loadAudioFileAtPath(string path, System.Action<bool, string, AudioClip> onComplete)
	{
		return Mp3FileFinder.loadAudioFileAtPath(path, onComplete);
	}
}

public static class MediaPlayerBinding
{
	/// <summary>The folder standing for the device's music library (set by the host); null means an empty library.</summary>
	public static string libraryFolder;

	// The stand-in plays nothing itself, so the player settings change nothing.
	public static void doNotAutoPlayWhenPickerFinishes(bool value)
	{
	}

	public static void useApplicationMusicPlayer(bool value)
	{
	}

	/// <summary>The user "picks" every .wav and .mp3 file of the library folder, by name.</summary>
	public static void showMediaPicker()
	{
		List<MediaPlayerTrack> tracks = new List<MediaPlayerTrack>();
		if (libraryFolder != null && Directory.Exists(libraryFolder)) {
			List<string> files = new List<string>(Directory.GetFiles(libraryFolder));
			files.Sort(System.StringComparer.OrdinalIgnoreCase);
			foreach (string f in files) {
				string ext = Path.GetExtension(f).ToLowerInvariant();
				if (ext == ".wav" || ext == ".mp3") {
					MediaPlayerTrack t = new MediaPlayerTrack();
					t.title = Path.GetFileNameWithoutExtension(f);
					t.assetURL = Path.GetFullPath(f);
					tracks.Add(t);
				}
			}
		}
		MediaPlayerManager.raisePicked(tracks);
	}

	/// <summary>
	/// Decodes the track (WAV or MP3), resamples it to sampleRate and writes a 16-bit WAV named
	/// fileName under persistentDataPath, then raises the exported event with its path, or the
	/// failed event with the error. The stand-in always writes the file anew.
	/// </summary>
	public static void exportSongFromLibraryAsWav(string assetURL, string fileName, bool overwrite, int sampleRate)
	{
		string path;
		try {
			Directory.CreateDirectory(Application.persistentDataPath);
			path = Path.Combine(Application.persistentDataPath, fileName);
			using (Decoded source = Decoded.Open(assetURL)) {
				ISampleProvider samples = source.samples;
				if (samples.WaveFormat.SampleRate != sampleRate)
					samples = new WdlResamplingSampleProvider(samples, sampleRate);
				SampleToWaveProvider16 pcm = new SampleToWaveProvider16(samples);
				using (WaveFileWriter writer = new WaveFileWriter(path, pcm.WaveFormat)) {
					byte[] buffer = new byte[pcm.WaveFormat.AverageBytesPerSecond];
					int n;
					while ((n = pcm.Read(buffer, 0, buffer.Length)) > 0)
						writer.Write(buffer, 0, n);
				}
			}
		} catch (System.Exception e) {
			Debug.Log("export failed: " + e.Message);
			MediaPlayerManager.raiseExportFailed(e.Message);
			return;
		}
		MediaPlayerManager.raiseExported(path);
	}

	/// <summary>A decoded track as float samples, and the reader to close.</summary>
	class Decoded : System.IDisposable
	{
		public ISampleProvider samples;
		System.IDisposable reader;

		public static Decoded Open(string file)
		{
			if (string.IsNullOrEmpty(file) || !File.Exists(file))
				throw new FileNotFoundException("no such track: " + file);
			Decoded d = new Decoded();
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".wav") {
				WaveFileReader wav = new WaveFileReader(file);
				d.reader = wav;
				d.samples = wav.ToSampleProvider();
			} else if (ext == ".mp3") {
				Mp3Samples mp3 = new Mp3Samples(file);
				d.reader = mp3;
				d.samples = mp3;
			} else {
				throw new InvalidDataException("not a WAV or MP3 track: " + file);
			}
			return d;
		}

		public void Dispose()
		{
			if (reader != null)
				reader.Dispose();
		}
	}

	/// <summary>NLayer's MP3 decoder as a sample provider.</summary>
	class Mp3Samples : ISampleProvider, System.IDisposable
	{
		NLayer.MpegFile mpeg;

		public Mp3Samples(string file)
		{
			mpeg = new NLayer.MpegFile(file);
			WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(mpeg.SampleRate, mpeg.Channels);
		}

		public WaveFormat WaveFormat { get; private set; }

		public int Read(float[] buffer, int offset, int count)
		{
			return mpeg.ReadSamples(buffer, offset, count);
		}

		public void Dispose()
		{
			mpeg.Dispose();
		}
	}
}
