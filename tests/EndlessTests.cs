using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static RaceTest;

/// <summary>
/// Endless mode: unlocked when level 10 opens, entered from the main menu's endless button, ended by
/// a crash or a bust on the endless-failed screen that pays the run and keeps the best distance.
/// </summary>
public class EndlessTests {

	/// <summary>
	/// Boots the splash and the main menu (last unlocked level 10, so endless is open) as a returning
	/// player and clicks the endless button; the race starts with the shop, its traffic held back.
	/// </summary>
	private static void EnterEndless(int best, int seed, bool purchased = false) {
		TestGame.Reset();
		PlayerPrefs.SetInt(GameParams.FIRST_PLAY_NAME, 0);
		PlayerFlowManager.ArmorTutorialDone();
		PlayerPrefs.SetInt(GameParams.LAST_LEVEL_UNLOCKED_NAME, 10);
		PlayerPrefs.SetInt(GameParams.ENDLESS_BEST_DISTANCE_NAME, best);
		PlayerPrefs.SetInt(PersistManager.GAME_COUNT_NAME, 1);
		PlayerPrefs.SetInt(GameParams.ANY_PURCHASE_DONE_NAME, purchased ? 1 : 0);
		MainMenuController.SCREEN = MainMenuController.MenuScreen.MAIN_MENU;
		// As a new program has them, whatever a former level left.
		GameState.TUTORIAL_ACTIVE = false;
		GameState.CURRENT_LEVEL_NUM = 0;
		GameState.CURRENT_HERO_MAX_SPEED = 0f;
		EngineHost.LoadScene("splash");
		Program.Frames(1.1f);
		UnityEngine.Random.InitState(seed);
		Assert.True(Program.Click("endless_button"));
		Program.Frames(0.1f);
		Assert.Equal("gameplay", Application.loadedLevelName);
		Spawner.SpawnItems = false;
	}

	private static bool Counted() {
		return Until(() => Shown("endless_failed(Clone)/buttons") != null, 6f);
	}

	[Fact]
	public void CompletingLevelNineOpensLevelTenAndEndlessWhosePopupSlidesAwayToTheEpisodes() {
		LoadLevel(9);
		PlayerPrefs.SetInt(GameParams.LAST_LEVEL_UNLOCKED_NAME, 9);
		Race();
		Program.Frames(5.2f);
		GameState.MAFIA_CAR_KILLED = 5;
		Assert.True(Until(() => Shown("next_level_button") != null, 12f));
		Assert.False(PersistManager.EndlessUnlocked());

		Assert.True(Program.Click("next_level_button"));
		Assert.Equal(10, PersistManager.GetLastLevelUnlocked());
		Assert.True(PersistManager.EndlessUnlocked());
		Assert.NotNull(Shown("anchor_middle_center/endless_unlocked(Clone)"));
		Program.Frames(2.5f);
		Assert.Equal("gameplay", Application.loadedLevelName);
		Assert.True(Until(() => Application.loadedLevelName == "episodes", 1.5f));

		// Replayed once endless is open, level 9 goes straight on to the episodes.
		LoadLevel(9);
		PlayerPrefs.SetInt(GameParams.LAST_LEVEL_UNLOCKED_NAME, 10);
		PersistManager.UnlockEndless();
		Race();
		Program.Frames(5.2f);
		GameState.MAFIA_CAR_KILLED = 5;
		Assert.True(Until(() => Shown("next_level_button") != null, 12f));
		Assert.True(Program.Click("next_level_button"));
		Assert.Null(Shown("endless_unlocked(Clone)"));
		Assert.Equal("episodes", Application.loadedLevelName);
	}

