/*
 * Builds the race scene's placeholder hierarchy and fills the prefab fields of GameController and
 * SpawnController. Gameplay lays out the route camera, then the HUD under four anchors of the main
 * camera, then "game_manager", and passes its GameController and SpawnController to
 * GameControllerPrefabs and SpawnControllerPrefabs. Each popup is a parentless root made by Panel,
 * given its children through Text, Sprite and Button, then turned into a prefab. The currency
 * meter and fanfare coin prefabs are made once and handed to every popup controller that takes
 * them.
 */
using UnityEngine;
using static Placeholders;

public static partial class Scenes {

	/// <summary>
	/// The frame the anchors are placed in, also used for full-screen sprites: anchor_upper_right
	/// lands at (480, 800) and anchor_middle_center at (240, 400).
	/// </summary>
	private const float GAMEPLAY_WIDTH = 480f;
	private const float GAMEPLAY_HEIGHT = 800f;

	/// <summary>
	/// Each name becomes a 32 by 32 sprite at the same spot, (-30, -110) from the upper right
	/// anchor, so the four overlap.
	/// </summary>
	private static readonly string[] POWERUP_ICONS = { "goggle_icon", "magnet_powerup_icon", "anti_radar_icon", "magnet_icon" };

	/// <summary>
	/// The race, in level or endless mode: the route camera with the three episode roads, the main
	/// camera with its anchors and the HUD, then "game_manager" with GameController, SpawnController,
	/// RoadComposer, GameTrophyController and TouchController. The HUD is made before "game_manager",
	/// so it wakes first (GameController.Awake hides the race counter, which must have found its
	/// text by then).
	/// </summary>
	private static void Gameplay() {
		// Each of the three episode roads gets its own RouteCameraController and is 1440 high (2 ×
		// 720); the waves sprite is 1800 high (2 × 900).
		GameObject routeCamera = Obj(GameParams.ROUTE_CAMERA_NAME, null);
		for (int i = 1; i <= 3; i++) {
			Add<RouteCameraController>(Sprite("episode_" + i, routeCamera, GAMEPLAY_WIDTH, 2f * 720f));
		}
		Add<WavesCameraController>(Sprite("waves", routeCamera, GAMEPLAY_WIDTH, 2f * 900f));

		GameObject camera = MainCamera();
		// The anchors are at the frame's points in the camera's local space, so HUD offsets from
		// the right and top anchors are negative to stay on screen.
		GameObject middleCenter = Obj("anchor_middle_center", camera, GAMEPLAY_WIDTH / 2f, GAMEPLAY_HEIGHT / 2f);
		GameObject upperRight = Obj("anchor_upper_right", camera, GAMEPLAY_WIDTH, GAMEPLAY_HEIGHT);
		GameObject middleRight = Obj("anchor_middle_right", camera, GAMEPLAY_WIDTH, GAMEPLAY_HEIGHT / 2f);
		GameObject upperLeft = Obj("anchor_upper_left", camera, 0f, GAMEPLAY_HEIGHT);

		// Meter adds x = 40, so the meters stand one above another 40 apart: coins at 770 and
		// diamonds at 730 in camera space, and the last three at 690.
		Meter<CoinMeterController>("gp_coin_meter", upperLeft, -30f, true);
		Meter<DiamondMeterController>("gp_diamond_meter", upperLeft, -70f, true);
		// A level keeps one of the last three (endless keeps the distance meter), so they share a place.
		Meter<DistanceMeterController>("gp_dist_meter", upperLeft, -110f, true);
		Meter<MafiaCarMeterController>("gp_mafiacar_meter", upperLeft, -110f, false);
		Meter<BankCarMeterController>("gp_bankcar_meter", upperLeft, -110f, false);

		// Ten pips, armor1 to armor10, 18 apart under "armor". Since armor sits 200 left of the
		// upper right anchor (x 280), the pips span x 298 to 460 in camera space.
		GameObject armor = Obj("armor", upperRight, -200f, -70f, SpawnParams.Z_HUD);
		Add<ArmorController>(armor);
		for (int i = 1; i <= 10; i++) {
			GameObject pip = Obj("armor" + i, armor, 18f * i, 0f);
			Add<ArmorValueController>(Sprite("armor_value", pip, 16f, 16f));
		}
		foreach (string icon in POWERUP_ICONS) {
			Sprite(icon, upperRight, 32f, 32f, -30f, -110f);
		}

		GameObject speedometer = Obj("speedometer", middleRight, -70f, -330f, SpawnParams.Z_HUD);
		Add<SpeedometerController>(speedometer);
		Text("speed_value", speedometer, "0");
		// The bar is a clipped sprite on a bare object rather than a Sprite, so it carries only
		// its 100 by 10 size. It sits 50 left of the speedometer.
		Add<tk2dClippedSprite>(Obj("speedometer_bar", speedometer, -50f, -20f)).size = new Vector2(100f, 10f);

		Add<FaderController>(Sprite("fader", middleCenter, GAMEPLAY_WIDTH, GAMEPLAY_HEIGHT));
		// The counter text starts at "5", and the fader covers the whole 480 by 800 frame from the
		// centre anchor.
		GameObject counter = Obj("race_counter", middleCenter, 0f, 100f);
		Add<StartCounterController>(counter);
		Text("count_value", counter, "5");
		// The finish line hangs straight from the camera, not from an anchor, at its local origin.
		Add<FinishLineController>(Sprite("finish_line", camera, GAMEPLAY_WIDTH, 20f));

		// Both buttons start with a null target. The rocket button keeps it, so Fire goes to the
		// rocket button itself, which carries RocketButtonController.
		GameObject pauseButton = Button("pause_button", upperRight, null, "PauseGame", -30f, -30f);
		GameObject rocketButton = Button("rocket_button", middleRight, null, "Fire", -50f, -250f);
		Add<RocketButtonController>(rocketButton);
		Add<tk2dClippedSprite>(Obj("rocket_recharge", rocketButton)).size = new Vector2(60f, 60f);
		Sprite("rocket_glow", rocketButton, 70f, 70f);

		GameObject gameManager = Obj(GameParams.GAME_CONTROLLER_NAME, null);
		GameController game = Add<GameController>(gameManager);
		SpawnController spawn = Add<SpawnController>(gameManager);
		Add<RoadComposer>(gameManager);
		Add<GameTrophyController>(gameManager);
		Add<TouchController>(gameManager);
		// game_manager did not exist when the pause button was made, so its target is set here.
		// Without this, PauseGame would be sent to the button itself.
		pauseButton.GetComponent<tk2dUIItem>().sendMessageTarget = gameManager;

		GameControllerPrefabs(game);
		SpawnControllerPrefabs(spawn);
	}

