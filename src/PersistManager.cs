using UnityEngine;

/// <summary>
/// Saved progress and settings, kept in PlayerPrefs under the GameParams key names. Booleans are
/// stored as ints (0/1). Setters whose value GameParams also caches update that static too, since
/// GameParams.InitParams loads them only once, in the splash scene.
/// </summary>
public class PersistManager {

	/// <summary>
	/// Keys with no GameParams constant. The car key is followed by the car's item name and the
	/// trophy key by the (int) trophy type.
	/// </summary>
	public static string CAR_BOUGHT_PREFIX = "_CAR_BOUGHT_PREFIX_";
	public static string TROPHY_TOTAL_VALUE_PREFIX = "_TROPHY_TOTAL_VALUE_PREFIX_";
	public static string GAME_COUNT_NAME = "_GAME_COUNT_NAME_";

	//// LEVELS

	/// <summary>
	/// Levels are one-based and level 1 is always open.
	/// </summary>
	public static int GetLastLevelUnlocked() {
		return PlayerPrefs.GetInt(GameParams.LAST_LEVEL_UNLOCKED_NAME, 1);
	}

	/// <summary>
	/// Keeps the highest level reached, so replaying an older level never locks later ones.
	/// </summary>
	public static void SetNewLevelUnlocked(int levelNum) {
		if (levelNum > GetLastLevelUnlocked()) {
			SaveInt(GameParams.LAST_LEVEL_UNLOCKED_NAME, levelNum);
		}
		GameParams.LAST_UNLOCKED_LEVEL = GetLastLevelUnlocked();
		Debug.Log("[SetNewLevelUnlocked] LAST_UNLOCKED_LEVEL -> " + GameParams.LAST_UNLOCKED_LEVEL);
	}

	public static int GetStarsForLevel(int levelNum) {
		return PlayerPrefs.GetInt(GameParams.LEVEL_STAR_NUM_PREFIX + levelNum, 0);
	}

	/// <summary>
	/// Keeps the best result, so a worse replay does not lower the stars shown.
	/// </summary>
	public static void SetStarsForLevel(int levelNum, int stars) {
		if (stars > GetStarsForLevel(levelNum)) {
			SaveInt(GameParams.LEVEL_STAR_NUM_PREFIX + levelNum, stars);
		}
		Debug.Log("[SetStarsForLevel] LEVEL_STAR_NUM " + levelNum + " -> " + GetStarsForLevel(levelNum));
	}

	/// <summary>
	/// The reward of the current level counts as consumed once that level has stars saved. The
	/// completed menu checks this before CalculateStars saves them, so the reward is paid once.
	/// </summary>
	public static bool RewardConsumed() {
		return GetStarsForLevel(GameState.CURRENT_LEVEL_NUM + 1) > 0;
	}

	/// <summary>
	/// n = 1 is episode 2, n = 2 is episode 3.
	/// </summary>
	public static bool EpisodeUnlockedNotified(int n) {
		return GetBool(GameParams.EPISODE_UNLOCKED_NOTIFIED_PREFIX + n, false);
	}

	public static void NotifyEpisodeUnlocked(int n) {
		SaveBool(GameParams.EPISODE_UNLOCKED_NOTIFIED_PREFIX + n, true);
	}

	//// ENDLESS

	public static bool EndlessUnlocked() {
		return GetBool(GameParams.ENDLESS_UNLOCKED_NAME, false);
	}

	public static void UnlockEndless() {
		SaveBool(GameParams.ENDLESS_UNLOCKED_NAME, true);
		Debug.Log("[UnlockEndless] ENDLESS_UNLOCKED -> true");
	}

	public static int GetEndlessBestDistance() {
		return PlayerPrefs.GetInt(GameParams.ENDLESS_BEST_DISTANCE_NAME, 0);
	}

	public static void SetEndlessBestDistance(int distance) {
		SaveInt(GameParams.ENDLESS_BEST_DISTANCE_NAME, distance);
	}

