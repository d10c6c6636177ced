using UnityEngine;
using static Placeholders;

public static partial class Scenes {

	/// <summary>
	/// The level choice: the camera with EpisodeController and its controls (arrows, back and rate
	/// buttons, currency meter with its "+", fader), and inside it the episode camera that slides over
	/// three episodes of ten level buttons each.
	/// </summary>
	private static void Episodes() {
		GameObject camera = MainCamera();
		EpisodeController episodeController = Add<EpisodeController>(camera);
		GameObject popup = Obj("episode_unlocked_popup", null);
		Add<EpisodeUnlockedController>(popup);
		episodeController.episodeUnlockedPrefab = Prefab(popup);
		episodeController.loadingTextPrefab = Prefab(Obj("loading_text", null));

		Sprite("main_bg", camera, 480f, 800f, 240f, 400f);
		Obj("main_anchor_middle_center", camera, 240f, 400f);

		GameObject episodeCamera = Obj(GameParams.EPISODE_EP_CAM_NAME, camera);
		Add<EpisodeCameraController>(episodeCamera);
		for (int episode = 1; episode <= 3; episode++) {
			GameObject levels = Obj(episode + "_episode", episodeCamera);
			if (episode > 1) {
				Obj("ep_logo_" + episode, episodeCamera, 0f, 730f);
			}
			for (int level = 1; level <= 10; level++) {
				LevelButton(levels, episode, level);
			}
		}

		Button("arrow_left", camera, camera, "Left", 40f, 400f);
		Button("arrow_right", camera, camera, "Right", 440f, 400f);
		Button("back_button", camera, camera, "Back", 60f, 50f);
		Button("rate_button", camera, camera, "RateUs", 420f, 50f);

		GameObject meter = Obj("currency_meter", camera, 360f, 760f);
		Add<CurrencyMeterController>(meter);
		Text("trash_currency_value", meter);
		Button("plus_button", meter, camera, "PlusCoins", 80f, 0f);

		Add<FaderController>(Sprite("fader", camera, 480f, 800f, 240f, 400f));
	}

	/// <summary>
	/// "ep_E_level_L": a LevelController (level (E-1)*10+L) with the three backgrounds, the number and
	/// the stars; two columns of five, from the top. The unlocked and selected backgrounds are the
	/// buttons, sending DoClick to the level, so a locked level has nothing to tap.
	/// </summary>
	private static void LevelButton(GameObject episode, int episodeNum, int levelNum) {
		GameObject level = Obj("ep_" + episodeNum + "_level_" + levelNum, episode,
			150f + 180f * ((levelNum - 1) % 2), 640f - 120f * ((levelNum - 1) / 2));
		Add<LevelController>(level).rawLevelNum = (episodeNum - 1) * 10 + levelNum;
		Obj("locked", level);
		Button("unlocked", level, level, "DoClick");
		Add<Pulser>(Button("selected", level, level, "DoClick"));
		Text("num", Obj("level_num", level));
		GameObject stars = Obj("stars", level, 0f, -40f);
		for (int star = 1; star <= 3; star++) {
			Obj("star" + star + "_value", stars, 20f * star - 40f, 0f);
		}
	}
}
