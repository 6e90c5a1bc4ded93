// Stand-in for the Unity engine: the host loop (frames, lifecycle, messages, coroutines, scenes, triggers) and its API
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Func<IEnumerable<string>>> screenSources = new List<Func<IEnumerable<string>>>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly List<(string name, bool additive)> loads = new List<(string, bool)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static GameObject pressed;
		static int building;
		const double Eps = 1e-6;

		// ---- host API ----

		const float FrameSeconds = 1f / 60f;
		public static List<string> Log = new List<string>();
		public static bool QuitRequested { get; internal set; }
		public static string DeviceModel { get; set; } = "PC";
		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability Reachability { get; set; } = NetworkReachability.NotReachable;

		// Destroys every object (kept ones too), rewinds the clock and clears input, GUI and log;
		// PlayerPrefs are read from the folder. Registered scenes and screen sources stay.
		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyGameObject(go);
			objects.Clear();
			routines.Clear();
			invokes.Clear();
			destroys.Clear();
			loads.Clear();
			touching.Clear();
			pressed = null;
			Time.now = Time.real = 0;
			Time.delta = 0;
			Time.scale = 1f;
			Time.frames = 0;
			QuitRequested = false;
			Application.levelName = "";
			Application.targetFrameRate = -1;
			Application.genuine = false;
			Application.dataPath = persistentDataPath;
			if (!string.IsNullOrEmpty(persistentDataPath)) Directory.CreateDirectory(persistentDataPath);
			Platform = RuntimePlatform.LinuxPlayer;
			Reachability = NetworkReachability.NotReachable;
			DeviceModel = "PC";
			UnityEngine.Screen.w = 1024;
			UnityEngine.Screen.h = 768;
			Log.Clear();
			Input.Reset();
			Random.Reset();
			GUIHost.Reset();
			PlayerPrefs.Reload();
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Like Application.LoadLevel, but at once. No Awake or OnEnable runs inside build(): when it
		// returns, every active object of the scene wakes, with the fields build() gave it.
		public static void LoadScene(string name)
		{
			Load(name, false);
		}

		// One frame: Start, Update, LateUpdate, triggers, OnGUI, coroutines, invokes, destroys,
		// scene loads, end of input frame.
		public static void Step()
		{
			Time.frames++;
			Time.real += FrameSeconds;
			Time.delta = FrameSeconds * Time.scale;
			Time.now += Time.delta;

			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && Runs(mb)) {
					mb.started = true;
					var r = CallNamed(mb, "Start") as IEnumerator;
					if (r != null) StartRoutine(mb, r);
				}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && Runs(mb)) CallNamed(mb, "Update");
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && Runs(mb)) CallNamed(mb, "LateUpdate");
			// Trigger messages go out after LateUpdate in this stub, while Unity sends
			// OnTriggerEnter from its physics step, which runs before Update.
			Triggers();
			GUIHost.Frame(Behaviours());
			// Coroutines resume here only after LateUpdate and OnGUI. Unity resumes those that
			// yielded null or WaitForSeconds after Update and before LateUpdate, so a coroutine's
			// changes reach LateUpdate one frame later in this stub.
			RunRoutines();
			RunInvokes();
			var due = destroys.FindAll(d => d.Value <= Time.now + Eps);
			destroys.RemoveAll(d => d.Value <= Time.now + Eps);
			foreach (var d in due) DestroyNow(d.Key);
			while (loads.Count > 0) {
				var l = loads[0];
				loads.RemoveAt(0);
				Load(l.name, l.additive);
			}
			Input.EndFrame();
		}

		// Steps until that much unscaled time has passed, or until Application.Quit is asked.
		public static void Wait(float seconds)
		{
			double end = Time.real + seconds;
			while (Time.real < end - Eps && !QuitRequested) Step();
		}

		// OnMouseDown on the active object of that name with an enabled collider.
		public static bool MouseDown(string objectName)
		{
			pressed = null;
			// Unlike Unity, which finds the clicked collider with a ray from the mouse position,
			// the object is picked by name here. The first active object with that name and an
			// enabled collider wins, in creation order.
			foreach (GameObject go in Live()) {
				Collider c = go.GetComponent<Collider>();
				if (go.name == objectName && c != null && c.enabled) {
					pressed = go;
					Send(go, "OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
					return true;
				}
			}
			return false;
		}

		// OnMouseUp on the object that got the MouseDown, if it has that name and is still active.
		public static bool MouseUp(string objectName)
		{
			GameObject go = pressed;
			pressed = null;
			if (go == null || go.name != objectName || !go.activeInHierarchy) return false;
			Send(go, "OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		// Press and release; whether the press found the object.
		public static bool Click(string objectName)
		{
			bool down = MouseDown(objectName);
			Step();
			MouseUp(objectName);
			Step();
			return down;
		}

		// "scene: X  time: T", then "text NAME: TEXT" for each shown TextMesh (line breaks as
		// " / "), the GUI's lines, then every added source's lines.
		public static List<string> Screen()
		{
			var lines = new List<string>();
			lines.Add(string.Format(CultureInfo.InvariantCulture, "scene: {0}  time: {1:0.00}", Application.levelName, Time.now));
			foreach (GameObject go in Live()) {
				TextMesh tm = go.GetComponent<TextMesh>();
				Renderer r = go.GetComponent<Renderer>();
				if (tm == null || r == null || !r.enabled || string.IsNullOrEmpty(tm.text)) continue;
				var parts = new List<string>();
				foreach (string p in tm.text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
					if (p.Trim().Length > 0) parts.Add(p.Trim());
				if (parts.Count > 0) lines.Add("text " + go.name + ": " + string.Join(" / ", parts));
			}
			foreach (string l in GUIHost.ScreenLines()) lines.Add(l);
			foreach (var source in screenSources)
				foreach (string l in source()) lines.Add(l);
			return lines;
		}

		public static void AddScreenSource(Func<IEnumerable<string>> source)
		{
			if (!screenSources.Contains(source)) screenSources.Add(source);
		}

		// ---- objects and lifecycle ----

		internal static void Write(string line)
		{
			Log.Add(line);
			Console.Out.WriteLine(line);
		}

		// Active GameObjects in the scene, in creation order.
		internal static List<GameObject> Live()
		{
			var list = new List<GameObject>();
			foreach (GameObject go in objects)
				if (go.Alive && go.activeInHierarchy) list.Add(go);
			return list;
		}

		// Enabled MonoBehaviours of active objects in the scene.
		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in Live())
				foreach (Component c in go.components)
					if (c is MonoBehaviour && ((MonoBehaviour)c).on) list.Add((MonoBehaviour)c);
			return list;
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.on && mb.go.Alive && mb.go.activeInHierarchy;
		}

		internal static List<Collider> Colliders()
		{
			var list = new List<Collider>();
			foreach (GameObject go in Live())
				foreach (Component c in go.components)
					if (c is Collider && ((Collider)c).enabled) list.Add((Collider)c);
			return list;
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform t in list[i].transform.children) list.Add(t.go);
			return list;
		}

		// Runs the change, then wakes or disables every object of the subtree whose activity changed.
		internal static void ChangeActivity(GameObject root, Action change)
		{
			List<GameObject> list = Subtree(root);
			var was = new bool[list.Count];
			for (int i = 0; i < list.Count; i++) was[i] = list[i].Alive && list[i].activeInHierarchy;
			change();
			for (int i = 0; i < list.Count; i++) {
				bool now = list[i].Alive && list[i].activeInHierarchy;
				if (now && !was[i]) Activate(list[i]);
				else if (was[i] && !now) Deactivate(list[i]);
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy) Wake((MonoBehaviour)c);
		}

		// Awake once, then OnEnable if enabled; while a scene is built, after the build.
		internal static void Wake(MonoBehaviour mb)
		{
			if (building > 0) return;
			if (!mb.awoken) {
				mb.awoken = true;
				CallNamed(mb, "Awake");
			}
			if (mb.on && !mb.live && !mb.destroyed && mb.go.activeInHierarchy) {
				mb.live = true;
				CallNamed(mb, "OnEnable");
			}
		}

		// Deactivation ends the behaviours' coroutines (not their invokes) and calls OnDisable.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Disable((MonoBehaviour)c, false);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.go.Alive || !mb.go.activeInHierarchy) return;
			if (mb.on) Wake(mb);
			else if (mb.live) {
				mb.live = false;
				CallNamed(mb, "OnDisable");
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Component) {
				var c = (Component)obj;
				if (c is MonoBehaviour) Finish((MonoBehaviour)c);
				c.go.components.Remove(c);
				c.destroyed = true;
			} else obj.destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> list = Subtree(go);
			var mbs = new List<MonoBehaviour>();
			foreach (GameObject g in list)
				if (!g.destroyed)
					foreach (Component c in g.components)
						if (c is MonoBehaviour) mbs.Add((MonoBehaviour)c);
			foreach (MonoBehaviour mb in mbs) Disable(mb, true);
			foreach (MonoBehaviour mb in mbs) Finish(mb);
			go.transform.Detach();
			foreach (GameObject g in list) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
		}

		static void Disable(MonoBehaviour mb, bool ending)
		{
			StopRoutines(mb);
			if (ending) CancelInvokes(mb);
			if (mb.live) {
				mb.live = false;
				CallNamed(mb, "OnDisable");
			}
		}

		static void Finish(MonoBehaviour mb)
		{
			Disable(mb, true);
			if (mb.awoken) {
				mb.awoken = false;
				CallNamed(mb, "OnDestroy");
			}
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (found == null && t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) found = t;
			}
			if (found != null) typeCache[name] = found;
			return found;
		}

		// ---- calls and messages ----

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodByCount = new Dictionary<(Type, string, int), MethodInfo>();

		// Every method of that name, public or not, in the class and its bases.
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] result;
			if (methodCache.TryGetValue((type, name), out result)) return result;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && list.TrueForAll(x => x.GetBaseDefinition() != m.GetBaseDefinition())) list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			MethodInfo found;
			if (methodByCount.TryGetValue((type, name, parameters), out found)) return found;
			foreach (MethodInfo m in Methods(type, name))
				if (m.GetParameters().Length == parameters) { found = m; break; }
			return methodByCount[(type, name, parameters)] = found;
		}

		// Calls into the scripts: an exception is logged and the frame goes on.
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try {
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
				int cut = at.IndexOf(" in ", StringComparison.Ordinal);
				if (cut > 0) at = at.Substring(0, cut);
				Debug.LogError(e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " (" + at + ")" : ""));
				return null;
			}
		}

		internal static object CallNamed(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Call(mb, m, null);
		}

		// SendMessage: every MonoBehaviour of an active object; a method without parameters takes
		// a message sent with a value.
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			if (Object.IsNull(go) || !go.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in go.components.ToArray()) {
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo[] ms = Methods(c.GetType(), name);
				if (ms.Length == 0) continue;
				received = true;
				MethodInfo one = null, none = null;
				foreach (MethodInfo m in ms) {
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) none = none ?? m;
					else if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) one = one ?? m;
				}
				object result;
				if (one != null) result = Call(c, one, new[] { value });
				else if (none != null) result = Call(c, none, null);
				else {
					Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + "\nCalling function " + name + " with " + (value == null ? "no parameters" : "a " + value.GetType().Name) + " but the function requires " + ms[0].GetParameters().Length + ".");
					continue;
				}
				if (result is IEnumerator) StartRoutine((MonoBehaviour)c, (IEnumerator)result);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// OnTriggerEnter(other) on both objects of each pair of colliders that begin to overlap.
		static void Triggers()
		{
			// Any two enabled colliders on different active objects whose boxes from Box overlap
			// count as touching. Unity also needs one of them to be a trigger and one object to
			// have a Rigidbody. OnTriggerStay and OnTriggerExit are never sent here, unlike Unity.
			List<Collider> cols = Colliders();
			var center = new Vector3[cols.Count];
			var ext = new Vector3[cols.Count];
			for (int i = 0; i < cols.Count; i++) cols[i].Box(out center[i], out ext[i]);
			var now = new HashSet<(Collider, Collider)>();
			var begin = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					Vector3 a = center[i], b = center[j], ea = ext[i], eb = ext[j];
					if (Math.Abs(a.x - b.x) > ea.x + eb.x || Math.Abs(a.y - b.y) > ea.y + eb.y || Math.Abs(a.z - b.z) > ea.z + eb.z) continue;
					if (ReferenceEquals(cols[i].go, cols[j].go)) continue;
					var pair = (cols[i], cols[j]);
					now.Add(pair);
					if (!touching.Contains(pair)) begin.Add(pair);
				}
			touching = now;
			foreach (var p in begin) {
				Send(p.Item1.go, "OnTriggerEnter", p.Item2, SendMessageOptions.DontRequireReceiver);
				Send(p.Item2.go, "OnTriggerEnter", p.Item1, SendMessageOptions.DontRequireReceiver);
			}
		}

		// ---- coroutines and invokes ----

		sealed class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator body;
			internal string name;
			internal object wait;
			internal double until;
			internal int frame;
			internal bool done;
		}

		sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
			internal bool cancelled;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name = null)
		{
			if (body == null) return null;
			if (owner.destroyed || !owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Routine { owner = owner, body = body, name = name };
			routines.Add(r);
			Advance(r);
			return new Coroutine();
		}

		// Runs to the next yield: null or a number waits a frame, WaitForSeconds that much game
		// time, anything else (WWW, AsyncOperation) a frame.
		static void Advance(Routine r)
		{
			try {
				if (!r.body.MoveNext()) {
					r.done = true;
					return;
				}
			} catch (Exception e) {
				r.done = true;
				Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine " + r.owner.GetType().Name + ")");
				return;
			}
			r.wait = r.body.Current;
			r.frame = Time.frames;
			// A yielded Coroutine, as from yield return StartCoroutine, also resumes after one
			// frame here. Unity waits until that inner coroutine has finished.
			var w = r.wait as WaitForSeconds;
			r.until = w == null ? 0 : Time.now + w.seconds;
		}

		static bool Ready(Routine r)
		{
			if (r.frame >= Time.frames) return false;
			if (r.wait is WaitForSeconds) return Time.now >= r.until - Eps;
			return true;
		}

		static void RunRoutines()
		{
			foreach (Routine r in routines.ToArray()) {
				if (r.done) continue;
				if (r.owner.destroyed || !r.owner.go.activeInHierarchy) r.done = true;
				else if (Ready(r)) Advance(r);
			}
			routines.RemoveAll(r => r.done);
		}

		internal static void StopRoutines(MonoBehaviour owner, string name = null)
		{
			foreach (Routine r in routines)
				if (ReferenceEquals(r.owner, owner) && (name == null || r.name == name))
					r.done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.now + time, rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			foreach (Invocation i in invokes)
				if (ReferenceEquals(i.owner, owner)) i.cancelled = true;
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray()) {
				if (i.cancelled || i.due > Time.now + Eps) continue;
				if (i.owner.destroyed) {
					i.cancelled = true;
					continue;
				}
				MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
				if (m == null) {
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					i.cancelled = true;
					continue;
				}
				i.due += i.rate;
				Call(i.owner, m, null);
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- scenes ----

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			loads.Add((name, additive));
			return new AsyncOperation();
		}

		static void Load(string name, bool additive)
		{
			Action build;
			if (name == null || !scenes.TryGetValue(name, out build)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive) {
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyGameObject(go);
				Application.levelName = name;
			}
			building++;
			try {
				build();
			} finally {
				building--;
			}
			foreach (GameObject go in Live()) Activate(go);
		}
	}
}
