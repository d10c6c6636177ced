/*
 * Holds one run's global values as statics: game state, mode, result and route, hero speed and
 * position, collected counts, and power-up, armor and distance values. Cameras and trophy checks
 * read these fields directly, and SPEED_UP_MULTIPLIER scales both cameras' scroll speed.
 * ResetGameState puts the per-run values back between runs.
 */
using UnityEngine;

public class GameState {

	public static float HERO_SPRITE_HEIGHT, HERO_SPRITE_WIDTH;

	/// <summary>
	/// Both camera controllers keep scrolling in every state except GAME_STATE_CREATED and
	/// GAME_STATE_PAUSED.
	/// </summary>
	public enum State
	{
		GAME_STATE_CREATED,
		GAME_STATE_LEVEL_INFO,
		GAME_STATE_PREPARE,
		GAME_STATE_PLAY,
		GAME_STATE_FREEZE_BUT_MOVING, 
		GAME_STATE_LEVEL_COMPLETE,
		GAME_STATE_BUSTED,
		GAME_STATE_PAUSED,
		GAME_STATE_OVER
	}
	
	
	public enum Gameplay
	{
		LEVELS,
		ENDLESS
	}
	
	public enum GameResult
	{
		NO_RESULT,
		FAIL_DESTROY,
		FAIL_BUSTED,
		SUCCESS
	}
	
	public enum Road
	{
		EPISODE_3,
		EPISODE_2,
		EPISODE_1
	}

	public static GameState.Gameplay GAMEPLAY = GameState.Gameplay.LEVELS;
	
	public static GameState.GameResult GAME_RESULT = GameState.GameResult.NO_RESULT;
	
	public static GameState.Road CURRENT_ROUTE = GameState.Road.EPISODE_3;
	
	/// <summary>
	/// It has no initializer, so it starts as GAME_STATE_CREATED, the enum's first member, until
	/// something assigns it.
	/// </summary>
	public static State CURRENT_STATE;
	
	public static bool TUTORIAL_ACTIVE = false;

	public static int TUTORIAL_NUM = 0;

	public static float STARTING_HERO_SPEED_Y = 300f;

	public static float HERO_SPEED_Y = 0f;

	/// <summary>
	/// GameTrophyController scales this by SpeedometerController.SPEED_CONVERTION_RATIO and rounds
	/// up for the max-speed trophies.
	/// </summary>
	public static float CURRENT_HERO_MAX_SPEED = 0f;

	public static float HERO_SPEED_Y_INCREMENT = 2f;

	public static float HERO_SPEED_Y_STARTING_INCREMENT = 3f;

	public static float FASTER_DISTANCE = 1000f;

	public static float HERO_X_POS = 0f;

	public static float HERO_Y_POS = 0f;
	
	public static int HERO_LANE_POS = 8;
	
	public static int CURRENT_LEVEL_NUM = 0;

	// speed up
	public static float SPEED_UP_MULTIPLIER = 1f;

	public static float SPEED_UP_INCREMENT = 0.1f;

	public static int NEXT_DIFFICULTY_LEVEL_ROUTE_THRESHOLD = 1500;

	// collected
	public static int COINS_COLLECTED = 0;

	/// <summary>
	/// Coins, diamonds, kills and goggles feed the trophy totals as gains since the previous trophy
	/// check.
	/// </summary>
	public static int DIAMONDS_COLLECTED = 0;

	// active
	public static bool MAGNET_ACTIVE = false;

	public static bool BOOST_ACTIVE = false;

	/// <summary>
	/// Static initializers run in textual order, so this copies HERO_SPEED_Y's 0 and not any later
	/// speed.
	/// </summary>
	public static float HERO_SPEED_Y_BEFORE_BOOST = HERO_SPEED_Y;

	public static float BOOST_DEST_DISTANCE = 0f;

	public static bool BOOST_USED = false;
	
	public static float BOOST_POWERUP_DISTANCE = 0f;

	public static int MAFIA_CAR_KILLED = 0;

	public static int BANK_CAR_ROBBED = 0;

	// armor & immortal
	public static bool HERO_IMMORTAL = false;

	public static int CURRENT_ARMOR = 0;

	public static int HERO_MAX_ARMOR = 0;

	public static float POST_BOOST_IMMORTAL_TIME = 3f;

	// distance
	public static int CURRENT_DISTANCE = 0;

	public static int CURRENT_OPOSITE_DISTANCE = 0;

	// rockets
	public static int CURRENT_ROCKETS_NUM = 0;
	
	// powerups
	public static bool GOGGLES_ACTIVE = false;
	
	public static bool MAGNET_POWERUP_ACTIVE = false;
	
	public static bool ANTIRADAR_POWERUP_ACTIVE = false;

	// revives
	public static int REVIVES_IN_ROW = 0;
	
	// logic
	public static bool INCREMENT_DISTANCE = true;
	
	public static bool INCREMENT_SPEED = true;

	/// <summary>
	/// Puts per-run counters, flags and armor back to their start values and sets CURRENT_STATE to
	/// the given state. Speed-up, route and rocket fields and TUTORIAL_NUM are left untouched.
	/// </summary>
	public static void ResetGameState(GameState.State state)
	{
		HERO_SPEED_Y = 0;
		CURRENT_DISTANCE = 0;
		CURRENT_STATE = state;
		
		COINS_COLLECTED = 0;
		DIAMONDS_COLLECTED = 0;
		
		MAGNET_ACTIVE = false;
		BOOST_ACTIVE = false;
		// This runs after HERO_SPEED_Y was zeroed above, so it stores 0; placed above that line,
		// it would keep the last run's speed.
		HERO_SPEED_Y_BEFORE_BOOST = HERO_SPEED_Y;
		BOOST_DEST_DISTANCE = 0;
		
		HERO_IMMORTAL = false;

		// Indexes the garage table by the selected car, so both must be filled before any reset;
		// each run starts at full armor.
		HERO_MAX_ARMOR = CarsGarageController.HERO_CAR_INFOS[GameParams.SELECTED_CAR].ArmorPoints;
		CURRENT_ARMOR = HERO_MAX_ARMOR;

		GOGGLES_ACTIVE = false;
		MAGNET_POWERUP_ACTIVE = false;
		ANTIRADAR_POWERUP_ACTIVE = false;

		MAFIA_CAR_KILLED = 0;
		BANK_CAR_ROBBED = 0;
		REVIVES_IN_ROW = 0;

		BOOST_USED = false;

		// A tutorial left through the pause menu never clears this; GameController.Start sets it
		// again on a tutorial level. Left set, the next level could never complete.
		TUTORIAL_ACTIVE = false;

		CURRENT_OPOSITE_DISTANCE = 0;

		HERO_LANE_POS = 5;
	}

}
