/*
 * Runs the pre-run shop panel that sells goggles, magnet and antiradar powerups for trash
 * currency. Awake caches the three item cards and the currency meter, hides ticks and glows, and
 * writes prices and balance. Start slides the panel in and picks a layout: the level 1 tutorial,
 * the level 7 tutorial, or the normal one, where every tenth visit makes all items free. Each Buy
 * method activates its powerup in GameState, charges through BuyItem or opens the coin popup, then
 * calls UpdatePrices to tint labels red or green.
 */
using UnityEngine;

public class BeforeStartShopController : MonoBehaviour
{
	public enum Type
	{
		GOGGLES,
		GOGGLES_MAGNET,
		ALL
	}

	private GameController gameController;

	private GameObject currencyMeter;
	private CurrencyMeterController currencyMeterController;
	private tk2dTextMesh trashCurrencyValue;

	private GameObject gogglesPowerup;
	private GameObject gogglesItemPrice;
	private tk2dTextMesh gogglesItemPriceValue;
	private GameObject gogglesItemFree;
	private GameObject gogglesItemEquipped;
	private GameObject gogglesGlow;

	private GameObject magnetPowerup;
	private GameObject magnetItemPrice;
	private tk2dTextMesh magnetItemPriceValue;
	private GameObject magnetItemFree;
	private GameObject magnetItemEquipped;
	private GameObject magnetGlow;

	private GameObject antiRadarPowerup;
	private GameObject antiRadarItemPrice;
	private tk2dTextMesh antiRadarItemPriceValue;
	private GameObject antiRadarItemFree;
	private GameObject antiRadarItemEquipped;
	private GameObject antiRadarGlow;

	private UnibillPurchaseManager purchaseManager;

	/// <summary>
	/// Authored colour of the goggles price label, read in Awake before any tinting; every price
	/// label returns to it once the balance covers that price.
	/// </summary>
	private Color greenColor;

	/// <summary>
	/// Chosen in Start from the persisted visit counter and read by UpdatePrices and each Buy
	/// method to skip charging; it is still false during Awake.
	/// </summary>
	private bool powerupsForFree = false;

	// type of purchase available
	private Type _type = Type.ALL;

	public Type TypeValue {
		get {
			return _type;
		}
		set{
			_type = value;
		}
	}

	/// <summary>
	/// Prices are written before the first colour pass; Start runs UpdatePrices again once the
	/// free-visit rule is decided.
	/// </summary>
	void Awake() {
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		purchaseManager = GameObject.Find(GameParams.PURCHASE_MANAGER_NAME).GetComponent<UnibillPurchaseManager>();

		gogglesPowerup = GameUtils.FindChild(gameObject, "goggle_powerup");
		gogglesItemPrice = GameUtils.FindChild(gogglesPowerup, "item_price");
		gogglesItemPriceValue = GameUtils.FindChild(gogglesItemPrice, "item_price_value").GetComponent<tk2dTextMesh>();
		greenColor = gogglesItemPriceValue.color;
		gogglesItemFree = GameUtils.FindChild(gogglesPowerup, "item_free");
		gogglesItemEquipped = GameUtils.FindChild(gogglesPowerup, "item_equipped");
		gogglesGlow = GameUtils.FindChild(gogglesPowerup, "tutorial_glow");

		magnetPowerup = GameUtils.FindChild(gameObject, "magnet_powerup");
		magnetItemPrice = GameUtils.FindChild(magnetPowerup, "item_price");
		magnetItemPriceValue = GameUtils.FindChild(magnetItemPrice, "item_price_value").GetComponent<tk2dTextMesh>();
		magnetItemFree = GameUtils.FindChild(magnetPowerup, "item_free");
		magnetItemEquipped = GameUtils.FindChild(magnetPowerup, "item_equipped");
		magnetGlow = GameUtils.FindChild(magnetPowerup, "tutorial_glow");

		antiRadarPowerup = GameUtils.FindChild(gameObject, "antiradar_powerup");
		antiRadarItemPrice = GameUtils.FindChild(antiRadarPowerup, "item_price");
		antiRadarItemPriceValue = GameUtils.FindChild(antiRadarItemPrice, "item_price_value").GetComponent<tk2dTextMesh>();
		antiRadarItemFree = GameUtils.FindChild(antiRadarPowerup, "item_free");
		antiRadarItemEquipped = GameUtils.FindChild(antiRadarPowerup, "item_equipped");
		antiRadarGlow = GameUtils.FindChild(antiRadarPowerup, "tutorial_glow");

		currencyMeter = GameUtils.FindChild(gameObject, "gp_currency_meter");
		trashCurrencyValue = GameUtils.FindChild(currencyMeter, "trash_currency_value").GetComponent<tk2dTextMesh>();
		currencyMeterController = currencyMeter.GetComponent<CurrencyMeterController>();

		// Ticks stay hidden until PunchTick shows them after a purchase, and glows until Start
		// picks a tutorial layout.
		gogglesItemEquipped.SetActive(false);
		magnetItemEquipped.SetActive(false);
		antiRadarItemEquipped.SetActive(false);

		gogglesGlow.SetActive(false);
		magnetGlow.SetActive(false);
		antiRadarGlow.SetActive(false);

		SetPrices();
		UpdateTrashCurrency();
		UpdatePrices();

		GameController.SetScreen(GameController.GameScreen.POWER_UP_MENU);
	}

