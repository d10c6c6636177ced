/*
 * Runs the revive offer shown after a failed run: a bar drains while the player may pay trash
 * currency to continue, and when the bar empties the level-failed menu replaces the offer. Awake
 * prices the revive, builds a currency meter under the camera's upper-right anchor and marks the
 * REVIVE_MENU screen; the slide-in tween's callback starts the countdown. If the player has too
 * little currency, the purchase popup opens and this object is hidden until a popup callback
 * reactivates it. Revive and Exit each destroy both this menu and its meter.
 */
using UnityEngine;

public class ReviveController : MonoBehaviour {
	private tk2dClippedSprite progressSprite;
	private tk2dTextMesh revivePrice;
	private Color reviveGreenColor;
	private GameController gameController;
	
	public GameObject currencyMeterPrefab;
	private GameObject currencyMeter;
	private CurrencyMeterController currencyMeterController;
	private tk2dTextMesh trashCurrencyValue;
	private Transform cameraTransform;
	
	private int revivePriceValue;
	private UnibillPurchaseManager purchaseManager;
	
	private float progressValue = 1f;
	private float refreshDelta;
	private float barDelta;
	
	private bool doProgress;
	private bool doRevive;
	private bool doExit;
	
	///////////////////////////////////////////////////////
	////////////////// MONO BEHAVIOUR METHODS
	///////////////////////////////////////////////////////
	void Awake() {
		purchaseManager = GameObject.Find(GameParams.PURCHASE_MANAGER_NAME).GetComponent<UnibillPurchaseManager>();
		
		cameraTransform = GameObject.Find(GameParams.MAIN_CAMERA_NAME).transform;
		
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		
		progressSprite = GameUtils.FindChild(gameObject, "revive_value").GetComponent<tk2dClippedSprite>();
		revivePrice = GameUtils.FindChild(gameObject, "item_price_value").GetComponent<tk2dTextMesh>();
		
		// The price rises with consecutive revives. With a unit price of 50, the first revive
		// costs 50, and after one revive in a row the next costs 100.
		revivePriceValue = GameParams.REVIVE_UNIT_PRICE * (GameState.REVIVES_IN_ROW + 1);
		revivePrice.text = "" + revivePriceValue;
		// Keeps the prefab's text colour so that UpdatePrice can switch back from red.
		reviveGreenColor = revivePrice.color;
		
		revivePrice.Commit();
		
		Transform anchor = GameUtils.FindChild(cameraTransform.gameObject, "anchor_upper_right").transform;
		
		currencyMeter = Instantiate(currencyMeterPrefab) as GameObject;
		currencyMeter.transform.parent = anchor;
		currencyMeter.transform.localPosition = PortingHelper.GetPosForCurrencyMeterUpperRight(currencyMeter);
		currencyMeterController = currencyMeter.GetComponent<CurrencyMeterController>();
		
		currencyMeter.SetActive(true);
		
		trashCurrencyValue = GameUtils.FindChild(currencyMeter, "trash_currency_value").GetComponent<tk2dTextMesh>();
		UpdateTrashCurrency();
		
		GameController.SetScreen(GameController.GameScreen.REVIVE_MENU);
	}
	
	// Use this for initialization
	void Start () {
		progressSprite.ClipRect = new Rect(0, 0, progressValue, 1);
		
		transform.localPosition = new Vector3(GScreen.width * 3 / 2f, 0, SpawnParams.Z_INGAME_MENU);
		
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", 0,
			"time", 0.7f,
			"easetype", iTween.EaseType.easeOutQuint,
			"islocal", true,
			"oncomplete", "StartProgress",
			"space", Space.Self
		));
	}
	
	public void StartProgress() {
		doProgress = true;
	}
	
	void FixedUpdate() {
		if(!doProgress) {
			return;
		}
		
		UpdateProgress();
	}
	
	private void UpdateProgress() {
		// The bar drains 0.003 per physics step, so a full bar lasts about 334 steps, roughly 6.7
		// seconds at a 0.02 s fixed step. FixedUpdate does not run while the object is inactive,
		// which pauses the countdown during the coin popup.
		progressValue -= 0.003f;
		
		if(progressValue <= 0) {
			doProgress = false;
			Exit();
		} else {
			progressSprite.ClipRect = new Rect(0, 0, progressValue, 1);
		}
	}
	
	public void Exit() {
		// Ensures the failed menu is shown only once, even if the bar running out and a button
		// both call Exit before the deferred Destroy takes effect.
		if(doExit) {
			return;
		}
		
		doExit = true;
		
		gameController.ShowLevelFailedMenu();
		Destroy(gameObject);
		Destroy(currencyMeter);
	}
	
	public void Revive() {
		// doRevive blocks repeated presses. It is cleared again only through ResetProgressValue or
		// UnlockPopupDismissed.
		if(doRevive) {
			return;
		}
		
		doRevive = true;
		
		if(GameParams.GLOBAL_TRASH_CURRENCY >= revivePriceValue) {
			PersistManager.AddGlobalTrashCurrency(-revivePriceValue);
			
			GameState.REVIVES_IN_ROW++;
			
			trashCurrencyValue.text = "" + GameParams.GLOBAL_TRASH_CURRENCY;
			trashCurrencyValue.Commit();
				
			gameController.ReviveGame();
			Destroy(gameObject);
			Destroy(currencyMeter);
		} else {
			GetCoins();
		}
	}
	
	public void UpdateTrashCurrency() {
		trashCurrencyValue.text = "" + GameParams.GLOBAL_TRASH_CURRENCY;
		trashCurrencyValue.Commit();
		
		UpdatePrice();
	}
	
	private void UpdatePrice() {
		if(GameParams.GLOBAL_TRASH_CURRENCY >= revivePriceValue) {
			revivePrice.color = reviveGreenColor;
		} else {
			revivePrice.color = Color.red;
		}
	}
	
	public void ResetProgressValue() {
		doRevive = false;
		
		// A nearly empty bar (0.1 or less) is not refilled, so it runs out soon after the popup
		// closes.
		if(progressValue > 0.1f) {
			progressValue = 1;
		}
	}
	
	public void GetCoins() {
		ResetProgressValue();
		
		purchaseManager.SetActiveScene(UnibillPurchaseManager.ActiveScene.GAMEPLAY_REVIVE);
		purchaseManager.ShowBuyCoinsPopup();
		gameObject.SetActive(false);
	}
	
	public void CoinsPopupDismissed() {
		UpdatePrice();
		gameObject.SetActive(true);
	}
	
	public void UnlockPopupDismissed() {
		gameObject.SetActive(true);
		doRevive = false;
	}
	
	public void CoinsEarned(int coins) {
		UpdatePrice();
		currencyMeterController.IncrementCurrencyMeter(coins);
		MusicManager.GetInstance().PlaySound("coins_scattering");
	}
}
