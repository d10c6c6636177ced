/*
 * Each test uses MenuTest.OpenMenu to reset the game, write the save, load the splash and arrive
 * on the main menu. It then clicks buttons or sends the back key and checks the static
 * MainMenuController.SCREEN, the saved PlayerPrefs and the objects shown. The menu camera's x
 * position tells which screen is in view: -480 for the garage, 0 for the menu and 480 for the
 * trophies. Each move between screens is given 0.7 s to settle.
 */
using UnityEngine;
using Xunit;
using static TestGame;
using static MenuTest;

/// <summary>
/// The main menu as the player reaches it: splash, then the menu with its garage and trophy
/// screens, driven by clicks and the back key.
/// </summary>
public class MainMenuTests {

	private static float CameraX() {
		// Reads the menu camera's local x to tell which screen is in view.
		return GameObject.Find(GameParams.MENU_CAMERA_NAME).transform.localPosition.x;
	}

	private static void Back() {
		// Sends the Escape key and runs one 0.02 s step, so the menu handles it before the next
		// check.
		EngineHost.KeyDown(KeyCode.Escape);
		Program.Frames(0.02f);
	}

	[Fact]
	public void MenuOpensAfterTheSplashWithTheMeterAfterOneAndAHalfSecondsAndEndlessUnlockedAtLevelTen() {
		OpenMenu(1234, 10, false);
		// The best distance is saved after the menu has loaded, so it reads "0" here and "4321"
		// only after the reload below.
		PlayerPrefs.SetInt(GameParams.ENDLESS_BEST_DISTANCE_NAME, 4321);

		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU, MainMenuController.SCREEN);
		Assert.False(Shown("endless_padlock"));
		Assert.True(PersistManager.EndlessUnlocked());
		Assert.Equal("0", TextOf("endless_race_best_distance"));
		Assert.True(TestGame.Logged("[Adunion] showBannerAd"));
		Assert.True(GameObject.Find("music_manager").GetComponentsInChildren<AudioSource>()[0].isPlaying);
		// OpenMenu has already run 1.1 s. The currency meter is still hidden at 2.3 s and shows by
		// 2.6 s.
		Program.Frames(1.2f);
		Assert.False(Shown("currency_meter"));
		Program.Frames(0.3f);
		Assert.Equal("1234", TextOf("trash_currency_value"));

