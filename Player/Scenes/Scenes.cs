// The scene setups of the start program, one file a scene: each makes the objects that the scripts
// look up by name, with the components they fetch, the button wiring and the prefabs.
using UnityEngine;

public static partial class Scenes {

	public static void Register() {
		EngineHost.Scene("splash", Splash);
		EngineHost.Scene("main_menu", MainMenu);
		EngineHost.Scene("episodes", Episodes);
		EngineHost.Scene("gameplay", Gameplay);
	}

	/// <summary>"main_camera", which every scene has: the 2D Toolkit camera at 480 x 800 and the camera.</summary>
	private static GameObject MainCamera() {
		GameObject camera = Placeholders.Obj(GameParams.MAIN_CAMERA_NAME, null);
		tk2dCamera tk2d = camera.AddComponent<tk2dCamera>();
		tk2d.TargetResolution = new Vector2(480f, 800f);
		tk2d.NativeResolution = new Vector2(480f, 800f);
		camera.AddComponent<Camera>();
		return camera;
	}
}
