/*
 * Runs the level-failed panel. Awake stores the coins and converted diamonds as currency and
 * prepares a hidden meter showing the earlier total, and Start labels the failure as wrecked or
 * busted and slides the panel in. The callback chain of the completed panel follows, but without
 * stars. Both count-ups report to IncrementDone, and the second triggers Recalculate, whose coin
 * count-up calls CountingDone. AfterCounting then shows the meter and, for gains above 10, a coin
 * flow before the buttons appear. Restart, NoFuel and GoToMenu each destroy the panel, show
 * loading and load a scene.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class LevelFailedController : MonoBehaviour {
	private float starDelay = 0.5f;
	private float starTime = 0.5f;
	private float countTime = 0.5f;

	private GameObject buttons;
	private GameObject coins;
	private tk2dTextMesh coinsValue;
	private GameObject diamonds;
	private tk2dTextMesh diamondsValue;
	private Transform cameraTransform;
	private GameObject wrecked;
	private GameObject busted;
	public GameObject fanfareStarPrefab;
	public GameObject currencyMeterPrefab;
	private GameObject currencyMeter;
	private CurrencyMeterController currencyMeterController;
	private tk2dTextMesh trashCurrencyValue;

	private Transform anchorMiddleCenter;
	private Transform anchorUpperRight;

	public GameObject coinPrefab;

	private int currencyGained;
	private GameController gameController;
	private SpawnController spawnController;
	private UnibillPurchaseManager purchaseManager;

	/* STAGE INCREMENT LOGIC */
	private int incCountIndex;

	/* AWAKE */
	void Awake () { 
		purchaseManager = GameObject.Find (GameParams.PURCHASE_MANAGER_NAME).GetComponent<UnibillPurchaseManager> ();

		gameController = GameObject.Find (GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController> ();
		spawnController = GameObject.Find (GameParams.GAME_CONTROLLER_NAME).GetComponent<SpawnController> ();
		cameraTransform = GameObject.Find (GameParams.MAIN_CAMERA_NAME).transform;

		buttons = GameUtils.FindChild (gameObject, "buttons");
		buttons.SetActive (false);

		coins = GameUtils.FindChild (gameObject, "coins");
		coinsValue = GameUtils.FindChild (coins, "coins_value").GetComponent<tk2dTextMesh> ();

		diamonds = GameUtils.FindChild (gameObject, "diamonds");
		diamondsValue = GameUtils.FindChild (diamonds, "diamonds_value").GetComponent<tk2dTextMesh> ();

		coinsValue.text = string.Empty;
		coinsValue.Commit ();
		diamondsValue.text = string.Empty;
		diamondsValue.Commit ();

		wrecked = GameUtils.FindChild (gameObject, "wrecked");
		busted = GameUtils.FindChild (gameObject, "busted");
		
		wrecked.SetActive (false);
		busted.SetActive (false);

		// There is no level reward here: the gain is diamonds converted at
		// DIAMOND_TO_COIN_CONVERTION_RATIO plus coins, stored before any animation.
		currencyGained = GameState.DIAMONDS_COLLECTED * GameParams.DIAMOND_TO_COIN_CONVERTION_RATIO + GameState.COINS_COLLECTED;
		PersistManager.AddGlobalTrashCurrency (currencyGained);

		anchorMiddleCenter = GameUtils.FindChild (cameraTransform.gameObject, "anchor_middle_center").transform;
		anchorUpperRight = GameUtils.FindChild (cameraTransform.gameObject, "anchor_upper_right").transform;
		currencyMeter = Instantiate (currencyMeterPrefab) as GameObject;
		currencyMeter.transform.parent = anchorUpperRight;
		currencyMeter.transform.localPosition = PortingHelper.GetPosForCurrencyMeterUpperRight(currencyMeter);
		
		currencyMeterController = currencyMeter.GetComponent<CurrencyMeterController>();

		trashCurrencyValue = GameUtils.FindChild (currencyMeter, "trash_currency_value").GetComponent<tk2dTextMesh>();
		// The meter starts at GLOBAL_TRASH_CURRENCY minus the gain and stays hidden until
		// AfterCounting.
		trashCurrencyValue.text = string.Empty + (GameParams.GLOBAL_TRASH_CURRENCY - currencyGained);
		trashCurrencyValue.Commit();
		currencyMeter.SetActive (false);

		GameController.SetScreen (GameController.GameScreen.NON_BACK_MENU);
	}

	/* START */
	void Start () { 
		// Any result other than FAIL_DESTROY or FAIL_BUSTED leaves both labels hidden.
		if (GameState.GAME_RESULT == GameState.GameResult.FAIL_DESTROY) {
			wrecked.SetActive (true);
		} else if (GameState.GAME_RESULT == GameState.GameResult.FAIL_BUSTED) {
			busted.SetActive (true);
		}

		// The panel slides in from one and a half screen widths to the right over 0.7 s, and
		// MenuOnScreen starts counting on arrival.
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
		StartCoroutine (MainThemeTimer ());
		CountFieldValues ();
	}

	private IEnumerator MainThemeTimer () {
		// Music waits 1 s here, against 0.5 s on the completed panel.
		yield return new WaitForSeconds(1.0f);
		MusicManager.GetInstance().PlayMusic(MusicManager.MusicType.MENU_THEME);
	}

	//----- FIELD VALUES COUNTER -----//
	/* COUNT FIELD VALUES - PRIVATE */
	private void CountFieldValues () {
		// Both counters start at 0 with stage 0 and report to IncrementDone.
		StartCoroutine (IncrementFieldValue(0f, coinsValue, 0, GameState.COINS_COLLECTED, 0));
		StartCoroutine (IncrementFieldValue(0, diamondsValue, 0, GameState.DIAMONDS_COLLECTED, 0));
		
		if (GameState.COINS_COLLECTED >= 5) {
			MusicManager.GetInstance().PlaySound("calculating_points");
		}
	}
	
	/* INCREMENT FIELD VALUE - PRIVATE */
	private IEnumerator IncrementFieldValue(float delay, tk2dTextMesh textValue, int startValue, int maxValue, int stage) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		// Totals under 5 are written directly without counting.
		if (startValue + maxValue < 5) {
			textValue.text = string.Empty + (startValue + maxValue);
			textValue.Commit();
		} else {
			float tempValue = startValue;
			
			float time = countTime;
			float iterations = 15;
			float chunkedTime = time / iterations;
			// The field moves in 15 steps over countTime 0.5 s, about 0.033 s each. For maxValue
			// 40 the step is Ceil(2.67) = 3, so the text reaches start + 45 before the final write
			// snaps it to start + 40.
			float chunkedValue = Mathf.Ceil(maxValue / iterations);
			for (int i = 0; i < iterations; i++) {
				tempValue += chunkedValue;
				textValue.text = string.Empty + tempValue;
				textValue.Commit();
				
				yield return new WaitForSeconds(chunkedTime);
			}
			textValue.text = string.Empty + (startValue + maxValue);
			textValue.Commit();
		}
		
		// Stage 0 reports to IncrementDone and stage 1 to CountingDone; any other stage reports
		// nowhere.
		if (stage == 0) {
			IncrementDone();
		}
		if (stage == 1) {
			CountingDone();
		}
	}
	
	/* DECREMENT FIELD VALUE - PRIVATE */
	private IEnumerator DecrementFieldValue (float delay, tk2dTextMesh textValue, int maxValue) {
		// Counts down to 0 in 15 steps, showing 0 for any overshoot. For maxValue 7 the step is 1,
		// giving 6 down to 0 and then 0 for the rest.
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		if (maxValue == 0) {
			textValue.text = string.Empty + maxValue;
			textValue.Commit();
		} else {
			float tempValue = maxValue;
			
			float time = countTime;
			float iterations = 15;
			float chunkedTime = time / iterations;
			float chunkedValue = Mathf.Ceil(maxValue / iterations);
			for (int i = 0; i < iterations; i++) {
				tempValue -= chunkedValue;
				if (tempValue < 0f) {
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
		incCountIndex++;
		// There are two counters, coins and diamonds. The second to finish starts the conversion,
		// with no star stage in between.
		if (incCountIndex == 2) {
			Recalculate ();
		}
	}
	
	/* RECALCULATE - PRIVATE */
	private void Recalculate () {
		StartCoroutine (DecrementFieldValue (0f, diamondsValue, GameState.DIAMONDS_COLLECTED));
		// Coins count up from COINS_COLLECTED by the converted diamonds, ending at currencyGained;
		// stage 1 leads on to CountingDone.
		StartCoroutine (IncrementFieldValue (0f, coinsValue, GameState.COINS_COLLECTED, 
		                         GameState.DIAMONDS_COLLECTED * GameParams.DIAMOND_TO_COIN_CONVERTION_RATIO, 1));

		if (GameState.COINS_COLLECTED >= 5) {
			MusicManager.GetInstance().PlaySound("calculating_points");
		}
	}

	/* COUNTING DONE - PRIVATE */
	private void CountingDone () {
		diamonds.SetActive (false);
		// The coin row slides to local x 0 after 0.1 s over 1 s, and then AfterCounting runs on
		// this controller.
		iTween.MoveTo (
			coins, 
			iTween.Hash ( 	"x",			0, 
			              	"delay",		0.1f, 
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
		// The coin flow only plays for gains above 10; otherwise the final total and buttons
		// appear at once.
		if (currencyGained > 10) {
			StartCoroutine (AnimateCoinsFlowToCounter ());
		} else {
			trashCurrencyValue.text = string.Empty + GameParams.GLOBAL_TRASH_CURRENCY;
			trashCurrencyValue.Commit();
			buttons.SetActive (true);
		}
	}

	/* ANIMATE COINS INTO COUNTER - PRIVATE */
	private IEnumerator AnimateCoinsFlowToCounter () {
		Vector3 startPos = GameUtils.FindChild(coins, "coins_icon").transform.position;
		startPos = new Vector3 (startPos.x, startPos.y, SpawnParams.Z_INGAME_MENU - 2f);

		MusicManager.GetInstance ().PlaySound ("coins_scattering");
		
		Vector2 destPoint = currencyMeter.transform.position;
		
		// Five coins leave 0.1 s apart and each is 0.5 s in flight. The 0.4 s wait after the loop
		// ends as the last coin lands, at 0.9 s.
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
		// The interstitial is skipped for level indices 0 to 3.
		if (GameState.CURRENT_LEVEL_NUM > 3) {
			InterstitialManager.ShowInterstial ("gamegift");
		}
		yield return new WaitForSeconds (0.4f);

		trashCurrencyValue.text = string.Empty + GameParams.GLOBAL_TRASH_CURRENCY;
		trashCurrencyValue.Commit();
		buttons.SetActive (true);
	}

	/* SPAWN STAR PARTICALS - PRIVATE*/
	private void SpawnStarParicles () {
		Vector3 pos = currencyMeter.transform.position;
		// Particles spawn at the meter, 5 units lower in z.
		pos = new Vector3 (pos.x, pos.y, pos.z - 5);
		
		spawnController.SpawnIngameMenuParicles (pos, cameraTransform, 10);
	}

	/* RESTART - PRIVATE */
	private void Restart() {
		buttons.SetActive (false);
		RestartGame ();
	}
	
	/* RESTART GAME - PRIVATE */
	private void RestartGame() {
		// Unlike NoFuel, restarting sets AFTER_LEVEL_FAILED before the gameplay scene reloads.
		// Destroy is deferred to the end of the frame, so the calls after it still run.
		StartLevelController.AFTER_LEVEL_FAILED = true; 
		Destroy (this.gameObject);
		gameController.ShowLoading ();
		LevelLoader.LoadLevel ("gameplay");
	}
	
	/* NO FUEL - PRIVATE */
	private void NoFuel() {
		Debug.Log("NoFuel !!");
		Destroy(this.gameObject);
		gameController.ShowLoading();
		LevelLoader.LoadLevel ("gameplay");
	}
	
	/* GO TO MENU - PRIVATE */
	private void GoToMenu() {
		// This leaves for the episodes scene instead of reloading gameplay.
		Destroy (this.gameObject);
		gameController.ShowLoading ();
		LevelLoader.LoadLevel ("episodes");
	}

	/* GET COINS - PUBLIC */
	public void GetCoins () {
		// The panel hides while the purchase popup is up, and CoinsPopupDismissed shows it again.
		purchaseManager.SetActiveScene (UnibillPurchaseManager.ActiveScene.GAMEPLAY_LEVEL_FAILED);
		purchaseManager.ShowBuyCoinsPopup ();
		gameObject.SetActive (false);
	}

	/* COINS POPUP DISMISSED - PUBLIC */
	public void CoinsPopupDismissed () {
		gameObject.SetActive (true);
	}
	
	/* COINS EARNED - PUBLIC */
	public void CoinsEarned (int coins) {
		// Purchased coins go to the meter's controller, with a sound.
		currencyMeterController.IncrementCurrencyMeter (coins);
		MusicManager.GetInstance ().PlaySound ("coins_scattering");
	}

}
