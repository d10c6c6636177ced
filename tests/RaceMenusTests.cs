using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;
using static RaceTest;

/// <summary>
/// The screens around a race: the pre-race shop, pause, the revive offer and the level failed
/// screen, with the coins popup a short balance opens and the interstitials they ask for.
/// </summary>
public class RaceMenusTests {

	private static readonly string[] POWERUPS = { "goggle_powerup", "magnet_powerup", "antiradar_powerup" };
	private static readonly string[] ICONS = { "goggle_icon", "magnet_powerup_icon", "anti_radar_icon" };

	/// <summary>A level with the given balance and shop visits counted so far, raced from its start menu.</summary>
	private static void RaceLevel(int levelNum, int coins = 400, int shopVisits = 1) {
		LoadLevel(levelNum);
		PersistManager.AddGlobalTrashCurrency(coins - 400);
		PlayerPrefs.SetInt(GameParams.GET_POWERUPS_FOR_FREE_COUNTER_NAME, shopVisits);
		Race();
	}

	/// <summary>Leaves the shop and runs past the 1 s countdown that Exit leaves, till the car is up to speed.</summary>
	private static void ExitShop() {
		Click("exit_button");
		Program.Frames(1.1f);
		Assert.Equal(GameController.GameScreen.GAME, GameController.SCREEN);
		Assert.True(Until(() => GameState.CURRENT_STATE == GameState.State.GAME_STATE_PLAY, 2f));
	}

	/// <summary>A car in the hero's lane hits it head-on; the revive offer or the failed screen follows.</summary>
	private static void Crash() {
		SpawnCar(HeroLaneIndex, 200f, CarType.NORMAL_CAR);
		Assert.True(Until(() => Shown("revive(Clone)") != null || Shown("level_failed(Clone)") != null, 8f));
	}

	private static int Saved() {
		return PlayerPrefs.GetInt(GameParams.GLOBAL_COINS_NAME);
	}

	private static bool AdAsked(string name) {
		return TestGame.Logged("[Adunion] showInterstitialAd " + name);
	}

