// Stand-in for HOTween: To() changes the named properties (here only "color") of a sprite or text
// mesh linearly over the duration, run by a small component on the target's object.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The game has `using` lines for these two namespaces but uses nothing in them. A namespace with
// no type is not written into the assembly, so each holds one unused internal type.
namespace Holoville.HOTween.Core {

	internal static class CoreNamespace {
	}
}

namespace Holoville.HOTween.Plugins {

	internal static class PluginsNamespace {
	}
}

namespace Holoville.HOTween {

	public enum EaseType {
		Linear
	}

	public class TweenParms {

		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();

		public TweenParms Prop(string propName, object endValue) {
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}

		// Easing only changes how a fade looks, so every tween here runs linearly.
		public TweenParms Ease(EaseType easeType) {
			return this;
		}
	}

	public class Tweener {

		internal Tweener() {
		}
	}

	public static class HOTween {

		public static void Init() {
		}

		public static Tweener To(object target, float duration, TweenParms p) {
			Component component = target as Component;
			if (component != null) {
				HOTweenRunner runner = component.gameObject.AddComponent<HOTweenRunner>();
				runner.Setup(component, duration, p);
			}
			return new Tweener();
		}
	}

	/// <summary>
	/// Runs one To() call. It lives on the target's object, so it goes when the object is destroyed.
	/// </summary>
	internal class HOTweenRunner : MonoBehaviour {

		private Component target;
		private float duration;
		private float elapsed;
		private readonly List<PropertyInfo> properties = new List<PropertyInfo>();
		private readonly List<object> startValues = new List<object>();
		private readonly List<object> endValues = new List<object>();

		internal void Setup(Component tweenTarget, float tweenDuration, TweenParms p) {
			target = tweenTarget;
			duration = tweenDuration;
			foreach (KeyValuePair<string, object> prop in p.props) {
				PropertyInfo info = target.GetType().GetProperty(prop.Key, BindingFlags.Public | BindingFlags.Instance);
				if (info != null && info.CanRead && info.CanWrite) {
					properties.Add(info);
					startValues.Add(info.GetValue(target));
					endValues.Add(prop.Value);
				}
			}
		}

		void Update() {
			if (target == null) {
				Destroy(this);
				return;
			}
			elapsed += Time.deltaTime;
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			for (int i = 0; i < properties.Count; i++) {
				properties[i].SetValue(target, Between(startValues[i], endValues[i], t));
			}
			if (t >= 1f) {
				Destroy(this);
			}
		}

		/// <summary>Only colours are tweened here.</summary>
		private static object Between(object from, object to, float t) {
			Color a = (Color)from;
			Color b = (Color)to;
			return new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
		}
	}
}