	/// <summary>
	/// A HUD meter: its value text, its bar left of the meter's origin (the bar slides to x = 0 as
	/// the goal fills), and an icon on the coin, diamond and distance meters.
	/// </summary>
	private static void Meter<T>(string name, GameObject parent, float y, bool icon) where T : Component {
		// T goes on the meter object itself, so its "value" text and "bar" are the meter's direct
		// children, all on the HUD depth.
		GameObject meter = Obj(name, parent, 40f, y, SpawnParams.Z_HUD);
		Add<T>(meter);
		Text("value", meter, "", 60f, 0f);
		Add<tk2dClippedSprite>(Obj("bar", meter, -100f, 0f)).size = new Vector2(100f, 20f);
		if (icon) {
			Sprite("ico", meter, 24f, 24f);
		}
	}

	/// <summary>
	/// Shared with the spawn prefabs in this partial class. It returns the collider so that callers
	/// can set more on it.
	/// </summary>
	private static BoxCollider2D Box(GameObject go, float width, float height) {
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.size = new Vector2(width, height);
		return box;
	}

	/// <summary>A popup root with its controller, tagged where UnibillPurchaseManager looks it up.</summary>
	private static GameObject Panel<T>(string name, string tag = "Untagged") where T : Component {
		// A panel has no parent and sits at the origin. The shop, completed and failed screens use
		// their name as tag, revive uses "revive_popup", and the others stay untagged.
		GameObject popup = Obj(name, null);
		popup.tag = tag;
		Add<T>(popup);
		return popup;
	}