	//// CURRENCY

	public static int GetFuelLevel() {
		return PlayerPrefs.GetInt(GameParams.FUEL_LEVEL_NAME, GameParams.MAX_FUEL_LEVEL);
	}

	/// <summary>
	/// A new player starts with INITIAL_GLOBAL_TRASH_CURRENCY.
	/// </summary>
	public static int GetGlobalTrashCurrency() {
		return PlayerPrefs.GetInt(GameParams.GLOBAL_COINS_NAME, GameParams.INITIAL_GLOBAL_TRASH_CURRENCY);
	}

	/// <summary>
	/// Negative amounts spend. Callers check the balance first, so nothing is clamped here.
	/// </summary>
	public static void AddGlobalTrashCurrency(int amount) {
		int currency = GetGlobalTrashCurrency() + amount;
		SaveInt(GameParams.GLOBAL_COINS_NAME, currency);
		GameParams.GLOBAL_TRASH_CURRENCY = currency;
		Debug.Log("[AddGlobalTrashCurrency] GLOBAL_TRASH_CURRENCY -> " + GameParams.GLOBAL_TRASH_CURRENCY);
	}

	//// PURCHASES

	public static bool IsAnyPurchaseDone() {
		return GetBool(GameParams.ANY_PURCHASE_DONE_NAME, false);
	}

	public static void AnyPurchaseDone() {
		SaveBool(GameParams.ANY_PURCHASE_DONE_NAME, true);
		GameParams.ANY_PURCHASE_DONE = true;
	}

	//// CARS

	/// <summary>
	/// One key holds the selected car index, so selecting a car deselects all the others.
	/// </summary>
	public static bool CarSelected(int index) {
		return PlayerPrefs.GetInt(GameParams.CAR_SELECTED_NAME, 0) == index;
	}

	public static void SelectCar(int index) {
		SaveInt(GameParams.CAR_SELECTED_NAME, index);
	}

	public static bool IsCarBought(string itemName) {
		return GetBool(CAR_BOUGHT_PREFIX + itemName, false);
	}

	public static void BuyCar(string itemName) {
		SaveBool(CAR_BOUGHT_PREFIX + itemName, true);
		Debug.Log("[BuyCar] CAR_BOUGHT -> " + itemName);
	}

	/// <summary>
	/// Only records that the offer popup was shown; the caller shows it.
	/// </summary>
	public static bool NewCarOfferPopupShown() {
		return GetBool(GameParams.NEW_CAR_OFFER_SHOWN, false);
	}

	public static void ShowNewCarOfferPopup() {
		SaveBool(GameParams.NEW_CAR_OFFER_SHOWN, true);
	}

	//// LIKE & RATE

	public static void IncrementLikeRateCounter() {
		SaveInt(GameParams.LIKE_RATE_COUNTER_NAME, GetLikeRateCounter() + 1);
	}

	public static int GetLikeRateCounter() {
		return PlayerPrefs.GetInt(GameParams.LIKE_RATE_COUNTER_NAME, 0);
	}

	public static void ResetLikeRateCounter() {
		SaveInt(GameParams.LIKE_RATE_COUNTER_NAME, 0);
	}

	/// <summary>
	/// 0 shows the like popup next, 1 the rate popup.
	/// </summary>
	public static int GetLikeRateSwitchValue() {
		return PlayerPrefs.GetInt(GameParams.LIKE_RATE_SWITCH_VALUE_NAME, 0);
	}

	public static void SetLikeRateSwitchValue(int value) {
		SaveInt(GameParams.LIKE_RATE_SWITCH_VALUE_NAME, value);
	}

	public static bool IsRateGiven() {
		return GetBool(GameParams.RATE_GIVEN_NAME, false);
	}

	public static void GiveRate() {
		SaveBool(GameParams.RATE_GIVEN_NAME, true);
	}

