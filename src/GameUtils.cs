using UnityEngine;

/// <summary>
/// Small helpers shared by the scripts: child lookup by name, random and timer checks, and tinting
/// a whole object tree.
/// </summary>
public class GameUtils {

	/// <summary>
	/// Searches the whole hierarchy below root, inactive children included, and returns the first
	/// object with that exact name, or null when there is none. The root itself is not matched.
	/// </summary>
	public static GameObject FindChild(GameObject root, string name) {
		Transform rootTransform = root.transform;
		for (int i = 0; i < rootTransform.childCount; i++) {
			GameObject child = rootTransform.GetChild(i).gameObject;
			if (child.name == name) {
				return child;
			}
			GameObject found = FindChild(child, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	public static bool RandBool() {
		return Random.Range(0, 2) == 0;
	}

	/// <summary>
	/// Callers reset their own timer once this is true.
	/// </summary>
	public static bool TimeHasCome(float elapsed, float interval) {
		return elapsed >= interval;
	}

	/// <summary>
	/// Sets the colour of every sprite and text mesh under and including root, inactive ones
	/// included, so a dimmed meter or button dims its text too.
	/// </summary>
	public static void SetColorFromRoot(GameObject root, Color color) {
		foreach (tk2dBaseSprite sprite in root.GetComponentsInChildren<tk2dBaseSprite>(true)) {
			sprite.color = color;
		}
		foreach (tk2dTextMesh textMesh in root.GetComponentsInChildren<tk2dTextMesh>(true)) {
			textMesh.color = color;
			textMesh.Commit();
		}
	}
}