	void Start() {
		// Starts 1.5 screen widths to the right and 100 units down, then tweens local x to 0 over
		// 0.7 s.
		transform.localPosition = new Vector3(GScreen.width*3/2, -100, SpawnParams.Z_INGAME_MENU);
		
		iTween.MoveTo(gameObject, iTween.Hash("x", 0, 
		                                        "time", 0.7f,
		                                        "easetype", iTween.EaseType.easeOutQuint,
		                                        "islocal", true,
		                                        "oncomplete", "MenuOnScreen",
		                                        "space", Space.Self));

		if (GameState.GAMEPLAY == GameState.Gameplay.LEVELS) {

			// Level 1 tutorial: goggles and magnet are free and moved to x -90 and 90, but only
			// the glowing goggles card is visible; BuyGogglesPowerup later reveals the magnet. The
			// meter and exit button are hidden.
			if(GameState.CURRENT_LEVEL_NUM == 1 && !PlayerFlowManager.IsFlowTutorialDone(3))
			{
				gogglesPowerup.transform.localPosition = new Vector3(-90, -70, gogglesPowerup.transform.localPosition.z);
				magnetPowerup.transform.localPosition = new Vector3(90, -70, magnetPowerup.transform.localPosition.z);
				gogglesItemPrice.SetActive(false);
				gogglesItemFree.SetActive(true);
				magnetItemPrice.SetActive(false);
				magnetItemFree.SetActive(true);
				
				magnetPowerup.SetActive(false);
				antiRadarPowerup.SetActive(false);

				currencyMeter.SetActive(false);
				gogglesGlow.SetActive(true);

				GameUtils.FindChild(gameObject, "exit_button").SetActive(false);
			} else if(GameState.CURRENT_LEVEL_NUM == 7 && !PlayerFlowManager.IsFlowTutorialDone(4)) {

				// Level 7 tutorial: goggles and magnet keep their prices, antiradar is free and
				// glows, and the exit button is hidden.
				gogglesItemPrice.SetActive(true);
				gogglesItemFree.SetActive(false);
				magnetItemPrice.SetActive(true);
				magnetItemFree.SetActive(false);
				antiRadarItemPrice.SetActive(false);
				antiRadarItemFree.SetActive(true);

				GameUtils.FindChild(gameObject, "exit_button").SetActive(false);

				antiRadarGlow.SetActive(true);
			} else {

				// The counter is read before it is incremented, so stored values 0, 10, 20 give a
				// free visit and the nine visits between are charged.
				int powerupsForFreeCounter = PersistManager.GetPowerupsForFreeCounter();
				if(powerupsForFreeCounter % 10 == 0){
					powerupsForFree = true;
				}
				PersistManager.IncreasePowerupsForFreeCounter();

				gogglesItemPrice.SetActive(!powerupsForFree);
				gogglesItemFree.SetActive(powerupsForFree);
				magnetItemPrice.SetActive(!powerupsForFree);
				magnetItemFree.SetActive(powerupsForFree);
				antiRadarItemPrice.SetActive(!powerupsForFree);
				antiRadarItemFree.SetActive(powerupsForFree);

				// Below level 7 only goggles and magnet are offered, recentred at x -90 and 90,
				// whether or not the visit is free.
				if(GameState.CURRENT_LEVEL_NUM < 7) {
					gogglesPowerup.transform.localPosition = new Vector3(-90, -70, gogglesPowerup.transform.localPosition.z);
					magnetPowerup.transform.localPosition = new Vector3(90, -70, magnetPowerup.transform.localPosition.z);
					antiRadarPowerup.SetActive(false);
				}
			}
		} else {
			// In endless mode the free-visit rule always applies, with no tutorial or level
			// layout.
			int powerupsForFreeCounter = PersistManager.GetPowerupsForFreeCounter();
			if(powerupsForFreeCounter % 10 == 0){
				powerupsForFree = true;
			}
			PersistManager.IncreasePowerupsForFreeCounter();
			
			gogglesItemPrice.SetActive(!powerupsForFree);
			gogglesItemFree.SetActive(powerupsForFree);
			magnetItemPrice.SetActive(!powerupsForFree);
			magnetItemFree.SetActive(powerupsForFree);
			antiRadarItemPrice.SetActive(!powerupsForFree);
			antiRadarItemFree.SetActive(powerupsForFree);
		}

		// On a free visit this call plays the power-up sound instead of tinting labels.
		UpdatePrices();
	}