	public static bool IsGameplayLikeGiven() {
		return GetBool(GameParams.GAMEPLAY_LIKE_GIVEN_NAME, false);
	}

	public static void GiveGameplayLike() {
		SaveBool(GameParams.GAMEPLAY_LIKE_GIVEN_NAME, true);
	}

	/// <summary>
	/// The like given from the coins popup, kept apart from the gameplay like.
	/// </summary>
	public static bool IsLikeGiven() {
		return GetBool(GameParams.LIKE_GIVEN_NAME, false);
	}

	public static void GiveLike() {
		SaveBool(GameParams.LIKE_GIVEN_NAME, true);
	}

	//// TROPHIES

	public static float GetTrophyTotalValue(Trophy.TrophyType type) {
		return PlayerPrefs.GetFloat(TROPHY_TOTAL_VALUE_PREFIX + (int)type, 0f);
	}

	/// <summary>
	/// Adds the run's value to the stored total. ACCEL keeps the best single-run speed instead.
	/// The matching GameParams.TROPHY_TOTAL_* is updated too.
	/// </summary>
	public static void AppendTrophyTotalValue(float value, Trophy.TrophyType type) {
		float total;
		if (type == Trophy.TrophyType.ACCEL) {
			total = Mathf.Max(GetTrophyTotalValue(type), value);
		} else {
			total = GetTrophyTotalValue(type) + value;
		}
		PlayerPrefs.SetFloat(TROPHY_TOTAL_VALUE_PREFIX + (int)type, total);
		PlayerPrefs.Save();

		if (type == Trophy.TrophyType.DIST) {
			GameParams.TROPHY_TOTAL_DIST = total;
		} else if (type == Trophy.TrophyType.COINS) {
			GameParams.TROPHY_TOTAL_COINS = total;
		} else if (type == Trophy.TrophyType.OPO) {
			GameParams.TROPHY_TOTAL_OPO = total;
		} else if (type == Trophy.TrophyType.KILL) {
			GameParams.TROPHY_TOTAL_KILL = total;
		} else if (type == Trophy.TrophyType.ACCEL) {
			GameParams.TROPHY_TOTAL_MAX_SPEED = total;
		} else if (type == Trophy.TrophyType.GOGGLES) {
			GameParams.TROPHY_TOTAL_GOGGLES = total;
		} else if (type == Trophy.TrophyType.DIAMONDS) {
			GameParams.TROPHY_TOTAL_DIAMONDS = total;
		}
	}

	/// <summary>
	/// Derived from the stored totals. Ids come in threes, one per tier: 1-3 DIST, 4-6 COINS, 7-9
	/// KILL, 10-12 ACCEL, 13-15 GOGGLES, 16-18 DIAMONDS. OPO has no trophies.
	/// </summary>
	public static bool IsTrophyAchieved(int trophyId) {
		int tier = (trophyId - 1) % 3;
		int category = (trophyId - 1) / 3;

		if (category == 0) {
			return GetTrophyTotalValue(Trophy.TrophyType.DIST) >= GetTierValue(tier, GameParams.TROPHY_DIST_1, GameParams.TROPHY_DIST_2, GameParams.TROPHY_DIST_3);
		} else if (category == 1) {
			return GetTrophyTotalValue(Trophy.TrophyType.COINS) >= GetTierValue(tier, GameParams.TROPHY_COINS_1, GameParams.TROPHY_COINS_2, GameParams.TROPHY_COINS_3);
		} else if (category == 2) {
			return GetTrophyTotalValue(Trophy.TrophyType.KILL) >= GetTierValue(tier, GameParams.TROPHY_KILL_1, GameParams.TROPHY_KILL_2, GameParams.TROPHY_KILL_3);
		} else if (category == 3) {
			return GetTrophyTotalValue(Trophy.TrophyType.ACCEL) >= GetTierValue(tier, GameParams.TROPHY_MAX_SPEED_1, GameParams.TROPHY_MAX_SPEED_2, GameParams.TROPHY_MAX_SPEED_3);
		} else if (category == 4) {
			return GetTrophyTotalValue(Trophy.TrophyType.GOGGLES) >= GetTierValue(tier, GameParams.TROPHY_GOGGLES_1, GameParams.TROPHY_GOGGLES_2, GameParams.TROPHY_GOGGLES_3);
		} else if (category == 5) {
			return GetTrophyTotalValue(Trophy.TrophyType.DIAMONDS) >= GetTierValue(tier, GameParams.TROPHY_DIAMONDS_1, GameParams.TROPHY_DIAMONDS_2, GameParams.TROPHY_DIAMONDS_3);
		}
		return false;
	}

