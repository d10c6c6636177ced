/*
 * Builds the splash scene through the Placeholders helpers: the splash prefabs go on
 * SplashController, the coins popup on the purchase manager, and the themes and sound clips on
 * MusicManager.
 */
using UnityEngine;
using static Placeholders;

public static partial class Scenes {

	/// <summary>
	/// Each name becomes one clip in MusicManager.sounds, in this order.
	/// </summary>
	private static readonly string[] SOUND_NAMES = {
		"armor_repair", "bankcar_hit", "calculating_points", "car_crash", "car_selected", "car_side_collision",
		"coin", "coins_scattering", "countdown_high", "countdown_low", "diamond", "emptyclip", "lane_change",
		"level_completed", "level_failed", "magnet", "plane", "police_sirene", "power_up_revive", "purchase",
		"rocket_launched", "start_race", "trophy_unlocked", "whoosh_star"
	};

	/// <summary>
	/// The first scene: the camera with SplashController, the res_test text, and the objects kept for
	/// the whole game (the purchase manager and the music), made only here.
	/// </summary>
	private static void Splash() {
		GameObject camera = MainCamera();
		SplashController splash = Add<SplashController>(camera);
		// Sizes are in world units on the 480 x 800 camera, so the background fills it exactly.
		splash.backgroundPrefab = Prefab(Sprite("splash_bg", null, 480f, 800f));
		splash.gameLogoPrefab = Prefab(Sprite("game_logo", null, 300f, 150f));
		splash.loadingTextPrefab = Prefab(Sprite("loading_text", null, 200f, 40f));

		Text("res_test", null);

		GameObject purchaseManager = Obj(GameParams.PURCHASE_MANAGER_NAME, null);
		Add<UnibillPurchaseManager>(purchaseManager).coinsPopupPrefab = CoinsPopupPrefab();

		GameObject music = Obj("music_manager", null);
		MusicManager musicManager = Add<MusicManager>(music);
		// Both sources are separate named children of music_manager, not components on it.
		Add<AudioSource>(Obj("music_source", music));
		Add<AudioSource>(Obj("sound_source", music));
		musicManager.menuTheme = new AudioClip("menu_theme");
		musicManager.engineTheme = new AudioClip("engine_theme");
		// ConvertAll keeps the order, so sounds[i] is the clip for SOUND_NAMES[i].
		musicManager.sounds = System.Array.ConvertAll(SOUND_NAMES, name => new AudioClip(name));
	}
}
