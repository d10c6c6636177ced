// Stand-in for UnityEngine.GameObject: name, tag, active flag, Transform and components; Find by name
// or tag among the active objects of the loaded scene; messages sent by method name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object {

		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool template;
		internal bool kept;
		internal int order;

		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			EngineHost.Register(this);
		}

		public bool activeSelf {
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = transform; t != null; t = t.parentTransform) {
					if (!t.gameObject.activeSelfFlag) {
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>Deprecated Unity 4 flag: reads activeInHierarchy and sets like SetActive.</summary>
		public bool active {
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value) {
			if (activeSelfFlag == value) {
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelfFlag = value;
			if (!wasActive && activeInHierarchy) {
				EngineHost.Activated(this);
			} else if (wasActive && !activeInHierarchy) {
				EngineHost.Deactivated(this);
			}
		}

		public Renderer renderer {
			// Adds a Renderer when the object has none, whereas Unity's renderer property returns
			// null then.
			get { return GetComponent<Renderer>() ?? AddComponent<Renderer>(); }
		}

		public Camera camera {
			get { return GetComponent<Camera>(); }
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T found && !c.destroyed) {
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect<T>(Transform t, bool includeInactive, List<T> found) {
			if (!includeInactive && !t.gameObject.activeInHierarchy) {
				return;
			}
			foreach (Component c in t.gameObject.components) {
				if (c is T item && !c.destroyed) {
					found.Add(item);
				}
			}
			foreach (Transform child in t.children.ToArray()) {
				Collect(child, includeInactive, found);
			}
		}

		public T AddComponent<T>() where T : Component {
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.go = this;
			components.Add(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls the method of that name, private ones too, on every script of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (destroyed || !activeInHierarchy) {
				return;
			}
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour mb && !c.destroyed) {
					MethodInfo m = EngineHost.FindMethod(mb.GetType(), methodName);
					if (m != null) {
						received = true;
						object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
						EngineHost.Invoke(mb, m, args);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.Log("SendMessage " + methodName + " has no receiver! (" + name + ")");
			}
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) {
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.BroadcastMessage(methodName, value, options);
			}
		}

		/// <summary>
		/// Only a whole name matches here; Unity's Find also takes a path such as "parent/child".
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in EngineHost.live) {
				if (!go.destroyed && go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, whereas Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in EngineHost.live) {
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}
	}
}