	/// <summary>
	/// GameController's popups, all parented to "anchor_middle_center" when shown (the armor
	/// tutorial goes to "anchor_upper_right"). Their buttons send to the popup's root.
	/// </summary>
	private static void GameControllerPrefabs(GameController game) {
		GameObject currencyMeter = Obj("currency_meter", null);
		Add<CurrencyMeterController>(currencyMeter);
		Text("trash_currency_value", currencyMeter);
		// The local is reassigned to the Prefab result, so every controller below gets the prefab,
		// not the scene object. The same applies to the fanfare coin.
		currencyMeter = Prefab(currencyMeter);
		GameObject fanfareCoin = Sprite("fanfare_coin", null, 30f, 30f);
		Add<FanfareCoinController>(fanfareCoin);
		fanfareCoin = Prefab(fanfareCoin);

		// StartLevelMenu, BeforeStartStore, LevelCompleted and LevelFailed return plain roots;
		// Prefab is applied here.
		game.startLevelMenuPrefab = Prefab(StartLevelMenu());
		game.beforeStartStorePrefab = Prefab(BeforeStartStore());
		game.levelCompletedPrefab = Prefab(LevelCompleted(currencyMeter, fanfareCoin));
		game.levelFailedPrefab = Prefab(LevelFailed<LevelFailedController>("level_failed", currencyMeter, fanfareCoin));
		game.endlessFailedPrefab = Prefab(LevelFailed<EndlessFailedController>("endless_failed", currencyMeter, fanfareCoin));

		GameObject pause = Panel<PauseMenuController>("pause_menu");
		Button("resume_button", pause, pause, "Resume", 0f, 60f);
		Button("menu_button", pause, pause, "GoToMenu", 0f, -60f);
		game.gamePausedPrefab = Prefab(pause);

		GameObject revive = Panel<ReviveController>("revive", "revive_popup");
		revive.GetComponent<ReviveController>().currencyMeterPrefab = currencyMeter;
		// A 300 by 20 clipped sprite above the revive button, whose price text is
		// "item_price_value".
		Add<tk2dClippedSprite>(Obj("revive_value", revive, 0f, 60f)).size = new Vector2(300f, 20f);
		GameObject revivePrice = Button("revive_button", revive, revive, "Revive");
		Text("item_price_value", revivePrice);
		Button("no_thanks_button", revive, revive, "Exit", 0f, -80f);
		Button("get_coins_button", revive, revive, "GetCoins", 0f, -160f);
		game.revivePrefab = Prefab(revive);

		GameObject trophy = Panel<TrophyAchievedController>("trophy_achieved");
		trophy.GetComponent<TrophyAchievedController>().coinPrefab = fanfareCoin;
		// The three cups share one spot at (0, 80), as the three tutorial parts below share the
		// origin.
		foreach (string cup in new string[] { "bronze", "silver", "gold" }) {
			Sprite(cup, trophy, 100f, 100f, 0f, 80f);
		}
		Text("title", trophy, "", 0f, -20f);
		Text("desc", trophy, "", 0f, -60f);
		Text("trophy_reward", trophy, "", 0f, -100f);
		game.trophyAchievedPrefab = Prefab(trophy);

		GameObject rateUs = Panel<RateUsController>("rate_us");
		Button("rate_button", rateUs, rateUs, "Rate", 0f, -40f);
		Button("later_button", rateUs, rateUs, "Later", 0f, -120f);
		game.rateUsPrefab = Prefab(rateUs);

		GameObject likeUs = Panel<LikeUsController>("like_us");
		Text("likeus_reward_value", likeUs, "", 0f, 40f);
		Button("like_button", likeUs, likeUs, "Like", 0f, -40f);
		Button("later_button", likeUs, likeUs, "Later", 0f, -120f);
		game.likeUsPrefab = Prefab(likeUs);

		GameObject carOffer = Panel<CarOfferController>("car_offer");
		Button("show_button", carOffer, carOffer, "Show", 0f, -120f);
		game.carOfferPrefab = Prefab(carOffer);

		// endless_unlocked and tutorial_0 are bare panels holding only their controller, with no
		// children.
		game.endlessUnlockedPrefab = Prefab(Panel<EndlessUnlockedController>("endless_unlocked"));

		GameObject powerupsTutorial = Panel<PowerupsTutorialController>("powerups_tutorial");
		foreach (string part in new string[] { "goggles", "magnet", "antiradar" }) {
			Sprite(part, powerupsTutorial, 300f, 60f);
		}
		game.powerupsTutorialPrefab = Prefab(powerupsTutorial);

		game.tutorial0Prefab = Prefab(Panel<GameTutorialController>("tutorial_0"));
		GameObject bankTutorial = Panel<BankCarTutorialController>("tutorial_bank");
		Button("ok_button", bankTutorial, bankTutorial, "Continue", 0f, -150f);
		game.tutorialBankPrefab = Prefab(bankTutorial);
		// The armor, rocket and loading prefabs are plain sprites with no controller.
		game.tutorialArmorPrefab = Prefab(Sprite("tutorial_armor", null, 200f, 100f));
		game.tutorialRocketPrefab = Prefab(Sprite("tutorial_rocket", null, 200f, 100f));
		game.tutorialRocket2Prefab = Prefab(Sprite("tutorial_rocket_2", null, 300f, 100f));
		game.loadingTextPrefab = Prefab(Sprite("loading_text", null, 200f, 40f));
	}

