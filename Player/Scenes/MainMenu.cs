using UnityEngine;
using static Placeholders;

public static partial class Scenes {

	private static readonly string[] CAR_IMAGE_NAMES = { "shop_hero_1", "shop_hero_2", "shop_hero_3", "shop_hero_4", "shop_hero_5" };

	/// <summary>
	/// The main menu: main_camera with MainMenuController, its centre anchor, background and currency
	/// meter; below it menu_camera, which MainMenuController slides to show the menu screen (x 0), the
	/// garage (-width) or the trophy screen (+width), and which holds what the scripts look up under
	/// it: the menu buttons, the garage ("shop", CarsGarageController), the trophy list and the fader.
	/// The kept purchase manager and music object come from the splash scene.
	/// </summary>
	private static void MainMenu() {
		GameObject camera = MainCamera();
		MainMenuController menu = Add<MainMenuController>(camera);

		Sprite("main_bg", camera, 480f, 800f, 240f, 400f);
		GameObject anchor = Obj("main_anchor_middle_center", camera, 240f, 400f);
		menu.loadingTextPrefab = Prefab(Sprite("loading_text", null, 200f, 40f));
		GameObject exitPopup = Popup("exit_popup", "no_button", camera, "ExitPopupDismissed");
		Button("yes_button", exitPopup, camera, "ExitPopupConfirmed", 0f, -20f);
		menu.exitPopupPrefab = Prefab(exitPopup);
		menu.endlessLockedPrefab = Prefab(Popup("endless_locked_popup", "ok_button", camera, "EndlessLockedPopupShown"));

		GameObject meter = Obj("currency_meter", camera, 360f, 760f);
		Add<CurrencyMeterController>(meter);
		Text("trash_currency_value", meter);
		GameObject plus = Button("plus_button", meter, camera, "PlusCoins", 70f, 0f);
		GameObject plusIcon = Sprite("plus_icon", plus, 30f, 30f);
		Add<tk2dSpriteAnimator>(plusIcon);
		Add<PlusAnimController>(plusIcon);

		GameObject menuCamera = Obj(GameParams.MENU_CAMERA_NAME, camera);
		MenuScreen(menuCamera, camera);
		Garage(menuCamera, camera);
		TrophyScreen(menuCamera, camera);
		Add<FaderController>(Sprite("fader", menuCamera, 480f, 800f));
	}

	/// <summary>A popup with no controller, not yet a prefab: its button sends METHOD to the main camera.</summary>
	private static GameObject Popup(string name, string buttonName, GameObject camera, string method) {
		GameObject popup = Sprite(name, null, 400f, 300f);
		Button(buttonName, popup, camera, method, 0f, -100f);
		return popup;
	}

	/// <summary>
	/// The menu screen: logo, stripe and the buttons sending to MainMenuController; they slide in
	/// from the sides (ButtonEffectController), the race button then pulses. The endless button holds
	/// the padlock, the garage button the cars counter, the trophies button the new-trophies counter.
	/// </summary>
	private static void MenuScreen(GameObject menuCamera, GameObject camera) {
		GameObject screen = Obj("menu_screen", menuCamera, 240f, 400f);
		Add<GameLogoController>(Sprite("game_logo", screen, 300f, 150f, 0f, 250f));
		Add<ChessLabelController>(Sprite("chess_stripe", screen, 480f, 40f, 0f, 160f));

		string[] names = { GameParams.MENU_RACE_BUTTON_NAME, "endless_button", "garage_button", "trophies_button" };
		string[] methods = { "Race", "EndlessRace", "GoToCars", "GoToTrophies" };
		GameObject[] buttons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) {
			buttons[i] = Button(names[i], screen, camera, methods[i], 0f, 60f - 90f * i);
			ButtonEffectController effect = Add<ButtonEffectController>(buttons[i]);
			effect.fromLeft = i % 2 == 0;
			effect.delay = 0.1f * i;
		}
		buttons[0].GetComponent<ButtonEffectController>().pulseAfterAppear = true;
		Sprite("endless_padlock", buttons[1], 30f, 40f, 100f, 0f);
		GameObject carsCounter = Sprite("cars_counter", buttons[2], 30f, 30f, 100f, 20f);
		Add<CarsCounterController>(carsCounter);
		Text("cars_counter_num", carsCounter);
		GameObject trophyCounter = Sprite("trophy_counter", buttons[3], 30f, 30f, 100f, 20f);
		Add<TrophyCounterController>(trophyCounter);
		Text("trophy_counter_num", trophyCounter);

