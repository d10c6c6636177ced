/*
 * Holds the game's global settings as static fields: feature and ad flags, road lane geometry,
 * prices, rewards, trophy thresholds and many fixed name strings. InitParams loads the saved
 * player values through PersistManager, then fills the ad flags, the lane layout and the trophy
 * totals. It must run before code reads LANE_ANCHOR_POINTS or the trophy totals, which are null or
 * zero until then.
 */
using UnityEngine;

public class GameParams {

	public static bool FACEBOOK_ENABLED;
	public static bool RATE_US_ENABLED;
	public static bool BANNER_ENABLED;
	public static bool INTERSTITIAL_ENABLED;
	public static bool VIDEOAD_ENABLED;
	public static bool GIVE_FREE_COINS;
	public static bool ANY_PURCHASE_DONE;
	public static bool IAP_ENABLED;

	/// <summary>
	/// Running totals for each trophy category, filled by InitParams from stored values. They are
	/// compared against the three-tier thresholds further down.
	/// </summary>
	public static float TROPHY_TOTAL_DIST;
	public static float TROPHY_TOTAL_COINS;
	public static float TROPHY_TOTAL_OPO;
	public static float TROPHY_TOTAL_KILL;
	public static float TROPHY_TOTAL_MAX_SPEED;
	public static float TROPHY_TOTAL_GOGGLES;
	public static float TROPHY_TOTAL_DIAMONDS;

	/// <summary>
	/// Every feature flag is first switched on. The banner and interstitial flags are then turned
	/// off if a purchase has been recorded, while video ads, free coins and IAP stay on.
	/// </summary>
	public static void SetPubParams() {
		FACEBOOK_ENABLED = true;
		RATE_US_ENABLED = true;
		BANNER_ENABLED = true;
		INTERSTITIAL_ENABLED = true;
		VIDEOAD_ENABLED = true;
		GIVE_FREE_COINS = true;
		IAP_ENABLED = true;

		// The purchase state is re-read from storage on every call, so calling this again after a
		// purchase updates the ad flags.
		ANY_PURCHASE_DONE = PersistManager.IsAnyPurchaseDone ();
		if (ANY_PURCHASE_DONE) {
			BANNER_ENABLED = false;
			INTERSTITIAL_ENABLED = false;
			Debug.Log("ANY PURCHASE DONE - NO ADS !");
		}

		Debug.Log("[SetPubParams] PUB_TYPE -> " + PUB_TYPE);
		Debug.Log("[SetPubParams] FACEBOOK_ENABLED -> " + FACEBOOK_ENABLED);
		Debug.Log("[SetPubParams] RATE_US_ENABLED -> " + RATE_US_ENABLED);
		Debug.Log("[SetPubParams] BANNER_ENABLED -> " + BANNER_ENABLED);
		Debug.Log("[SetPubParams] INTERSTITIAL_ENABLED -> " + INTERSTITIAL_ENABLED);
		Debug.Log("[SetPubParams] GIVE_FREE_COINS -> " + GIVE_FREE_COINS);
		Debug.Log("[SetPubParams] IAP_ENABLED -> " + IAP_ENABLED);
	}

	public static string FAN_PAGE_LINK = "http://www.facebook.com/SolneTro";
	public static PubType PUB_TYPE = PubType.GARVIVIO_ANDROID;
	public static bool TEST_NO_HERO_COLLISION = false;
	public static bool RES_ON_MOBILE = true;

	///// ROAD
	public static float ROAD_LEFT_MARGIN;
	public static float ROAD_RIGHT_MARGIN;
	public static float ROAD_LANE_WIDTH;
	public static int ROAD_LANE_NUM;
	public static float[] LANE_ANCHOR_POINTS;

	public static bool MUSIC_ENABLED = true;
	public static bool SOUND_ENABLED = true;

	/// <summary>
	/// Evaluated once when the class is first used. It is true only in Android and iPhone players,
	/// and false in the editor and on desktop.
	/// </summary>
	public static bool TOUCHABLE = Application.platform == RuntimePlatform.Android
		|| Application.platform == RuntimePlatform.IPhonePlayer;

