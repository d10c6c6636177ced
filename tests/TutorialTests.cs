using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;
using static RaceTest;

/// <summary>
/// First-time tutorials, trophies, the like and rate prompts and the new-car offer, reached as the
/// player reaches them: from the main menu's race button with only the flags a save would hold.
/// </summary>
public class TutorialTests {

	/// <summary>
	/// A save with levels up to LAST open (first play is over from level 2 on) and the given flow
	/// tutorials done; the menu's race button then goes to level 1 on first play, else through the
	/// episodes to the last open level.
	/// </summary>
	private static void Enter(int last, bool armorDone, params int[] done) {
		TestGame.Reset();
		if (last > 1) {
			PlayerPrefs.SetInt(GameParams.FIRST_PLAY_NAME, 0);
			PlayerPrefs.SetInt(GameParams.LAST_LEVEL_UNLOCKED_NAME, last);
		}
		foreach (int tutorial in done) {
			PlayerFlowManager.FlowTutorialDone(tutorial);
		}
		if (armorDone) {
			PlayerFlowManager.ArmorTutorialDone();
		}
		// What a new program starts with, whatever a former test left.
		MainMenuController.SCREEN = MainMenuController.MenuScreen.MAIN_MENU;
		GameParams.SHOW_PROMO_CAR_IN_GARAGE = false;
		CarController.TUTORIAL_BANKCAR_FLAG_0 = false;
		CarController.TUTORIAL_BANKCAR_FLAG_1 = false;
		GameState.INCREMENT_SPEED = true;
		GameState.INCREMENT_DISTANCE = true;
		StartLevelController.AFTER_LEVEL_FAILED = false;
		UnityEngine.Random.InitState(last);
		EngineHost.LoadScene("splash");
		Program.Frames(1.1f);
		Click("1_race_button");
		if (last > 1) {
			Program.Frames(1f);
			Click("ep_1_level_" + last + "/selected");
		}
		Assert.True(Until(() => Application.loadedLevelName == "gameplay", 2f));
		EngineHost.Frame();
	}

	private static void ToScene(string name) {
		Assert.True(Until(() => Application.loadedLevelName == name, 3f), "no scene " + name);
		EngineHost.Frame();
	}

	/// <summary>Races level 1 from its start menu and drives it to its 800 m goal.</summary>
	private static void WinLevel1() {
		Race();
		Program.Frames(3.2f);
		GameState.CURRENT_DISTANCE = 790;
		Assert.True(Until(() => GameState.GAME_RESULT == GameState.GameResult.SUCCESS, 3f));
	}

	/// <summary>From the completed screen through the episodes back into level 1.</summary>
	private static void ReplayLevel1() {
		Assert.True(Until(() => Shown("next_level_button") != null, 8f));
		Click("next_level_button");
		ToScene("episodes");
		Click("ep_1_level_1/unlocked");
		Program.Frames(0.8f);
		Click("ep_1_level_1/selected");
		ToScene("gameplay");
	}

	private static bool Pips(int shown) {
		return Enumerable.Range(1, 10).Count(i => Shown("armor" + i + "/armor_value") != null && Shown("armor" + i + "/armor_value").GetComponent<tk2dSprite>().renderer.enabled) == shown;
	}

	/// <summary>
	/// Each touch tells the lesson which half was touched and steers too; touching one side twice does
	/// not end it. The armor stays hidden until the lesson ends.
	/// </summary>
	[Fact]
	public void OnFirstPlayTheCarDrivesAtOnceAndATurnEachWayEndsTheSteeringLessonThenLevel1CanBeWon() {
		Enter(1, true);

		Assert.True(GameState.TUTORIAL_ACTIVE);
		Assert.NotNull(Shown("main_camera/hero_1(Clone)"));
		Assert.NotNull(Shown("tutorial_0(Clone)"));
		Assert.Null(Shown("anchor_upper_right/armor"));
		Assert.Null(Shown("start_level_menu(Clone)"));
		Program.Frames(2.1f);
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);

