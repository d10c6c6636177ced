// Stand-ins for UnityEngine.Component and the component types the scripts use: Behaviour,
// MonoBehaviour (coroutines), Renderer, Camera, the 2D colliders, the 3D Collider type, and audio that
// keeps its state without sounding.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Component : Object {

		internal GameObject go;

		public GameObject gameObject {
			get { return go; }
		}

		public Transform transform {
			get { return go.transform; }
		}

		public Renderer renderer {
			get { return go.renderer; }
		}

		public Camera camera {
			get { return go.camera; }
		}

		public override string name {
			get { return go.name; }
			set { go.name = value; }
		}

		public T GetComponent<T>() {
			return go.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return go.GetComponentsInChildren<T>(false);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {

		internal bool awoken;
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs the routine at once up to its first yield, then from the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		/// <summary>Starts the routine of this script's method of that name, which StopCoroutine can then stop.</summary>
		public Coroutine StartCoroutine(string methodName) {
			Coroutine c = StartCoroutine((IEnumerator)EngineHost.FindMethod(GetType(), methodName).Invoke(this, null));
			if (c != null) {
				c.methodName = methodName;
			}
			return c;
		}

		/// <summary>As in Unity, a name stops only the coroutines started by that name.</summary>
		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.methodName == methodName) {
					c.done = true;
					coroutines.Remove(c);
				}
			}
		}

		internal void StopAllCoroutinesInternal() {
			foreach (Coroutine c in coroutines) {
				c.done = true;
			}
			coroutines.Clear();
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class Camera : Behaviour {

		public int pixelWidth {
			get { return Screen.width; }
		}

		public int pixelHeight {
			get { return Screen.height; }
		}
	}

	public class Collider2D : Behaviour {
	}

	/// <summary>A trigger box centred on its object, of the size the scene setup gives it.</summary>
	public class BoxCollider2D : Collider2D {
		public Vector2 size;
		public Vector2 offset;
	}

	/// <summary>The 3D collider: only a parameter type here, no 3D physics runs.</summary>
	public class Collider : Component {
	}

	public class AudioClip : Object {

		public AudioClip(string name) {
			this.name = name;
		}
	}

	public class AudioSource : Behaviour {

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = clip != null;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void Pause() {
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) {
		}
	}
}