		AudioButton(screen, "sound", "SetSound", -160f);
		AudioButton(screen, "music", "SetMusic", -80f);
		Button("more_games_button", screen, camera, "GoToMoreGames", 160f, -340f);
	}

	/// <summary>A sound or music button: AudioController on the button, with its two icons.</summary>
	private static void AudioButton(GameObject screen, string kind, string method, float x) {
		GameObject button = Button(kind + "_button", screen, null, method, x, -340f);
		Sprite(kind + "_icon_on", button, 50f, 50f);
		Sprite(kind + "_icon_off", button, 50f, 50f);
		Add<AudioController>(button);
	}

	/// <summary>
	/// The garage, "shop" with CarsGarageController: the five car images under "cars", the name,
	/// the arrows and the function button sending to it, the speed and armor bars, the selection frame
	/// and the locked, available and discount marks. The camera shows it at -width.
	/// </summary>
	private static void Garage(GameObject menuCamera, GameObject camera) {
		GameObject shop = Obj("shop", menuCamera, 720f, 400f);
		Add<CarsGarageController>(shop);
		GameObject cars = Obj(GameParams.CAR_GROUP_OBJECT_NAME, shop, 0f, 120f);
		foreach (string name in CAR_IMAGE_NAMES) {
			Sprite(name, cars, 120f, 220f);
		}
		Text("name", shop, "", 0f, 280f);
		Button("arrow_left", shop, shop, "Left", -190f, 120f);
		Button("arrow_right", shop, shop, "Right", 190f, 120f);
		Sprite("tick", Sprite("selection_frame", shop, 160f, 260f, 0f, 120f), 40f, 40f, 60f, 100f);

		GameObject function = Button("function_button", shop, shop, "Execute", 0f, -250f);
		Add<FunctionButtonController>(function);
		Text("select", function, "SELECT");
		Text("race", function, "RACE");
		Text("vehicle_price", Sprite("buy", function, 200f, 60f));

		GameObject steering = Obj("steering", shop, 0f, -100f);
		Add<CarSpeedController>(steering);
		GameObject armor = Obj("armor", shop, 0f, -150f);
		Add<CarArmorController>(armor);
		foreach (GameObject bar in new GameObject[] { steering, armor }) {
			Add<tk2dClippedSprite>(Obj("progress_value", bar)).size = new Vector2(200f, 20f);
		}
		Sprite("discount_badge", shop, 60f, 60f, 120f, 220f);
		Sprite("car_locked", shop, 40f, 50f, 0f, 20f);
		Sprite("car_available", shop, 40f, 50f, 0f, 20f);
		Button("back_button", shop, camera, "GoToMenu", -190f, 350f);
	}

	/// <summary>
	/// The trophy screen: the back button and the list (TrophyListController), whose button stands
	/// for its scroll area and sends OnScroll; the endless best distance, the scroll arrow and the 18
	/// trophies, each with its id, medals, texts and tick. The camera shows it at +width.
	/// </summary>
	private static void TrophyScreen(GameObject menuCamera, GameObject camera) {
		GameObject screen = Obj("trophy_screen", menuCamera, -240f, 400f);
		Button("back_button", screen, camera, "GoToMenu", -190f, 350f);
		GameObject list = Button("trophy_list", screen, null, "OnScroll");
		Add<TrophyListController>(list);
		Text("endless_race_best_distance", Sprite("endless_race_trophy", list, 440f, 100f, 0f, 270f));
		Add<ArrowDownController>(Sprite("arrow_up", list, 40f, 40f, 0f, -330f));

		GameObject trophies = Obj("trophies", list);
		Add<TrophyPositionController>(trophies);
		for (int id = 1; id <= Trophy.TROPHY_NUM; id++) {
			GameObject trophy = Obj("trophy_" + id.ToString("00"), trophies);
			Add<TrophyController>(trophy).trophyId = id;
			foreach (string medal in new string[] { "bronze", "silver", "gold" }) {
				Sprite(medal, trophy, 60f, 60f, -170f, 0f);
			}
			Text("title", trophy, "", 0f, 20f);
			Text("desc", trophy, "", 0f, -10f);
			Text("trophy_reward", trophy, "", 150f, 0f);
			Sprite("trophy_tick", trophy, 40f, 40f, 190f, 0f);
		}
	}
}