		Tap(100f);
		Program.Frames(1f);
		Tap(100f);
		Program.Frames(1f);
		Assert.Equal(3, GameState.HERO_LANE_POS);
		Assert.True(GameState.TUTORIAL_ACTIVE);
		Assert.Null(Shown("start_level_menu(Clone)"));

		Tap(400f);
		Assert.False(GameState.TUTORIAL_ACTIVE);
		Assert.Null(Shown("tutorial_0(Clone)"));
		Assert.NotNull(Shown("start_level_menu(Clone)"));
		Assert.Equal(GameState.State.GAME_STATE_LEVEL_INFO, GameState.CURRENT_STATE);
		Assert.Equal(1, PlayerPrefs.GetInt(GameParams.TUTORIAL_DONE_PREFIX_NAME + 0));
		Assert.NotNull(Shown("anchor_upper_right/armor"));
		Assert.True(Pips(2));

		WinLevel1();
		Assert.False(PlayerFlowManager.IsFirstPlay());
		Assert.True(PlayerFlowManager.IsFlowTutorialDone(0));
		Assert.NotNull(Shown("level_completed(Clone)"));
	}

	/// <summary>
	/// The car stops in the top quarter with speed and distance frozen; the kill does not count for
	/// the level, and the lesson is saved only when level 3 is won.
	/// </summary>
	[Fact]
	public void OnLevel3AMafiaCarStopsAheadAndItsKillOpensTheStartMenuTheLessonSavedOnceTheLevelIsWon() {
		Enter(3, true, 3);

		CarController mafia = Cars().Single();
		Assert.Equal(CarType.MAFIA_CAR, mafia.CarTypeValue);
		Assert.Null(Shown("rocket_button"));
		Assert.True(Until(() => Shown("tutorial_rocket(Clone)") != null, 8f));
		float y = mafia.transform.position.y;
		Program.Frames(1f);
		Assert.Equal(y, mafia.transform.position.y);
		Assert.True(y <= 600f);
		Assert.Equal(0, GameState.CURRENT_DISTANCE);
		Assert.NotNull(Shown("rocket_button/rocket_glow"));

		Click("rocket_button");
		Assert.Null(Shown("tutorial_rocket(Clone)"));
		Assert.True(Until(() => !mafia.gameObject.activeSelf, 3f));
		Assert.Null(Shown("start_level_menu(Clone)"));
		Assert.True(Until(() => Shown("start_level_menu(Clone)") != null, 1.6f));
		Assert.False(GameState.TUTORIAL_ACTIVE);
		Assert.Equal(0, GameState.MAFIA_CAR_KILLED);
		Assert.False(PlayerFlowManager.IsFlowTutorialDone(1));

		Race();
		Click("exit_button");
		Program.Frames(1.2f);
		GameState.MAFIA_CAR_KILLED = 2;
		Assert.True(Until(() => GameState.GAME_RESULT == GameState.GameResult.SUCCESS, 3f));
		Assert.True(PlayerFlowManager.IsFlowTutorialDone(1));
	}

	/// <summary>
	/// GameState.ResetGameState clears TUTORIAL_ACTIVE: left set by the pause menu, the next level
	/// never checked its goal and offered no revive.
	/// </summary>
	[Fact]
	public void LeavingTheRocketLessonThroughThePauseMenuLeavesTheNextLevelWinnable() {
		Enter(3, true, 3);
		Program.Frames(1f);
		Click("pause_button");
		Click("menu_button");
		ToScene("episodes");
		Click("ep_1_level_1/unlocked");
		Program.Frames(0.8f);
		Click("ep_1_level_1/selected");
		ToScene("gameplay");

		WinLevel1();
		Assert.False(PlayerFlowManager.IsFlowTutorialDone(1));
	}

	/// <summary>
	/// Touches are ignored while the lesson shows; the bank car hit ends it without counting as a
	/// robbery.
	/// </summary>
	[Fact]
	public void OnLevel5BankCarsStopAheadTheLessonsButtonComesAfter3sLetsThemGoAndHittingOneOpensTheStartMenu() {
		Enter(5, true, 1, 3);

		Assert.Equal(9, Cars().Count(car => car.CarTypeValue == CarType.BANK_CAR));
		Assert.True(Until(() => Shown("tutorial_bank(Clone)") != null, 8f));
		Assert.Equal(GameState.State.GAME_STATE_FREEZE_BUT_MOVING, GameState.CURRENT_STATE);
		Assert.Null(Shown("ok_button"));
		Assert.Null(Shown("pause_button"));
		Tap(100f);
		Assert.Equal(5, GameState.HERO_LANE_POS);
		Program.Frames(2.8f);
		Assert.Null(Shown("ok_button"));
		float y = Cars().First().transform.position.y;
		Program.Frames(0.2f);
		Assert.NotNull(Shown("tutorial_bank(Clone)/ok_button"));
		Assert.Equal(y, Cars().First().transform.position.y);

		Click("ok_button");
		Assert.Null(Shown("tutorial_bank(Clone)"));
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);
		Program.Frames(0.2f);
		Assert.True(Cars().First().transform.position.y < y);
		Tap(100f);
		Assert.Equal(4, GameState.HERO_LANE_POS);
		Assert.True(Until(() => Shown("start_level_menu(Clone)") != null, 6f));
		Assert.Equal(0, GameState.BANK_CAR_ROBBED);
		Assert.True(PlayerFlowManager.IsFlowTutorialDone(2));
		Assert.False(GameState.TUTORIAL_ACTIVE);
	}

	/// <summary>
	/// Level 2's shop offers the goggles alone, then the magnet, both free, with no exit and no
	/// balance; level 8's offers the anti-radar free beside the priced goggles and magnet. The
	/// countdown waits for the take, then runs 3 s while the shop closes.
	/// </summary>
	[Fact]
	public void TheShopLessonsGiveGogglesThenMagnetAndLaterTheAntiRadarFreeAndTakingThemStartsTheCountdown() {
		Enter(2, true);
		Race();
		Assert.NotNull(Shown("goggle_powerup/tutorial_glow"));
		Assert.NotNull(Shown("goggle_powerup/item_free"));
		Assert.Null(Shown("goggle_powerup/item_price"));
		Assert.Null(Shown("magnet_powerup"));
		Assert.Null(Shown("antiradar_powerup"));
		Assert.Null(Shown("exit_button"));
		Assert.Null(Shown("gp_currency_meter"));
		Assert.NotNull(Shown("powerups_tutorial(Clone)/goggles"));
		Program.Frames(2f);
		Assert.Null(Shown("race_counter"));
		Assert.Equal(GameState.State.GAME_STATE_LEVEL_INFO, GameState.CURRENT_STATE);

		Click("goggle_powerup");
		Assert.True(GameState.GOGGLES_ACTIVE);
		Assert.Null(Shown("goggle_powerup/tutorial_glow"));
		Assert.NotNull(Shown("magnet_powerup/tutorial_glow"));
		Assert.NotNull(Shown("magnet_powerup/item_free"));
		Assert.NotNull(Shown("powerups_tutorial(Clone)/magnet"));
		Assert.Null(Shown("powerups_tutorial(Clone)/goggles"));
		Assert.False(PlayerFlowManager.IsFlowTutorialDone(3));

		Click("magnet_powerup");
		Assert.True(GameState.MAGNET_POWERUP_ACTIVE);
		Assert.True(PlayerFlowManager.IsFlowTutorialDone(3));
		Assert.Equal(GameState.State.GAME_STATE_PREPARE, GameState.CURRENT_STATE);
		Assert.Equal("3", TextOf("count_value"));
		Assert.Null(Shown("powerups_tutorial(Clone)"));
		Program.Frames(1f);
		Assert.Null(Shown("before_start_shop(Clone)"));
		Assert.Equal(400, PersistManager.GetGlobalTrashCurrency());

		Enter(8, true, 1, 2, 3);
		PersistManager.AddGlobalTrashCurrency(-150);
		Race();
		Assert.NotNull(Shown("antiradar_powerup/tutorial_glow"));
		Assert.NotNull(Shown("antiradar_powerup/item_free"));
		Assert.Equal("300", TextOf("goggle_powerup/item_price/item_price_value"));
		Assert.Null(Shown("exit_button"));
		Click("goggle_powerup");
		Assert.False(GameState.GOGGLES_ACTIVE);
		Assert.NotNull(Shown("coins_popup(Clone)"));
		Click("back_button");
		Assert.NotNull(Shown("before_start_shop(Clone)"));

		Click("antiradar_powerup");
		Assert.True(GameState.ANTIRADAR_POWERUP_ACTIVE);
		Assert.True(PlayerFlowManager.IsFlowTutorialDone(4));
		Assert.Equal(250, PersistManager.GetGlobalTrashCurrency());
		Assert.Equal("3", TextOf("count_value"));
		Program.Frames(1.4f);
		Assert.NotNull(Shown("before_start_shop(Clone)"));
		Program.Frames(0.2f);
		Assert.Null(Shown("before_start_shop(Clone)"));
	}

	/// <summary>The lesson freezes the race 3 s, with the armor over the fader.</summary>
	[Fact]
	public void TheFirstSideHitShowsTheArmorLessonAndRefillsTheArmorOnceSavedAsDone() {
		Enter(4, false, 1, 3);
		Race();
		Program.Frames(5.2f);

		SideHit();
		Assert.Equal(GameState.State.GAME_STATE_FREEZE_BUT_MOVING, GameState.CURRENT_STATE);
		Assert.NotNull(Shown("anchor_upper_right/tutorial_armor(Clone)"));
		Assert.Equal(2, GameState.CURRENT_ARMOR);
		Assert.True(Pips(2));
		Assert.Equal(1, PlayerPrefs.GetInt(GameParams.ARMOR_TUTORIAL_NAME));
		Assert.Null(Shown("pause_button"));
		Program.Frames(2.6f);
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);
		Assert.Null(Shown("tutorial_armor(Clone)"));
		Assert.NotNull(Shown("pause_button"));

		SideHit();
		Assert.Equal(1, GameState.CURRENT_ARMOR);
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);
		Assert.Null(Shown("tutorial_armor(Clone)"));
	}

	/// <summary>
	/// Totals of 49,990 m and 3,999 coins: level 1's 800 m and a coin cross the first distance and
	/// coins trophies, shown one after the other, their 100 each added to the run's coins. The next
	/// win crosses nothing new.
	/// </summary>
	[Fact]
	public void TrophiesCrossedByARunPopUpOnceAddTheirRewardAndAreCountedOnTheMenuAndMarkedOnTheTrophyScreen() {
		LoadLevel(1);
		PersistManager.AppendTrophyTotalValue(49990f, Trophy.TrophyType.DIST);
		PersistManager.AppendTrophyTotalValue(3999f, Trophy.TrophyType.COINS);
		Race();
		Program.Frames(3.2f);
		GameState.COINS_COLLECTED = 1;
		GameState.CURRENT_DISTANCE = 790;

		Assert.True(Until(() => Shown("trophy_achieved(Clone)") != null, 3f));
		Assert.Equal("Tourist", TextOf("trophy_achieved(Clone)/title"));
		Assert.Equal("100", TextOf("trophy_achieved(Clone)/trophy_reward"));
		Assert.Null(Shown("level_completed(Clone)"));
		Assert.True(Until(() => TextOf("trophy_achieved(Clone)/title") == "Penny catcher", 4f));
		Assert.Equal(101, GameState.COINS_COLLECTED);
		Assert.True(Until(() => Shown("level_completed(Clone)") != null, 4f));
		Assert.Equal(201, GameState.COINS_COLLECTED);
		Assert.Equal(400 + 201 + 10, PersistManager.GetGlobalTrashCurrency());
		Assert.Equal(2, PersistManager.GetTrophiesNumToShowOnMenu());

		ReplayLevel1();
		WinLevel1();
		Program.Frames(0.1f);
		Assert.NotNull(Shown("level_completed(Clone)"));
		Assert.Equal(2, PersistManager.GetTrophiesNumToShowOnMenu());
		Assert.True(Until(() => Shown("next_level_button") != null, 8f));
		Click("next_level_button");
		ToScene("episodes");
		Click("back_button");
		ToScene("main_menu");
		Assert.Equal("2", TextOf("trophy_counter_num"));
		Assert.NotNull(Shown("trophy_01/trophy_tick"));
		Assert.NotNull(Shown("trophy_04/trophy_tick"));
		Assert.Null(Shown("trophy_02/trophy_tick"));
		Click("trophies_button");
		Assert.Null(Shown("trophy_counter"));
	}

	/// <summary>
	/// After a revive the second failure checks the trophies again: only the distance driven since the
	/// first counts, so 48,800 m and a run of under 1,200 m stay below the 50,000 m trophy.
	/// </summary>
	[Fact]
	public void ARevivedRunAddsItsDistanceToTheTrophyTotalOnce() {
		LoadLevel(4);
		PersistManager.AppendTrophyTotalValue(48800f, Trophy.TrophyType.DIST);
		Race();
		Program.Frames(5.2f);
		GameState.CURRENT_DISTANCE = 500;
		SpawnCar(HeroLaneIndex, 200f, CarType.NORMAL_CAR);
		Assert.True(Until(() => Shown("revive(Clone)") != null, 10f));
		Click("revive_button");
		Program.Frames(3.6f);
		SpawnCar(HeroLaneIndex, 200f, CarType.NORMAL_CAR);
		Assert.True(Until(() => GameState.GAME_RESULT == GameState.GameResult.FAIL_DESTROY, 10f));

		Assert.InRange(GameState.CURRENT_DISTANCE, 600, 1150);
		Assert.Equal(48800f + GameState.CURRENT_DISTANCE, PersistManager.GetTrophyTotalValue(Trophy.TrophyType.DIST));
		Assert.Null(Shown("trophy_achieved(Clone)"));
		Assert.Equal(0, PersistManager.GetTrophiesNumToShowOnMenu());
	}

	/// <summary>
	/// Each prompt comes on the fourth win since the last (the counter is saved at 3 before each win)
	/// and takes the completed screen's place until it closes: like, rate, like again after a "later",
	/// then none once both are given.
	/// </summary>
	[Fact]
	public void EveryFourthWinAsksForALikeOrARatingInTurnUntilBothAreGivenAndOnlyTheLikePays() {
		LoadLevel(1);
		PlayerPrefs.SetInt(GameParams.LIKE_RATE_COUNTER_NAME, 3);
		WinLevel1();
		Assert.NotNull(Shown("like_us(Clone)"));
		Assert.Equal("300", TextOf("likeus_reward_value"));
		Assert.Null(Shown("level_completed(Clone)"));
		Assert.Equal(0, PersistManager.GetLikeRateCounter());
		Program.Frames(1f);
		Click("like_us(Clone)/later_button");
		Assert.NotNull(Shown("level_completed(Clone)"));
		Assert.False(PersistManager.IsGameplayLikeGiven());
		Assert.Equal(410, PersistManager.GetGlobalTrashCurrency());

		ReplayLevel1();
		PlayerPrefs.SetInt(GameParams.LIKE_RATE_COUNTER_NAME, 3);
		WinLevel1();
		Program.Frames(1f);
		Click("rate_button");
		Assert.True(TestGame.Logged("[Adunion] linkTo gamescore"));
		Assert.True(PersistManager.IsRateGiven());
		Assert.NotNull(Shown("level_completed(Clone)"));
		Assert.Equal(410, PersistManager.GetGlobalTrashCurrency());

		ReplayLevel1();
		PlayerPrefs.SetInt(GameParams.LIKE_RATE_COUNTER_NAME, 3);
		WinLevel1();
		Program.Frames(1f);
		Click("like_button");
		Assert.True(TestGame.Logged("[Application] OpenURL " + GameParams.FAN_PAGE_LINK));
		Assert.True(PersistManager.IsGameplayLikeGiven());
		Assert.Equal(710, PersistManager.GetGlobalTrashCurrency());

		ReplayLevel1();
		PlayerPrefs.SetInt(GameParams.LIKE_RATE_COUNTER_NAME, 3);
		WinLevel1();
		Assert.NotNull(Shown("level_completed(Clone)"));
		Assert.Null(Shown("like_us(Clone)"));
		Assert.Null(Shown("rate_us(Clone)"));
	}

	/// <summary>
	/// The garage sets the promo price to half the second car's 3000, and a win that leaves 1500
	/// brings the offer; its button opens the garage on that car at 1500. The back key can't close it.
	/// </summary>
	[Fact]
	public void AfterAWinWith1500TheOfferOpensTheGarageOnTheSecondCarAtItsPromoPrice() {
		LoadLevel(1);
		Assert.Equal(1500, GameParams.NEW_CAR_02_PROMO_PRIZE);
		PersistManager.AddGlobalTrashCurrency(1090);
		WinLevel1();
		Assert.True(Until(() => Shown("next_level_button") != null, 8f));
		Click("next_level_button");
		Assert.NotNull(Shown("car_offer(Clone)"));
		Assert.True(PersistManager.NewCarOfferPopupShown());
		Assert.False(TestGame.Logged("[LoadLevel] levelName -> episodes"));
		EngineHost.KeyDown(KeyCode.Escape);
		Program.Frames(1f);
		Assert.NotNull(Shown("car_offer(Clone)/show_button"));

		Click("show_button");
		ToScene("main_menu");
		Program.Frames(1f);
		Assert.Equal(MainMenuController.MenuScreen.CARS, MainMenuController.SCREEN);
		Assert.Equal("EMPREROR", TextOf("shop/name"));
		Assert.Equal("1500", TextOf("vehicle_price"));
		Assert.NotNull(Shown("discount_badge"));
		Click("function_button");
		Assert.True(PersistManager.IsCarBought("shop_hero_2"));
		Assert.Equal(0, PersistManager.GetGlobalTrashCurrency());
		GameParams.SHOW_PROMO_CAR_IN_GARAGE = false;
	}

	/// <summary>A win leaving 1499, an offer once shown, or the car owned: the episodes load instead.</summary>
	[Theory]
	[InlineData(1089, false, false)]
	[InlineData(5000, true, false)]
	[InlineData(5000, false, true)]
	public void NoOfferShortOfThePromoPriceOnceShownOrWithTheCarOwned(int added, bool shown, bool owned) {
		LoadLevel(1);
		PersistManager.AddGlobalTrashCurrency(added);
		if (shown) {
			PersistManager.ShowNewCarOfferPopup();
		}
		if (owned) {
			PersistManager.BuyCar("shop_hero_2");
		}
		WinLevel1();
		Assert.True(Until(() => Shown("next_level_button") != null, 8f));
		Click("next_level_button");
		Assert.Null(Shown("car_offer(Clone)"));
		Assert.True(TestGame.Logged("[LoadLevel] levelName -> episodes"));
		Assert.Equal(shown, PersistManager.NewCarOfferPopupShown());
	}
}
