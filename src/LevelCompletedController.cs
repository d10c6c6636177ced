/*
 * Runs the level-complete panel as a chain of callbacks. Awake scores and stores the stars, stores
 * the currency gain, and hides the stars, the buttons and a currency meter. Start slides the panel
 * in, and its tween completion starts the count-up of coins, diamonds and, while unconsumed, the
 * level reward. When every count-up has reported through IncrementDone the stars fly in, and the
 * last star's tween calls StarsShown, which converts diamonds and reward into the coin field. That
 * count-up leads to CountingDone, AfterCounting and an optional coin flow, and only then do the
 * buttons appear; incCountIndex and showReward are the state these stages share.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class LevelCompletedController : MonoBehaviour {
	private float starDelay = 0.5f;
	private float starTime = 0.5f;
	private float countTime = 0.3f;
	private int iterationsNum = 20;

	private GameObject star1;
	private GameObject star2;
	private GameObject star3;
	private GameObject buttons;
	private GameObject coins;
	private tk2dTextMesh coinsValue;
	private GameObject diamonds;
	private tk2dTextMesh diamondsValue;
	private GameObject reward;
	private tk2dTextMesh rewardValue;
	private bool showReward;
	private Transform cameraTransform;
	private tk2dTextMesh levelNumValue;
	public GameObject currencyMeterPrefab;
	private GameObject currencyMeter;
	private CurrencyMeterController currencyMeterController;
	private tk2dTextMesh trashCurrencyValue;

	private Transform anchorMiddleCenter;
	private Transform anchorUpperRight;

	public GameObject coinPrefab;

	private int passedLevel;

	private Level level;

	private int currencyGained;
	private GameController gameController;
	private SpawnController spawnController;
	private UnibillPurchaseManager purchaseManager;

	/* STARS LOGIC */
	private int starsToShow;

	/* STAGE INCREMENT LOGIC */
	private int incCountIndex;

	/* AWAKE */
	void Awake () { 
		gameController = GameObject.Find (GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController> ();
		spawnController = GameObject.Find (GameParams.GAME_CONTROLLER_NAME).GetComponent<SpawnController> ();
		cameraTransform = GameObject.Find (GameParams.MAIN_CAMERA_NAME).transform;

		purchaseManager = GameObject.Find (GameParams.PURCHASE_MANAGER_NAME).GetComponent<UnibillPurchaseManager> ();

		star1 = GameUtils.FindChild (gameObject, "star_1_value");
		star2 = GameUtils.FindChild (gameObject, "star_2_value");
		star3 = GameUtils.FindChild (gameObject, "star_3_value");
		star1.SetActive (false);
		star2.SetActive (false);
		star3.SetActive (false);

		buttons = GameUtils.FindChild (gameObject, "buttons");
		buttons.SetActive (false);
		
		coins = GameUtils.FindChild (gameObject, "coins");
		coinsValue = GameUtils.FindChild (coins, "coins_value").GetComponent<tk2dTextMesh> ();
		coinsValue.text = string.Empty;
		coinsValue.Commit ();
		
		diamonds = GameUtils.FindChild (gameObject, "diamonds");
		diamondsValue = GameUtils.FindChild (diamonds, "diamonds_value").GetComponent<tk2dTextMesh> ();
		diamondsValue.text = string.Empty;
		diamondsValue.Commit ();
		
		reward = GameUtils.FindChild (gameObject, "level_completed_reward");
		rewardValue = GameUtils.FindChild (reward, "reward_value").GetComponent<tk2dTextMesh> ();
		rewardValue.text = string.Empty;
		rewardValue.Commit ();
		
		// The level reward is only counted, shown and animated while PersistManager reports it
		// unconsumed; otherwise its row stays hidden for the whole sequence.
		showReward = !PersistManager.RewardConsumed();
		if (!showReward) {
			reward.SetActive(false);
		}
		
		passedLevel = GameState.CURRENT_LEVEL_NUM;
		
		levelNumValue = GameUtils.FindChild (gameObject, "level_num_value").GetComponent<tk2dTextMesh> ();
		// Level numbers are shown 1-based, while CURRENT_LEVEL_NUM indexes Level.LEVELS from 0.
		levelNumValue.text = string.Empty + (GameState.CURRENT_LEVEL_NUM + 1);
		levelNumValue.Commit ();

		level = Level.LEVELS [GameState.CURRENT_LEVEL_NUM];
		// Stars are computed and persisted here in Awake, before any animation, so the stored
		// score does not depend on the panel finishing.
		starsToShow = CalculateStars ();
		if (showReward) {
			// The total gain is diamonds converted at DIAMOND_TO_COIN_CONVERTION_RATIO plus coins,
			// plus the level reward when it is shown. For 12 coins, 3 diamonds and a reward of 50
			// that is 12 + 3 × ratio + 50. The coin field ends on this same number after
			// Recalculate.
			currencyGained = GameState.DIAMONDS_COLLECTED * GameParams.DIAMOND_TO_COIN_CONVERTION_RATIO + GameState.COINS_COLLECTED + level.Reward;
		} else {
			currencyGained = GameState.DIAMONDS_COLLECTED * GameParams.DIAMOND_TO_COIN_CONVERTION_RATIO + GameState.COINS_COLLECTED;
		}

		// The gain is stored at once, so it is kept even if the panel is left before the
		// animations end.
		PersistManager.AddGlobalTrashCurrency (currencyGained);

		anchorUpperRight = GameUtils.FindChild (cameraTransform.gameObject, "anchor_upper_right").transform;
		currencyMeter = Instantiate (currencyMeterPrefab) as GameObject;
		currencyMeter.transform.parent = anchorUpperRight;
		currencyMeter.transform.localPosition = PortingHelper.GetPosForCurrencyMeterUpperRight(currencyMeter);
		
		currencyMeterController = currencyMeter.GetComponent<CurrencyMeterController>();
		
		trashCurrencyValue = GameUtils.FindChild (currencyMeter, "trash_currency_value").GetComponent<tk2dTextMesh>();
		// The meter starts at GLOBAL_TRASH_CURRENCY minus this level's gain; AfterCounting or the
		// coin flow later writes GLOBAL_TRASH_CURRENCY itself.
		trashCurrencyValue.text = string.Empty + (GameParams.GLOBAL_TRASH_CURRENCY - currencyGained);
		trashCurrencyValue.Commit();
		currencyMeter.SetActive (false);

		anchorMiddleCenter = GameUtils.FindChild (cameraTransform.gameObject, "anchor_middle_center").transform;

		GameController.SetScreen (GameController.GameScreen.NON_BACK_MENU);
	}
	
	/* START */
	void Start () { 
		// The panel starts one and a half screen widths to the right and slides to local x 0 in
		// 0.7 s. iTween then sends MenuOnScreen to this object, which starts the counting chain.
		transform.localPosition = new Vector3 (GScreen.width * 3f / 2f, 0f, SpawnParams.Z_INGAME_MENU);
		iTween.MoveTo (
			gameObject, 
			iTween.Hash ( 	"x",			0, 
			              	"time",			0.7f, 
			              	"easetype",		iTween.EaseType.easeOutQuint,
			              	"islocal",		true,
							"oncomplete",	"MenuOnScreen", 
			              	"space",		Space.Self));
	}

	/* MENU ON SCREEN */
	private void MenuOnScreen () {
		// Menu music starts 0.5 s after the panel lands, while counting runs in parallel.
		StartCoroutine (MainThemeTimer ());
		CountFieldValues ();
	}

	private IEnumerator MainThemeTimer () {
		yield return new WaitForSeconds(0.5f);
		MusicManager.GetInstance().PlayMusic(MusicManager.MusicType.MENU_THEME);
	}

	//----- STARS LOGIC -----//
	/* CALCULATE STARS - PRIVATE */
	private int CalculateStars () {
		// DISTANCE levels score by coins and every other type scores by distance, always giving 1
		// to 3 stars. With CriteriumMaxCoins 20, 20 or more coins give 3, 10 to 19 give 2, and
		// fewer give 1. With CriteriumMinDistance 100, up to 100 gives 3, up to 200 gives 2, and
		// more gives 1.
		int stars = 3;

		if (level.LevelTypeValue == LevelType.DISTANCE) {
			if (GameState.COINS_COLLECTED >= level.CriteriumMaxCoins) {
				stars = 3;
			} else if (GameState.COINS_COLLECTED >= level.CriteriumMaxCoins / 2) {
				stars = 2;
			} else {
				stars = 1;
			}
		} else {
			if (GameState.CURRENT_DISTANCE <= level.CriteriumMinDistance) {
				stars = 3;
			} else if (GameState.CURRENT_DISTANCE <= level.CriteriumMinDistance * 2) {
				stars = 2;
			} else {
				stars = 1;
			}
		}

		// Stars are stored under the 1-based level number.
		PersistManager.SetStarsForLevel (GameState.CURRENT_LEVEL_NUM + 1, stars);

		return stars;
	}
	
	/* SHOW STARS - PRIVATE */
	private void ShowStars () {
		// The three branches cover every value CalculateStars returns. Delays are 0.3 s, 1.0 s and
		// 1.5 s, and only the final star of each branch passes last = true, so StarsShown fires
		// once.
		if (starsToShow == 1) {
			AnimateStar (star1, 0.3f, true);
		} else if (starsToShow == 2) {
			AnimateStar (star1, 0.3f, false);
			AnimateStar (star2, starDelay * 2, true);
		} else if (starsToShow == 3) {
			AnimateStar (star1, 0.3f, false);
			AnimateStar (star2, starDelay * 2, false);
			AnimateStar (star3, starDelay * 3, true);
		}
	}
	
	/* ANIMATE STAR - PRIVATE */
	private void AnimateStar (GameObject star, float delay, bool last) {
		// Every call from ShowStars passes a positive delay, so the coroutine path is the one
		// taken; the else branch shows the star at once and hands the delay to iTween instead.
		if (delay > 0) {
			StartCoroutine(AnimateStarDelayed(star, delay, last));
		} else {
			star.transform.localScale = new Vector3 (10f, 10f, 10f);
			star.SetActive (true);
			if (last) {
				// The tween runs on the star, so oncompletetarget points StarsShown back at this
				// controller.
				iTween.ScaleTo (star, iTween.Hash ( 	"x",				1, 
				                                   		"y",				1, 
				                                   		"z",				1,
				                                   		"delay",			delay,
				                                   		"time",				starTime, 
				                                   		"easetype",			iTween.EaseType.linear,
				                                   		"islocal",			true,
				                                   		"oncomplete",		"StarsShown",
				                                   		"oncompletetarget",	this.gameObject,
				                                   		"space",			Space.Self));
			} else {
				iTween.ScaleTo (star, iTween.Hash ( 	"x",				1, 
				                                  		"y",				1, 
				                                   		"z",				1,
				                                   		"delay",		delay,
				                                   		"time",			starTime, 
				                                   		"easetype",		iTween.EaseType.linear,
				                                   		"islocal",		true,
														"space",		Space.Self));
			}
			MusicManager.GetInstance ().PlaySound ("whoosh_star");
		}
	}

	/* ANIMATE STAR DELAYED - PRIVATE */
	private IEnumerator AnimateStarDelayed (GameObject star, float delay, bool last) {
		yield return new WaitForSeconds(delay);
		// Each star appears at 10 times its size and shrinks linearly to 1 over starTime, 0.5 s.
		star.transform.localScale = new Vector3 (10f, 10f, 10f);
		star.SetActive (true);
		if (last) {
			iTween.ScaleTo (star, iTween.Hash ( 	"x",			1, 
			                                   		"y",			1, 
			                                   		"z",			1,
			                                   		"time",			starTime, 
			                                   		"easetype",		iTween.EaseType.linear,
			                                   		"islocal",		true,
			                                   		"oncomplete",	"StarsShown",
			                                   		"oncompletetarget", this.gameObject,
			                                   		"space",		Space.Self));
		} else {
			iTween.ScaleTo (star, iTween.Hash ( 	"x",			1, 
			                                  		"y",			1, 
			                                   		"z",			1,
			                                   		"time",			starTime, 
			                                   		"easetype",		iTween.EaseType.linear,
			                                   		"islocal",		true,
													"space",		Space.Self));
		}
		MusicManager.GetInstance ().PlaySound ("whoosh_star");
	}

	/* STARS SHOWN - PRIVATE */
	private void StarsShown () {
		// Recalculate is reached only through the last star's tween.
		Recalculate ();
	}
	
	//----- FIELD VALUES COUNTER -----//
	/* COUNT FIELD VALUES - PRIVATE */
	private void CountFieldValues () {
		// Each count-up starts from 0 with stage 0, so each one reports to IncrementDone when it
		// ends.
		StartCoroutine (IncrementFieldValue(0f, coinsValue, 0, GameState.COINS_COLLECTED, 0));
		StartCoroutine (IncrementFieldValue(0, diamondsValue, 0, GameState.DIAMONDS_COLLECTED, 0));
		if (showReward) {
			StartCoroutine (IncrementFieldValue(0, rewardValue, 0, Level.LEVELS[GameState.CURRENT_LEVEL_NUM].Reward, 0));
		}
		// The counting sound depends only on coins collected, not on diamonds or reward.
		if (GameState.COINS_COLLECTED >= 5) {
			MusicManager.GetInstance().PlaySound("calculating_points");
		}
	}
	
	/* INCREMENT FIELD VALUE - PRIVATE */
	private IEnumerator IncrementFieldValue(float delay, tk2dTextMesh textValue, int startValue, int maxValue, int stage) {
		// Counts a text field from startValue up to startValue + maxValue, then reports by stage:
		// 0 to IncrementDone, 1 to CountingDone, and any other value to nothing.
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		// Totals under 5 are written at once without animation.
		if (startValue + maxValue < 5) {
			textValue.text = string.Empty + (startValue + maxValue);
			textValue.Commit();
		} else {
			float tempValue = startValue;
			
			float time = countTime;
			float iterations = this.iterationsNum;
			float chunkedTime = time / iterations;
			// The field moves in twenty steps of Ceil(maxValue / 20), one every 0.015 s. For
			// maxValue 37 the step is 2, so the text reaches start + 40 before the final write
			// snaps it to start + 37. Each wait lasts at least one frame, so slow frames stretch
			// the 0.3 s.
			float chunkedValue = Mathf.Ceil(maxValue / iterations);
			for (int i = 0; i < iterations; i++) {
				tempValue += chunkedValue;
				textValue.text = string.Empty + tempValue;
				textValue.Commit();
				
				yield return new WaitForSeconds(chunkedTime);
			}
			// The final write gives the exact total, whatever the step rounding.
			textValue.text = string.Empty + (startValue + maxValue);
			textValue.Commit();
		}
		
		if (stage == 0) {
			IncrementDone();
		}
		if (stage == 1) {
			CountingDone();
		}
	}
	
	/* DECREMENT FIELD VALUE - PRIVATE */
	private IEnumerator DecrementFieldValue (float delay, tk2dTextMesh textValue, int maxValue) {
		// Counts a field down from maxValue to 0 in the same 20 steps, showing 0 for values below
		// zero. For maxValue 3 the step is 1, giving 2, 1, 0 and then 0 for the remaining steps.
		// It reports to nothing, because the coin count-up in Recalculate drives the next stage.
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		if (maxValue == 0) {
			textValue.text = string.Empty + maxValue;
			textValue.Commit();
		} else {
			float tempValue = maxValue;
			
			float time = countTime;
			float iterations = this.iterationsNum;
			float chunkedTime = time / iterations;
			float chunkedValue = Mathf.Ceil(maxValue / iterations);
			for (int i = 0; i < iterations; i++) {
				tempValue -= chunkedValue;
				if (tempValue < 0) {
					textValue.text = "0";
				} else {
					textValue.text = string.Empty + tempValue;
				}
				textValue.Commit();
				
				yield return new WaitForSeconds(chunkedTime);
			}
			textValue.text = string.Empty + 0;
			textValue.Commit();
		}
	}

	/* INCREMENT DONE - PRIVATE */
	private void IncrementDone () {
		// Counts finished stage-0 counters: three with the reward row and two without. The stars
		// start after the last one.
		incCountIndex++;
		int countersToWait = showReward ? 3 : 2;
		if (incCountIndex == countersToWait) {
			ShowStars ();
		}
	}

	/* RECALCULATE - PRIVATE */
	private void Recalculate () {
		if (showReward) {
			// Reward and diamonds count down while the coin field counts up by the same amounts
			// converted to coins.
			StartCoroutine (DecrementFieldValue (0f, rewardValue, Level.LEVELS [GameState.CURRENT_LEVEL_NUM].Reward));
		}
		StartCoroutine (DecrementFieldValue (0, diamondsValue, GameState.DIAMONDS_COLLECTED));
		
		if (showReward) {
			// Stage 1 makes this count-up call CountingDone. It starts from COINS_COLLECTED and
			// ends at currencyGained as computed in Awake.
			StartCoroutine (IncrementFieldValue (0f, coinsValue, GameState.COINS_COLLECTED, 
			                                     GameState.DIAMONDS_COLLECTED * GameParams.DIAMOND_TO_COIN_CONVERTION_RATIO + Level.LEVELS [GameState.CURRENT_LEVEL_NUM].Reward, 
			                                     1));
		} else {
			StartCoroutine (IncrementFieldValue (0f, coinsValue, GameState.COINS_COLLECTED, 
			                     GameState.DIAMONDS_COLLECTED * GameParams.DIAMOND_TO_COIN_CONVERTION_RATIO, 1));
		}

		if (GameState.COINS_COLLECTED >= 5) {
			MusicManager.GetInstance().PlaySound("calculating_points");
		}
	}

	/* COUNTING DONE - PRIVATE */
	private void CountingDone () {
		// The reward and diamond rows are hidden, and the coin row slides to local x 0 after 0.5 s
		// over 1 s. AfterCounting is sent to this controller, not to the coin row.
		reward.SetActive (false);
		diamonds.SetActive (false);
		iTween.MoveTo (
			coins, 
			iTween.Hash ( 	"x",			0, 
			              	"delay",		0.5f, 
			              	"time",			1f, 
			              	"easetype",		iTween.EaseType.easeOutBack,
			              	"islocal",		true,
							"oncomplete",	"AfterCounting",
							"oncompletetarget", this.gameObject,
			              	"space",		Space.Self));
	}

	/* AFTER COUNTING - PRIVATE */
	private void AfterCounting () {
		currencyMeter.SetActive (true);
		// With nothing gained the flow is skipped, and the final total and buttons appear straight
		// away.
		if (currencyGained > 0) {
			StartCoroutine (AnimateCoinsFlowToCounter ());
		} else {
			trashCurrencyValue.text = string.Empty + GameParams.GLOBAL_TRASH_CURRENCY;
			trashCurrencyValue.Commit();
			buttons.SetActive (true);
		}
	}

	/* ANIMATE COINS INTO COUNTER - PRIVATE */
	private IEnumerator AnimateCoinsFlowToCounter () {
		// Coins fly from the coin icon, with z set relative to the menu depth.
		Vector3 startPos = GameUtils.FindChild(coins, "coins_icon").transform.position;
		startPos = new Vector3 (startPos.x, startPos.y, SpawnParams.Z_INGAME_MENU - 2f);
		
		MusicManager.GetInstance ().PlaySound ("coins_scattering");
		
		// Vector2 keeps only x and y, which are the two axes the tween moves.
		Vector2 destPoint = currencyMeter.transform.position;
		
		// Five pooled coins leave 0.1 s apart and each flies for 0.5 s, so the last one lands at
		// 0.9 s. The loop ends at 0.5 s, and the extra 0.4 s wait makes the total update as that
		// coin arrives. FanfareCoinDone is sent to each coin object itself.
		for (int i = 0; i < 5; i++) {
			Transform particleCoinTransform = PoolManager.Pools [SpawnParams.INGAME_MENU_POOL_NAME].Spawn (coinPrefab.transform, startPos, Quaternion.identity, cameraTransform);
			particleCoinTransform.position = startPos;

			iTween.MoveTo (particleCoinTransform.gameObject, iTween.Hash ( 	"x",				destPoint.x, 
			                                                              	"y",				destPoint.y,
			                                                              	"islocal",			false,
			                                                              	"time",				0.5f,
			                                                              	"oncomplete", 		"FanfareCoinDone", 
			                                                              	"oncompletetarget", particleCoinTransform.gameObject,
			                                                              	"space",			Space.Self));
			
			yield return new WaitForSeconds (0.1f);
			SpawnStarParicles ();
		}
		InterstitialManager.ShowInterstial ("gamegift");
		yield return new WaitForSeconds (0.4f);

		// The buttons appear only after the final total is written.
		trashCurrencyValue.text = string.Empty + GameParams.GLOBAL_TRASH_CURRENCY;
		trashCurrencyValue.Commit();
		buttons.SetActive (true);
	}

	/* SPAWN STAR PARTICALS - PRIVATE */
	private void SpawnStarParicles () {
		// Particles spawn at the meter, 5 units lower in z.
		Vector3 pos = currencyMeter.transform.position;
		pos = new Vector3 (pos.x, pos.y, pos.z - 5);
		
		spawnController.SpawnIngameMenuParicles (pos, cameraTransform, 10);
	}

	/* NEXT LEVEL - PRIVATE */
	private void NextLevel() {
		// The level index stops at 29. The unlock is stored 1-based, matching SetStarsForLevel.
		GameState.CURRENT_LEVEL_NUM++;
		if (GameState.CURRENT_LEVEL_NUM > 29) {
			GameState.CURRENT_LEVEL_NUM = 29;
		}
		PersistManager.SetNewLevelUnlocked (GameState.CURRENT_LEVEL_NUM + 1);
		// Destroy takes effect at the end of the frame, so gameController.NextLevel still runs
		// after it.
		Destroy(this.gameObject);
		gameController.NextLevel ();
	}

	/* GET COINS - PUBLIC */
	public void GetCoins () {
		// The purchase manager is told which screen opened the popup. This panel stays hidden
		// until CoinsPopupDismissed reactivates it, and deactivation stops any coroutine still
		// running on it.
		purchaseManager.SetActiveScene (UnibillPurchaseManager.ActiveScene.GAMEPLAY_LEVEL_COMPLETED);
		purchaseManager.ShowBuyCoinsPopup ();
		gameObject.SetActive (false);
	}
	
	/* COINS POPUP DISMISSED - PUBLIC */
	public void CoinsPopupDismissed () {
		gameObject.SetActive (true);
	}
	
	/* COINS EARNED - PUBLIC */
	public void CoinsEarned (int coins) {
		// Purchased coins go straight to the meter's controller, with a sound.
		currencyMeterController.IncrementCurrencyMeter (coins);
		MusicManager.GetInstance ().PlaySound ("coins_scattering");
	}
}
