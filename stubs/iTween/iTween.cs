// Stand-in for iTween: each tween is an iTween component on the tweened object whose Update moves,
// scales, punches or shakes it linearly over its time, then sends its callbacks by name.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {

	// Easing only changes how a tween looks, so every tween here runs linearly.
	public enum EaseType {
		linear,
		easeOutQuint,
		easeOutBack,
		easeInQuint,
		easeOutCirc,
		easeInBack,
		easeInCirc,
		easeOutCubic,
		easeOutQuad,
		easeOutExpo
	}

	public enum LoopType {
		none,
		loop,
		pingPong
	}

	private enum Kind {
		Move,
		Scale,
		PunchPosition,
		PunchRotation,
		PunchScale,
		Shake
	}

	// Frame steps of 0.02 s added up in floats fall a little short of the sum; this keeps a 0.7 s
	// tween to 35 frames.
	private const float EPSILON = 0.0001f;

	// Every tween not yet finished or stopped, for StopByName and Stop.
	private static readonly List<iTween> running = new List<iTween>();

	private Kind kind;
	private string tweenName;
	private float time;
	private float delay;
	private bool isLocal;
	private bool ignoreTimeScale;
	private LoopType loopType;
	private string onStart;
	private string onComplete;
	private GameObject onCompleteTarget;

	// Per axis: whether it was given, and its value (a destination, or a punch/shake amount).
	private bool[] axes = new bool[3];
	private Vector3 values;

	private Vector3 from;
	private Vector3 to;
	// The offset a punch or shake has added so far; only its change is applied each frame, so
	// other movement of the object goes on underneath.
	private Vector3 applied;

	private bool begun;
	private bool stopped;
	private bool forward = true;
	private float waited;
	private float elapsed;

	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, Kind.Move, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, Kind.Scale, args);
	}

	public static void PunchScale(GameObject target, Hashtable args) {
		Launch(target, Kind.PunchScale, args);
	}

	public static void PunchRotation(GameObject target, Hashtable args) {
		Launch(target, Kind.PunchRotation, args);
	}

	public static void PunchPosition(GameObject target, Hashtable args) {
		Launch(target, Kind.PunchPosition, args);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time) {
		Launch(target, Kind.Shake, Hash("amount", amount, "time", time));
	}

	public static void ShakePosition(GameObject target, Hashtable args) {
		Launch(target, Kind.Shake, args);
	}

	public static void StopByName(GameObject target, string name) {
		foreach (iTween tween in Live()) {
			if (tween.gameObject == target && tween.tweenName == name) {
				tween.Kill();
			}
		}
	}

	public static void StopByName(string name) {
		foreach (iTween tween in Live()) {
			if (tween.tweenName == name) {
				tween.Kill();
			}
		}
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in Live()) {
			if (tween.gameObject == target) {
				tween.Kill();
			}
		}
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(kind, args);
		running.Add(tween);
	}

	/// <summary>
	/// The running tweens whose objects still exist, as a copy that may be changed while looping.
	/// </summary>
	private static List<iTween> Live() {
		running.RemoveAll(t => t == null || t.gameObject == null);
		return new List<iTween>(running);
	}

	private static float Number(Hashtable args, string key, float fallback) {
		// Callers pass boxed ints and doubles as well as floats.
		return args.Contains(key) ? System.Convert.ToSingle(args[key]) : fallback;
	}

	private void Setup(Kind tweenKind, Hashtable args) {
		kind = tweenKind;
		tweenName = args["name"] as string;
		time = Number(args, "time", 1f);
		delay = Number(args, "delay", 0f);
		// MoveTo works on the world position unless "islocal" is true.
		isLocal = args.Contains("islocal") && (bool)args["islocal"];
		ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		if (time <= 0f) {
			loopType = LoopType.none;
		}
		onStart = args["onstart"] as string;
		onComplete = args["oncomplete"] as string;
		onCompleteTarget = args["oncompletetarget"] as GameObject;

		if (args.Contains("amount")) {
			values = (Vector3)args["amount"];
			axes[0] = axes[1] = axes[2] = true;
		} else {
			axes[0] = args.Contains("x");
			axes[1] = args.Contains("y");
			axes[2] = args.Contains("z");
			values = new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f));
		}
	}

	void Update() {
		if (stopped) {
			return;
		}
		float step = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!begun) {
			waited += step;
			if (waited < delay - EPSILON) {
				return;
			}
			begun = true;
			step = Mathf.Max(waited - delay, 0f);
			Begin();
			Send(onStart);
			if (stopped) {
				return;
			}
		}

		elapsed += step;
		float progress = elapsed >= time - EPSILON ? 1f : Mathf.Clamp01(elapsed / time);
		Apply(forward ? progress : 1f - progress);
		if (progress < 1f) {
			return;
		}
		if (loopType == LoopType.none) {
			Finish();
			return;
		}
		// A loop starts over from where it began; a ping-pong turns round.
		elapsed = Mathf.Max(elapsed - time, 0f);
		if (loopType == LoopType.pingPong) {
			forward = !forward;
		}
	}

	private void Begin() {
		if (kind == Kind.Move) {
			from = isLocal ? transform.localPosition : transform.position;
		} else if (kind == Kind.Scale) {
			from = transform.localScale;
		}
		to = new Vector3(axes[0] ? values.x : from.x, axes[1] ? values.y : from.y, axes[2] ? values.z : from.z);
		applied = Vector3.zero;
	}

	private void Apply(float p) {
		if (kind == Kind.Move || kind == Kind.Scale) {
			Vector3 current = kind == Kind.Scale ? transform.localScale : (isLocal ? transform.localPosition : transform.position);
			// Only the given axes are driven; the others keep whatever the object has.
			Vector3 next = new Vector3(
				axes[0] ? Mathf.Lerp(from.x, to.x, p) : current.x,
				axes[1] ? Mathf.Lerp(from.y, to.y, p) : current.y,
				axes[2] ? Mathf.Lerp(from.z, to.z, p) : current.z);
			if (kind == Kind.Scale) {
				transform.localScale = next;
			} else if (isLocal) {
				transform.localPosition = next;
			} else {
				transform.position = next;
			}
			return;
		}

		// Punch: out to the amount and back. Shake: back and forth, dying away. Both end at zero.
		float factor = 0f;
		if (p < 1f) {
			factor = kind == Kind.Shake ? Mathf.Sin(p * Mathf.PI * 8f) * (1f - p) : Mathf.Sin(p * Mathf.PI);
		}
		Vector3 offset = new Vector3(axes[0] ? values.x : 0f, axes[1] ? values.y : 0f, axes[2] ? values.z : 0f) * factor;
		Vector3 change = offset - applied;
		applied = offset;
		if (kind == Kind.PunchScale) {
			transform.localScale = transform.localScale + change;
		} else if (kind == Kind.PunchRotation) {
			transform.localEulerAngles = transform.localEulerAngles + change;
		} else {
			transform.localPosition = transform.localPosition + change;
		}
	}

	private void Finish() {
		Kill();
		Send(onComplete);
	}

	private void Kill() {
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}

	/// <summary>
	/// Sends a callback by name to "oncompletetarget", or else to the tweened object; a missing
	/// receiver is ignored.
	/// </summary>
	private void Send(string method) {
		if (string.IsNullOrEmpty(method)) {
			return;
		}
		// A target that was given but is gone gets nothing, rather than the tweened object.
		GameObject receiver = (object)onCompleteTarget != null ? onCompleteTarget : gameObject;
		if (receiver != null) {
			receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}
}
