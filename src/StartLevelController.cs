/*
 * Runs the pre-race level briefing. It looks up the current Level, shows the one goal panel that
 * matches its type, and reveals that panel's three parts one after another with a shrinking zoom.
 * The steps chain through tween callbacks: the slide-in ends in MenuOnScreen, the last part's
 * scale tween ends in LevelPartsShown, and the optional reward slide ends in ShowRewardDone.
 * ShowRewardDone highlights the matching meter in GameController and shows the race button half a
 * second later. Race starts the run and destroys the briefing. Level.CreateLevels must already
 * have filled Level.LEVELS.
 */
using UnityEngine;
using System.Collections;

public class StartLevelController : MonoBehaviour {
	/// <summary>
	/// When this is true, Awake uses the shorter timings. Race clears it, so the quick version
	/// applies only until the next race starts.
	/// </summary>
	public static bool AFTER_LEVEL_FAILED = false;
	private GameController gameController;
	private GameObject raceButton;

	private bool showReward;
	private GameObject reward;
	private tk2dTextMesh rewardValue;

	private GameObject levelInfo;
	private GameObject distance;
	private GameObject collectCoins;
	private GameObject collectDiamonds;
	private GameObject killMafiaCar;
	private GameObject robBankCar;

	private Level level;

	/// <summary>
	/// Parts of the active goal panel. AsignAndHideLevelInfoParts caches them and
	/// ShowLevelInfoParts animates them later.
	/// </summary>
	private GameObject part1;
	private GameObject part2;
	private GameObject part3;
	/// <summary>
	/// The delay between parts, the scale time for each part and the reward slide time. Awake
	/// overwrites all three in either branch.
	/// </summary>
	private float levelPartDelay = 0.7f;
	private float levelPartTime = 0.4f;
	private float showRewardTime = 0.5f;

	///////////////////////////////////////////////////////
	////////////////// MONO BEHAVIOUR METHODS
	///////////////////////////////////////////////////////
	void Awake() {
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		
		// With the short timings, part 3 appears 0.7 s after the menu lands and finishes at 1.0 s.
		// With the normal timings it appears at 1.4 s and finishes at 1.8 s.
		if(AFTER_LEVEL_FAILED) {
			levelPartDelay = 0.35f;
			levelPartTime = 0.3f;
			showRewardTime = 0.25f;
		} else {
			levelPartDelay = 0.7f;
			levelPartTime = 0.4f;
			showRewardTime = 0.5f;
		}
		
		SetStartMenu();
	}
	
	private void SetStartMenu() {
		tk2dTextMesh titleMesh = GameUtils.FindChild(gameObject, "level_num_value").GetComponent<tk2dTextMesh>();
		// CURRENT_LEVEL_NUM is zero-based, so index 0 is displayed as level 1.
		titleMesh.text = "" + (GameState.CURRENT_LEVEL_NUM + 1);
		titleMesh.Commit();

		level = Level.LEVELS[GameState.CURRENT_LEVEL_NUM];
		raceButton = GameUtils.FindChild(gameObject, "race_button");
		reward = GameUtils.FindChild(gameObject, "level_reward");
		rewardValue = GameUtils.FindChild(reward, "reward_value").GetComponent<tk2dTextMesh>();
		
		levelInfo = GameUtils.FindChild(gameObject, "level_info");
		distance = GameUtils.FindChild(levelInfo, "distance");
		collectCoins = GameUtils.FindChild(levelInfo, "collect_coins");
		collectDiamonds = GameUtils.FindChild(levelInfo, "collect_diamonds");
		killMafiaCar = GameUtils.FindChild(levelInfo, "kill_mafia_car");
		robBankCar = GameUtils.FindChild(levelInfo, "rob_bank_car");
		
		// All goal panels start hidden, and only the one for this level's type is re-enabled
		// below.
		distance.SetActive(false);
		collectCoins.SetActive(false);
		collectDiamonds.SetActive(false);
		killMafiaCar.SetActive(false);
		robBankCar.SetActive(false);
		
		if(level.LevelTypeValue == LevelType.DISTANCE) {
			distance.SetActive(true);
			
			AsignAndHideLevelInfoParts(distance);
		} else if(level.LevelTypeValue == LevelType.COINS) {
			collectCoins.SetActive(true);
			
			AsignAndHideLevelInfoParts(collectCoins);
		} else if(level.LevelTypeValue == LevelType.DIAMONDS) {
			collectDiamonds.SetActive(true);
			
			AsignAndHideLevelInfoParts(collectDiamonds);
		} else if(level.LevelTypeValue == LevelType.MAFIA_CAR) {
			killMafiaCar.SetActive(true);
			
			AsignAndHideLevelInfoParts(killMafiaCar);
		} else if(level.LevelTypeValue == LevelType.BANK_CAR) {
			robBankCar.SetActive(true);
			
			AsignAndHideLevelInfoParts(robBankCar);
		}
		
		// The reward is shown only if PersistManager reports it as not yet consumed. Its text is
		// filled in now, but the panel stays hidden until ShowReward slides it in.
		showReward = !PersistManager.RewardConsumed();
		
		if(!showReward) {
			reward.SetActive(false);
		} else {
			rewardValue.text = "" + Level.LEVELS[GameState.CURRENT_LEVEL_NUM].Reward;
			rewardValue.Commit();
		}
		
		// The race button and the reward are held back until the reveal sequence reaches them.
		raceButton.SetActive(false);
		reward.SetActive(false);
		
		GameController.SetScreen(GameController.GameScreen.NON_BACK_MENU);
	}
	
