/*
 * Each test checks one PersistManager rule: a save value is read, or written one or more times,
 * and then checked both in PlayerPrefs and in the GameParams field that caches it. The constructor
 * resets the game, and xUnit builds a new instance for every test, so each test starts from a
 * fresh save.
 */
using UnityEngine;
using Xunit;

/// <summary>The saving rules that later jobs rest on: each setter also updates what GameParams caches.</summary>
public class PersistManagerTests {

	public PersistManagerTests() {
		TestGame.Reset();
	}

	[Fact]
	public void ANewSaveStartsWith400CoinsAndABalanceChangeIsSavedAndCopiedToGameParams() {
		Assert.Equal(400, PersistManager.GetGlobalTrashCurrency());

		// 400 - 150 = 250, both saved and cached.
		PersistManager.AddGlobalTrashCurrency(-150);

		Assert.Equal(250, PlayerPrefs.GetInt(GameParams.GLOBAL_COINS_NAME));
		Assert.Equal(250, GameParams.GLOBAL_TRASH_CURRENCY);
	}

	[Fact]
	public void TheLastUnlockedLevelStartsAtOneAndKeepsItsMaximum() {
		Assert.Equal(1, PersistManager.GetLastLevelUnlocked());

		PersistManager.SetNewLevelUnlocked(5);
		// The lower value 3 does not replace 5.
		PersistManager.SetNewLevelUnlocked(3);

		Assert.Equal(5, PersistManager.GetLastLevelUnlocked());
		Assert.Equal(5, GameParams.LAST_UNLOCKED_LEVEL);
	}

	[Fact]
	public void StarsAreKeptPerLevelAtTheirBestAndMarkTheRewardConsumed() {
		GameState.CURRENT_LEVEL_NUM = 1;
		Assert.False(PersistManager.RewardConsumed());

		PersistManager.SetStarsForLevel(2, 3);
		// The later 1 does not replace 3, and a level never given stars reads 0. With
		// CURRENT_LEVEL_NUM 1, RewardConsumed turns true once level 2 has stars.
		PersistManager.SetStarsForLevel(2, 1);

		Assert.Equal(3, PersistManager.GetStarsForLevel(2));
		Assert.Equal(0, PersistManager.GetStarsForLevel(3));
		Assert.True(PersistManager.RewardConsumed());
	}

	[Fact]
	public void SoundAndMusicFlagsAreSavedAndReachGameParams() {
		PersistManager.SetSound(false);
		PersistManager.SetMusic(false);
		// SOUND_ENABLED is forced true, so GetSound has to reload it from the save.
		GameParams.SOUND_ENABLED = true;

		PersistManager.GetSound();

		Assert.False(GameParams.SOUND_ENABLED);
		Assert.False(GameParams.MUSIC_ENABLED);
		Assert.False(PersistManager.GetMusic());
	}

	[Fact]
	public void TrophyTotalsAddUpWhileMaxSpeedKeepsItsMaximumAndATotalPastItsThresholdIsAchieved() {
		PersistManager.AppendTrophyTotalValue(30000, Trophy.TrophyType.DIST);
		Assert.False(PersistManager.IsTrophyAchieved(1));
		// DIST adds up: 30000 + 30000 = 60000, which achieves trophy 1. ACCEL keeps the higher of
		// 300 and 250 and caches it as TROPHY_TOTAL_MAX_SPEED.
		PersistManager.AppendTrophyTotalValue(30000, Trophy.TrophyType.DIST);
		PersistManager.AppendTrophyTotalValue(300, Trophy.TrophyType.ACCEL);
		PersistManager.AppendTrophyTotalValue(250, Trophy.TrophyType.ACCEL);

		Assert.Equal(60000f, GameParams.TROPHY_TOTAL_DIST);
		Assert.Equal(300f, PersistManager.GetTrophyTotalValue(Trophy.TrophyType.ACCEL));
		Assert.Equal(300f, GameParams.TROPHY_TOTAL_MAX_SPEED);
		Assert.True(PersistManager.IsTrophyAchieved(1));
		Assert.False(PersistManager.IsTrophyAchieved(2));
		Assert.True(PersistManager.IsTrophyAchieved(10));
		Assert.False(PersistManager.IsTrophyAchieved(11));
	}
}
