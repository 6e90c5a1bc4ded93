// Stand-in for the Unity engine: WWW for file:// URLs, read at once, its audio clip decoded from WAV (NAudio) or MP3 (NLayer).
using System;
using System.Collections.Generic;
using System.IO;
using NAudio.Wave;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		AudioClip clip;

		public string error { get; private set; }

		public WWW(string url)
		{
			// The first seven characters are dropped without checking the scheme, so only file
			// URLs work. Unity's WWW also downloads over HTTP.
			string path = url.Substring("file://".Length);
			if (!File.Exists(path)) {
				error = "Couldn't open file " + path;
				return;
			}
			try {
				clip = Decode(path, File.ReadAllBytes(path));
			} catch (Exception e) {
				error = "Couldn't decode audio file " + path + ": " + e.Message;
			}
		}

		public AudioClip audioClip { get { return clip; } }

		public void Dispose()
		{
		}

		static AudioClip Decode(string path, byte[] bytes)
		{
			string name = Path.GetFileNameWithoutExtension(path);
			bool riff = bytes.Length >= 12 && bytes[0] == 'R' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == 'F';
			List<float> all = new List<float>();
			float[] buffer = new float[16384];
			int n, channels, rate;
			if (riff) {
				using (WaveFileReader reader = new WaveFileReader(new MemoryStream(bytes))) {
					ISampleProvider samples = reader.ToSampleProvider();
					channels = samples.WaveFormat.Channels;
					rate = samples.WaveFormat.SampleRate;
					while ((n = samples.Read(buffer, 0, buffer.Length)) > 0)
						for (int i = 0; i < n; i++) all.Add(buffer[i]);
				}
			} else {
				bool id3 = bytes.Length >= 3 && bytes[0] == 'I' && bytes[1] == 'D' && bytes[2] == '3';
				bool sync = bytes.Length >= 2 && bytes[0] == 0xFF && (bytes[1] & 0xE0) == 0xE0;
				if (!id3 && !sync)
					throw new InvalidDataException("not a WAV or MP3 file");
				using (NLayer.MpegFile mpeg = new NLayer.MpegFile(new MemoryStream(bytes))) {
					channels = mpeg.Channels;
					rate = mpeg.SampleRate;
					while ((n = mpeg.ReadSamples(buffer, 0, buffer.Length)) > 0)
						for (int i = 0; i < n; i++) all.Add(buffer[i]);
				}
			}
			if (channels < 1 || rate < 1 || all.Count < channels)
				throw new InvalidDataException("no audio in the file");
			return new AudioClip(name, all.ToArray(), all.Count / channels, channels, rate);
		}
	}
}