	/// <summary>
	/// Writes the goal number into the part that carries it: part3 for distance, coins and
	/// diamonds, and part2 for car counts. For example, level 1 shows "800 M". Then it hides all
	/// three parts for the staged reveal.
	/// </summary>
	private void AsignAndHideLevelInfoParts(GameObject root) {
		part1 = GameUtils.FindChild(root, "part_1");
		part2 = GameUtils.FindChild(root, "part_2");
		part3 = GameUtils.FindChild(root, "part_3");
		
		if(level.LevelTypeValue == LevelType.DISTANCE) {
			part3.GetComponent<tk2dTextMesh>().text = "" + level.Distance + " M";
			part3.GetComponent<tk2dTextMesh>().Commit();
		} else if(level.LevelTypeValue == LevelType.COINS) {
			part3.GetComponent<tk2dTextMesh>().text = "" + level.Coins;
			part3.GetComponent<tk2dTextMesh>().Commit();
		} else if(level.LevelTypeValue == LevelType.DIAMONDS) {
			part3.GetComponent<tk2dTextMesh>().text = "" + level.Diamonds;
			part3.GetComponent<tk2dTextMesh>().Commit();
		} else if(level.LevelTypeValue == LevelType.MAFIA_CAR) {
			part2.GetComponent<tk2dTextMesh>().text = "" + level.MafiaCars;
			part2.GetComponent<tk2dTextMesh>().Commit();
		} else if(level.LevelTypeValue == LevelType.BANK_CAR) {
			part2.GetComponent<tk2dTextMesh>().text = "" + level.BankCars;
			part2.GetComponent<tk2dTextMesh>().Commit();
		}
		
		part1.SetActive(false);
		part2.SetActive(false);
		part3.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3(GScreen.width * 3 / 2f, 0, SpawnParams.Z_INGAME_MENU);
		
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", 0,
			"time", 0.7f,
			"easetype", iTween.EaseType.easeOutQuint,
			"islocal", true,
			"oncomplete", "MenuOnScreen",
			"space", Space.Self
		));
	}

	///////////////////////////////////////////////////////
	////////////////// PRIVATE METHODS
	///////////////////////////////////////////////////////
	private void MenuOnScreen() {
		if(level.LevelTypeValue == LevelType.DISTANCE) {
			ShowLevelInfoParts(distance);
		} else if(level.LevelTypeValue == LevelType.COINS) {
			ShowLevelInfoParts(collectCoins);
		} else if(level.LevelTypeValue == LevelType.DIAMONDS) {
			ShowLevelInfoParts(collectDiamonds);
		} else if(level.LevelTypeValue == LevelType.MAFIA_CAR) {
			ShowLevelInfoParts(killMafiaCar);
		} else if(level.LevelTypeValue == LevelType.BANK_CAR) {
			ShowLevelInfoParts(robBankCar);
		}
	}
	
	/// <summary>
	/// Staggers the cached parts at zero, one and two delays. Only part3 is flagged as last, so its
	/// finishing tween is the one that triggers LevelPartsShown.
	/// </summary>
	private void ShowLevelInfoParts(GameObject root) {
		ShowLevelPart(part1, 0, false);
		ShowLevelPart(part2, levelPartDelay, false);
		ShowLevelPart(part3, levelPartDelay * 2, true);
	}
	
	private void ShowLevelPart(GameObject levelPart, float delay, bool last) {
		// A zero delay shows the part at once. A positive delay waits in a coroutine, which needs
		// this object to stay active.
		if(delay > 0) {
			StartCoroutine(ShowLevelPartDelayed(levelPart, delay, last));
		} else {
			// Each part pops in at ten times its size and shrinks linearly to normal size over
			// levelPartTime.
			levelPart.transform.localScale = new Vector3(10, 10, 10);
			levelPart.SetActive(true);
			
			if(last) {
				// The tween runs on the part, so oncompletetarget sends the callback back to this
				// controller, where LevelPartsShown is defined.
				iTween.ScaleTo(levelPart, iTween.Hash(
					"x", 1,
					"y", 1,
					"z", 1,
					"delay", delay,
					"time", levelPartTime,
					"easetype", iTween.EaseType.linear,
					"islocal", true,
					"oncomplete", "LevelPartsShown",
					"oncompletetarget", gameObject,
					"space", Space.Self
				));
			} else {
				iTween.ScaleTo(levelPart, iTween.Hash(
					"x", 1,
					"y", 1,
					"z", 1,
					"delay", delay,
					"time", levelPartTime,
					"easetype", iTween.EaseType.linear,
					"islocal", true,
					"space", Space.Self
				));
			}
			
			MusicManager.GetInstance().PlaySound("whoosh_star");
		}
	}
	
	private IEnumerator ShowLevelPartDelayed(GameObject levelPart, float delay, bool last) {
		yield return new WaitForSeconds(delay);
		
		levelPart.transform.localScale = new Vector3(10, 10, 10);
		levelPart.SetActive(true);
		
		if(last) {
			iTween.ScaleTo(levelPart, iTween.Hash(
				"x", 1,
				"y", 1,
				"z", 1,
				"time", levelPartTime,
				"easetype", iTween.EaseType.linear,
				"islocal", true,
				"oncomplete", "LevelPartsShown",
				"oncompletetarget", gameObject,
				"space", Space.Self
			));
		} else {
			iTween.ScaleTo(levelPart, iTween.Hash(
				"x", 1,
				"y", 1,
				"z", 1,
				"time", levelPartTime,
				"easetype", iTween.EaseType.linear,
				"islocal", true,
				"space", Space.Self
			));
		}
			
		MusicManager.GetInstance().PlaySound("whoosh_star");
	}
	
	private void LevelPartsShown() {
		if(showReward) {
			ShowReward();
		} else {
			ShowRewardDone();
		}
	}
	
	private void ShowReward() {
		// Parks the reward two screen widths to the right, keeping its y and z, before easing it
		// to x = 0.
		reward.transform.localPosition = new Vector3(GScreen.width * 2, reward.transform.localPosition.y, reward.transform.localPosition.z);
		reward.SetActive(true);
		
		iTween.MoveTo(reward, iTween.Hash(
			"x", 0,
			"time", showRewardTime,
			"easetype", iTween.EaseType.easeOutCubic,
			"islocal", true,
			"oncompletetarget", gameObject,
			"oncomplete", "ShowRewardDone",
			"space", Space.Self
		));
	}
	
	private void ShowRewardDone() {
		// Tells GameController which meter to blink and what target to fill it toward. It uses the
		// same mapping from type to value as the goal panel.
		if(level.LevelTypeValue == LevelType.DISTANCE) {
			gameController.BlinkDistanceMeter();
			gameController.SetDistanceFillupValue(level.Distance);
		} else if(level.LevelTypeValue == LevelType.COINS) {
			gameController.BlinkCoinMeter();
			gameController.SetCoinsFillupValue(level.Coins);
		} else if(level.LevelTypeValue == LevelType.DIAMONDS) {
			gameController.BlinkDiamondMeter();
			gameController.SetDiamondsFillupValue(level.Diamonds);
		} else if(level.LevelTypeValue == LevelType.MAFIA_CAR) {
			gameController.BlinkMafiaCarMeter();
			gameController.SetMafiaCarFillupValue(level.MafiaCars);
		} else if(level.LevelTypeValue == LevelType.BANK_CAR) {
			gameController.BlinkBankCarMeter();
			gameController.SetBankCarFillupValue(level.BankCars);
		}
		
		StartCoroutine(ShowRaceTimer());
	}
	
	private IEnumerator ShowRaceTimer() {
		// The race button appears half a second after the meters are set.
		yield return new WaitForSeconds(0.5f);
		raceButton.SetActive(true);
	}
	
	///////////////////////////////////////////////////////
	////////////////// PUBLIC METHODS
	///////////////////////////////////////////////////////
	public void Race() {
		// Resetting the flag makes the next briefing use the full timings unless it is set again.
		AFTER_LEVEL_FAILED = false;
		gameController.StartRace();
		MusicManager.GetInstance().PlaySound("start_race");
		Destroy(gameObject);
	}
}
