/// <summary>
/// Static catalogue of 18 trophies. InitTrophies fills TROPHIES with six categories of three tiers
/// each: ids 1–18 at index id − 1, descriptions built from GameParams thresholds, rewards of 100,
/// 200 and 500, and trophy levels 1 to 3. InitTrophies must run before GetTrophyInfoById, because
/// the array starts out filled with nulls.
/// </summary>
public class Trophy {

	/// <summary>
	/// Sizes TROPHIES only when the static fields are first set up; changing it later does not
	/// resize the array.
	/// </summary>
	public static int TROPHY_NUM = 18;
	public static TrophyInfo[] TROPHIES = new TrophyInfo[TROPHY_NUM];

	public enum TrophyType {
		DIST = 0,
		COINS = 1,
		OPO = 2,
		KILL = 3,
		ACCEL = 4,
		GOGGLES = 5,
		DIAMONDS = 6,
	}

	public static void InitTrophies() {
		// DIST
		TROPHIES[0] = CreateTrophyInfo(1, "Tourist", "Reach " + GameParams.TROPHY_DIST_1 + " meters", 100, 1);
		TROPHIES[1] = CreateTrophyInfo(2, "Traveler", "Reach " + GameParams.TROPHY_DIST_2 + " meters", 200, 2);
		TROPHIES[2] = CreateTrophyInfo(3, "Globetrotter", "Reach " + GameParams.TROPHY_DIST_3 + " meters", 500, 3);
		
		// COINS
		TROPHIES[3] = CreateTrophyInfo(4, "Penny catcher", "Collect " + GameParams.TROPHY_COINS_1 + " coins", 100, 1);
		TROPHIES[4] = CreateTrophyInfo(5, "Money Collector", "Collect " + GameParams.TROPHY_COINS_2 + " coins", 200, 2);
		TROPHIES[5] = CreateTrophyInfo(6, "Rockefeller", "Collect " + GameParams.TROPHY_COINS_3 + " coins", 500, 3);
		
		// KILL
		TROPHIES[6] = CreateTrophyInfo(7, "Eliminator", "Kill " + GameParams.TROPHY_KILL_1 + " pirate boats", 100, 1);
		TROPHIES[7] = CreateTrophyInfo(8, "Predator", "Kill " + GameParams.TROPHY_KILL_2 + " pirate boats", 200, 2);
		TROPHIES[8] = CreateTrophyInfo(9, "Terminator", "Kill " + GameParams.TROPHY_KILL_3 + " pirate boats", 500, 3);
		
		// ACCEL
		TROPHIES[9] = CreateTrophyInfo(10, "Rusher", "Accelerate to " + GameParams.TROPHY_MAX_SPEED_1 + " km/h", 100, 1);
		TROPHIES[10] = CreateTrophyInfo(11, "Speed master", "Accelerate to " + GameParams.TROPHY_MAX_SPEED_2 + " km/h", 200, 2);
		TROPHIES[11] = CreateTrophyInfo(12, "Fast Furious", "Accelerate to " + GameParams.TROPHY_MAX_SPEED_3 + " km/h", 500, 3);
		
		// GOGGLES
		TROPHIES[12] = CreateTrophyInfo(13, "Peeper", "Use GOGGLES " + GameParams.TROPHY_GOGGLES_1 + " times", 100, 1);
		TROPHIES[13] = CreateTrophyInfo(14, "Spy", "Use GOGGLES " + GameParams.TROPHY_GOGGLES_2 + " times", 200, 2);
		TROPHIES[14] = CreateTrophyInfo(15, "Goggle master", "Use GOGGLES " + GameParams.TROPHY_GOGGLES_3 + " times", 500, 3);
		
		// DIAMONDS
		TROPHIES[15] = CreateTrophyInfo(16, "Scrounger", "Collect " + GameParams.TROPHY_DIAMONDS_1 + " diamonds", 100, 1);
		TROPHIES[16] = CreateTrophyInfo(17, "Nouveau Riche", "Collect " + GameParams.TROPHY_DIAMONDS_2 + " diamonds", 200, 2);
		TROPHIES[17] = CreateTrophyInfo(18, "Jeweller", "Collect " + GameParams.TROPHY_DIAMONDS_3 + " diamonds", 500, 3);
	}

	public static TrophyInfo CreateTrophyInfo(int id, string title, string desc, int reward, int trophyLevel) {
		TrophyInfo trophyInfo = new TrophyInfo();
		trophyInfo.id = id;
		trophyInfo.title = title;
		trophyInfo.desc = desc;
		trophyInfo.reward = reward;
		trophyInfo.trophyLevel = trophyLevel;
		
		return trophyInfo;
	}

	/// <summary>
	/// A linear search by id.
	/// </summary>
	public static TrophyInfo GetTrophyInfoById(int id) {
		foreach (TrophyInfo trophyInfo in TROPHIES) {
			if (trophyInfo.id == id) {
				return trophyInfo;
			}
		}

		// Reached only when no entry matches. With the ids InitTrophies assigns, an id outside
		// 1–18 makes this index throw.
		return TROPHIES[id - 1];
	}
}