	private static float GetTierValue(int tier, float tier1, float tier2, float tier3) {
		if (tier == 0) {
			return tier1;
		} else if (tier == 1) {
			return tier2;
		}
		return tier3;
	}

	public static void AddTrophyToShowOnMenu() {
		SaveInt(GameParams.TROPHIES_NUM_TO_SHOW_ON_MENU, GetTrophiesNumToShowOnMenu() + 1);
	}

	public static int GetTrophiesNumToShowOnMenu() {
		return PlayerPrefs.GetInt(GameParams.TROPHIES_NUM_TO_SHOW_ON_MENU, 0);
	}

	public static void ResetTrophiesNum() {
		SaveInt(GameParams.TROPHIES_NUM_TO_SHOW_ON_MENU, 0);
	}

	public static bool IsScrolledUp() {
		return GetBool(GameParams.TROPHIES_SCROLLED_UP, false);
	}

	public static void ScrolledUpDone() {
		SaveBool(GameParams.TROPHIES_SCROLLED_UP, true);
	}

	//// SOUND & MUSIC

	/// <summary>
	/// The getters also copy the saved flag into GameParams; the splash calls them for that alone.
	/// </summary>
	public static bool GetSound() {
		GameParams.SOUND_ENABLED = GetBool(GameParams.SOUND_ENABLED_NAME, true);
		return GameParams.SOUND_ENABLED;
	}

	public static void SetSound(bool enabled) {
		SaveBool(GameParams.SOUND_ENABLED_NAME, enabled);
		GameParams.SOUND_ENABLED = enabled;
	}

	public static bool GetMusic() {
		GameParams.MUSIC_ENABLED = GetBool(GameParams.MUSIC_ENABLED_NAME, true);
		return GameParams.MUSIC_ENABLED;
	}

	public static void SetMusic(bool enabled) {
		SaveBool(GameParams.MUSIC_ENABLED_NAME, enabled);
		GameParams.MUSIC_ENABLED = enabled;
	}

	//// COUNTERS

	/// <summary>
	/// A stored value that is a multiple of 10 makes that pre-race shop visit free.
	/// </summary>
	public static int GetPowerupsForFreeCounter() {
		return PlayerPrefs.GetInt(GameParams.GET_POWERUPS_FOR_FREE_COUNTER_NAME, 0);
	}

	public static void IncreasePowerupsForFreeCounter() {
		SaveInt(GameParams.GET_POWERUPS_FOR_FREE_COUNTER_NAME, GetPowerupsForFreeCounter() + 1);
	}

	/// <summary>
	/// Counts launches; the ad gates read GameParams.GAME_COUNT.
	/// </summary>
	public static void IncreaseGameCount() {
		int gameCount = PlayerPrefs.GetInt(GAME_COUNT_NAME, 0) + 1;
		SaveInt(GAME_COUNT_NAME, gameCount);
		GameParams.GAME_COUNT = gameCount;
		Debug.Log("[IncreaseGameCount] GAME_COUNT -> " + GameParams.GAME_COUNT);
	}

	//// HELPERS

	private static bool GetBool(string key, bool defaultValue) {
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	private static void SaveBool(string key, bool value) {
		SaveInt(key, value ? 1 : 0);
	}

	private static void SaveInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
