// Stand-in for the Unity engine: renderers, Material, Font, TextMesh, Animation, particles (data holders; nothing is drawn)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;
		bool own;

		public bool enabled { get; set; } = true;

		// As in Unity, the first read gives this renderer its own copy (a blank one if none is set).
		public Material material {
			get {
				if (!own) { mat = mat == null ? new Material("") : new Material(mat); own = true; }
				return mat;
			}
			set { mat = value; own = false; }
		}

		public Material sharedMaterial {
			get { return mat; }
		}

		internal override void AfterClone() { own = false; }

		// The box of the transform's position and lossy scale (a unit cube shape).
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Bounds localBounds {
			get { return new Bounds(new Vector3(0, 0, 0), new Vector3(1, 1, 1)); }
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;

		// The shader source is not used.
		public Material(string contents)
		{
		}

		// Copies made so far, for the tests.
		internal static int copies;

		public Material(Material source)
		{
			copies++;
			color = source.color;
			name = source.name;
		}
	}

	public class Font : Object
	{
		public Material material { get; set; }

		public Font()
		{
		}
	}

	// Its text is listed by EngineHost.Screen() while its object is active and its renderer enabled.
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
	}

	public enum WrapMode
	{
		Default = 0,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object
	{
		// Set by whoever builds the placeholder clip; there are no curves to measure.
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		internal bool playing;
		internal double start;

		public string name { get; internal set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip.length; } }

		internal bool IsPlaying()
		{
			if (!playing) return false;
			if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever) return true;
			return (Time.now - start) * Math.Abs(speed) < length;
		}
	}

	// Named states played on the game clock; CrossFade switches at once.
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		WrapMode mode;

		public WrapMode wrapMode {
			get { return mode; }
			set {
				mode = value;
				foreach (AnimationState s in states) s.wrapMode = value;
			}
		}

		public AnimationState this[string name] {
			get {
				foreach (AnimationState s in states)
					if (s.name == name) return s;
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			var s = this[newName];
			if (s == null) {
				s = new AnimationState { name = newName };
				states.Add(s);
			}
			s.clip = clip;
			s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : mode;
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in states)
					if (s.IsPlaying()) return true;
				return false;
			}
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) {
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in states) s.playing = false;
			state.playing = true;
			state.start = Time.now;
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		internal override void AfterClone()
		{
			var copies = new List<AnimationState>();
			foreach (AnimationState s in states)
				copies.Add(new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode, speed = s.speed });
			states = copies;
		}
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}

	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
	}
}
