// Stand-in for UnityEngine.Transform: parent and children, local and world position (world = the
// parent's world position + localPosition; parents' rotation and scale are not composed), Euler
// angles read back in 0..360, Translate and Rotate.
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space {
		World,
		Self
	}

	public class Transform : Component {

		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		private Vector3 local;
		private Vector3 euler;
		private Vector3 scale = Vector3.one;

		/// <summary>Setting the parent keeps the world position, as in Unity.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				AttachTo(value);
				position = world;
				if (value != null && value.gameObject.template && !gameObject.template) {
					EngineHost.MakeTemplate(gameObject);
				}
			}
		}

		internal void AttachTo(Transform newParent) {
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
			bool isActive = gameObject.activeInHierarchy;
			if (!wasActive && isActive) {
				EngineHost.Activated(gameObject);
			} else if (wasActive && !isActive) {
				EngineHost.Deactivated(gameObject);
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public Vector3 localPosition {
			get { return local; }
			set { local = value; }
		}

		public Vector3 position {
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localScale {
			get { return scale; }
			set { scale = value; }
		}

		public Vector3 localEulerAngles {
			get { return euler; }
			set { euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		}

		public Vector3 eulerAngles {
			get { return localEulerAngles; }
			set { localEulerAngles = value; }
		}

		public Quaternion localRotation {
			get { return Quaternion.Euler(euler.x, euler.y, euler.z); }
			set { localEulerAngles = value.eulerAngles; }
		}

		public Quaternion rotation {
			// Only the local rotation here; Unity composes the parents' rotations.
			get { return localRotation; }
			set { localRotation = value; }
		}

		public void Translate(Vector3 translation, Space relativeTo) {
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}

		public void Rotate(Vector3 eulers) {
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo) {
			// relativeTo is ignored and the angles simply add, unlike Unity's rotation about local
			// or world axes.
			localEulerAngles = euler + eulers;
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			localEulerAngles = euler + axis * angle;
		}

		private static float Wrap(float angle) {
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}
	}
}
