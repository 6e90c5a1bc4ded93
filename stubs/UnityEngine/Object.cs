// Stand-in for the Unity engine: Object (null once destroyed), Instantiate, Destroy, FindObjectOfType, the serializer's defaults
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name {
			get {
				Component c = this as Component;
				return !ReferenceEquals(c, null) && !ReferenceEquals(c.go, null) ? c.go.name : objectName;
			}
			set {
				Component c = this as Component;
				if (!ReferenceEquals(c, null) && !ReferenceEquals(c.go, null)) c.go.name = value;
				else objectName = value;
			}
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Removed at the end of the frame, or after t seconds of game time.
		public static void Destroy(Object obj, float t = 0f)
		{
			EngineHost.QueueDestroy(obj, t);
		}

		// Keeps the object's root GameObject across Application.LoadLevel.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).go;
			if (!IsNull(go)) go.transform.root.go.keep = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone.Copy(original, position, rotation);
		}

		// Components of active GameObjects in the scene, in creation order.
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineHost.Live()) {
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	// Instantiate: copies a GameObject with its children and components; references into the
	// copied hierarchy point at the copy.
	static class Clone
	{
		internal static Object Copy(Object original, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only a GameObject can be copied here: a component passed in throws an
			// InvalidCastException, unlike Unity, which clones the component's GameObject and
			// returns the matching component of the copy.
			GameObject srcGo = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = Build(srcGo, null, map, pairs);
			root.name = srcGo.name + "(Clone)";
			foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (GameObject g in EngineHost.Subtree(root))
				if (g.Alive && g.activeInHierarchy) EngineHost.Activate(g);
			return root;
		}

		static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.selfActive = src.selfActive;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.lp = src.transform.lp;
			go.transform.lr = src.transform.lr;
			go.transform.ls = src.transform.ls;
			if (parent != null) go.transform.Attach(parent);
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.children) Build(child.go, go.transform, map, pairs);
			return go;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour) ((Behaviour)dst).on = ((Behaviour)src).on;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				if (t.Assembly != Serial.Engine) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(src);
					Object o = v as Object;
					if (!ReferenceEquals(o, null) && map.ContainsKey(o)) v = map[o];
					f.SetValue(dst, v);
				}
			}
			foreach (FieldInfo f in Serial.Fields(src.GetType()))
				f.SetValue(dst, Serial.CopyValue(f.GetValue(src), f.FieldType, map, 0));
			dst.AfterClone();
		}
	}

	// What the engine's serializer does to script fields: which fields it keeps, the values a new
	// component gets, and the deep copy that Instantiate makes.
	static class Serial
	{
		internal static readonly Assembly Engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Public or [SerializeField] fields of the script's own (non-engine) classes.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != Engine; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
					if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Storable(f.FieldType))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		/// <summary>
		/// Generic types such as List&lt;T&gt; are never storable here, so such fields are neither
		/// copied nor given defaults, unlike Unity, which serializes a List&lt;T&gt; of a
		/// serializable element type.
		/// </summary>
		static bool Storable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			return Element(t);
		}

		static bool Element(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Assembly == Engine) || IsClass(t);
		}

		// A [Serializable] class of the scripts, or a plain engine class such as GUIStyle.
		static bool IsClass(Type t)
		{
			if (!t.IsClass || t.IsAbstract || t.IsGenericType || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return false;
			if (t.Assembly == Engine) return !typeof(YieldInstruction).IsAssignableFrom(t);
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// A null string becomes "", a null array empty, a null serializable class a new instance.
		internal static void ApplyDefaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(target.GetType())) {
				object v = f.GetValue(target);
				if (v == null) f.SetValue(target, Default(f.FieldType, depth));
				else if (IsClass(v.GetType()) && v.GetType().Assembly != Engine) ApplyDefaults(v, depth + 1);
			}
		}

		static object Default(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsClass(t) && depth < 7) {
				object o = Activator.CreateInstance(t, true);
				if (t.Assembly != Engine) ApplyDefaults(o, depth + 1);
				return o;
			}
			return null;
		}

		internal static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return Default(t, depth);
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
			Type vt = v.GetType();
			if (vt.IsValueType || v is string) return v;
			if (vt.IsArray) {
				var src = (Array)v;
				Type et = vt.GetElementType();
				Array dst = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), et, map, depth), i);
				return dst;
			}
			if (vt.Assembly == Engine) return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			if (depth >= 7) return null;
			object copy = Activator.CreateInstance(vt, true);
			foreach (FieldInfo f in Fields(vt)) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
			return copy;
		}
	}
}
