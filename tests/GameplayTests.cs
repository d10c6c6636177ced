/*
 * Most tests load a level, start the race and run past the countdown with Program.Frames, then
 * check the static fields of GameState, HeroController and PersistManager together with the
 * objects shown, found by path. Coins, items and cars are placed by hand in the hero's lane or
 * beside it, so the result does not depend on random traffic. Until is asserted true for a
 * condition that must come about within the given seconds. These statics carry over from step to
 * step, so each check within a test relies on the steps before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static RaceTest;

/// <summary>
/// The race, from the start-level menu to the finish, driven through its buttons and touches.
/// </summary>
public class GameplayTests {

	/// <summary>The countdown is 5 s while the pre-race shop shows, 3 s on level 1, which has no shop.</summary>
	[Fact]
	public void TheStartMenuShowsTheLevelAndRaceCountsDownWhileTheSelectedCarSpeedsUpFromPrepareToPlay() {
		// Car index 2 is selected. In the prepare phase it shows as hero_3 with six armor pips.
		LoadLevel(4, car: 2);
		Program.Frames(1f);

		Assert.Equal(GameState.State.GAME_STATE_LEVEL_INFO, GameState.CURRENT_STATE);
		Assert.Equal("4", TextOf("start_level_menu(Clone)/level_num_value"));
		// One second in, the race button is not yet shown; by four seconds the level info holds
		// the distance goal and the reward.
		Assert.Null(Shown("race_button"));
		Program.Frames(3f);
		Assert.Equal("1200 M", TextOf("level_info/distance/part_3"));
		Assert.Equal("40", TextOf("level_reward/reward_value"));

		Assert.True(Program.Click("race_button"));

		Assert.Null(Shown("start_level_menu(Clone)"));
		Assert.NotNull(Shown("before_start_shop(Clone)"));
		Assert.Equal("5", TextOf("race_counter/count_value"));
		Assert.Equal(GameState.State.GAME_STATE_PREPARE, GameState.CURRENT_STATE);
		Assert.NotNull(Shown("main_camera/hero_3(Clone)"));
		// This counts which of armor1 to armor10 exist. Car 2 has six.
		Assert.Equal(6, Enumerable.Range(1, 10).Count(i => Shown("armor/armor" + i) != null));
		// The speed is already above zero while the state is still PREPARE, so the car speeds up
		// before play.
		Assert.InRange(GameState.HERO_SPEED_Y, 1f, 10f);

		// 2.1 s into the 5 s count, the state is already PLAY while the counter still reads 3, so
		// play begins before the count ends.
		Program.Frames(2.1f);
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);
		Assert.True(GameState.HERO_SPEED_Y >= GameState.STARTING_HERO_SPEED_Y);
		Assert.Equal("3", TextOf("race_counter/count_value"));

		Program.Frames(3f);
		Assert.Null(Shown("race_counter"));
		Assert.Null(Shown("before_start_shop(Clone)"));
		Assert.NotNull(Shown("pause_button"));
		Assert.True(GameState.CURRENT_DISTANCE > 100);
		// The meter may trail the true distance by up to 5 m.
		Assert.InRange(int.Parse(TextOf("gp_dist_meter/value")), GameState.CURRENT_DISTANCE - 5, GameState.CURRENT_DISTANCE);

		// Level 1 has no shop, so the count starts at 3 and the counter goes between 2.9 s and 3.1
		// s.
		LoadLevel(1);
		Race();
		Assert.Null(Shown("before_start_shop(Clone)"));
		Assert.Equal("3", TextOf("race_counter/count_value"));
		Program.Frames(2.9f);
		Assert.NotNull(Shown("race_counter"));
		Program.Frames(0.2f);
		Assert.Null(Shown("race_counter"));
	}

	[Fact]
	public void ATouchBesideTheCarMovesItOneLaneAHeldTouchGoesOnAndTheEdgeLaneStopsIt() {
		LoadLevel(10);
		Race();
		Program.Frames(5.2f);
		Assert.Equal(GameController.GameScreen.GAME, GameController.SCREEN);
		// The hero starts in lane 5. LANE_ANCHOR_POINTS is indexed by lane minus one, so lane 6
		// uses [5] and lane 9 uses [8].
		Assert.Equal(5, GameState.HERO_LANE_POS);

		Tap(300f);
		Program.Frames(2f);
		Assert.Equal(6, GameState.HERO_LANE_POS);
		Assert.Equal(GameParams.LANE_ANCHOR_POINTS[5], GameState.HERO_X_POS, 1);

		// A touch 5 units right of the car counts as on it, so the lane stays 6.
		Tap(GameState.HERO_X_POS + 5f);
		Program.Frames(2f);
		Assert.Equal(6, GameState.HERO_LANE_POS);

		// A held press near the right edge steps lane after lane, from 6 to 9 within 3 s. Holding
		// one more second leaves it at 9, the edge lane.
		EngineHost.Press(470f, 400f);
		Program.Frames(3f);
		Assert.Equal(9, GameState.HERO_LANE_POS);
		Program.Frames(1f);
		EngineHost.Release();
		Program.Frames(2f);
		Assert.Equal(9, GameState.HERO_LANE_POS);
		Assert.Equal(GameParams.LANE_ANCHOR_POINTS[8], GameState.HERO_X_POS, 1);

		// A tap at x 10, left of the car, moves it back one lane, to 8.
		Tap(10f);
		Program.Frames(2f);
		Assert.Equal(8, GameState.HERO_LANE_POS);
	}

	[Fact]
	public void CoinsDiamondsAndAMagnetInTheHerosLaneAreCountedAndABankCarIsRobbed() {
		LoadLevel(7);
		Race();
		Program.Frames(5.2f);
		int lane = HeroLaneIndex;
		// Both points are 700 up the screen. The hero's lane is reached by driving, while the lane
		// two to the right is reached only with the magnet.
		Vector3 laneTop = new Vector3(GameParams.LANE_ANCHOR_POINTS[lane], 700f, SpawnParams.Z_ITEM_VALUE);
		Vector3 twoLanesRight = new Vector3(GameParams.LANE_ANCHOR_POINTS[lane + 2], 700f, SpawnParams.Z_ITEM_VALUE);

		Spawner.SpawnSingleCoin(laneTop, MainCamera, false, 0);
		Transform coin = Shown("main_camera/coin(Clone)").transform;
		Program.Frames(0.1f);
		// After 0.1 s the coin has already moved down toward the car.
		Assert.True(coin.position.y < 700f);
		Assert.True(Until(() => GameState.COINS_COLLECTED == 1, 2f));
		Assert.False(coin.gameObject.activeSelf);
		PutItem(Spawner.diamondPrefab, lane, 700f);
		Assert.True(Until(() => GameState.DIAMONDS_COLLECTED == 1, 2f));
		// The meters are given 0.3 s to refresh.
		Program.Frames(0.3f);
		Assert.Equal("1", TextOf("gp_coin_meter/value"));
		Assert.Equal("1", TextOf("gp_diamond_meter/value"));

		PutItem(Spawner.magnetPrefab, lane, 700f);
		Assert.True(Until(() => GameState.MAGNET_ACTIVE, 2f));
		Assert.NotNull(Shown("magnet_icon"));
		Spawner.SpawnSingleCoin(twoLanesRight, MainCamera, false, 0);
		Assert.True(Until(() => GameState.COINS_COLLECTED == 2, 2f));
		// The magnet wears off within 6 s, and the same coin two lanes over is then left
		// uncollected.
		Assert.True(Until(() => !GameState.MAGNET_ACTIVE, 6f));
		Spawner.SpawnSingleCoin(twoLanesRight, MainCamera, false, 0);
		Program.Frames(2f);
		Assert.Equal(2, GameState.COINS_COLLECTED);

		SpawnCar(lane, 200f, CarType.BANK_CAR);
		Assert.True(Until(() => GameState.BANK_CAR_ROBBED == 1, 8f));
		// Before the robbery there are 2 coins and 1 diamond. Robbing adds 20, for a total of 23.
		// Armor stays at 2 and the hero keeps racing, so the bank car does no damage.
		Assert.Equal(1 + 2 + 20, GameState.COINS_COLLECTED + GameState.DIAMONDS_COLLECTED);
		Assert.Equal(2, GameState.CURRENT_ARMOR);
		Assert.Equal(HeroState.HERO_RACING, HeroController.HERO_STATE);
		Program.Frames(0.3f);
		Assert.Equal("1 / 4", TextOf("gp_bankcar_meter/value"));
		Assert.Equal("" + GameState.COINS_COLLECTED, TextOf("gp_coin_meter/value"));
		Assert.NotNull(Shown("fly_away_text(Clone)"));
	}

	[Fact]
	public void TheRocketButtonKillsTheNearestMafiaCarMissesWithoutOneAndOnlyClicksWhileRecharging() {
		LoadLevel(9);
		Race();
		Program.Frames(5.2f);

		// The second click lands during the recharge and fires nothing, so the miss is logged
		// once.
		Assert.True(Program.Click("rocket_button"));
		Assert.True(Program.Click("rocket_button"));
		Assert.Single(TestGame.Log, line => line.StartsWith("ENEMY CAR IS NULL ON LANE"));
		Assert.NotNull(Shown("anchor_middle_center/missed(Clone)"));

		// Four seconds let the rocket recharge.
		Program.Frames(4f);
		// The mafia car is one lane to the right, not in the hero's lane, and the rocket still
		// locks onto it.
		CarController mafia = SpawnCar(HeroLaneIndex + 1, 250f, CarType.MAFIA_CAR);
		Assert.True(Until(() => mafia.visible, 3f));
		int coins = GameState.COINS_COLLECTED;
		Assert.True(Program.Click("rocket_button"));
		Assert.True(Shown("mafia_car(Clone)/locked") != null);
		Assert.True(Until(() => GameState.MAFIA_CAR_KILLED == 1, 3f));
		Assert.InRange(GameState.COINS_COLLECTED - coins, 5, 14);
		// The hero runs into the exploding car: it goes only when the second explosion has ended.
		Program.Frames(0.3f);
		// The hero is made to hit the car 0.3 s into its explosion. 0.38 s later the car is still
		// active, and it goes only afterwards.
		mafia.CollisionWithHero();
		Program.Frames(0.38f);
		Assert.True(mafia.gameObject.activeSelf);
		Assert.True(Until(() => !mafia.gameObject.activeSelf, 2f));
		Program.Frames(0.3f);
		Assert.Equal("1 / 5", TextOf("gp_mafiacar_meter/value"));
		// The kill logged no second miss.
		Assert.Single(TestGame.Log, line => line.StartsWith("ENEMY CAR IS NULL ON LANE"));
	}

	[Fact]
	public void ASideHitCostsOneArmorPipAndAHitAtNoArmorExplodesTheCarAndFailsTheRun() {
		LoadLevel(4);
		Race();
		Program.Frames(5.2f);
		// On level 4 the default car starts with two armor pips.
		Assert.Equal(2, GameState.CURRENT_ARMOR);

		SideHit();
		Assert.Equal(1, GameState.CURRENT_ARMOR);
		Assert.Equal(HeroState.HERO_RACING, HeroController.HERO_STATE);
		// The first hit hides pip 2 and leaves pip 1.
		Assert.False(Shown("armor2/armor_value").GetComponent<tk2dSprite>().renderer.enabled);
		Assert.True(Shown("armor1/armor_value").GetComponent<tk2dSprite>().renderer.enabled);

		SideHit();
		Assert.Equal(0, GameState.CURRENT_ARMOR);
		// The hit that takes armor to 0 sets OVER at once. The hero reaches DESTROYED within 3 s,
		// and the revive offer follows.
		Assert.Equal(GameState.State.GAME_STATE_OVER, GameState.CURRENT_STATE);
		Assert.True(TestGame.Logged("HeroDestroyed -> After explosion request"));
		Assert.True(Until(() => HeroController.HERO_STATE == HeroState.HERO_DESTROYED, 3f));
		Assert.Equal(GameState.GameResult.FAIL_DESTROY, GameState.GAME_RESULT);
		Assert.NotNull(Shown("revive(Clone)"));
	}

	[Fact]
	public void MeetingTheGoalRollsTheFinishLineDownAndTheCompletedScreenPaysRatesSavesAndGoesOn() {
		LoadLevel(6);
		GameParams.GAME_COUNT = 2;
		Race();
		Program.Frames(5.2f);
		int lane = HeroLaneIndex;
		// Level 6 has a goal of five diamonds, per the theory rows below. The diamonds lie 60
		// apart from 700 to 940, and the coins at 1100 and 1150 lie past the last one. They are
		// still counted after completion.
		for (int i = 0; i < 5; i++) {
			PutItem(Spawner.diamondPrefab, lane, 700f + 60f * i);
		}
		Spawner.SpawnSingleCoin(new Vector3(GameParams.LANE_ANCHOR_POINTS[lane], 1100f, SpawnParams.Z_ITEM_VALUE), MainCamera, false, 0);
		Spawner.SpawnSingleCoin(new Vector3(GameParams.LANE_ANCHOR_POINTS[lane], 1150f, SpawnParams.Z_ITEM_VALUE), MainCamera, false, 0);

		Assert.True(Until(() => GameState.DIAMONDS_COLLECTED == 5, 3f));
		Program.Frames(0.02f);
		Assert.Equal(GameState.State.GAME_STATE_LEVEL_COMPLETE, GameState.CURRENT_STATE);
		GameObject finishLine = Shown("main_camera/finish_line");
		Assert.NotNull(finishLine);
		float finishY = finishLine.transform.position.y;
		Program.Frames(0.1f);
		// The finish line moves down the screen after completion.
		Assert.True(finishLine.transform.position.y < finishY);
		Assert.True(Until(() => GameState.GAME_RESULT == GameState.GameResult.SUCCESS, 3f));
		Assert.Equal(2, GameState.COINS_COLLECTED);

		// 2 coins, 5 diamonds at 3 coins each and the first-time reward of 60.
		int gained = 2 + 5 * 3 + 60;
		// A new save holds 400, so 400 + 77 = 477.
		Assert.Equal(400 + gained, PersistManager.GetGlobalTrashCurrency());
		Assert.Equal(3, PersistManager.GetStarsForLevel(6));
		Assert.Equal("6", TextOf("level_completed(Clone)/level_num_value"));
		Program.Frames(1.5f);
		Assert.Equal("2", TextOf("coins/coins_value"));
		Assert.Equal("5", TextOf("diamonds/diamonds_value"));
		Assert.Equal("60", TextOf("level_completed_reward/reward_value"));
		Assert.True(Until(() => Shown("next_level_button") != null, 6f));
		// The coins value counts up from 2 to 77 before the next button shows.
		Assert.Equal("" + gained, TextOf("coins/coins_value"));
		Assert.Equal(3, Enumerable.Range(1, 3).Count(i => Shown("star_" + i + "_value") != null));
		Assert.Equal("" + (400 + gained), TextOf("currency_meter(Clone)/trash_currency_value"));
		Assert.True(TestGame.Logged("[Adunion] showInterstitialAd gamegift"));

		Assert.True(Program.Click("next_level_button"));
		// Going on unlocks level 7.
		Assert.Equal(7, PersistManager.GetLastLevelUnlocked());
		Assert.True(TestGame.Logged("[LoadLevel] levelName -> episodes"));
	}

	/// <summary>
	/// Each level type checks its own counter against its goal. The stars then rate a distance
	/// level by its coins (CriteriumMaxCoins, half of it for 2) and the other types by the distance
	/// driven (CriteriumMinDistance, twice it for 2).
	/// </summary>
	[Theory]
	[InlineData(4, LevelType.DISTANCE, 1200, 10, 1190, 2)]
	[InlineData(2, LevelType.COINS, 20, 0, 2000, 2)]
	[InlineData(6, LevelType.DIAMONDS, 5, 0, 4500, 1)]
	[InlineData(3, LevelType.MAFIA_CAR, 2, 0, 1900, 3)]
	[InlineData(5, LevelType.BANK_CAR, 2, 40, 4100, 1)]
	public void EachLevelTypeEndsWhenItsCounterReachesTheGoalAndIsRatedByItsOwnCriterion(int levelNum, LevelType type, int goal, int coins, int distance, int stars) {
		LoadLevel(levelNum);
		Race();
		Program.Frames(5.2f);
		// SetCounter has no DISTANCE branch. In the DISTANCE row the distance set here, 1190, is
		// the counter, and the car drives the last 10 m to 1200 by itself. The other rows put
		// their counter one below the goal, so for example level 3 with 1 of 2 mafia kills stays
		// in PLAY.
		GameState.COINS_COLLECTED = coins;
		GameState.CURRENT_DISTANCE = distance;
		SetCounter(type, goal - 1);
		Program.Frames(0.1f);
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);

		SetCounter(type, goal);
		Assert.True(Until(() => GameState.CURRENT_STATE == GameState.State.GAME_STATE_LEVEL_COMPLETE, 1f));
		Assert.True(Until(() => GameState.GAME_RESULT == GameState.GameResult.SUCCESS, 3f));
		Assert.Equal(stars, PersistManager.GetStarsForLevel(levelNum));
	}

	/// <summary>
	/// Writes the counter that a level type checks against its goal. Any other type, such as
	/// DISTANCE, is left unchanged, because CURRENT_DISTANCE is set directly.
	/// </summary>
	private static void SetCounter(LevelType type, int value) {
		if (type == LevelType.COINS) {
			GameState.COINS_COLLECTED = value;
		} else if (type == LevelType.DIAMONDS) {
			GameState.DIAMONDS_COLLECTED = value;
		} else if (type == LevelType.MAFIA_CAR) {
			GameState.MAFIA_CAR_KILLED = value;
		} else if (type == LevelType.BANK_CAR) {
			GameState.BANK_CAR_ROBBED = value;
		}
	}

	[Fact]
	public void AHeadOnHitExplodesTheCarWhateverArmorIsLeftAndTheCarHitExplodesToo() {
		LoadLevel(4, car: 4);
		Race();
		Program.Frames(5.2f);
		// Car 4 has ten pips, and a single head-on hit removes them all.
		Assert.Equal(10, GameState.CURRENT_ARMOR);

		CarController car = SpawnCar(HeroLaneIndex, 200f, CarType.NORMAL_CAR);
		Assert.True(Until(() => HeroController.HERO_STATE != HeroState.HERO_RACING, 8f));
		Assert.True(TestGame.Logged("[HERO_INNER_COLIDER] COLLISION CAR -> car"));
		Assert.Equal(0, GameState.CURRENT_ARMOR);
		// The car that was hit is destroyed as well.
		Assert.True(car.Destroying);
		Assert.True(Until(() => !car.gameObject.activeSelf, 2f));
		Assert.True(Until(() => GameState.GAME_RESULT == GameState.GameResult.FAIL_DESTROY, 3f));
	}

	[Fact]
	public void APoliceRadarBesideTheCarBustsItWithNoRevivalUnlessTheAntiRadarWasTaken() {
		LoadLevel(10);
		Race();
		// The anti-radar is bought in the shop before the countdown ends.
		Assert.True(Program.Click("antiradar_powerup"));
		Assert.True(GameState.ANTIRADAR_POWERUP_ACTIVE);
		Program.Frames(5.2f);
		CarController police = SpawnCar(HeroLaneIndex + 1, 200f, CarType.POLICE_CAR);
		Assert.Null(Shown("police_car(Clone)/radar_field"));
		// The police car passes 150 below the hero without a bust.
		Assert.True(Until(() => police.transform.position.y < GameState.HERO_Y_POS - 150f, 8f));
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);

		LoadLevel(10);
		Race();
		Program.Frames(5.2f);
		SpawnCar(HeroLaneIndex + 1, 200f, CarType.POLICE_CAR);
		Assert.NotNull(Shown("police_car(Clone)/radar_field"));
		Assert.True(Until(() => GameState.CURRENT_STATE == GameState.State.GAME_STATE_BUSTED, 8f));
		// A bust leaves the hero racing, with no explosion, and offers no revive.
		Assert.Equal(HeroState.HERO_RACING, HeroController.HERO_STATE);
		Program.Frames(1.6f);
		Assert.Equal(GameState.GameResult.FAIL_BUSTED, GameState.GAME_RESULT);
		Assert.Null(Shown("revive(Clone)"));
		Assert.NotNull(Shown("level_failed(Clone)/busted"));
		Assert.Null(Shown("level_failed(Clone)/wrecked"));
	}

	/// <summary>
	/// SpawnParams lets each level type spawn the special cars and items its goal needs (mafia cars,
	/// bank cars, diamonds), police from level index 7; coins, coin lanes and magnets everywhere.
	/// </summary>
	[Theory]
	[InlineData(3, true, false, false, false)]
	[InlineData(5, false, true, false, false)]
	[InlineData(4, false, false, false, false)]
	[InlineData(10, false, false, true, true)]
	public void TrafficBringsTheSpecialCarsAndDiamondsOfTheLevelType(int levelNum, bool mafia, bool bank, bool police, bool diamonds) {
		LoadLevel(levelNum);
		Race(traffic: true);
		// Immortality keeps crashes from ending the run.
		GameState.HERO_IMMORTAL = true;
		HashSet<string> seen = new HashSet<string>();
		// 44 steps of 0.5 s give 22 s of traffic, sampled each step.
		for (int i = 0; i < 44; i++) {
			Program.Frames(0.5f);
			foreach (GameObject go in EngineHost.ActiveObjects()) {
				CarController car = go.GetComponent<CarController>();
				CoinController coin = go.GetComponent<CoinController>();
				if (car != null) {
					seen.Add(car.CarTypeValue.ToString());
				} else if (coin != null) {
					// A coin is recorded as "coin lane" when it is part of a lane of coins,
					// otherwise as "coin".
					seen.Add(coin.OnLane ? "coin lane" : "coin");
				} else if (go.GetComponent<DiamondController>() != null || go.GetComponent<MagnetController>() != null) {
					// Diamonds and magnets are recorded by their tag, so "diamond" and "magnet"
					// are the tag values.
					seen.Add(go.tag);
				}
			}
		}
		Assert.Equal(GameState.State.GAME_STATE_PLAY, GameState.CURRENT_STATE);
		Assert.Subset(seen, new HashSet<string> { "NORMAL_CAR", "coin", "coin lane", "magnet" });
		Assert.Equal(mafia, seen.Contains("MAFIA_CAR"));
		Assert.Equal(bank, seen.Contains("BANK_CAR"));
		Assert.Equal(police, seen.Contains("POLICE_CAR"));
		Assert.Equal(diamonds, seen.Contains("diamond"));
	}
}