	[Fact]
	public void TheShopSellsEachPowerupOnceFor300ItsIconShowsInTheRaceAndExitCountsDownFromOne() {
		RaceLevel(10, coins: 1000);
		Assert.Equal(GameController.GameScreen.POWER_UP_MENU, GameController.SCREEN);
		Assert.Equal("1000", TextOf("gp_currency_meter/trash_currency_value"));
		Assert.Null(Shown("pause_button"));

		int balance = 1000;
		for (int i = 0; i < POWERUPS.Length; i++) {
			Assert.Equal("300", TextOf(POWERUPS[i] + "/item_price/item_price_value"));
			Assert.Null(Shown(POWERUPS[i] + "/item_equipped"));
			Click(POWERUPS[i]);
			balance -= 300;
			Assert.Equal(balance, Saved());
			Assert.Equal("" + balance, TextOf("gp_currency_meter/trash_currency_value"));
			Assert.Null(Shown(POWERUPS[i] + "/item_price"));
			Assert.NotNull(Shown(POWERUPS[i] + "/item_equipped"));
			Assert.NotNull(Shown(ICONS[i]));
		}
		Click("goggle_powerup");
		Assert.Equal(100, Saved());
		Assert.Equal("5", TextOf("race_counter/count_value"));

		Click("exit_button");
		Assert.Null(Shown("before_start_shop(Clone)"));
		Assert.Equal("1", TextOf("race_counter/count_value"));
		Program.Frames(1.1f);
		Assert.Null(Shown("race_counter"));
		Assert.NotNull(Shown("pause_button"));
		Program.Frames(2f);
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);
		Assert.True(GameState.GOGGLES_ACTIVE && GameState.MAGNET_POWERUP_ACTIVE && GameState.ANTIRADAR_POWERUP_ACTIVE);
		Assert.All(ICONS, icon => Assert.NotNull(Shown(icon)));
	}

	/// <summary>
	/// The visit counter is read before it is counted, so the visit that finds 10 is free; before
	/// level 7 the anti-radar is not offered.
	/// </summary>
	[Fact]
	public void EveryTenthVisitGivesThePowerupsFreeAndBeforeLevel7NoAntiRadarIsOffered() {
		RaceLevel(5, shopVisits: 9);
		Assert.NotNull(Shown("goggle_powerup/item_price"));
		Assert.Null(Shown("goggle_powerup/item_free"));
		Assert.Null(Shown("antiradar_powerup"));
		Assert.Equal(10, PersistManager.GetPowerupsForFreeCounter());

		EngineHost.LoadScene("gameplay");
		Race();
		Assert.Equal(11, PersistManager.GetPowerupsForFreeCounter());
		Assert.NotNull(Shown("magnet_powerup/item_free"));
		Assert.Null(Shown("magnet_powerup/item_price"));
		Click("goggle_powerup");
		Click("magnet_powerup");
		Assert.True(GameState.GOGGLES_ACTIVE && GameState.MAGNET_POWERUP_ACTIVE);
		Assert.Equal(400, Saved());
		Assert.Equal("400", TextOf("gp_currency_meter/trash_currency_value"));
	}

	/// <summary>
	/// Short of coins, a powerup opens the coins popup on its bundles with time stopped, the shop
	/// hidden and the countdown held; closing it brings the shop back, and coins bought there pay
	/// for the powerup and turn the interstitials off.
	/// </summary>
	[Fact]
	public void ShortOfCoinsTheShopOpensTheBuyScreenAndComesBackWithTheCoinsBoughtThere() {
		RaceLevel(10, coins: 100);
		GameParams.GAME_COUNT = 5;
		Assert.Equal(Color.red, Shown("magnet_powerup/item_price/item_price_value").GetComponent<tk2dTextMesh>().color);

		Click("magnet_powerup");
		Assert.NotNull(Shown("coins_popup(Clone)/screen_2"));
		Assert.Null(Shown("coins_popup(Clone)/screen_1"));
		Assert.Null(Shown("before_start_shop(Clone)"));
		Assert.Equal(0f, Time.timeScale);
		Program.Frames(2f);
		Assert.Equal("5", TextOf("race_counter/count_value"));
		Click("screen_2/back_button");
		Assert.Null(Shown("coins_popup(Clone)"));
		Assert.NotNull(Shown("before_start_shop(Clone)"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameState.MAGNET_POWERUP_ACTIVE);
		Assert.Equal(100, Saved());

		Click("magnet_powerup");
		Unibiller.PayNextPurchaseForTest();
		Click("bundle_1");
		Assert.Equal(3100, Saved());
		Click("play_button");
		Assert.Equal("3100", TextOf("gp_currency_meter/trash_currency_value"));
		Click("magnet_powerup");
		Assert.True(GameState.MAGNET_POWERUP_ACTIVE);
		Assert.Equal(2800, Saved());

		ExitShop();
		Click("pause_button");
		Assert.NotNull(Shown("pause_menu(Clone)"));
		Assert.False(TestGame.Logged("showInterstitialAd"));
	}

	[Fact]
	public void PauseStopsTheRaceUnderItsMenuResumeRacesOnAndTheMenuButtonLeavesForTheEpisodes() {
		RaceLevel(10);
		GameParams.GAME_COUNT = 4;
		ExitShop();
		Program.Frames(1f);

		Click("pause_button");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, Time.fixedDeltaTime);
		Assert.Equal(GameState.State.GAME_STATE_PAUSED, GameState.CURRENT_STATE);
		Assert.Null(Shown("pause_button"));
		Assert.True(AdAsked("gamepause"));
		int distance = GameState.CURRENT_DISTANCE;
		Program.Frames(1f);
		Assert.Equal(0f, Shown("pause_menu(Clone)").transform.localPosition.x);
		Assert.Equal(distance, GameState.CURRENT_DISTANCE);

		Click("resume_button");
		Assert.Null(Shown("pause_menu(Clone)"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime);
		Assert.Equal(GameController.GameScreen.GAME, GameController.SCREEN);
		Program.Frames(0.5f);
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);
		Assert.True(GameState.CURRENT_DISTANCE > distance + 10);
		Assert.NotNull(Shown("pause_button"));

		// The back key reaches GameController.BackPressed through TouchController.
		EngineHost.KeyDown(KeyCode.Escape);
		Program.Frames(0.1f);
		Click("menu_button");
		Assert.Equal("episodes", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime);
	}

	/// <summary>The back key for one frame, where it must not pause.</summary>
	private static void BackIgnored(GameController.GameScreen screen) {
		Assert.Equal(screen, GameController.SCREEN);
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Frame();
		Assert.Equal(screen, GameController.SCREEN);
		int menus = screen == GameController.GameScreen.PAUSE_MENU ? 1 : 0;
		Assert.Equal(menus, EngineHost.ActiveObjects().Count(go => go.GetComponent<PauseMenuController>() != null));
	}

	/// <summary>
	/// A second pause, by a tap in the frame that opened the menu or by the back key on it, adds
	/// nothing; the back key does nothing on the start menu, shop, revive offer and failed screen
	/// either. Up to the third launch the pause asks for no interstitial.
	/// </summary>
	[Fact]
	public void ASecondPauseAndTheBackKeyOutsideTheRaceDoNothing() {
		LoadLevel(10);
		GameParams.GAME_COUNT = 3;
		Program.Frames(4f);
		BackIgnored(GameController.GameScreen.NON_BACK_MENU);
		Click("race_button");
		BackIgnored(GameController.GameScreen.POWER_UP_MENU);
		Spawner.SpawnItems = false;
		ExitShop();

		tk2dUIItem pause = Shown("pause_button").GetComponent<tk2dUIItem>();
		pause.Click();
		pause.Click();
		BackIgnored(GameController.GameScreen.PAUSE_MENU);
		Assert.Equal(GameState.State.GAME_STATE_PAUSED, GameState.CURRENT_STATE);
		Assert.False(TestGame.Logged("showInterstitialAd"));
		Click("resume_button");

		Crash();
		BackIgnored(GameController.GameScreen.REVIVE_MENU);
		Click("no_thanks_button");
		BackIgnored(GameController.GameScreen.NON_BACK_MENU);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ReviveCosts400Then800RestoresFullArmorWithAFewSecondsOfImmunityAndItsBarRunsOutToTheFailedScreen() {
		LoadLevel(10, car: 2);
		PersistManager.AddGlobalTrashCurrency(1100);
		Race();
		ExitShop();

		Crash();
		Program.Frames(1f);
		Assert.Equal(GameController.GameScreen.REVIVE_MENU, GameController.SCREEN);
		Assert.Equal("400", TextOf("revive_button/item_price_value"));
		Assert.Equal("1500", TextOf("currency_meter(Clone)/trash_currency_value"));
		Click("revive_button");
		Spawner.SpawnItems = false;
		Assert.Null(Shown("revive(Clone)"));
		Assert.Null(Shown("currency_meter(Clone)"));
		Assert.Equal(1100, Saved());
		Assert.Equal(6, GameState.CURRENT_ARMOR);
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);
		Assert.Equal(HeroState.HERO_RACING, HeroController.HERO_STATE);
		Assert.NotNull(Shown("pause_button"));

		// The car it crashed into is still exploding.
		SpawnCar(HeroLaneIndex, 0f, CarType.NORMAL_CAR);
		CarController car = Cars().Single(c => !c.Destroying);
		Assert.True(Until(() => car.transform.position.y < GameState.HERO_Y_POS, 3f));
		Assert.True(GameState.HERO_IMMORTAL);
		Assert.Equal(HeroState.HERO_RACING, HeroController.HERO_STATE);
		Assert.Equal(6, Enumerable.Range(1, 6).Count(i => Shown("armor" + i + "/armor_value").GetComponent<tk2dSprite>().renderer.enabled));
		Assert.True(Until(() => !GameState.HERO_IMMORTAL, 2f));

		Crash();
		Assert.Equal("800", TextOf("revive_button/item_price_value"));
		Click("revive_button");
		Assert.Equal(300, Saved());

		Spawner.SpawnItems = false;
		Program.Frames(4f);
		Crash();
		Assert.Equal("1200", TextOf("revive_button/item_price_value"));
		Program.Frames(0.7f + 6.5f);
		Assert.NotNull(Shown("revive(Clone)"));
		Program.Frames(0.3f);
		Assert.Null(Shown("revive(Clone)"));
		Assert.NotNull(Shown("level_failed(Clone)/wrecked"));
	}

	/// <summary>
	/// Short of coins, Revive opens the coins popup on its bundles; the offer hides with its bar
	/// held and comes back full, and with coins bought there a double tap pays once. No thanks
	/// fails the run.
	/// </summary>
	[Fact]
	public void ShortOfCoinsReviveOpensTheBuyScreenADoubleTapPaysOnceAndNoThanksFailsTheRun() {
		RaceLevel(10, coins: 300);
		ExitShop();
		Spawner.SpawnItems = false;
		Crash();
		Program.Frames(3f);
		Assert.Equal(Color.red, Shown("revive_button/item_price_value").GetComponent<tk2dTextMesh>().color);

		Click("revive_button");
		Assert.NotNull(Shown("coins_popup(Clone)/screen_2"));
		Assert.Null(Shown("revive(Clone)"));
		Program.Frames(5f);
		Click("screen_2/back_button");
		Assert.NotNull(Shown("revive(Clone)"));
		Assert.Equal(1f, Shown("revive_value").GetComponent<tk2dClippedSprite>().ClipRect.width, 2);
		Assert.Equal(300, Saved());

		Click("revive_button");
		Unibiller.PayNextPurchaseForTest();
		Click("bundle_1");
		Click("play_button");
		Program.Frames(0.6f);
		Assert.Equal("3300", TextOf("currency_meter(Clone)/trash_currency_value"));
		Assert.NotEqual(Color.red, Shown("revive_button/item_price_value").GetComponent<tk2dTextMesh>().color);
		tk2dUIItem revive = Shown("revive_button").GetComponent<tk2dUIItem>();
		revive.Click();
		revive.Click();
		Program.Frames(0.1f);
		Assert.Equal(2900, Saved());
		Assert.Equal(1, GameState.REVIVES_IN_ROW);

		Spawner.SpawnItems = false;
		Program.Frames(4f);
		Crash();
		Click("no_thanks_button");
		Assert.Null(Shown("revive(Clone)"));
		Assert.NotNull(Shown("level_failed(Clone)"));
	}

	[Fact]
	public void LevelFailedCountsTheRunsCoinsAndDiamondsIntoTheBalanceRestartsTheLevelOrGoesToTheEpisodes() {
		RaceLevel(5);
		GameParams.GAME_COUNT = 4;
		ExitShop();
		Spawner.SpawnItems = false;
		GameState.COINS_COLLECTED = 10;
		GameState.DIAMONDS_COLLECTED = 2;
		Crash();
		Click("no_thanks_button");

		Assert.Equal(416, Saved());
		Assert.NotNull(Shown("level_failed(Clone)/wrecked"));
		Assert.Null(Shown("level_failed(Clone)/busted"));
		Assert.Equal(GameController.GameScreen.NON_BACK_MENU, GameController.SCREEN);
		Assert.True(Until(() => Shown("restart_button") != null, 5f));
		Assert.Equal("16", TextOf("coins/coins_value"));
		Assert.Equal("416", TextOf("currency_meter(Clone)/trash_currency_value"));
		Assert.True(AdAsked("gamegift"));

		Click("restart_button");
		Assert.Equal("gameplay", Application.loadedLevelName);
		Assert.True(StartLevelController.AFTER_LEVEL_FAILED);
		Program.Frames(0.1f);
		Assert.Equal("5", TextOf("start_level_menu(Clone)/level_num_value"));
		Assert.Equal(0, GameState.COINS_COLLECTED);

		Race();
		ExitShop();
		Crash();
		Click("no_thanks_button");
		Assert.Equal(416, Saved());
		Assert.True(Until(() => Shown("menu_button") != null, 5f));
		Click("menu_button");
		Assert.Equal("episodes", Application.loadedLevelName);
	}

	/// <summary>
	/// The failed screen asks for its interstitial with the coin flight (more than 10 gained) and
	/// only after level index 3 (the level failed test sees it asked); after a coins purchase it
	/// asks for none.
	/// </summary>
	[Theory]
	[InlineData(4, 20, false, false)]
	[InlineData(5, 10, false, false)]
	[InlineData(5, 20, true, false)]
	public void TheFailedScreenAsksForItsGiftInterstitialOnlyWithACoinFlightAfterLevelIndex3AndNoPurchase(int levelNum, int coins, bool bought, bool asked) {
		RaceLevel(levelNum);
		GameParams.GAME_COUNT = 5;
		ExitShop();
		Spawner.SpawnItems = false;
		GameState.COINS_COLLECTED = coins;
		Crash();
		if (bought) {
			Click("get_coins_button");
			Unibiller.PayNextPurchaseForTest();
			Click("bundle_1");
			Click("play_button");
		}
		Click("no_thanks_button");
		Assert.True(Until(() => Shown("restart_button") != null, 5f));
		Assert.Equal(asked, AdAsked("gamegift"));
	}
}