	/// <summary>
	/// Commit is what makes tk2dTextMesh rebuild its mesh after the text changes.
	/// </summary>
	public void UpdateTrashCurrency()
	{
		trashCurrencyValue.text = "" + GameParams.GLOBAL_TRASH_CURRENCY;
		trashCurrencyValue.Commit();
	}

	private void SetPrices() {
		gogglesItemPriceValue.text = "" + GameParams.GOOGLES_UNIT_PRICE;
		gogglesItemPriceValue.Commit();
		magnetItemPriceValue.text = "" + GameParams.MAGNET_UNIT_PRICE;
		magnetItemPriceValue.Commit();
		antiRadarItemPriceValue.text = "" + GameParams.ANTIRADAR_UNIT_PRICE;
		antiRadarItemPriceValue.Commit();
	}

	/// <summary>
	/// A label turns red when the balance is below its price and that powerup is inactive, and
	/// greenColor when the balance covers it. With balance 40 and price 50 it goes red; after
	/// buying 20 coins it goes green.
	/// </summary>
	private void UpdatePrices() {

		if(!powerupsForFree){

			// During a tutorial the free items show no price: the level 1 check skips goggles and
			// magnet, the level 7 check skips antiradar.
			bool gogglesTutorial = GameState.CURRENT_LEVEL_NUM == 1 && !PlayerFlowManager.IsFlowTutorialDone(3);
			bool magnetTutorial = GameState.CURRENT_LEVEL_NUM == 7 && !PlayerFlowManager.IsFlowTutorialDone(4);

			if(!gogglesTutorial){
				if(GameParams.GLOBAL_TRASH_CURRENCY < GameParams.GOOGLES_UNIT_PRICE && !GameState.GOGGLES_ACTIVE){
					gogglesItemPriceValue.color = Color.red;
					gogglesItemPriceValue.Commit();
				}
				if(GameParams.GLOBAL_TRASH_CURRENCY >= GameParams.GOOGLES_UNIT_PRICE){
					gogglesItemPriceValue.color = greenColor;
				}
				if(GameParams.GLOBAL_TRASH_CURRENCY < GameParams.MAGNET_UNIT_PRICE && !GameState.MAGNET_POWERUP_ACTIVE){
					magnetItemPriceValue.color = Color.red;
					magnetItemPriceValue.Commit();
				}
				if(GameParams.GLOBAL_TRASH_CURRENCY >= GameParams.MAGNET_UNIT_PRICE){
					magnetItemPriceValue.color = greenColor;
				}
			}
			if(!magnetTutorial){
				if(GameParams.GLOBAL_TRASH_CURRENCY < GameParams.ANTIRADAR_UNIT_PRICE && !GameState.ANTIRADAR_POWERUP_ACTIVE){
					antiRadarItemPriceValue.color = Color.red;
					antiRadarItemPriceValue.Commit();
				}
				if(GameParams.GLOBAL_TRASH_CURRENCY >= GameParams.ANTIRADAR_UNIT_PRICE){
					antiRadarItemPriceValue.color = greenColor;
				}
			}
		} else {
			MusicManager.GetInstance().PlaySound("power_up_revive");
		}
	}

