/*
 * Boots the splash scene over a seeded save and pre-sized level and trophy tables, checks what the
 * boot has built at 0.9 s, and then, 0.2 s later, checks that the main menu was requested and the
 * game count was saved.
 */
using UnityEngine;
using Xunit;

public class SplashTests {

	[Fact]
	public void BootLoadsTheSaveBuildsLevelsAndTrophiesAndAsksForTheMainMenuAfterOneSecond() {
		TestGame.Reset();
		PlayerPrefs.SetInt(GameParams.GLOBAL_COINS_NAME, 1234);
		PlayerPrefs.SetInt(GameParams.LAST_LEVEL_UNLOCKED_NAME, 7);
		// The asserts read the last slots, 29 and 17, and expect the 1-based numbers 30 and 18
		// there.
		Level.LEVELS = new Level[30];
		Trophy.TROPHIES = new TrophyInfo[18];

		EngineHost.LoadScene("splash");
		// 0.9 s is still short of the one-second hand-off, so the splash is still the loaded
		// scene.
		Program.Frames(0.9f);

		Assert.Equal("splash", Application.loadedLevelName);
		Assert.Null(GameObject.Find("res_test"));
		Assert.Equal(480f, GScreen.width);
		Assert.Equal(30, Level.LEVELS[29].LevelNum);
		Assert.Equal(18, Trophy.TROPHIES[17].id);
		Assert.Equal(1234, GameParams.GLOBAL_TRASH_CURRENCY);
		Assert.Equal(7, GameParams.SELECTED_LEVEL);
		Assert.Equal(425.5f, GameParams.LANE_ANCHOR_POINTS[8]);
		Assert.Equal(1, GameParams.GAME_COUNT);
		Assert.True(TestGame.Logged("[SetPubParams] BANNER_ENABLED -> True"));

		Program.Frames(0.2f);

		Assert.True(TestGame.Logged("[LoadLevel] levelName -> main_menu"));
		Assert.Equal(1, PlayerPrefs.GetInt(PersistManager.GAME_COUNT_NAME));
	}
}
