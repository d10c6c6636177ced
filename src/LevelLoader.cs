using UnityEngine;

/// <summary>
/// Every scene change goes through here.
/// </summary>
public class LevelLoader {

	public static void LoadLevel(string levelName) {
		Debug.Log("[LoadLevel] levelName -> " + levelName);
		Application.LoadLevel(levelName);
	}
}