	/// <summary>
	/// The level's number, goal (one panel a level type, its number in part_3 for distance, coins and
	/// diamonds, in part_2 for mafia and bank cars), first-time reward and race button.
	/// </summary>
	private static GameObject StartLevelMenu() {
		GameObject menu = Panel<StartLevelController>("start_level_menu");
		Text("level_num_value", menu, "", 0f, 200f);
		GameObject levelInfo = Obj("level_info", menu);
		// All five goal panels get the same children: a part_1 sprite at x -120, part_2 text at 0
		// and part_3 text at 120.
		foreach (string goal in new string[] { "distance", "collect_coins", "collect_diamonds", "kill_mafia_car", "rob_bank_car" }) {
			GameObject panel = Obj(goal, levelInfo);
			Sprite("part_1", panel, 100f, 40f, -120f, 0f);
			Text("part_2", panel, "", 0f, 0f);
			Text("part_3", panel, "", 120f, 0f);
		}
		Text("reward_value", Obj("level_reward", menu, 0f, -100f));
		Button("race_button", menu, menu, "Race", 0f, -250f);
		return menu;
	}

	/// <summary>
	/// The pre-race shop: three powerups with price, free and equipped marks and a tutorial glow,
	/// the balance (its "+" opens the coins popup) and the exit button.
	/// </summary>
	private static GameObject BeforeStartStore() {
		GameObject shop = Panel<BeforeStartShopController>("before_start_shop", "before_start_shop");
		string[] items = { "goggle_powerup", "magnet_powerup", "antiradar_powerup" };
		string[] buys = { "BuyGogglesPowerup", "BuyMagnetPowerup", "BuyAntiRadarPowerup" };
		// items[i] pairs with buys[i], so the two arrays must keep the same length and order. The
		// items are 150 apart at x -150, 0 and 150.
		for (int i = 0; i < items.Length; i++) {
			GameObject item = Button(items[i], shop, shop, buys[i], -150f + 150f * i, -70f);
			Text("item_price_value", Obj("item_price", item, 0f, -50f));
			Sprite("item_free", item, 60f, 30f, 0f, -50f);
			Sprite("item_equipped", item, 30f, 30f, 40f, 40f);
			Sprite("tutorial_glow", item, 120f, 120f);
		}
		GameObject meter = Obj("gp_currency_meter", shop, 120f, 150f);
		Add<CurrencyMeterController>(meter);
		Text("trash_currency_value", meter);
		// Unlike in the menus, this "+" sends GetCoins to the shop root and not to a camera.
		Button("plus_button", meter, shop, "GetCoins", 80f, 0f);
		Button("exit_button", shop, shop, "Exit", 0f, -200f);
		return shop;
	}