	public static int GLOBAL_TRASH_CURRENCY = INITIAL_GLOBAL_TRASH_CURRENCY;

	public static string MAIN_CAMERA_NAME = "main_camera";
	public static string ROUTE_CAMERA_NAME = "route_camera";
	public static string MENU_CAMERA_NAME = "menu_camera";
	public static string TAPJOY_MANAGER_NAME = "tapjoy_manager";
	public static string PURCHASE_MANAGER_NAME = "purchase_manager";

	//// MENU
	public static string MENU_RACE_BUTTON_NAME = "1_race_button";
	public static string MENU_CHESS_NAME = "chess_stripe";
	public static string MENU_GAME_LOGO_NAME = "game_logo";
	public static string MENU_RACE_BTN_PULS_NAME = "_MENU_RACE_BTN_PULS_NAME_";


	//// EPISODES
	public static string EPISODE_EP_CAM_NAME = "episode_camera";
	public static string EPISODE_RACE_BTN_PULS_NAME = "_EPISODE_RACE_BTN_PULS_NAME_";
	
	
	//// LEVELS
	public static string LAST_LEVEL_UNLOCKED_NAME = "_LAST_LEVEL_UNLOCKED_NAME_";
	public static string EPISODE_UNLOCKED_NOTIFIED_PREFIX = "_EPISODE_UNLOCKED_NOTIFIED_PREFIX_";

	public static string ENDLESS_UNLOCKED_NAME = "_ENDLESS_UNLOCKED_NAME_";
	public static string ENDLESS_BEST_DISTANCE_NAME = "_ENDLESS_BEST_DISTANCE_NAME_";
	public static string ANY_PURCHASE_DONE_NAME = "_ANY_PURCHASE_DONE_NAME_";
	public static int LEVEL_NUM_TO_UNLOCK_ENDLESS = 10;
	
	public static string LEVEL_STAR_NUM_PREFIX = "level_star_num_";
	public static int LAST_UNLOCKED_LEVEL = 1;
	/// <summary>
	/// This initializer copies the default of 1 once at type initialization. InitParams later sets
	/// it again from the stored last level.
	/// </summary>
	public static int SELECTED_LEVEL = LAST_UNLOCKED_LEVEL;
	public static int SELECTED_CAR = 0;
	
	///// FUEL
	public static int MAX_FUEL_LEVEL = 7;
	/// <summary>
	/// Starts at the maximum of 7 until InitParams replaces it with the stored fuel level.
	/// </summary>
	public static int FUEL_LEVEL = MAX_FUEL_LEVEL;
	public static string FUEL_LEVEL_NAME = "_FUEL_LEVEL_NAME_";

	///// INGAME
	public static string CAR_GROUP_OBJECT_NAME = "cars";
	public static string HERO_TAG_NAME = "hero";
	public static string GAME_CONTROLLER_NAME = "game_manager";
	public static string MAIN_BACKGROUND_NAME = "main_bg";
	public static string GAME_LOGO_NAME = "game_logo";

	///// SETTINGS
	public static int DIAMOND_TO_COIN_CONVERTION_RATIO = 3;
	public static int GAME_COUNT = 0;
	public static int INITIAL_GLOBAL_TRASH_CURRENCY = 400;
	public static int GOOGLES_UNIT_PRICE = 300;
	public static int MAGNET_UNIT_PRICE = 300;
	public static int ANTIRADAR_UNIT_PRICE = 300;
	public static int REVIVE_UNIT_PRICE = 400;

	public static int VIDEO_AD_VIEW_REWARD = 150;
	public static int LIKEUS_COIN_AWARD = 300;

	///// OBJECTS