	/// <summary>
	/// Adds a negative amount through PersistManager, then redraws the meter; callers check the
	/// balance first.
	/// </summary>
	private void BuyItem(int amount)
	{	
		PersistManager.AddGlobalTrashCurrency(-amount);
		UpdateTrashCurrency();
	}

	/// <summary>
	/// Precedence is the level 1 tutorial (which also reveals the glowing magnet), then a free
	/// visit, then a paid purchase. Otherwise the coin popup opens. The early return stops a second
	/// tap from charging again.
	/// </summary>
	public void BuyGogglesPowerup()
	{	
		if(GameState.GOGGLES_ACTIVE){
			return;
		}
		
		bool activated = false;
		
		if(GameState.CURRENT_LEVEL_NUM == 1 && !PlayerFlowManager.IsFlowTutorialDone(3))
		{
			activated = true;
			gameController.TutorialGogglesTaken();
			
			magnetPowerup.SetActive(true);
			magnetGlow.SetActive(true);
		}
		else if(powerupsForFree) {
			activated = true;
		}
		else if(GameParams.GLOBAL_TRASH_CURRENCY >= GameParams.GOOGLES_UNIT_PRICE)
		{
			BuyItem(GameParams.GOOGLES_UNIT_PRICE);
			activated = true;
		} else {
			GetCoins();
		}
		
		if(activated)
		{
			GameState.GOGGLES_ACTIVE = true;
			gameController.ShowGogglesIcon(true);
			
			gogglesItemFree.SetActive(false);
			gogglesItemPrice.SetActive(false);
			gogglesGlow.SetActive(false);
			
			PunchTick(gogglesItemEquipped);
			MusicManager.GetInstance().PlaySound("power_up_revive");
		}
		UpdatePrices();
	}


	/// <summary>
	/// Same precedence as goggles; the level 1 tutorial case is finished by the check after
	/// activation.
	/// </summary>
	public void BuyMagnetPowerup()
	{
		if(GameState.MAGNET_POWERUP_ACTIVE){
			return;
		}
		
		bool activated = false;
		
		if(GameState.CURRENT_LEVEL_NUM == 1 && !PlayerFlowManager.IsFlowTutorialDone(3))
		{
			activated = true;
		}
		else if(powerupsForFree) {
			activated = true;
		}
		else if(GameParams.GLOBAL_TRASH_CURRENCY >= GameParams.MAGNET_UNIT_PRICE)
		{
			BuyItem(GameParams.MAGNET_UNIT_PRICE);
			activated = true;
		} else {
			GetCoins();
		}
		
		if(activated)
		{
			GameState.MAGNET_POWERUP_ACTIVE = true;
			gameController.ShowMagnetPowerupIcon(true);
			
			magnetItemFree.SetActive(false);
			magnetItemPrice.SetActive(false);
			magnetGlow.SetActive(false);
			
			PunchTick(magnetItemEquipped);
			MusicManager.GetInstance().PlaySound("power_up_revive");
		}
		
		if(GameState.CURRENT_LEVEL_NUM == 1 && !PlayerFlowManager.IsFlowTutorialDone(3))
		{
			gameController.TutorialMagnetTaken();
			// The 1 s delay lets the 0.7 s tick punch play before the panel goes.
			Destroy(gameObject, 1.0f);
		}
	
		UpdatePrices();
	}