	/// <summary>
	/// The level goals are left out: no mafia or bank car meter, no finish line. Before level 19 is
	/// open the road is episode 1 or 2 at random, then any of the three. Every special car and the
	/// diamonds come, police and mafia cars more often with each 1500 m; the car keeps to its top speed.
	/// </summary>
	[Fact]
	public void AnEndlessRaceHasNoCarMetersNorFinishLineARandomRoadAndTrafficThatGrowsWithTheDistance() {
		EnterEndless(0, seed: 4);
		Assert.Null(Shown("gp_mafiacar_meter"));
		Assert.Null(Shown("gp_bankcar_meter"));
		Assert.Null(Shown("main_camera/finish_line"));
		Assert.NotNull(Shown("gp_dist_meter"));
		Assert.NotNull(Shown("before_start_shop(Clone)"));
		Assert.Equal("5", TextOf("race_counter/count_value"));
		Assert.Single(Enumerable.Range(1, 3), i => Shown("route_camera/episode_" + i) != null);
		Assert.Equal(GameState.State.GAME_STATE_PREPARE, GameState.CURRENT_STATE);

		Assert.Equal(15f, SpawnParams.SPAWN_POLICE_CAR_TIME);
		Assert.Equal(8f, SpawnParams.SPAWN_MAFIA_CAR_TIME);
		Spawner.SpawnItems = true;
		GameState.CURRENT_DISTANCE = 4500;
		Program.Frames(0.02f);
		Assert.Equal(3, SpawnParams.ENDLESS_DIFFICULTY_LEVEL);
		Assert.Equal(12f, SpawnParams.SPAWN_POLICE_CAR_TIME);
		Assert.Equal(5f, SpawnParams.SPAWN_MAFIA_CAR_TIME);
		GameState.CURRENT_DISTANCE = 30000;
		Program.Frames(0.02f);
		Assert.Equal(5f, SpawnParams.SPAWN_POLICE_CAR_TIME);
		Assert.Equal(4f, SpawnParams.SPAWN_MAFIA_CAR_TIME);

		GameState.HERO_IMMORTAL = true;
		HashSet<string> seen = new HashSet<string>();
		for (int i = 0; i < 80; i++) {
			Program.Frames(0.5f);
			seen.UnionWith(Cars().Select(car => car.CarTypeValue.ToString()));
			seen.UnionWith(EngineHost.ActiveObjects().Where(go => go.GetComponent<DiamondController>() != null).Select(go => go.tag));
		}
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);
		Assert.Subset(seen, new HashSet<string> { "NORMAL_CAR", "MAFIA_CAR", "BANK_CAR", "POLICE_CAR", "diamond" });

		GameState.HERO_SPEED_Y = 700f;
		Program.Frames(1.1f);
		Assert.Equal(640f, GameState.HERO_SPEED_Y);

