// Stand-in for the Unity engine: audio (AudioClip, AudioSource on the simulated clock with its spectrum, AudioListener, AudioSettings).
using System;
using System.Numerics;

namespace UnityEngine
{
	public enum FFTWindow { Rectangular }

	public static class AudioSettings
	{
		public static int outputSampleRate { get { return 48000; } }
	}

	public sealed class AudioClip : Object
	{
		// interleaved samples; null for a silent placeholder
		internal float[] data;
		int sampleCount, channelCount, rate;

		internal AudioClip(string name, float[] data, int samples, int channels, int frequency)
		{
			this.name = name;
			this.data = data;
			sampleCount = samples;
			channelCount = channels;
			rate = frequency;
		}

		public int channels { get { return channelCount; } }
		public int frequency { get { return rate; } }
		public float length { get { return rate > 0 ? (float)sampleCount / rate : 0; } }

		// A silent clip of that many samples per channel (Unity 4's signature).
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			if (channels < 1 || frequency < 1 || lengthSamples < 0)
				throw new ArgumentException("AudioClip.Create: bad channels, frequency or length");
			return new AudioClip(name, null, lengthSamples, channels, frequency);
		}

		// One channel's value at a time in seconds (linear between samples), 0 outside the clip.
		internal float Sample(int channel, double seconds)
		{
			if (data == null || sampleCount == 0) return 0;
			double f = seconds * rate;
			if (f < 0 || f >= sampleCount) return 0;
			int i = (int)f;
			float t = (float)(f - i);
			float a = data[i * channelCount + channel];
			float b = i + 1 < sampleCount ? data[(i + 1) * channelCount + channel] : 0;
			return a + (b - a) * t;
		}
	}

	public class AudioListener : Behaviour
	{
	}

	// Plays on the simulated clock: the position runs with Time.time times pitch.
	public class AudioSource : Behaviour
	{
		AudioClip current;
		bool playing, paused;
		float startPos;     // position when the clock anchor was taken
		float anchor;       // Time.time at the anchor
		float pitchValue = 1, volumeValue = 1, panValue, panLevelValue = 1;

		public bool loop;

		public AudioClip clip
		{
			get { return current; }
			set { if (!ReferenceEquals(value, current)) { Stop(); current = value; } }
		}

		public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp(value, 0, 1); } }
		public float pan { get { return panValue; } set { panValue = Mathf.Clamp(value, -1, 1); } }
		public float panLevel { get { return panLevelValue; } set { panLevelValue = Mathf.Clamp(value, 0, 1); } }
		public float pitch
		{
			get { return pitchValue; }
			set { float t = time; pitchValue = Mathf.Clamp(value, -3, 3); Anchor(t); }
		}

		float ClipLength { get { return (object)current == null ? 0 : current.length; } }

		void Anchor(float position)
		{
			startPos = position;
			anchor = Time.time;
		}

		// Updates the play state from the clock: the end stops it, or wraps it when looping.
		void Advance()
		{
			if (!playing || paused) return;
			float len = ClipLength;
			float p = startPos + (Time.time - anchor) * pitchValue;
			if (len <= 0 || p < 0 || p >= len) {
				if (loop && len > 0) {
					p %= len;
					if (p < 0) p += len;
					Anchor(p);
				} else {
					playing = false;
					startPos = 0;
				}
				return;
			}
		}

		public bool isPlaying
		{
			get { Advance(); return playing && !paused; }
		}

		public float time
		{
			get
			{
				Advance();
				if (!playing) return 0;
				if (paused) return startPos;
				return startPos + (Time.time - anchor) * pitchValue;
			}
		}

		// Resumes when paused, otherwise starts from the beginning.
		public void Play()
		{
			if ((object)current == null) {
				Debug.LogWarning("AudioSource.Play: no clip on " + name);
				return;
			}
			if (playing && paused) {
				paused = false;
				anchor = Time.time;
				return;
			}
			playing = true;
			paused = false;
			Anchor(0);
		}

		public void Pause()
		{
			Advance();
			if (!playing || paused) return;
			startPos = startPos + (Time.time - anchor) * pitchValue;
			paused = true;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			startPos = 0;
		}

		// Magnitude spectrum of what plays now: 2 x samples.Length output samples (48 kHz,
		// following pitch) from the play position, unwindowed (the rectangular window); bin i stands for
		// i x outputSampleRate / 2 / samples.Length Hz.
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			int n = samples.Length;
			if (n < 64 || n > 8192 || (n & (n - 1)) != 0)
				throw new ArgumentException("GetSpectrumData: length of samples must be a power of 2 from 64 to 8192");
			Array.Clear(samples, 0, n);
			if (!isPlaying) return;
			int size = 2 * n;
			int ch = Math.Abs(channel) % current.channels;
			double rate = AudioSettings.outputSampleRate;
			double t0 = time;
			double[] signal = new double[size];
			for (int k = 0; k < size; k++)
				signal[k] = current.Sample(ch, t0 + k * pitchValue / rate);
			Complex[] spectrum = FftSharp.FFT.Forward(signal);
			double[] mag = FftSharp.FFT.Magnitude(spectrum);
			for (int i = 0; i < n && i < mag.Length; i++)
				samples[i] = (float)mag[i];
		}
	}
}