	public static float DEFAULT_FIXED_TIMESTAMP = 0.02f;
	public static string UPPER_LEFT_ANCHOR_NAME = "upper_left_anchor";
	public static string UPPER_RIGHT_ANCHOR_NAME = "upper_right_anchor";
	public static string MIDDLE_LEFT_ANCHOR_NAME = "middle_left_anchor";
	public static string LOWER_RIGHT_ANCHOR_NAME = "lower_right_anchor";
	public static string LOWER_LEFT_ANCHOR_NAME = "lower_left_anchor";

	//// TUTORIAL
	public static string TUTORIAL_DONE_PREFIX_NAME = "_TUTORIAL_DONE_PREFIX_NAME_";
	public static string ARMOR_TUTORIAL_NAME = "_ARMOR_TUTORIAL_NAME_";
	public static string FIRST_PLAY_NAME = "_FIRST_PLAY_NAME_";
	public static string TUTORIAL_DISTANCE_NAME = "_TUTORIAL_DISTANCE_NAME_";
	public static string TUTORIAL_COINS_NAME = "_TUTORIAL_COINS_NAME_";
	public static string TUTORIAL_DIAMONDS_NAME = "_TUTORIAL_DIAMONDS_NAME_";
	public static string TUTORIAL_MAFIA_CAR_NAME = "_TUTORIAL_MAFIA_CAR_NAME_";
	public static string TUTORIAL_BANK_CAR_NAME = "_TUTORIAL_BANK_CAR_NAME_";
	
	//// TROPHIES
	public static string TROPHIES_SCROLLED_UP = "_TROPHIES_SCROLLED_UP_";
	public static string TROPHIES_NUM_TO_SHOW_ON_MENU = "_TROPHIES_NUM_TO_SHOW_ON_MENU_";


	public static string MUSIC_ENABLED_NAME = "music_enabled";
	public static string SOUND_ENABLED_NAME = "sound_enabled";
	public static string CAR_SELECTED_NAME = "car_selected";

	public static string GLOBAL_COINS_NAME = "global_coins";

	public static string LIKE_GIVEN_NAME = "like_given";
	public static string GAMEPLAY_LIKE_GIVEN_NAME = "_GAMEPLAY_LIKE_GIVEN_NAMES_";
	public static string LIKE_RATE_COUNTER_NAME = "_LIKE_RATE_COUNTER_NAME_";
	public static string LIKE_RATE_SWITCH_VALUE_NAME = "_LIKE_RATE_SWITCH_VALUE_NAME_";
	public static string RATE_GIVEN_NAME = "rate_given";

	public static string BEST_DISTANCE_NAME = "best_distance";
	public static string TUTORIAL_DONE_NAME = "tutorial_done";

	public static string FUEL_POPUP_SHOWN_NAME = "_fuel_popup_shown_";

	public static int NEW_CAR_02_PROMO_PRIZE = 0;
	public static string NEW_CAR_OFFER_SHOWN = "_NEW_CAR_OFFER_SHOWN_";

	public static int OFFER_CAR_ID = 0;

	public static bool SHOW_PROMO_CAR_IN_GARAGE = false;

	public static string GET_POWERUPS_FOR_FREE_COUNTER_NAME = "_GET_POWERUPS_FOR_FREE_COUNTER_NAME_";

	/// <summary>
	/// Each trophy category has three ascending thresholds. For example, the distance trophy steps
	/// are 50000, 100000 and 200000.
	/// </summary>
	public static float TROPHY_DIST_1 = 50000;
	public static float TROPHY_DIST_2 = 100000;
	public static float TROPHY_DIST_3 = 200000;

	public static float TROPHY_COINS_1 = 4000;
	public static float TROPHY_COINS_2 = 10000;
	public static float TROPHY_COINS_3 = 20000;

	public static float TROPHY_OPO_1 = 2000;
	public static float TROPHY_OPO_2 = 4000;
	public static float TROPHY_OPO_3 = 7000;

	public static float TROPHY_KILL_1 = 100;
	public static float TROPHY_KILL_2 = 250;
	public static float TROPHY_KILL_3 = 500;