	/// <summary>
	/// Same precedence, with the level 7 tutorial as the free case; that case tells GameController
	/// and removes the panel after 1.5 s.
	/// </summary>
	public void BuyAntiRadarPowerup()
	{
		if(GameState.ANTIRADAR_POWERUP_ACTIVE){
			return;
		}
		
		bool activated = false;
		
		if(GameState.CURRENT_LEVEL_NUM == 7 && !PlayerFlowManager.IsFlowTutorialDone(4))
		{	
			activated = true;
			antiRadarGlow.SetActive(true);
		}
		else if(powerupsForFree) {
			activated = true;
		}
		else if(GameParams.GLOBAL_TRASH_CURRENCY >= GameParams.ANTIRADAR_UNIT_PRICE)
		{
			BuyItem(GameParams.ANTIRADAR_UNIT_PRICE);
			activated = true;
		} else {
			GetCoins();
		}
		
		if(activated)
		{
			GameState.ANTIRADAR_POWERUP_ACTIVE = true;
			gameController.ShowAntiRadarPowerupIcon(true);
			
			antiRadarItemFree.SetActive(false);
			antiRadarItemPrice.SetActive(false);
			antiRadarGlow.SetActive(false);
			
			PunchTick(antiRadarItemEquipped);
		}
		
		if(GameState.CURRENT_LEVEL_NUM == 7 && !PlayerFlowManager.IsFlowTutorialDone(4))
		{
			gameController.TutorialAntiRadarTaken();
			Destroy(gameObject, 1.5f);
		}
		UpdatePrices();
	}

	public void Exit() {
		gameController.SetCounterValueForFasterExit(1);
		Destroy(gameObject);
	}

	/// <summary>
	/// The tick is enabled first so the punch is visible; it scales by 1.5 on each axis and back
	/// over 0.7 s.
	/// </summary>
	public void PunchTick(GameObject tick) {
		tick.SetActive(true);
		iTween.PunchScale(tick, iTween.Hash("x", 1.5f, 
		                                    "y", 1.5f, 
		                                    "z", 1.5f,
		                                    "time", 0.7f,
		                                    "easetype", iTween.EaseType.linear,
		                                    "islocal", true,
		                                    "space", Space.Self));
	}

	/// <summary>
	/// The panel is deactivated while the popup is open; CoinsPopupDismissed or
	/// UnlockPopupDismissed turns it back on.
	/// </summary>
	public void GetCoins()
	{
		purchaseManager.SetActiveScene(UnibillPurchaseManager.ActiveScene.GAMEPLAY_BEFORE_START_STORE);
		purchaseManager.ShowBuyCoinsPopup();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Coins may have been bought meanwhile, so balance and colours are refreshed before showing
	/// the panel.
	/// </summary>
	public void CoinsPopupDismissed()
	{
		UpdateTrashCurrency();
		UpdatePrices();
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Only reactivates; balance and colours stay as they were.
	/// </summary>
	public void UnlockPopupDismissed()
	{
		gameObject.SetActive(true);
	}
	
	public void CoinsEarned(int coins){
		UpdateTrashCurrency();
		UpdatePrices();
		MusicManager.GetInstance().PlaySound("coins_scattering");
	}
}
