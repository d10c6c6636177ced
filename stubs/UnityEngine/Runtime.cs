// Stand-ins for Unity's static services: Time, Debug, Application, Screen, Input (fed by the start
// program), PlayerPrefs (kept in a file the start program names, in memory for tests), and the
// coroutine types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

	public static class Time {

		internal static double now;
		internal static bool inFixedStep;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		/// <summary>One frame is 0.02 s of game time; inside FixedUpdate this is fixedDeltaTime.</summary>
		public static float deltaTime {
			get { return inFixedStep ? fixedDeltaTime : EngineHost.FRAME * timeScale; }
		}

		public static float unscaledDeltaTime {
			get { return EngineHost.FRAME; }
		}

		public static float realtimeSinceStartup { get; internal set; }

		internal static int frameCount { get; set; }
	}

	public static class Debug {

		public static void Log(object message) {
			EngineHost.Print(message == null ? "Null" : message.ToString());
		}
	}

	public enum RuntimePlatform {
		Android,
		IPhonePlayer
	}

	public static class Application {

		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		public static string loadedLevelName { get; internal set; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) {
			EngineHost.pendingScene = name;
		}

		public static void OpenURL(string url) {
			EngineHost.Print("[Application] OpenURL " + url);
		}

		public static void Quit() {
			EngineHost.Print("[Application] Quit");
			EngineHost.quit = true;
		}
	}

	public static class Screen {
		public static int width = 480;
		public static int height = 800;
	}

	public enum KeyCode {
		Escape
	}

	public enum TouchPhase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Holds the key and the touches of the current frame, as the start program feeds them.</summary>
	public static class Input {

		internal static readonly List<Touch> touchList = new List<Touch>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount {
			get { return touchList.Count; }
		}

		public static Touch GetTouch(int index) {
			return touchList[index];
		}

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}
	}

	/// <summary>Saved values: written by Save to a file when the start program names one, otherwise kept in memory.</summary>
	public static class PlayerPrefs {

		private static Dictionary<string, string> values;
		internal static string file;

		private static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (file != null && File.Exists(file)) {
						foreach (string line in File.ReadAllLines(file)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) {
								values[line.Substring(0, tab)] = line.Substring(tab + 1);
							}
						}
					}
				}
				return values;
			}
		}

		internal static void Reset(string path) {
			file = path;
			values = null;
		}

		public static int GetInt(string key) {
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue) {
			return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue) {
			return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		}

		public static void SetFloat(string key, float value) {
			Set(key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void Save() {
			if (file == null) {
				return;
			}
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) {
				lines.Add(kv.Key + "\t" + kv.Value);
			}
			File.WriteAllLines(file, lines);
		}

		private static void Set(string key, string value) {
			Values[key] = value;
		}
	}

	public class YieldInstruction {
	}

	public class WaitForSeconds : YieldInstruction {

		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>A running routine: resumed by the frame loop once its wait (in scaled game time) is over.</summary>
	public sealed class Coroutine : YieldInstruction {

		private readonly MonoBehaviour owner;
		private readonly IEnumerator routine;
		internal bool done;
		internal string methodName;
		private double resumeAt;
		private int resumeFrame;
		private Coroutine waitingFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready {
			get {
				if (waitingFor != null) {
					return waitingFor.done;
				}
				return Time.frameCount >= resumeFrame && Time.now >= resumeAt - 1e-6;
			}
		}

		internal void Step() {
			waitingFor = null;
			bool more;
			try {
				more = routine.MoveNext();
			} catch (Exception e) {
				EngineHost.PrintException(e);
				more = false;
			}
			if (!more) {
				done = true;
				owner.coroutines.Remove(this);
				return;
			}
			resumeFrame = Time.frameCount + 1;
			resumeAt = Time.now;
			if (routine.Current is WaitForSeconds wait) {
				resumeAt = Time.now + wait.seconds;
			} else if (routine.Current is Coroutine other) {
				waitingFor = other;
			}
		}
	}
}