	/// <summary>
	/// The level completed popup, tagged "level_completed": level number, stars at x -70, 0 and 70
	/// (-140 + 70i), coin, diamond and reward rows 50 apart, and next-level and get-coins buttons.
	/// Its controller receives the shared currency meter and coin prefabs.
	/// </summary>
	private static GameObject LevelCompleted(GameObject currencyMeter, GameObject fanfareCoin) {
		GameObject popup = Panel<LevelCompletedController>("level_completed", "level_completed");
		LevelCompletedController completed = popup.GetComponent<LevelCompletedController>();
		completed.currencyMeterPrefab = currencyMeter;
		completed.coinPrefab = fanfareCoin;
		Text("level_num_value", popup, "", 0f, 220f);
		for (int i = 1; i <= 3; i++) {
			Sprite("star_" + i + "_value", popup, 60f, 60f, -140f + 70f * i, 140f);
		}
		GameObject coins = Obj("coins", popup, -100f, 40f);
		Text("coins_value", coins, "", 40f, 0f);
		Sprite("coins_icon", coins, 30f, 30f);
		Text("diamonds_value", Obj("diamonds", popup, -100f, -10f), "", 40f, 0f);
		Text("reward_value", Obj("level_completed_reward", popup, -100f, -60f), "", 40f, 0f);
		GameObject buttons = Obj("buttons", popup, 0f, -200f);
		Button("next_level_button", buttons, popup, "NextLevel", 80f, 0f);
		Button("get_coins_button", buttons, popup, "GetCoins", -80f, 0f);
		return popup;
	}

	/// <summary>
	/// The level failed and endless failed screens: coins and diamonds counted, "wrecked" or
	/// "busted", the restart, menu and get-coins buttons; endless adds the distance and its best
	/// badge.
	/// </summary>
	private static GameObject LevelFailed<T>(string name, GameObject currencyMeter, GameObject fanfareCoin) where T : Component {
		GameObject popup = Panel<T>(name, name);
		// The type test picks the branch. The endless_failed call adds EndlessFailedController
		// through Panel<T>, so it takes the else branch, which alone adds the distance row.
		if (popup.GetComponent<T>() is LevelFailedController levelFailed) {
			levelFailed.currencyMeterPrefab = currencyMeter;
			levelFailed.coinPrefab = fanfareCoin;
		} else {
			EndlessFailedController endlessFailed = popup.GetComponent<EndlessFailedController>();
			endlessFailed.currencyMeterPrefab = currencyMeter;
			endlessFailed.coinPrefab = fanfareCoin;
			GameObject distance = Obj("distance", popup, -100f, -60f);
			Text("distance_value", distance, "", 40f, 0f);
			Sprite("best_distance_badge", distance, 60f, 30f, 120f, 0f);
		}
		// Wrecked and busted share one spot at (0, 180).
		Sprite("wrecked", popup, 200f, 50f, 0f, 180f);
		Sprite("busted", popup, 200f, 50f, 0f, 180f);
		GameObject coins = Obj("coins", popup, -100f, 40f);
		Text("coins_value", coins, "", 40f, 0f);
		Sprite("coins_icon", coins, 30f, 30f);
		Text("diamonds_value", Obj("diamonds", popup, -100f, -10f), "", 40f, 0f);
		// The restart and menu buttons sit 80 either side of "buttons", with get-coins 80 below
		// them.
		GameObject buttons = Obj("buttons", popup, 0f, -200f);
		Button("restart_button", buttons, popup, "Restart", 80f, 0f);
		Button("menu_button", buttons, popup, "GoToMenu", -80f, 0f);
		Button("get_coins_button", buttons, popup, "GetCoins", 0f, -80f);
		return popup;
	}
}
