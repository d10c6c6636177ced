using UnityEngine;
using static Placeholders;

public static partial class Scenes {

	/// <summary>The first scene: the camera with SplashController, and the res_test text.</summary>
	private static void Splash() {
		GameObject camera = Obj(GameParams.MAIN_CAMERA_NAME, null);
		tk2dCamera tk2d = Add<tk2dCamera>(camera);
		tk2d.TargetResolution = new Vector2(480f, 800f);
		tk2d.NativeResolution = new Vector2(480f, 800f);
		Add<Camera>(camera);
		SplashController splash = Add<SplashController>(camera);
		splash.backgroundPrefab = Prefab(Sprite("splash_bg", null, 480f, 800f));
		splash.gameLogoPrefab = Prefab(Sprite("game_logo", null, 300f, 150f));
		splash.loadingTextPrefab = Prefab(Sprite("loading_text", null, 200f, 40f));

		Text("res_test", null);
	}
}
