// The engine's own loop, which the Unity player runs: scenes built by the start program's setups,
// Awake/Start/Update/FixedUpdate called by name, coroutines resumed, 2D triggers, deferred Destroy
// and scene loading at the end of the frame, and the input of each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class EngineHost {

		public const float FRAME = 0.02f;

		internal static readonly List<GameObject> live = new List<GameObject>();
		internal static bool building;
		internal static int cloning;
		internal static string pendingScene;
		internal static bool quit;

		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<KeyValuePair<Object, double>> toDestroy = new List<KeyValuePair<Object, double>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static HashSet<long> touching = new HashSet<long>();
		private static int lastOrder;

		/// <summary>Raised by Reset, so the other stand-ins forget what a former run subscribed to them.</summary>
		internal static event Action Resetting;

		/// <summary>Where the game's log lines go; the console unless a test catches them.</summary>
		public static Action<string> Printer = Console.WriteLine;

		public static bool QuitRequested {
			get { return quit; }
		}

		/// <summary>Registers what a scene holds; the setup runs each time the scene loads.</summary>
		public static void Scene(string name, Action setup) {
			scenes[name] = setup;
		}

		/// <summary>Marks an object and its children as a prefab: never awoken, never found, only cloned.</summary>
		public static GameObject Prefab(GameObject root) {
			MakeTemplate(root);
			return root;
		}

		/// <summary>A new start: forgets every object and restores time, input and saved values (in memory, or in the file given).</summary>
		public static void Reset(string prefsFile) {
			foreach (GameObject go in live.ToArray()) {
				if (go.transform.parentTransform == null) {
					DestroyNow(go);
				}
			}
			live.Clear();
			toDestroy.Clear();
			touching.Clear();
			pendingScene = null;
			quit = false;
			Time.now = 0;
			Time.frameCount = 0;
			Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Input.touchList.Clear();
			Input.keysDown.Clear();
			PlayerPrefs.Reset(prefsFile);
			Application.loadedLevelName = null;
			if (Resetting != null) {
				Resetting();
			}
		}

		/// <summary>Loads a scene at once, as at the end of a frame.</summary>
		public static void LoadScene(string name) {
			pendingScene = name;
			LoadPending();
		}

		public static IEnumerable<GameObject> ActiveObjects() {
			foreach (GameObject go in live.ToArray()) {
				if (!go.destroyed && go.activeInHierarchy) {
					yield return go;
				}
			}
		}

		public static void Press(float x, float y) {
			Input.touchList.Clear();
			Input.touchList.Add(new Touch { fingerId = 0, position = new Vector2(x, y), phase = TouchPhase.Began });
		}

		public static void Release() {
			for (int i = 0; i < Input.touchList.Count; i++) {
				Touch t = Input.touchList[i];
				t.phase = TouchPhase.Ended;
				Input.touchList[i] = t;
			}
		}

		public static void KeyDown(KeyCode key) {
			Input.keysDown.Add(key);
		}

		/// <summary>One frame: 0.02 s of game time with one fixed step.</summary>
		public static void Frame() {
			Time.frameCount++;
			Time.now += FRAME * Time.timeScale;
			Time.realtimeSinceStartup += FRAME;

			RunStarts();
			// Exactly one fixed step runs per frame, whatever fixedDeltaTime holds. Unity instead
			// runs as many FixedUpdate calls as fit the elapsed game time, which may be none or
			// several.
			if (Time.timeScale > 0f && Time.fixedDeltaTime > 0f) {
				Time.inFixedStep = true;
				try {
					CallAll("FixedUpdate");
				} finally {
					Time.inFixedStep = false;
				}
				Triggers();
			}
			RunStarts();
			// Only Update is called here. Unity also calls LateUpdate after every Update, and this
			// loop never does.
			CallAll("Update");
			RunCoroutines();
			DestroyDue();
			LoadPending();
			NextInput();
		}

		internal static void Print(string line) {
			Printer(line);
		}

		internal static void PrintException(Exception e) {
			if (e is TargetInvocationException && e.InnerException != null) {
				e = e.InnerException;
			}
			Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Register(GameObject go) {
			go.order = ++lastOrder;
			live.Add(go);
		}

		internal static void MakeTemplate(GameObject go) {
			go.template = true;
			live.Remove(go);
			foreach (Transform child in go.transform.children) {
				MakeTemplate(child.gameObject);
			}
		}

		private static bool InScene(GameObject go) {
			return !building && cloning == 0 && !go.template && !go.destroyed;
		}

		/// <summary>A clone has joined the scene: awake it if it is active.</summary>
		internal static void Added(GameObject go) {
			if (InScene(go) && go.activeInHierarchy) {
				Awaken(go);
			}
		}

		internal static void Activated(GameObject go) {
			if (InScene(go)) {
				Awaken(go);
			}
		}

		internal static void Deactivated(GameObject go) {
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) {
				mb.StopAllCoroutinesInternal();
			}
		}

		internal static void ComponentAdded(Component c) {
			if (c is MonoBehaviour mb && InScene(c.gameObject) && c.gameObject.activeInHierarchy) {
				Awake(mb);
			}
		}

		private static void Awaken(GameObject go) {
			if (go.destroyed || !go.activeInHierarchy) {
				return;
			}
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour mb) {
					Awake(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				Awaken(child.gameObject);
			}
		}

		private static void Awake(MonoBehaviour mb) {
			if (mb.awoken || mb.destroyed) {
				return;
			}
			mb.awoken = true;
			Call(mb, "Awake");
		}

		internal static MethodInfo FindMethod(Type type, string name) {
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo found)) {
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == 0)) {
						found = m;
					}
				}
				if (found != null) {
					break;
				}
			}
			methods[key] = found;
			return found;
		}

		internal static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args) {
			try {
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine) {
					mb.StartCoroutine(routine);
				}
			} catch (Exception e) {
				PrintException(e);
			}
		}

		private static void Call(MonoBehaviour mb, string name) {
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m != null && m.GetParameters().Length == 0) {
				Invoke(mb, m, null);
			}
		}

		private static IEnumerable<MonoBehaviour> Running() {
			foreach (GameObject go in live.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) {
						yield return mb;
					}
				}
			}
		}

		private static void RunStarts() {
			foreach (MonoBehaviour mb in Running()) {
				if (mb.awoken && !mb.started && mb.enabled) {
					mb.started = true;
					Call(mb, "Start");
				}
			}
		}

		private static void CallAll(string name) {
			foreach (MonoBehaviour mb in Running()) {
				if (mb.started && mb.enabled) {
					Call(mb, name);
				}
			}
		}

		private static void RunCoroutines() {
			foreach (MonoBehaviour mb in Running()) {
				foreach (Coroutine c in mb.coroutines.ToArray()) {
					if (!c.done && c.Ready && mb.gameObject.activeInHierarchy && !mb.destroyed) {
						c.Step();
					}
				}
			}
		}

		/// <summary>
		/// Any two enabled BoxCollider2D that overlap get OnTriggerEnter2D, but only in the step
		/// when they begin to overlap. Unity also needs a trigger collider and a Rigidbody2D on one
		/// of the pair. Unlike Unity, this loop sends no OnTriggerStay2D or OnTriggerExit2D.
		/// </summary>
		private static void Triggers() {
			List<BoxCollider2D> boxes = new List<BoxCollider2D>();
			foreach (GameObject go in live.ToArray()) {
				if (!go.destroyed && go.activeInHierarchy) {
					foreach (Component c in go.components) {
						if (c is BoxCollider2D box && box.enabled && !box.destroyed) {
							boxes.Add(box);
						}
					}
				}
			}
			HashSet<long> now = new HashSet<long>();
			List<BoxCollider2D[]> entered = new List<BoxCollider2D[]>();
			for (int i = 0; i < boxes.Count; i++) {
				for (int j = i + 1; j < boxes.Count; j++) {
					BoxCollider2D a = boxes[i], b = boxes[j];
					if (Related(a.transform, b.transform) || !Overlap(a, b)) {
						continue;
					}
					long key = Math.Min(a.instanceId, b.instanceId) * 0x100000000L + Math.Max(a.instanceId, b.instanceId);
					now.Add(key);
					if (!touching.Contains(key)) {
						entered.Add(new BoxCollider2D[] { a, b });
					}
				}
			}
			touching = now;
			foreach (BoxCollider2D[] pair in entered) {
				SendTrigger(pair[0], pair[1]);
				SendTrigger(pair[1], pair[0]);
			}
		}

		private static bool Related(Transform a, Transform b) {
			for (Transform t = a; t != null; t = t.parentTransform) {
				if (t == b) {
					return true;
				}
			}
			for (Transform t = b; t != null; t = t.parentTransform) {
				if (t == a) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Boxes are compared in world units, using size and offset without the object's scale or
		/// rotation. Unity scales and turns a BoxCollider2D with its transform.
		/// </summary>
		private static bool Overlap(BoxCollider2D a, BoxCollider2D b) {
			Vector3 pa = a.transform.position, pb = b.transform.position;
			return Math.Abs(pa.x + a.offset.x - pb.x - b.offset.x) < (a.size.x + b.size.x) / 2f
				&& Math.Abs(pa.y + a.offset.y - pb.y - b.offset.y) < (a.size.y + b.size.y) / 2f;
		}

		private static void SendTrigger(BoxCollider2D self, BoxCollider2D other) {
			GameObject go = self.gameObject;
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy && !other.destroyed) {
					MethodInfo m = FindMethod(mb.GetType(), "OnTriggerEnter2D");
					if (m != null && m.GetParameters().Length == 1) {
						Invoke(mb, m, new object[] { other });
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			toDestroy.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
		}

		private static void DestroyDue() {
			List<KeyValuePair<Object, double>> due = toDestroy.FindAll(d => d.Value <= Time.now + 1e-6);
			toDestroy.RemoveAll(d => d.Value <= Time.now + 1e-6);
			foreach (KeyValuePair<Object, double> d in due) {
				if (!d.Key.destroyed) {
					DestroyNow(d.Key);
				}
			}
		}

		/// <summary>
		/// No OnDisable or OnDestroy is sent to the scripts here. Unity calls them on an awoken
		/// script when its object or component is destroyed.
		/// </summary>
		private static void DestroyNow(Object obj) {
			if (obj is GameObject go) {
				if (go.transform.parentTransform != null) {
					go.transform.parentTransform.children.Remove(go.transform);
					go.transform.parentTransform = null;
				}
				DestroyTree(go);
			} else if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour mb) {
					mb.StopAllCoroutinesInternal();
				}
			} else {
				obj.destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go) {
			foreach (Transform child in go.transform.children.ToArray()) {
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go.components) {
				c.destroyed = true;
				if (c is MonoBehaviour mb) {
					mb.StopAllCoroutinesInternal();
				}
			}
			go.destroyed = true;
			live.Remove(go);
		}

		private static void LoadPending() {
			if (pendingScene == null) {
				return;
			}
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in live.ToArray()) {
				if (!go.destroyed && go.transform.parentTransform == null && !go.kept) {
					DestroyNow(go);
				}
			}
			Application.loadedLevelName = name;
			if (!scenes.TryGetValue(name, out Action setup)) {
				Print("[Engine] scene \"" + name + "\" has no setup");
				return;
			}
			int first = lastOrder;
			building = true;
			try {
				setup();
			} catch (Exception e) {
				PrintException(e);
			} finally {
				building = false;
			}
			foreach (GameObject go in live.ToArray()) {
				if (go.order > first && !go.destroyed && go.activeInHierarchy) {
					foreach (Component c in go.components.ToArray()) {
						if (c is MonoBehaviour mb) {
							Awake(mb);
						}
					}
				}
			}
		}

		private static void NextInput() {
			Input.keysDown.Clear();
			for (int i = Input.touchList.Count - 1; i >= 0; i--) {
				Touch t = Input.touchList[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					Input.touchList.RemoveAt(i);
				} else {
					t.phase = TouchPhase.Stationary;
					Input.touchList[i] = t;
				}
			}
		}
	}
}
