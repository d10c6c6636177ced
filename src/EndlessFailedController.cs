/*
 * Shows the endless-mode result screen, counting up coins, diamonds and distance. Awake credits
 * diamonds times the conversion ratio plus coins at once, but starts the meter at the old total.
 * After the panel slides in, three counters run; the third to finish starts Recalculate, which
 * drains diamonds into coins. When that count ends, CountingDone centres the coins and
 * AfterCounting shows the meter, animates the new total, reveals the buttons and records a best
 * distance.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class EndlessFailedController : MonoBehaviour
{
	private GameObject buttons;
	private GameObject coins;
	private tk2dTextMesh coinsValue;
	private GameObject diamonds;
	private tk2dTextMesh diamondsValue;
	private GameObject distance;
	private tk2dTextMesh distanceValue;
	private GameObject bestDistanceBadge;
	
	private Transform cameraTransform;

	// shown when the game ended by running out of hp
	private GameObject wrecked;
	
	// shown when the game ended by being busted
	private GameObject busted;

	public GameObject fanfareStarPrefab;

	public GameObject currencyMeterPrefab;
	private GameObject currencyMeter;
	private CurrencyMeterController currencyMeterController;
	private tk2dTextMesh trashCurrencyValue;
	
	private Transform anchorMiddleCenter;
	private Transform anchorUpperRight;
	
	public GameObject coinPrefab;
	/// <summary>
	/// Currency credited this run; with a ratio of 10, 3 diamonds and 25 coins give 55.
	/// </summary>
	private int currencyGained;

	private float starDelay = 0.5f;
	private float starTime = 0.5f;
	/// <summary>
	/// Length of each count animation, split into 15 steps of about 0.033 s.
	/// </summary>
	private float countTime = 0.5f;
	
	private GameController gameController;
	private SpawnController spawnController;
	
	private UnibillPurchaseManager purchaseManager;

	/// <summary>
	/// Counts finished stage-0 counters; at 3 all of coins, diamonds and distance are done and the
	/// conversion starts.
	/// </summary>
	private int incCountIndex = 0;

	void Awake() {
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		spawnController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<SpawnController>();
		cameraTransform = GameObject.Find(GameParams.MAIN_CAMERA_NAME).transform;
		purchaseManager = GameObject.Find(GameParams.PURCHASE_MANAGER_NAME).GetComponent<UnibillPurchaseManager>();
		
		buttons = GameUtils.FindChild(gameObject, "buttons");
		buttons.SetActive(false);
		
		coins = GameUtils.FindChild(gameObject, "coins");
		coinsValue = GameUtils.FindChild(coins, "coins_value").GetComponent<tk2dTextMesh>();
		coinsValue.text = "";
		coinsValue.Commit();
		diamonds = GameUtils.FindChild(gameObject, "diamonds");
		diamondsValue = GameUtils.FindChild(diamonds, "diamonds_value").GetComponent<tk2dTextMesh>();
		diamondsValue.text = "";
		diamondsValue.Commit();
		distance = GameUtils.FindChild(gameObject, "distance");
		distanceValue = GameUtils.FindChild(distance, "distance_value").GetComponent<tk2dTextMesh>();
		distanceValue.text = "";
		distanceValue.Commit();
		bestDistanceBadge = GameUtils.FindChild(distance, "best_distance_badge");
		bestDistanceBadge.SetActive(false);
		
		wrecked = GameUtils.FindChild(gameObject, "wrecked");
		busted = GameUtils.FindChild(gameObject, "busted");
		wrecked.SetActive(false);
		busted.SetActive(false);

		// calculate coins and store them
		currencyGained = GameState.DIAMONDS_COLLECTED * GameParams.DIAMOND_TO_COIN_CONVERTION_RATIO + GameState.COINS_COLLECTED;
		// Stored before any animation, so leaving the screen early still keeps the gain.
		PersistManager.AddGlobalTrashCurrency(currencyGained);
		
		// set currency meter
		anchorMiddleCenter = GameUtils.FindChild(cameraTransform.gameObject, "anchor_middle_center").transform;
		anchorUpperRight = GameUtils.FindChild(cameraTransform.gameObject, "anchor_upper_right").transform;
		currencyMeter = Instantiate(currencyMeterPrefab) as GameObject;
		currencyMeter.transform.parent = anchorUpperRight;
		currencyMeter.transform.localPosition = PortingHelper.GetPosForCurrencyMeterUpperRight(currencyMeter);
		currencyMeterController = currencyMeter.GetComponent<CurrencyMeterController>();
		
		trashCurrencyValue = GameUtils.FindChild(currencyMeter, "trash_currency_value").GetComponent<tk2dTextMesh>();
		// Subtracting the gain makes the meter start at the pre-run total, so the later update
		// shows the increase.
		trashCurrencyValue.text = "" + (GameParams.GLOBAL_TRASH_CURRENCY - currencyGained);
		trashCurrencyValue.Commit();
		
		currencyMeter.SetActive(false);
		
		GameController.SetScreen(GameController.GameScreen.NON_BACK_MENU);
	}
	
	void Start() {
		// Other results show neither the wrecked nor the busted label.
		if(GameState.GAME_RESULT == GameState.GameResult.FAIL_DESTROY) {
			wrecked.SetActive(true);
		} else if(GameState.GAME_RESULT == GameState.GameResult.FAIL_BUSTED) {
			busted.SetActive(true);
		}
		
		transform.localPosition = new Vector3(GScreen.width*3/2, 0, SpawnParams.Z_INGAME_MENU);
		
		iTween.MoveTo(gameObject, iTween.Hash("x", 0, 
		                                        "time", 0.7f,
		                                        "easetype", iTween.EaseType.easeOutQuint,
		                                        "islocal", true,
		                                        "oncomplete", "MenuOnScreen",
		                                        "space", Space.Self));
	}
	
	private void MenuOnScreen() {
		MusicManager.GetInstance().PlaySound("level_failed");
		StartCoroutine(MainThemeTimer());

		CountFieldValues();
	}
	private IEnumerator MainThemeTimer()
	{
		yield return new WaitForSeconds(2.5f);
		MusicManager.GetInstance().PlayMusic(MusicManager.MusicType.MENU_THEME);
	}
	
	private void CountFieldValues() {
		StartCoroutine(IncrementFieldValue(0.0f, coinsValue, 0, GameState.COINS_COLLECTED, 0));
		StartCoroutine(IncrementFieldValue(0.0f, diamondsValue, 0, GameState.DIAMONDS_COLLECTED, 0));
		StartCoroutine(IncrementFieldValue(0.0f, distanceValue, 0, GameState.CURRENT_DISTANCE, 0));
		
		if(GameState.COINS_COLLECTED >= 5) {
			MusicManager.GetInstance().PlaySound("calculating_points"); 
		}
	}
	
	/// <summary>
	/// Totals below 5 are written directly. Otherwise 15 steps each add ceil(maxValue / 15): max 30
	/// shows 2, 4 … 30, then the exact total is written, since steps can overshoot. Stage 0 reports
	/// to IncrementDone and stage 1 to CountingDone.
	/// </summary>
	private IEnumerator IncrementFieldValue(float delay, tk2dTextMesh textValue, int startValue, int maxValue, int stage) {
		
		if(delay > 0.0f) {
			yield return new WaitForSeconds(delay);
		}

		if(startValue+maxValue < 5)
		{
			textValue.text = "" + (startValue+maxValue);
			textValue.Commit();
		}
		else
		{
			float tempValue = startValue;
			float time = countTime;
			float iterations = 15.0f;
			float chunkedTime = time / iterations;
			float chunkedValue = Mathf.Ceil(maxValue / iterations);
			
			for(int i=0; i<iterations; i++) {
				tempValue += chunkedValue;
				textValue.text = "" + tempValue;
				textValue.Commit();
				yield return new WaitForSeconds(chunkedTime);
			}
			
			textValue.text = "" + (startValue+maxValue);
			textValue.Commit();
		}

		if(stage == 0)
			IncrementDone();
		if(stage == 1)
			CountingDone();
	}
	
	/// <summary>
	/// Mirror of IncrementFieldValue counting down, with negative steps shown as 0 and 0 written at
	/// the end. It has no completion callback; the stage-1 increment running beside it drives the
	/// next step.
	/// </summary>
	private IEnumerator DecrementFieldValue(float delay, tk2dTextMesh textValue, int maxValue) {
		if(delay > 0.0f) {
			yield return new WaitForSeconds(delay);
		}
		
		if(maxValue == 0)
		{
			textValue.text = "" + maxValue;
			textValue.Commit();
		}
		else
		{
			float tempValue = maxValue;
			float time = countTime;
			float iterations = 15.0f;
			float chunkedTime = time / iterations;
			float chunkedValue = Mathf.Ceil(maxValue / iterations);
			
			for(int i=0; i<iterations; i++) {
				tempValue -= chunkedValue;
				if(tempValue < 0)
				{
					textValue.text = "0";
				}
				else
				{
					textValue.text = "" + tempValue;
				}
				textValue.Commit();
				yield return new WaitForSeconds(chunkedTime);
			}
			
			textValue.text = "" + 0;
			textValue.Commit();
		}
	}
	
	private void IncrementDone() {
		incCountIndex++;
		if(incCountIndex == 3) {
			Recalculate();
		}
	}
	
	private void Recalculate() {
		StartCoroutine(DecrementFieldValue(0.0f, diamondsValue, GameState.DIAMONDS_COLLECTED));
		// Coins count from COINS_COLLECTED up by the diamonds' coin value while diamonds drain,
		// both over countTime.
		StartCoroutine(IncrementFieldValue(0.0f, coinsValue, GameState.COINS_COLLECTED, GameState.DIAMONDS_COLLECTED*GameParams.DIAMOND_TO_COIN_CONVERTION_RATIO, 1));
		
		if(GameState.COINS_COLLECTED >= 5) {
			MusicManager.GetInstance().PlaySound("calculating_points"); 
		}
	}
	
	private void CountingDone() {
		diamonds.SetActive(false);
		// oncompletetarget points back at this object so AfterCounting runs here, not on the coins
		// child.
		iTween.MoveTo(coins, iTween.Hash("x", 0, 
		                                 "delay", 0.1f, 
		                                 "time", 1.0f,
		                                 "easetype", iTween.EaseType.easeOutBack,
		                                 "islocal", true,
		                                 "oncomplete", "AfterCounting",
		                                 "oncompletetarget", gameObject,
		                                 "space", Space.Self));
	}
	
	private void AfterCounting() {
		currencyMeter.SetActive(true);
		
		// Gains above 10 get the coin-flight animation; smaller ones update the meter at once.
		if(currencyGained > 10){
			StartCoroutine(AnimateCoinsFlowToCounter());
		} else {
			
			trashCurrencyValue.text = "" + GameParams.GLOBAL_TRASH_CURRENCY;
    		trashCurrencyValue.Commit();
			
			buttons.SetActive(true);
		}
		
		float currentBestDistance = PersistManager.GetEndlessBestDistance();
		// Strictly greater, so tying the best distance neither saves it nor shows the badge.
		if(GameState.CURRENT_DISTANCE > currentBestDistance) {
			PersistManager.SetEndlessBestDistance(GameState.CURRENT_DISTANCE);
			PunchObject(bestDistanceBadge);
			
			PersistManager.AddTrophyToShowOnMenu();
		}
	}
	
	private IEnumerator AnimateCoinsFlowToCounter()
	{
		Vector3 startPos = GameUtils.FindChild(coins, "coins_icon").transform.position;
		startPos = new Vector3(startPos.x, startPos.y, SpawnParams.Z_INGAME_MENU-2.0f);
		
		MusicManager.GetInstance().PlaySound("coins_scattering");
		
		Vector2 destPoint = currencyMeter.transform.position;
		
		// Five pooled coins fly 0.5 s each to the meter, launched 0.1 s apart. Their tween calls
		// FanfareCoinDone on the coin itself.
		for(int i = 0 ; i < 5 ; i ++)
		{
			Transform particleCoinTransform = PoolManager.Pools[SpawnParams.INGAME_MENU_POOL_NAME].Spawn(coinPrefab.transform, startPos, 
                                                                                                    Quaternion.identity, cameraTransform);
			particleCoinTransform.position = startPos;

			iTween.MoveTo(particleCoinTransform.gameObject, iTween.Hash("x", destPoint.x,
			                                                            "y", destPoint.y,
			                                                            "islocal", false,
			                                                            "time", 0.5f,
			                                                            "oncomplete", "FanfareCoinDone",
			                                                            "oncompletetarget", particleCoinTransform.gameObject,
			                                                            "space", Space.Self));
			
			yield return new WaitForSeconds(0.1f);
			SpawnStarParicles();
		}
		InterstitialManager.ShowInterstial("gamegift");
		// The total and buttons appear 0.4 s after the last coin, after its 0.5 s flight has
		// mostly run.
		yield return new WaitForSeconds(0.4f);
		
		trashCurrencyValue.text = "" + GameParams.GLOBAL_TRASH_CURRENCY;
    	trashCurrencyValue.Commit();
		
		buttons.SetActive(true);
	}
	
	private void SpawnStarParicles() {
		Vector3 particlePos = currencyMeter.transform.position;
		// Stars are placed 5 units nearer the camera than the meter.
		particlePos = new Vector3(particlePos.x, particlePos.y, particlePos.z-5.0f);
		spawnController.SpawnIngameMenuParicles(particlePos, cameraTransform, 10);
	}
	
	private void Restart() {
		buttons.SetActive(false);
		RestartGame();
	}
	
	private void RestartGame() {
		Destroy(gameObject);
		gameController.ShowLoading();
		LevelLoader.LoadLevel("gameplay");
	}
	
	private void NoFuel() {
		Destroy(gameObject);
		gameController.ShowLoading();
		LevelLoader.LoadLevel("gameplay");
	}
	
	private void GoToMenu() {
		Destroy(gameObject);
		gameController.ShowLoading();
		LevelLoader.LoadLevel("main_menu");
	}
	
	public void PunchObject(GameObject go) {
		go.SetActive(true);
		iTween.PunchScale(go, iTween.Hash("x", 1.5f, 
		                                    "y", 1.5f, 
		                                    "z", 1.5f,
		                                    "time", 0.7f,
		                                    "easetype", iTween.EaseType.linear,
		                                    "islocal", true,
		                                    "space", Space.Self));
	}
	
	public void GetCoins()
	{
		purchaseManager.SetActiveScene(UnibillPurchaseManager.ActiveScene.GAMEPLAY_ENDLESS_FAILED);
		purchaseManager.ShowBuyCoinsPopup();
		gameObject.SetActive(false);
	}
	
	public void CoinsPopupDismissed()
	{
		gameObject.SetActive(true);
	}
	
	public void CoinsEarned(int coins){
		// Animates the meter by the earned amount rather than rewriting the label.
		currencyMeterController.IncrementCurrencyMeter(coins);
		MusicManager.GetInstance().PlaySound("coins_scattering");
	}
}
