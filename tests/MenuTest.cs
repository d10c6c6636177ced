using UnityEngine;
using Xunit;

/// <summary>Opens the main menu as the player reaches it, after the splash, and reads its objects by name.</summary>
public static class MenuTest {

	/// <summary>A new run whose save holds these values, on the main menu just after the splash hands over.</summary>
	public static void OpenMenu(int coins, int lastLevel, bool firstPlay, int launches = 1) {
		TestGame.Reset();
		MainMenuController.SCREEN = MainMenuController.MenuScreen.MAIN_MENU;
		GameParams.SHOW_PROMO_CAR_IN_GARAGE = false;
		InterstitialManager.CB_COUNTER_FOR_MENU = 10;
		PlayerPrefs.SetInt(GameParams.GLOBAL_COINS_NAME, coins);
		PlayerPrefs.SetInt(GameParams.LAST_LEVEL_UNLOCKED_NAME, lastLevel);
		PlayerPrefs.SetInt(GameParams.FIRST_PLAY_NAME, firstPlay ? 1 : 0);
		PlayerPrefs.SetInt(PersistManager.GAME_COUNT_NAME, launches - 1);
		EngineHost.LoadScene("splash");
		Program.Frames(1.1f);
		Assert.Equal("main_menu", Application.loadedLevelName);
	}

	public static bool Shown(string name) {
		return GameObject.Find(name) != null;
	}

	public static string TextOf(string name) {
		return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
	}
}