		HashSet<GameState.Road> roads = new HashSet<GameState.Road>();
		for (int i = 0; i < 100; i++) {
			RoadComposer.SetCurrentRoad();
			roads.Add(GameState.CURRENT_ROUTE);
		}
		Assert.Equal(new HashSet<GameState.Road> { GameState.Road.EPISODE_1, GameState.Road.EPISODE_2 }, roads);
		PersistManager.SetNewLevelUnlocked(19);
		for (int i = 0; i < 100; i++) {
			RoadComposer.SetCurrentRoad();
			roads.Add(GameState.CURRENT_ROUTE);
		}
		Assert.Equal(3, roads.Count);
	}

	/// <summary>
	/// The run's coins and diamonds (3 coins each) go into the balance at once; the screen then counts
	/// them and the distance, turns the diamonds into coins, flies the coins to the meter with the
	/// "gamegift" interstitial, and keeps a distance over the best with its badge and a menu count.
	/// </summary>
	[Fact]
	public void AfterACrashAndARefusedReviveTheRunIsPaidCountedAndANewBestIsKeptForTheMenu() {
		EnterEndless(100, seed: 1);
		Program.Frames(5.2f);
		GameState.COINS_COLLECTED = 12;
		GameState.DIAMONDS_COLLECTED = 2;
		SpawnCar(HeroLaneIndex, 200f, CarType.NORMAL_CAR);
		Assert.True(Until(() => Shown("revive(Clone)") != null, 10f));
		Assert.True(Program.Click("no_thanks_button"));

		Assert.Equal(400 + 18, PersistManager.GetGlobalTrashCurrency());
		Assert.NotNull(Shown("endless_failed(Clone)/wrecked"));
		Assert.Null(Shown("endless_failed(Clone)/busted"));
		Assert.Null(Shown("currency_meter(Clone)"));
		Assert.Equal(100, PersistManager.GetEndlessBestDistance());
		Program.Frames(0.02f);
		Assert.Equal(GameController.GameScreen.NON_BACK_MENU, GameController.SCREEN);
		Assert.Equal("", TextOf("distance/distance_value"));

		Assert.True(Counted());
		int distance = GameState.CURRENT_DISTANCE;
		Assert.True(distance > 100);
		Assert.Equal("" + distance, TextOf("distance/distance_value"));
		Assert.Equal("18", TextOf("coins/coins_value"));
		Assert.Null(Shown("endless_failed(Clone)/diamonds"));
		Assert.Equal("418", TextOf("currency_meter(Clone)/trash_currency_value"));
		Assert.Equal(distance, PersistManager.GetEndlessBestDistance());
		Assert.NotNull(Shown("distance/best_distance_badge"));
		Assert.Equal(1, PersistManager.GetTrophiesNumToShowOnMenu());
		Assert.True(TestGame.Logged("[Adunion] showInterstitialAd gamegift"));

		Assert.True(Program.Click("menu_button"));
		Assert.Equal("main_menu", Application.loadedLevelName);
		Program.Frames(0.02f);
		Assert.Equal("1", TextOf("trophy_counter_num"));
		Assert.Equal("" + distance, TextOf("endless_race_best_distance"));
	}

	/// <summary>
	/// A bust gets no revive offer. Short of the best, the distance leaves the best and its badge as
	/// they were; after a purchase the coins still fly but no interstitial is asked for. Restart runs
	/// endless again.
	/// </summary>
	[Fact]
	public void AfterABustShortOfTheBestTheBestStaysAndRestartRunsEndlessAgainWithNoAdAfterAPurchase() {
		EnterEndless(99999, seed: 2, purchased: true);
		Program.Frames(5.2f);
		GameState.COINS_COLLECTED = 20;
		SpawnCar(HeroLaneIndex + 1, 200f, CarType.POLICE_CAR);
		Assert.True(Until(() => GameState.GAME_RESULT == GameState.GameResult.FAIL_BUSTED, 10f));
		Program.Frames(0.1f);
		Assert.Null(Shown("revive(Clone)"));
		Assert.NotNull(Shown("endless_failed(Clone)/busted"));
		Assert.Null(Shown("endless_failed(Clone)/wrecked"));
		Assert.Equal(420, PersistManager.GetGlobalTrashCurrency());

		Assert.True(Until(() => Shown("main_camera/fanfare_coin(Clone)") != null, 6f));
		Assert.True(Counted());
		Assert.Equal("20", TextOf("coins/coins_value"));
		Assert.Equal("420", TextOf("currency_meter(Clone)/trash_currency_value"));
		Assert.Equal(99999, PersistManager.GetEndlessBestDistance());
		Assert.Null(Shown("distance/best_distance_badge"));
		Assert.Equal(0, PersistManager.GetTrophiesNumToShowOnMenu());
		Assert.False(TestGame.Logged("showInterstitialAd gamegift"));

		Assert.True(Program.Click("restart_button"));
		Program.Frames(0.1f);
		Assert.Equal("gameplay", Application.loadedLevelName);
		Assert.Equal(GameState.Gameplay.ENDLESS, GameState.GAMEPLAY);
		Assert.Null(Shown("endless_failed(Clone)"));
		Assert.Null(Shown("main_camera/finish_line"));
		Assert.NotNull(Shown("before_start_shop(Clone)"));
		Assert.Equal(0, GameState.CURRENT_DISTANCE);
	}
}
