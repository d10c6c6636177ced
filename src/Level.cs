/*
 * Holds the static table of 30 level goals and builds it in CreateLevels. Each Level pairs a
 * LevelType with one target (distance, coins, diamonds, mafia cars or bank cars) and one side
 * criterium, and CreateLevels also assigns the reward. LEVELS starts as 30 null slots, so
 * CreateLevels has to run before anything indexes it. StartLevelController reads
 * LEVELS[GameState.CURRENT_LEVEL_NUM], treats that index as zero-based and displays it plus one.
 */
using UnityEngine;

public class Level {
	/// <summary>
	/// Slot i holds level number i + 1. The size must match the 30 assignments in CreateLevels,
	/// because the reward loop dereferences every slot.
	/// </summary>
	public static Level[] LEVELS = new Level[30];
	
	private int _levelNum;
	private LevelType _levelType;
	
	/// <summary>
	/// CreateLevels gives a value only to the target field that matches the level's type; the
	/// others stay at their default of zero.
	/// </summary>
	private float _distance;
	private int _coins;
	private int _diamonds;
	private int _mafiaCars;
	private int _bankCars;
	
	private int _reward;
	
	/// <summary>
	/// These defaults hold unless CreateLevels overrides them. DISTANCE levels set
	/// CriteriumMaxCoins and leave CriteriumMinDistance at 1000; every other type sets
	/// CriteriumMinDistance and leaves CriteriumMaxCoins at 100.
	/// </summary>
	private int _criteriumMaxCoins = 100;
	private int _criteriumMinDistance = 1000;
	
	/// <summary>
	/// Sets only the number and type; the target, criteria and reward are filled in afterwards
	/// through the property setters.
	/// </summary>
	public Level(int _levelNumValue, LevelType _levelTypeValue) {
		_levelNum = _levelNumValue;
		_levelType = _levelTypeValue;
	}

	public int LevelNum {
		get {
			return this._levelNum;
		}
		set {
			_levelNum = value;
		}
	}
	
	public LevelType LevelTypeValue {
		get {
			return this._levelType;
		}
		set {
			_levelType = value;
		}
	}
	
	public float Distance {
		get {
			return this._distance;
		}
		set {
			_distance = value;
		}
	}

	public int Coins {
		get {
			return this._coins;
		}
		set {
			_coins = value;
		}
	}
	
	public int Diamonds {
		get {
			return this._diamonds;
		}
		set {
			_diamonds = value;
		}
	}
	
	public int MafiaCars {
		get {
			return this._mafiaCars;
		}
		set {
			_mafiaCars = value;
		}
	}
	
	public int BankCars {
		get {
			return this._bankCars;
		}
		set {
			_bankCars = value;
		}
	}
	
	public int Reward {
		get {
			return this._reward;
		}
		set {
			_reward = value;
		}
	}
	
	public int CriteriumMaxCoins {
		get {
			return this._criteriumMaxCoins;
		}
		set {
			_criteriumMaxCoins = value;
		}
	}
	
	public int CriteriumMinDistance {
		get {
			return this._criteriumMinDistance;
		}
		set {
			_criteriumMinDistance = value;
		}
	}
	
