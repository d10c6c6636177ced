/*
 * Finds trophies unlocked by a run and queues their ids for display. CheckTrophiesAchieved runs
 * six category checks. All but the max-speed one add the run's gain since the previous check to
 * the stored total from GameParams, queue each not-yet-achieved tier whose threshold that sum
 * reaches, and append the gain through PersistManager. Next and GetNextTrophyToShow then drain the
 * queue one id at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTrophyController : MonoBehaviour {

	/// <summary>
	/// Filled with AddFirst and drained from Last, so ids leave in the order they were queued:
	/// AddFirst(1) then AddFirst(2) gives [2, 1], and 1 comes out first.
	/// </summary>
	LinkedList<int> trophiesAchieved;

	// What this run has already added to the totals: after a revive, HeroFailed checks again on
	// the same run's counters, and only what the run gained since then is added.
	private float distanceCounted;
	private float coinsCounted;
	private float killCounted;
	private float gogglesCounted;
	private float diamondsCounted;

	private void Awake()
	{
		trophiesAchieved = new LinkedList<int>();
	}

	public bool Next()
	{
		return trophiesAchieved.Count > 0;
	}

	/// <summary>
	/// Call this only while Next returns true: on an empty list Last is null, and reading Value
	/// throws.
	/// </summary>
	public int GetNextTrophyToShow()
	{
		int trophyId = trophiesAchieved.Last.Value;

		// Removing the id means each queued trophy is handed out once.
		trophiesAchieved.RemoveLast();

		return trophyId;
	}

	/// <summary>
	/// Each check reads the stored total before appending this run's value, so the order of checks
	/// does not matter. A second call for one run, after a revive, adds only what came since.
	/// </summary>
	public void CheckTrophiesAchieved()
	{
		CheckTotalDistanceAchieved();

		CheckTotalCoinsAchieved();

		CheckTotalKillAchieved();

		CheckTotalMaxSpeedAchieved();

		CheckTotalGogglesAchieved();

		CheckTotalDiamondsAchieved();
	}

	private void CheckTotalDistanceAchieved()
	{
		// For example, a distance of 800 at the first check stores 800 here; if the run reaches
		// 1200 after a revive, the second check adds only 400.
		float distance = GameState.CURRENT_DISTANCE - distanceCounted;
		distanceCounted += distance;

		float totalDistance = GameParams.TROPHY_TOTAL_DIST + distance;

		// Each tier is tested on its own, so a run that crosses two thresholds queues both ids,
		// lower tier first.
		if (!PersistManager.IsTrophyAchieved(1) && totalDistance >= GameParams.TROPHY_DIST_1)
		{
			 trophiesAchieved.AddFirst(1);
		}

		if (!PersistManager.IsTrophyAchieved(2) && totalDistance >= GameParams.TROPHY_DIST_2)
		{
			trophiesAchieved.AddFirst(2);
		}

		if (!PersistManager.IsTrophyAchieved(3) && totalDistance >= GameParams.TROPHY_DIST_3)
		{
			trophiesAchieved.AddFirst(3);
		}
	
		PersistManager.AppendTrophyTotalValue(distance, Trophy.TrophyType.DIST);
	}

	private void CheckTotalCoinsAchieved()
	{
		float coins = GameState.COINS_COLLECTED - coinsCounted;
		coinsCounted += coins;
		
		float totalCoins = GameParams.TROPHY_TOTAL_COINS + coins;

		if (!PersistManager.IsTrophyAchieved(4) && totalCoins >= GameParams.TROPHY_COINS_1)
		{
			trophiesAchieved.AddFirst(4);
		}
		
		if (!PersistManager.IsTrophyAchieved(5) && totalCoins >= GameParams.TROPHY_COINS_2)
		{
			trophiesAchieved.AddFirst(5);
		}
		
		if (!PersistManager.IsTrophyAchieved(6) && totalCoins >= GameParams.TROPHY_COINS_3)
		{
			trophiesAchieved.AddFirst(6);
		}
		
		PersistManager.AppendTrophyTotalValue(coins, Trophy.TrophyType.COINS);
	}

	private void CheckTotalKillAchieved()
	{
		float kill = GameState.MAFIA_CAR_KILLED - killCounted;
		killCounted += kill;
		
		float totalKill = GameParams.TROPHY_TOTAL_KILL + kill;
		
		if (!PersistManager.IsTrophyAchieved(7) && totalKill >= GameParams.TROPHY_KILL_1)
		{
			trophiesAchieved.AddFirst(7);
		}
		
		if (!PersistManager.IsTrophyAchieved(8) && totalKill >= GameParams.TROPHY_KILL_2)
		{
			trophiesAchieved.AddFirst(8);
		}
		
		if (!PersistManager.IsTrophyAchieved(9) && totalKill >= GameParams.TROPHY_KILL_3)
		{
			trophiesAchieved.AddFirst(9);
		}
		
		PersistManager.AppendTrophyTotalValue(kill, Trophy.TrophyType.KILL);
	}

	private void CheckTotalMaxSpeedAchieved()
	{
		// Ceil rounds up, so a converted 412.3 counts as 413. This run's peak is compared to the
		// thresholds by itself, with no stored total added.
		float maxSpeed = Mathf.Ceil(GameState.CURRENT_HERO_MAX_SPEED * SpeedometerController.SPEED_CONVERTION_RATIO);
	
		if (!PersistManager.IsTrophyAchieved(10) && maxSpeed >= GameParams.TROPHY_MAX_SPEED_1)
		{
			trophiesAchieved.AddFirst(10);
		}
		
		if (!PersistManager.IsTrophyAchieved(11) && maxSpeed >= GameParams.TROPHY_MAX_SPEED_2)
		{
			trophiesAchieved.AddFirst(11);
		}
		
		if (!PersistManager.IsTrophyAchieved(12) && maxSpeed >= GameParams.TROPHY_MAX_SPEED_3)
		{
			trophiesAchieved.AddFirst(12);
		}

		PersistManager.AppendTrophyTotalValue(maxSpeed, Trophy.TrophyType.ACCEL);
	}

	private void CheckTotalGogglesAchieved()
	{
		// A run counts 1 if goggles are active at the check; a second check with goggles still
		// active adds 0.
		float goggles = (GameState.GOGGLES_ACTIVE ? 1 : 0) - gogglesCounted;
		gogglesCounted += goggles;

		float totalGoggles = GameParams.TROPHY_TOTAL_GOGGLES + goggles;

		if (!PersistManager.IsTrophyAchieved(13) && totalGoggles >= GameParams.TROPHY_GOGGLES_1)
		{
			trophiesAchieved.AddFirst(13);
		}
		
		if (!PersistManager.IsTrophyAchieved(14) && totalGoggles >= GameParams.TROPHY_GOGGLES_2)
		{
			trophiesAchieved.AddFirst(14);
		}
		
		if (!PersistManager.IsTrophyAchieved(15) && totalGoggles >= GameParams.TROPHY_GOGGLES_3)
		{
			trophiesAchieved.AddFirst(15);
		}

		PersistManager.AppendTrophyTotalValue(goggles, Trophy.TrophyType.GOGGLES);
	}

	private void CheckTotalDiamondsAchieved()
	{
		float diamonds = GameState.DIAMONDS_COLLECTED - diamondsCounted;
		diamondsCounted += diamonds;
		
		float totaldiamonds = GameParams.TROPHY_TOTAL_DIAMONDS + diamonds;

		if (!PersistManager.IsTrophyAchieved(16) && totaldiamonds >= GameParams.TROPHY_DIAMONDS_1)
		{
			trophiesAchieved.AddFirst(16);
		}
		
		if (!PersistManager.IsTrophyAchieved(17) && totaldiamonds >= GameParams.TROPHY_DIAMONDS_2)
		{
			trophiesAchieved.AddFirst(17);
		}
		
		if (!PersistManager.IsTrophyAchieved(18) && totaldiamonds >= GameParams.TROPHY_DIAMONDS_3)
		{
			trophiesAchieved.AddFirst(18);
		}
		
		PersistManager.AppendTrophyTotalValue(diamonds, Trophy.TrophyType.DIAMONDS);
	}
}