		// Opened on the garage (as the car offer does), the meter shows at once.
		MainMenuController.SCREEN = MainMenuController.MenuScreen.CARS;
		EngineHost.LoadScene("main_menu");
		Program.Frames(0.02f);
		Assert.Equal("1234", TextOf("trash_currency_value"));
		Assert.Equal("4321", TextOf("endless_race_best_distance"));
		Program.Frames(0.7f);
		Assert.Equal(-480f, CameraX());
	}

	[Fact]
	public void OnFirstPlayThePadlockStaysBelowLevelTenAndTheMeterWaitsForTheGarage() {
		// With level 9 as the last unlocked, endless stays locked. The first test unlocks it at
		// level 10.
		OpenMenu(400, 9, true);
		Program.Frames(2f);

		Assert.True(Shown("endless_padlock"));
		Assert.False(PersistManager.EndlessUnlocked());
		// On first play the meter is still hidden after 2 s. A garage click brings it up at once.
		Assert.False(Shown("currency_meter"));
		Click("garage_button");
		Assert.Equal("400", TextOf("trash_currency_value"));
	}

	[Fact]
	public void ButtonsAndTheBackKeyMoveBetweenMenuGarageAndTrophiesAndTheExitPopupClosesWithItsButton() {
		OpenMenu(400, 1, false);

		Click("garage_button");
		Program.Frames(0.7f);
		Assert.Equal(-480f, CameraX());
		Assert.Equal(MainMenuController.MenuScreen.CARS, MainMenuController.SCREEN);
		Back();
		Program.Frames(0.7f);
		Assert.Equal(0f, CameraX());
		Click("trophies_button");
		Program.Frames(0.7f);
		Assert.Equal(480f, CameraX());
		Assert.Equal(MainMenuController.MenuScreen.TROPHIES, MainMenuController.SCREEN);
		Click("trophy_screen/back_button");
		Program.Frames(0.7f);
		Assert.Equal(0f, CameraX());
		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU, MainMenuController.SCREEN);

		// Back on the main menu opens the exit popup with the fader behind it. No closes both and
		// unblocks the buttons.
		Back();
		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU_EXIT_POPUP, MainMenuController.SCREEN);
		Assert.True(Shown("fader"));
		Click("exit_popup(Clone)/no_button");
		Assert.False(Shown("exit_popup(Clone)"));
		Assert.False(Shown("fader"));
		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU, MainMenuController.SCREEN);
		Assert.False(MainMenuController.BUTTONS_BLOCKED);
	}

	[Fact]
	public void TheExitPopupsYesButtonQuitsTheGame() {
		OpenMenu(400, 1, false);
		Back();
		// The quit request is only set by the yes button, not by opening the popup.
		Assert.False(EngineHost.QuitRequested);

		Click("exit_popup(Clone)/yes_button");

		Assert.True(TestGame.Logged("[Application] Quit"));
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void WhileAPopupIsOpenTheOtherButtonsAndTheBackKeyDoNothing() {
		OpenMenu(400, 1, false);
		// This opens the exit popup. Every click and key press below must then leave the menu
		// unchanged.
		Back();

		Click("garage_button");
		Click("trophies_button");
		Click("endless_button");
		Click("1_race_button");
		Click("more_games_button");
		Click("sound_button");
		Back();
		Program.Frames(0.7f);

		Assert.Equal(0f, CameraX());
		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU_EXIT_POPUP, MainMenuController.SCREEN);
		// Only two UI items remain under the centre anchor while the popup is open.
		Assert.Equal(2, GameObject.Find("main_anchor_middle_center").GetComponentsInChildren<tk2dUIItem>().Length);
		Assert.False(TestGame.Logged("[LoadLevel] levelName -> episodes"));
		Assert.False(TestGame.Logged("linkTo moregame"));
		// The sound button had no effect either, so sound stays on.
		Assert.True(GameParams.SOUND_ENABLED);
	}

	[Fact]
	public void EndlessWhileLockedOpensOnePopupThatItsButtonCloses() {
		OpenMenu(400, 9, false);

		Click("endless_button");
		// A second click adds no second popup, so a single UI item remains.
		Click("endless_button");

		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU_ENDLESS_LOCKED_POPUP, MainMenuController.SCREEN);
		Assert.Single(GameObject.Find("main_anchor_middle_center").GetComponentsInChildren<tk2dUIItem>());
		Click("ok_button");
		Assert.False(Shown("endless_locked_popup(Clone)"));
		Assert.False(Shown("fader"));
		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU, MainMenuController.SCREEN);
		// The locked endless button loads no gameplay scene.
		Assert.False(TestGame.Logged("[LoadLevel] levelName -> gameplay"));
	}

	[Fact]
	public void SoundAndMusicButtonsFlipTheSavedFlagsAndIconsOnTheMenuScreenOnly() {
		OpenMenu(400, 1, false);
		AudioSource music = GameObject.Find("music_manager").GetComponentsInChildren<AudioSource>()[0];

		Click("sound_button");
		Click("music_button");
		// Each button click writes its flag as 0 and swaps its icon. Turning music off stops the
		// music_manager source, and a second click starts it again.
		Assert.Equal(0, PlayerPrefs.GetInt(GameParams.SOUND_ENABLED_NAME));
		Assert.Equal(0, PlayerPrefs.GetInt(GameParams.MUSIC_ENABLED_NAME));
		Assert.True(Shown("sound_icon_off") && !Shown("sound_icon_on"));
		Assert.True(Shown("music_icon_off") && !Shown("music_icon_on"));
		Assert.False(music.isPlaying);

		Click("music_button");
		Assert.True(music.isPlaying);
		Assert.True(Shown("music_icon_on"));

		Click("garage_button");
		// Sound is already off at this point. On the garage the sound button leaves the flag and
		// icon as they are.
		Click("sound_button");
		Assert.False(GameParams.SOUND_ENABLED);
		Assert.True(Shown("sound_icon_off"));
	}

	[Fact]
	public void GarageBrowsesBuysSelectsAndRacesWithTheSelectedCar() {
		OpenMenu(7500, 1, false);
		Program.Frames(1.5f);
		// With 7500 coins the cars counter reads 3. After the purchase below it reads 1.
		Assert.Equal("3", TextOf("cars_counter_num"));
		Click("garage_button");
		Assert.Equal("Snake", TextOf("name"));
		Assert.True(Shown("race") && !Shown("arrow_left"));

		Click("arrow_right");
		Assert.Equal("EMPREROR", TextOf("name"));
		Assert.Equal("3000", TextOf("vehicle_price"));
		// The steering and armor bars of the second car are clipped to 0.5 and 0.4 of their width.
		Assert.Equal(0.5f, GameObject.Find("steering").GetComponentsInChildren<tk2dClippedSprite>()[0].ClipRect.width);
		Assert.Equal(0.4f, GameObject.Find("armor").GetComponentsInChildren<tk2dClippedSprite>()[0].ClipRect.width);
		Assert.True(Shown("car_available") && !Shown("car_locked") && Shown("shop_hero_2") && !Shown("shop_hero_1"));

		Click("function_button");
		Program.Frames(0.6f);
		// 7500 minus the 3000 price leaves 4500, both saved and shown. The meter is given 0.6 s to
		// update.
		Assert.Equal(4500, PlayerPrefs.GetInt(GameParams.GLOBAL_COINS_NAME));
		Assert.Equal("4500", TextOf("trash_currency_value"));
		Assert.True(PersistManager.IsCarBought("shop_hero_2"));
		// Buying also selects the bought car, index 1, which is shop_hero_2.
		Assert.True(PersistManager.CarSelected(1));
		Assert.Equal(1, GameParams.SELECTED_CAR);
		Assert.True(Shown("race") && Shown("tick") && !Shown("car_available"));
		Assert.Equal("1", TextOf("cars_counter_num"));

		Click("arrow_left");
		Assert.True(Shown("select") && !Shown("tick"));
		// On car 0 the function button first selects it, then a second click races. Racing loads
		// the episodes and keeps SELECTED_CAR at 0.
		Click("function_button");
		Assert.True(PersistManager.CarSelected(0));
		Assert.True(Shown("race") && Shown("tick"));
		Click("function_button");
		Assert.Equal(0, GameParams.SELECTED_CAR);
		Assert.True(TestGame.Logged("[LoadLevel] levelName -> episodes"));
	}

	[Fact]
	public void GarageShortOfCoinsOpensTheCoinsPopupAndBuysNothing() {
		// 2999 is one coin short of the 3000 price, and the cars counter is hidden.
		OpenMenu(2999, 1, false);
		Assert.False(Shown("cars_counter"));
		Click("garage_button");
		Click("arrow_right");
		Assert.True(Shown("car_locked") && !Shown("car_available"));

		Click("function_button");
		// With the coins popup open, the left arrow does not move the garage, so the name stays
		// EMPREROR.
		Click("arrow_left");

		Assert.True(Shown("coins_popup(Clone)"));
		Assert.Equal(MainMenuController.MenuScreen.MORE_COINS_POPUP, MainMenuController.SCREEN);
		Assert.Equal("EMPREROR", TextOf("name"));
		Assert.Equal(2999, PlayerPrefs.GetInt(GameParams.GLOBAL_COINS_NAME));
		Assert.False(PersistManager.IsCarBought("shop_hero_2"));
		Assert.True(PersistManager.CarSelected(0));
	}

	[Fact]
	public void TrophyScreenShowsTheTrophiesTicksAchievedOnesAndClearsTheCounterAndTheArrowForGood() {
		OpenMenu(400, 1, false);
		// The distance total is saved before the reload, so the trophy for 100000 m counts as
		// achieved when the menu builds.
		PlayerPrefs.SetFloat(PersistManager.TROPHY_TOTAL_VALUE_PREFIX + (int)Trophy.TrophyType.DIST, 120000f);
		PlayerPrefs.SetInt(GameParams.TROPHIES_NUM_TO_SHOW_ON_MENU, 2);
		EngineHost.LoadScene("main_menu");
		Program.Frames(0.02f);
		Assert.Equal("2", TextOf("trophy_counter_num"));
		Assert.False(Shown("endless_race_trophy"));

		Click("trophies_button");
		Assert.False(Shown("trophy_counter"));
		Assert.Equal(0, PersistManager.GetTrophiesNumToShowOnMenu());
		// Index 0 is left unused so that trophies[i] matches trophy_0i.
		GameObject[] trophies = new GameObject[4];
		for (int i = 1; i <= 3; i++) {
			trophies[i] = GameObject.Find("trophy_0" + i);
		}
		Assert.Equal("Traveler", GameUtils.FindChild(trophies[2], "title").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("Reach 100000 meters", GameUtils.FindChild(trophies[2], "desc").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("200", GameUtils.FindChild(trophies[2], "trophy_reward").GetComponent<tk2dTextMesh>().text);
		Assert.True(GameUtils.FindChild(trophies[1], "bronze").activeSelf && GameUtils.FindChild(trophies[1], "trophy_tick").activeSelf);
		// Trophy 1 shows bronze and a tick. Trophy 2 shows silver in place of bronze. Trophy 3
		// shows neither gold nor a tick.
		Assert.True(GameUtils.FindChild(trophies[2], "silver").activeSelf && !GameUtils.FindChild(trophies[2], "bronze").activeSelf);
		Assert.False(GameUtils.FindChild(trophies[3], "gold").activeSelf || GameUtils.FindChild(trophies[3], "trophy_tick").activeSelf);
		Assert.Equal(-1625f, GameObject.Find("trophy_18").transform.localPosition.y);

		Assert.True(Shown("arrow_up"));
		// Two clicks on the list remove the up arrow, and the saved scroll flag keeps the arrow
		// and the trophy counter away after a reload.
		Click("trophy_list");
		Click("trophy_list");
		Assert.False(Shown("arrow_up"));
		Assert.True(PersistManager.IsScrolledUp());
		EngineHost.LoadScene("main_menu");
		Program.Frames(0.02f);
		Assert.False(Shown("arrow_up") || Shown("trophy_counter"));
	}

	[Fact]
	public void RaceAsksForTheEpisodesInLevelMode() {
		OpenMenu(400, 5, false);
		// ENDLESS is set beforehand so the click can be seen switching the mode back to LEVELS.
		GameState.GAMEPLAY = GameState.Gameplay.ENDLESS;

		Click("1_race_button");

		Assert.Equal(GameState.Gameplay.LEVELS, GameState.GAMEPLAY);
		Assert.True(TestGame.Logged("[LoadLevel] levelName -> episodes"));
		Assert.Equal("episodes", Application.loadedLevelName);
	}

	[Fact]
	public void OnFirstPlayRaceFromTheMenuOrTheGarageAsksForGameplayAtTheLastUnlockedLevel() {
		OpenMenu(400, 3, true);
		Click("1_race_button");
		Assert.True(TestGame.Logged("[LoadLevel] levelName -> gameplay"));
		// SELECTED_LEVEL keeps the level number 3, while CURRENT_LEVEL_NUM holds 2, one less. So
		// level 1 from the garage gives 0.
		Assert.Equal(3, GameParams.SELECTED_LEVEL);
		Assert.Equal(2, GameState.CURRENT_LEVEL_NUM);

		OpenMenu(400, 1, true);
		Click("garage_button");
		Click("function_button");
		Assert.True(TestGame.Logged("[LoadLevel] levelName -> gameplay"));
		Assert.Equal(0, GameState.CURRENT_LEVEL_NUM);
	}

	[Fact]
	public void EndlessOnceUnlockedAsksForGameplayInEndlessMode() {
		OpenMenu(400, 10, false);

		Click("endless_button");

		Assert.Equal(GameState.Gameplay.ENDLESS, GameState.GAMEPLAY);
		Assert.True(TestGame.Logged("[LoadLevel] levelName -> gameplay"));
	}

	[Fact]
	public void MoreGamesAsksTheAdsForTheMoreGamesLink() {
		OpenMenu(400, 1, false);

		Click("more_games_button");

		Assert.True(TestGame.Logged("[Adunion] linkTo moregame"));
	}
}