	/// <summary>
	/// Fills LEVELS with fixed goals and then assigns rewards. Calling it again replaces every
	/// entry with a new object, so an earlier reference to a Level is no longer the one held in the
	/// table.
	/// </summary>
	public static void CreateLevels() {
		// Each block sets the target for the level's type plus the one criterium that type uses.
		// For example, level 2 asks for 20 coins with CriteriumMinDistance 1500.
		Level level1 = new Level(1, LevelType.DISTANCE);
		level1.Distance = 800;
		level1.CriteriumMaxCoins = 2;
		LEVELS[0] = level1;
		
		Level level2 = new Level(2, LevelType.COINS);
		level2.Coins = 20;
		level2.CriteriumMinDistance = 1500;
		LEVELS[1] = level2;
		
		Level level3 = new Level(3, LevelType.MAFIA_CAR);
		level3.MafiaCars = 2;
		level3.CriteriumMinDistance = 2000;
		LEVELS[2] = level3;
		
		Level level4 = new Level(4, LevelType.DISTANCE);
		level4.Distance = 1200;
		level4.CriteriumMaxCoins = 20;
		LEVELS[3] = level4;
		
		Level level5 = new Level(5, LevelType.BANK_CAR);
		level5.BankCars = 2;
		level5.CriteriumMinDistance = 2000;
		LEVELS[4] = level5;
		
		Level level6 = new Level(6, LevelType.DIAMONDS);
		level6.Diamonds = 5;
		level6.CriteriumMinDistance = 2000;
		LEVELS[5] = level6;
		
		Level level7 = new Level(7, LevelType.BANK_CAR);
		level7.BankCars = 4;
		level7.CriteriumMinDistance = 2300;
		LEVELS[6] = level7;
		
		Level level8 = new Level(8, LevelType.COINS);
		level8.Coins = 150;
		level8.CriteriumMinDistance = 3150;
		LEVELS[7] = level8;
		
		Level level9= new Level(9, LevelType.MAFIA_CAR);
		level9.MafiaCars = 5;
		level9.CriteriumMinDistance = 2600;
		LEVELS[8] = level9;
		
		Level level10 = new Level(10, LevelType.DIAMONDS);
		level10.Diamonds = 10;
		level10.CriteriumMinDistance = 3500;
		LEVELS[9] = level10;
		
		Level level11 = new Level(11, LevelType.BANK_CAR);
		level11.BankCars = 8;
		level11.CriteriumMinDistance = 3400;
		LEVELS[10] = level11;
		
		Level level12 = new Level(12, LevelType.DISTANCE);
		level12.Distance = 6000;
		level12.CriteriumMaxCoins = 300;
		LEVELS[11] = level12;
		
		Level level13 = new Level(13, LevelType.MAFIA_CAR);
		level13.MafiaCars = 7;
		level13.CriteriumMinDistance = 3900;
		LEVELS[12] = level13;
		
		Level level14 = new Level(14, LevelType.COINS);
		level14.Coins = 250;
		level14.CriteriumMinDistance = 5100;
		LEVELS[13] = level14;
		
		Level level15 = new Level(15, LevelType.BANK_CAR);
		level15.BankCars = 12;
		level15.CriteriumMinDistance = 4500;
		LEVELS[14] = level15;
		
		Level level16 = new Level(16, LevelType.DISTANCE);
		level16.Distance = 9000;
		level16.CriteriumMaxCoins = 460;
		LEVELS[15] = level16;
		
		Level level17 = new Level(17, LevelType.COINS);
		level17.Coins = 350;
		level17.CriteriumMinDistance = 5400;
		LEVELS[16] = level17;
		
		Level level18 = new Level(18, LevelType.DISTANCE);
		level18.Distance = 11000;
		level18.CriteriumMaxCoins = 530;
		LEVELS[17] = level18;
		
		Level level19 = new Level(19, LevelType.DIAMONDS);
		level19.Diamonds = 25;
		level19.CriteriumMinDistance = 5200;
		LEVELS[18] = level19;
		
		Level level20 = new Level(20, LevelType.MAFIA_CAR);
		level20.MafiaCars = 9;
		level20.CriteriumMinDistance = 5300;
		LEVELS[19] = level20;
		
		Level level21 = new Level(21, LevelType.DISTANCE);
		level21.Distance = 12500;
		level21.CriteriumMaxCoins = 480;
		LEVELS[20] = level21;
		
		Level level22 = new Level(22, LevelType.BANK_CAR);
		level22.BankCars = 18;
		level22.CriteriumMinDistance = 7000;
		LEVELS[21] = level22;
		
		Level level23 = new Level(23, LevelType.COINS);
		level23.Coins = 460;
		level23.CriteriumMinDistance = 8500;
		LEVELS[22] = level23;
		
		Level level24 = new Level(24, LevelType.MAFIA_CAR);
		level24.MafiaCars = 13;
		level24.CriteriumMinDistance = 6000;
		LEVELS[23] = level24;
		
		Level level25 = new Level(25, LevelType.DIAMONDS);
		level25.Diamonds = 35;
		level25.CriteriumMinDistance = 8500;
		LEVELS[24] = level25;
		
		Level level26 = new Level(26, LevelType.BANK_CAR);
		level26.BankCars = 21;
		level26.CriteriumMinDistance = 9850;
		LEVELS[25] = level26;
		
		Level level27 = new Level(27, LevelType.DISTANCE);
		level27.Distance = 15000;
		level27.CriteriumMaxCoins = 750;
		LEVELS[26] = level27;
		
		Level level28 = new Level(28, LevelType.MAFIA_CAR);
		level28.MafiaCars = 16;
		level28.CriteriumMinDistance = 8000;
		LEVELS[27] = level28;
		
		Level level29 = new Level(29, LevelType.COINS);
		level29.Coins = 600;
		level29.CriteriumMinDistance = 9000;
		LEVELS[28] = level29;
		
		Level level30 = new Level(30, LevelType.BANK_CAR);
		level30.BankCars = 28;
		level30.CriteriumMinDistance = 11300;
		LEVELS[29] = level30;
		
		// Reward grows linearly with position in the array: level 1 gets 10, level 15 gets 150 and
		// level 30 gets 300. The loop counts its own levelNum instead of reading LevelNum, so the
		// reward follows array order.
		int rewardPerLevel = 10;
		int levelNum = 1;
		// Throws a NullReferenceException if any slot was left unassigned, since foreach visits
		// all 30 entries.
		foreach(Level level in LEVELS) {
			level.Reward = rewardPerLevel * levelNum;
			levelNum++;
		}
		
		Debug.Log("Levels created.");
	}
}
