using UnityEngine;

/// <summary>
/// Spawn tuning for the gameplay scene: pool names, z depths, spawn intervals and which special
/// cars and items may appear. SetupParams picks the values for the current mode and level, once per
/// gameplay scene; in endless mode UpdateEndlessSpawnParams raises the difficulty as the run goes on.
/// </summary>
public class SpawnParams {

	//// POOLS (each pool prefab carries the same name)
	public static string COLLECTIBLES_POOL_NAME = "collectibles";
	public static string VEHICLES_POOL_NAME = "vehicles";
	public static string OBSTACLES_POOL_NAME = "obstacles";
	public static string EXPLOSION_POOL_NAME = "explosion";
	public static string INGAME_MENU_POOL_NAME = "ingame_menu";

	//// DEPTHS (a smaller z is nearer the camera; layers are 10 apart, as callers offset them by up
	//// to 5). Popups sit over the fader, the HUD under it. Tutorial 0 is placed at
	//// Z_BACKGROUND - 100, between the HUD and the game layers. Clouds and planes fly over bridges,
	//// bridges and rockets over the cars, the cars over the coins, and the finish line
	//// (Z_BACKGROUND - 1) lies on the road.
	public static float Z_INGAME_MENU = 10f;
	public static float Z_FADER = 20f;
	public static float Z_HUD = 30f;
	public static float Z_OBSTACLES = 50f;
	public static float Z_OBSTACLES_BRIDGE = 60f;
	public static float Z_ROCKET_VALUE = 70f;
	public static float Z_GAME_ACTION = 80f;
	public static float Z_ITEM_VALUE = 90f;
	public static float Z_BACKGROUND = 140f;

	//// SPAWN TIMES (seconds)
	public static float SPAWN_OBSTACLE_TIME;
	public static float SPAWN_COINS_TIME;
	public static float SPAWN_MAGNET_TIME;
	/// <summary>
	/// Paces the diamonds.
	/// </summary>
	public static float SPAWN_BOOST_TIME;
	public static float SPAWN_MAFIA_CAR_TIME;
	public static float SPAWN_BANK_CAR_TIME;
	public static float SPAWN_POLICE_CAR_TIME;

	/// <summary>
	/// Single coins spawned before each coin lane.
	/// </summary>
	public static int SINGLE_COINS_IN_ROW = 4;

	/// <summary>
	/// -1 until the first coin's sprite is measured.
	/// </summary>
	public static float COIN_SPRITE_HEIGHT = -1f;

	/// <summary>
	/// Difficulty steps reached in the current endless run; one step every
	/// GameState.NEXT_DIFFICULTY_LEVEL_ROUTE_THRESHOLD metres.
	/// </summary>
	public static int ENDLESS_DIFFICULTY_LEVEL = 0;

	private static bool spawnMafia;
	private static bool spawnBankCar;
	private static bool spawnPoliceCar;
	private static bool spawnDiamonds;

	/// <summary>
	/// Levels spawn the special cars and diamonds their goal needs: mafia cars on MAFIA_CAR levels,
	/// bank cars on BANK_CAR levels, diamonds on DIAMONDS levels. Police come from level index 7 on,
	/// where the anti-radar is introduced. Endless spawns everything.
	/// </summary>
	public static void SetupParams() {
		SPAWN_OBSTACLE_TIME = 10f;
		SPAWN_COINS_TIME = 1f;
		SPAWN_MAGNET_TIME = 20f;
		SPAWN_MAFIA_CAR_TIME = 8f;
		SPAWN_BANK_CAR_TIME = 7f;
		SPAWN_POLICE_CAR_TIME = 15f;

		if (GameState.GAMEPLAY == GameState.Gameplay.ENDLESS) {
			SPAWN_BOOST_TIME = 8f;

			spawnMafia = true;
			spawnBankCar = true;
			spawnPoliceCar = true;
			spawnDiamonds = true;
		} else {
			SPAWN_BOOST_TIME = 4f;

			LevelType levelType = Level.LEVELS[GameState.CURRENT_LEVEL_NUM].LevelTypeValue;
			spawnMafia = levelType == LevelType.MAFIA_CAR;
			spawnBankCar = levelType == LevelType.BANK_CAR;
			spawnPoliceCar = GameState.CURRENT_LEVEL_NUM >= 7;
			spawnDiamonds = levelType == LevelType.DIAMONDS;
		}

		ENDLESS_DIFFICULTY_LEVEL = 0;

		Debug.Log("[SetupParams] GAMEPLAY -> " + GameState.GAMEPLAY + " | CURRENT_LEVEL_NUM -> " + GameState.CURRENT_LEVEL_NUM);
	}

	/// <summary>
	/// Runs every frame in endless mode. Each difficulty step shortens the police and mafia
	/// intervals by one second, down to 5 and 4 seconds.
	/// </summary>
	public static void UpdateEndlessSpawnParams() {
		int difficultyLevel = GameState.CURRENT_DISTANCE / GameState.NEXT_DIFFICULTY_LEVEL_ROUTE_THRESHOLD;
		if (difficultyLevel == ENDLESS_DIFFICULTY_LEVEL) {
			return;
		}
		ENDLESS_DIFFICULTY_LEVEL = difficultyLevel;

		SPAWN_POLICE_CAR_TIME = Mathf.Max(5f, 15f - ENDLESS_DIFFICULTY_LEVEL);
		SPAWN_MAFIA_CAR_TIME = Mathf.Max(4f, 8f - ENDLESS_DIFFICULTY_LEVEL);

		Debug.Log("[UpdateEndlessSpawnParams] ENDLESS_DIFFICULTY_LEVEL -> " + ENDLESS_DIFFICULTY_LEVEL);
	}

	public static bool CanSpawnMafia() {
		return spawnMafia;
	}

	public static bool CanSpawnBankCar() {
		return spawnBankCar;
	}

	public static bool CanSpawnPoliceCar() {
		return spawnPoliceCar;
	}

	public static bool CanSpawnDiamonds() {
		return spawnDiamonds;
	}

	public static bool CanSpawnMagnets() {
		return true;
	}

	public static bool CanSpawnBridgeObstacles() {
		return true;
	}

	public static bool CanSpawnCloudObstacles() {
		return true;
	}

	public static bool CanSpawnPlaneObstacles() {
		return true;
	}

	/// <summary>
	/// A random lane, a tenth of a screen above the top edge, at item depth.
	/// </summary>
	public static Vector3 GetRandomCollectiblePosition() {
		float x = GameParams.LANE_ANCHOR_POINTS[Random.Range(0, GameParams.ROAD_LANE_NUM)];
		return new Vector3(x, GScreen.height + GScreen.height / 10f, Z_ITEM_VALUE);
	}
}