	/// <summary>
	/// The maximum speed total that these thresholds are checked against is loaded from the ACCEL
	/// trophy type in InitParams.
	/// </summary>
	public static float TROPHY_MAX_SPEED_1 = 280;
	public static float TROPHY_MAX_SPEED_2 = 310;
	public static float TROPHY_MAX_SPEED_3 = 350;

	public static float TROPHY_GOGGLES_1 = 5;
	public static float TROPHY_GOGGLES_2 = 20;
	public static float TROPHY_GOGGLES_3 = 100;

	public static float TROPHY_DIAMONDS_1 = 200;
	public static float TROPHY_DIAMONDS_2 = 500;
	public static float TROPHY_DIAMONDS_3 = 1000;

	/// <summary>
	/// Builds the center x of each of the 9 lanes as lane start plus half a lane width. Lane 0 is
	/// 42 + 45 / 2 = 64.5 and lane 8 is 403 + 22.5 = 425.5. The starts are hand-set about 45 apart,
	/// not computed, so changing ROAD_LANE_WIDTH moves only the half-width offset.
	/// </summary>
	public static void SetRoadMargins() {
		ROAD_LANE_WIDTH = 45f;
		ROAD_LEFT_MARGIN = 42f;
		ROAD_RIGHT_MARGIN = 448f;
		ROAD_LANE_NUM = 9;

		// A new array is made on each call, so references held to the old array do not see the new
		// values.
		LANE_ANCHOR_POINTS = new float[ROAD_LANE_NUM];
		LANE_ANCHOR_POINTS[0] = ROAD_LEFT_MARGIN + ROAD_LANE_WIDTH / 2;
		LANE_ANCHOR_POINTS[1] = 87 + ROAD_LANE_WIDTH / 2;
		LANE_ANCHOR_POINTS[2] = 132 + ROAD_LANE_WIDTH / 2;
		LANE_ANCHOR_POINTS[3] = 178 + ROAD_LANE_WIDTH / 2;
		LANE_ANCHOR_POINTS[4] = 222 + ROAD_LANE_WIDTH / 2;
		LANE_ANCHOR_POINTS[5] = 268 + ROAD_LANE_WIDTH / 2;
		LANE_ANCHOR_POINTS[6] = 313 + ROAD_LANE_WIDTH / 2;
		LANE_ANCHOR_POINTS[7] = 357 + ROAD_LANE_WIDTH / 2;
		LANE_ANCHOR_POINTS[8] = 403 + ROAD_LANE_WIDTH / 2;
	}

	/// <summary>
	/// Order matters here. The selected level is synced right after the last unlocked level is
	/// loaded. SetPubParams reads the purchase state, and the road and trophy data are set last.
	/// </summary>
	public static void InitParams() {
		LAST_UNLOCKED_LEVEL = PersistManager.GetLastLevelUnlocked();
		SELECTED_LEVEL = LAST_UNLOCKED_LEVEL;

		//custom fuel level
		FUEL_LEVEL = PersistManager.GetFuelLevel();

		GLOBAL_TRASH_CURRENCY = PersistManager.GetGlobalTrashCurrency();

		SetPubParams();

		SetRoadMargins();

		TROPHY_TOTAL_DIST = PersistManager.GetTrophyTotalValue(Trophy.TrophyType.DIST);
		TROPHY_TOTAL_COINS = PersistManager.GetTrophyTotalValue(Trophy.TrophyType.COINS);
		TROPHY_TOTAL_OPO = PersistManager.GetTrophyTotalValue(Trophy.TrophyType.OPO);
		TROPHY_TOTAL_KILL = PersistManager.GetTrophyTotalValue(Trophy.TrophyType.KILL);
		TROPHY_TOTAL_MAX_SPEED = PersistManager.GetTrophyTotalValue(Trophy.TrophyType.ACCEL);
		TROPHY_TOTAL_GOGGLES = PersistManager.GetTrophyTotalValue(Trophy.TrophyType.GOGGLES);
		TROPHY_TOTAL_DIAMONDS = PersistManager.GetTrophyTotalValue(Trophy.TrophyType.DIAMONDS);
	}

}
