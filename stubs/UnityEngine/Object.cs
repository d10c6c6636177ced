// Stand-in for UnityEngine.Object: identity, names, the "destroyed equals null" rule, Instantiate,
// Destroy and DontDestroyOnLoad. The work itself is done by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {

		private static int lastId;

		internal readonly int instanceId = ++lastId;
		internal bool destroyed;
		private string objectName;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : (other == null && IsNull(this));
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		private static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>Clones a GameObject (every original here is one) with its children and components; an active clone is awoken.</summary>
		public static Object Instantiate(Object original) {
			// A Component original throws InvalidCastException here, whereas Unity clones its
			// GameObject and returns the copied component.
			GameObject clone = Clone((GameObject)original);
			EngineHost.Added(clone);
			return clone;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = Clone((GameObject)original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			EngineHost.Added(clone);
			return clone;
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			if (!IsNull(obj)) {
				EngineHost.ScheduleDestroy(obj, t);
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}

		private static GameObject Clone(GameObject source) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			EngineHost.cloning++;
			GameObject clone;
			try {
				clone = CloneTree(source, null, map);
			} finally {
				EngineHost.cloning--;
			}
			clone.name = source.name + "(Clone)";
			foreach (Object copy in map.Values) {
				if (copy is Component c && !(c is Transform)) {
					Remap(c, map);
				}
			}
			return clone;
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null) {
				copy.transform.AttachTo(parent);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) {
					continue;
				}
				Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
				componentCopy.go = copy;
				CopySerialized(c, componentCopy);
				copy.components.Add(componentCopy);
				map[c] = componentCopy;
			}
			foreach (Transform child in source.transform.children) {
				if (!child.gameObject.destroyed) {
					CloneTree(child.gameObject, copy.transform, map);
				}
			}
			return copy;
		}

		/// <summary>
		/// Copies what Unity would serialize: public fields and [SerializeField] ones, but no delegates
		/// and no dictionaries; a clone's other fields keep the values its constructor gives them.
		/// </summary>
		private static void CopySerialized(Component from, Component to) {
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (!serialized || f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)
						|| (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))) {
						continue;
					}
					object value = f.GetValue(from);
					if (value is Array array) {
						value = array.Clone();
					} else if (value is IList list && f.FieldType.IsGenericType) {
						value = Activator.CreateInstance(f.FieldType, list);
					}
					// Other references, such as plain serializable classes or list items, stay
					// shared with the original; Unity gives the clone its own copies.
					f.SetValue(to, value);
				}
			}
		}

		/// <summary>Points the copied fields that refer into the cloned hierarchy at the clone.</summary>
		private static void Remap(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(c);
					// References held in lists are not remapped here, though Unity points them at
					// the clone too.
					if (value is Object o && map.TryGetValue(o, out Object mapped)) {
						f.SetValue(c, mapped);
					} else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())) {
						for (int i = 0; i < array.Length; i++) {
							if (array.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) {
								array.SetValue(m, i);
							}
						}
					}
				}
			}
		}
	}
}

namespace UnityEngine {

	/// <summary>Marks a private field that Instantiate copies, as Unity's serializer would.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}
}
