// Builds the placeholder objects of the scene setups: named objects holding only the components and
// children that the scripts look up. No art: a sprite is a size, a text mesh its text.
using UnityEngine;

public static class Placeholders {

	public static GameObject Obj(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component {
		return go.AddComponent<T>();
	}

	public static GameObject Sprite(string name, GameObject parent, float width, float height, float x = 0f, float y = 0f) {
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<tk2dSprite>().size = new Vector2(width, height);
		return go;
	}

	public static GameObject Text(string name, GameObject parent, string text = "", float x = 0f, float y = 0f) {
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<tk2dTextMesh>().text = text;
		return go;
	}

	/// <summary>A button whose click sends METHOD to TARGET (or to itself when TARGET is null).</summary>
	public static GameObject Button(string name, GameObject parent, GameObject target, string method, float x = 0f, float y = 0f) {
		GameObject go = Obj(name, parent, x, y);
		tk2dUIItem item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
		return go;
	}

	public static GameObject Prefab(GameObject root) {
		return EngineHost.Prefab(root);
	}
}
