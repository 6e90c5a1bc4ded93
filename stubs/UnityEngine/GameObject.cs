// Stand-in for the Unity engine: GameObject (components, activation, tags, SendMessage, Find)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool keep;     // DontDestroyOnLoad
		readonly Transform tr;

		/// <summary>
		/// Any string is accepted and GameObject.Find never looks at it in this stub. Unity's tag
		/// is a property that throws when set to a tag the project does not define.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return tr; } }

		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = tr; t != null; t = t.parentTransform)
					if (!t.go.selfActive) return false;
				return true;
			}
		}

		internal bool Alive { get { return !destroyed; } }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			EngineHost.ChangeActivity(this, delegate { selfActive = value; });
		}

		public void SetActiveRecursively(bool state)
		{
			EngineHost.ChangeActivity(this, delegate {
				foreach (GameObject g in EngineHost.Subtree(this)) g.selfActive = state;
			});
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform)) {
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour) {
				Serial.ApplyDefaults(c, 0);
				if (Alive && activeInHierarchy) EngineHost.Wake((MonoBehaviour)c);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// The class is looked up by name in every loaded assembly.
		public Component AddComponent(string className)
		{
			Type t = EngineHost.FindType(className);
			if (t == null) {
				Debug.LogError("AddComponent asking for invalid class name '" + className + "'");
				return null;
			}
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		// Depth first from this object, over active objects only.
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T && !c.destroyed) found.Add((T)c);
			foreach (Transform child in go.tr.children) Collect(child.go, includeInactive, found);
		}

		public void SendMessage(string methodName)
		{
			EngineHost.Send(this, methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			EngineHost.Send(this, methodName, value, SendMessageOptions.RequireReceiver);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		// The first active GameObject in the scene with that name.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.Live())
				if (go.name == name) return go;
			return null;
		}
	}
}
