/*
 * Runs the garage screen, where the player browses five cars, buys them with trash currency and
 * picks one to race with. Start builds the static HERO_CAR_INFOS table, which
 * FunctionButtonController also reads through CURRENT_CARS_INDEX. Left, Right and Execute then
 * change that index or the car's owned and selected flags, and refresh the arrows, car image, lock
 * overlay, selection tick and function button. Purchases and selections are written through
 * PersistManager, and a coroutine counts the on-screen currency down before resetting it from the
 * persisted value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarsGarageController : MonoBehaviour {

	/// <summary>
	/// CARS_NUM sizes both arrays, and InitCarItems fills exactly indices 0 to 4, so changing it
	/// means adding or removing a car there.
	/// </summary>
	public static int CARS_NUM = 5;
	public  static HeroCarInfo[] HERO_CAR_INFOS = new HeroCarInfo[CARS_NUM];
	/// <summary>
	/// Static, so the browsed car survives scene reloads; InitCarItems and the promo branch of
	/// Start overwrite it.
	/// </summary>
	public static int CURRENT_CARS_INDEX=  0;

	private Transform menuCameraTransform;
	private Transform mainCameraTransform;
	
	private GameObject[]carImages = new GameObject[CARS_NUM];
	private GameObject arrowLeft;
	private GameObject arrowRight;
	private GameObject selectionFrame;
	private GameObject selectionTick;
	private FunctionButtonController functionButtonController;
	private CarSpeedController carSpeedController;
	private CarArmorController carArmorController;


	private tk2dTextMesh carName;

	private GameObject currencyMeter;
	private Vector3 currencyMeterPos; 
	private tk2dTextMesh globalTrashCurrency;
	private CarsCounterController carsCounterController;

	private GameObject discountBadge;

	private GameObject carLocked;
	private GameObject carAvailable;
	MainMenuController mainMenuController;

	void Awake() {
		mainCameraTransform = GameObject.Find(GameParams.MAIN_CAMERA_NAME).transform;
		menuCameraTransform = GameObject.Find(GameParams.MENU_CAMERA_NAME).transform;

		mainMenuController = mainCameraTransform.gameObject.GetComponent<MainMenuController>();

		arrowLeft = GameUtils.FindChild(menuCameraTransform.gameObject,"arrow_left");
		arrowRight = GameUtils.FindChild(menuCameraTransform.gameObject,"arrow_right");
		selectionFrame = GameUtils.FindChild(menuCameraTransform.gameObject,"selection_frame");
		selectionTick = GameUtils.FindChild(selectionFrame,"tick");
		functionButtonController = GameUtils.FindChild(menuCameraTransform.gameObject,"function_button").GetComponent<FunctionButtonController>();
		carSpeedController = GameUtils.FindChild(menuCameraTransform.gameObject,"steering").GetComponent<CarSpeedController>();
		carArmorController = GameUtils.FindChild(menuCameraTransform.gameObject,"armor").GetComponent<CarArmorController>();
		carName =  GameUtils.FindChild(menuCameraTransform.gameObject,"name").GetComponent<tk2dTextMesh>(); 
		
		currencyMeter = GameUtils.FindChild(mainCameraTransform.gameObject,"currency_meter");
		currencyMeterPos = currencyMeter.transform.localPosition;
		globalTrashCurrency = GameUtils.FindChild(currencyMeter,"trash_currency_value").GetComponent<tk2dTextMesh>();
		carsCounterController = GameUtils.FindChild(menuCameraTransform.gameObject,"cars_counter").GetComponent<CarsCounterController>();

		discountBadge = GameUtils.FindChild(menuCameraTransform.gameObject,"discount_badge");

		carLocked = GameUtils.FindChild(menuCameraTransform.gameObject,"car_locked");
		carAvailable = GameUtils.FindChild(menuCameraTransform.gameObject,"car_available");
		discountBadge.SetActive(false);
	}
				
	void Start () {
		
		// InitCarItems must run first: it creates the car objects and sets OFFER_CAR_ID, which the
		// promo branch then reads.
		InitCarItems();

		if(GameParams.SHOW_PROMO_CAR_IN_GARAGE){
			CURRENT_CARS_INDEX = GameParams.OFFER_CAR_ID;
			// Halving is applied to the freshly built object each time Start runs, so it does not
			// compound across visits; for example, car 1 at 3000 shows 1500.
			HERO_CAR_INFOS[GameParams.OFFER_CAR_ID].Price = HERO_CAR_INFOS[GameParams.OFFER_CAR_ID].Price/2;
			discountBadge.SetActive(true);
		}
				
		SetArowsVisibility();
		SetCarItem();
		SetSelectionTick();
		// With effect false the value argument is unused, and the label is just set from the
		// persisted total.
		DecrementCurrency(false,-1);
		carsCounterController.SetCarsCounter();
	}

	void DecrementCurrency(bool effect, int valueToDecrement){
		if(effect){
			iTween.PunchScale(globalTrashCurrency.gameObject,iTween.Hash("x",1.1f,"y",1.1f,"z",1.1f,"time",1f,"easetype",iTween.EaseType.linear,"islocal",true,"space",Space.Self));
			StartCoroutine(DecrementCurrency(valueToDecrement));
		}else{
			UpdateCurrency();
		}
	}

	/// <summary>
	/// Counts the label down in 15 steps over about half a second, starting from
	/// GLOBAL_TRASH_CURRENCY plus the amount. The step is rounded up, so for 2000 it is ceil(133.3)
	/// = 134 and the label overshoots by 10; the final UpdateCurrency call replaces it with the
	/// persisted total.
	/// </summary>
	IEnumerator DecrementCurrency(int valueToDecrement){

		float tempValue = GameParams.GLOBAL_TRASH_CURRENCY+valueToDecrement;
		float time = 0.5f;
		float iterations = 15;
		float chunkedTime = time/iterations;
		float chunkedValue = Mathf.Ceil(valueToDecrement/iterations);
		for(int i=0;i<iterations;i++){
			tempValue -=  chunkedValue;
			globalTrashCurrency.text = ""+tempValue;
			globalTrashCurrency.Commit();
			yield return new WaitForSeconds(chunkedTime);
		}
		UpdateCurrency();
	}

	public void UpdateCurrency(){
		globalTrashCurrency.text = ""+PersistManager.GetGlobalTrashCurrency();
		globalTrashCurrency.Commit();
	}
				
	/// <summary>
	/// Hides the left arrow on the first car and the right arrow on the last.
	/// </summary>
	private void SetArowsVisibility(){
		if(CURRENT_CARS_INDEX == 0){
			arrowLeft.SetActive(false);
			arrowRight.SetActive(true);
		}else if(CURRENT_CARS_INDEX == CARS_NUM - 1){
			arrowLeft.SetActive(true);
			arrowRight.SetActive(false);
		}else{
			arrowLeft.SetActive(true);
			arrowRight.SetActive(true);
		}
	}
	
	/// <summary>
	/// Steps back one car, clamped at 0, and refreshes the badge and all car-dependent UI; does
	/// nothing while menu buttons are blocked.
	/// </summary>
	public void Left(){
		
		if(MainMenuController.BUTTONS_BLOCKED){
			return;
		}
		
		CURRENT_CARS_INDEX--;
		if(CURRENT_CARS_INDEX < 0){
			CURRENT_CARS_INDEX = 0;
		}

		if(CURRENT_CARS_INDEX == GameParams.OFFER_CAR_ID && GameParams.SHOW_PROMO_CAR_IN_GARAGE){
			discountBadge.SetActive(true);
		}else{
			discountBadge.SetActive(false);
		}

		SetArowsVisibility();
		SetCarItem();
		SetSelectionTick();
	}
	
	public void Right(){
		
		if(MainMenuController.BUTTONS_BLOCKED){
			return;
		}
		
		CURRENT_CARS_INDEX++;
		if(CURRENT_CARS_INDEX > CARS_NUM-1){
			CURRENT_CARS_INDEX = CARS_NUM-1;
		}

		if(CURRENT_CARS_INDEX == GameParams.OFFER_CAR_ID && GameParams.SHOW_PROMO_CAR_IN_GARAGE){
			discountBadge.SetActive(true);
		}else{
			discountBadge.SetActive(false);
		}

		SetArowsVisibility();
		SetCarItem();
		SetSelectionTick();
	}
	
	/// <summary>
	/// Shows the current car's image, stats and name. The lock overlay appears only on an unowned
	/// car costing more than the persisted currency, the available overlay on an unowned affordable
	/// one, and neither on an owned car.
	/// </summary>
	void SetCarItem(){
		HeroCarInfo info = HERO_CAR_INFOS[CURRENT_CARS_INDEX];

		SetCarImage(info.ItemName);
		
		carSpeedController.SetSpeedPoints();
		carArmorController.SetArmorPoints();

		if(info.Equipped){
			carAvailable.SetActive(false);
			carLocked.SetActive(false);
		}else{
			if(info.Price> PersistManager.GetGlobalTrashCurrency()){
				carAvailable.SetActive(false);
				carLocked.SetActive(true);
			}else{
				carAvailable.SetActive(true);
				carLocked.SetActive(false);
			}
		}
		carName.text = ""+info.Name;
		carName.Commit();
	}
	
	/// <summary>
	/// Turns on only the image whose GameObject name equals the car's ItemName; InitCarItems
	/// fetched these objects by the same names.
	/// </summary>
	void SetCarImage(string name){
		foreach(GameObject go in carImages){
			if(go.name == name){
				go.SetActive(true);
			}else{
				go.SetActive(false);
			}
		}
	}
	
	void SetSelectionTick(){
		SetSelectionTick(false); 
	}
	
	/// <summary>
	/// Maps the car to one of three states. Owned and selected shows the frame and tick with the
	/// Race button; owned only shows the frame with Select; unowned hides both and shows Buy with
	/// its price.
	/// </summary>
	void SetSelectionTick(bool effect){
		HeroCarInfo info = HERO_CAR_INFOS[CURRENT_CARS_INDEX];
		if(info.Equipped){
			if(info.Selected){
				selectionFrame.SetActive(true);
				selectionTick.SetActive(true);
				if(effect){
					iTween.PunchScale(selectionTick,iTween.Hash("x",1.5f,"y",1.5f,"z",1.5f,"time",0.7f,"easetype",iTween.EaseType.linear,"islocal",true,"space",Space.Self));
				}
				functionButtonController.SetRace();
			}else{
				selectionFrame.SetActive(true);
				selectionTick.SetActive(false);
				functionButtonController.SetSelect();
			}
		}else{
			selectionFrame.SetActive(false);
			selectionTick.SetActive(false);
			functionButtonController.SetBuy();
		}
	}
	
	/// <summary>
	/// Acts on the current car according to its state: race with it, select it, or buy it if
	/// GLOBAL_TRASH_CURRENCY covers the price, otherwise open the get-coins screen.
	/// </summary>
	public void Execute(){
		
		if(MainMenuController.BUTTONS_BLOCKED){
			return;
		}
		
		HeroCarInfo info = HERO_CAR_INFOS[CURRENT_CARS_INDEX];

		if(info.Equipped){
			if(info.Selected){
				Debug.Log("Go to race.");
				GameParams.SELECTED_CAR = CURRENT_CARS_INDEX;
				
				if(PlayerFlowManager.IsFirstPlay()){
					GameState.INCREMENT_DISTANCE = false;
					GameState.INCREMENT_SPEED = false;

					// On the first play the episode screen is skipped and the last unlocked level
					// loads straight away; CURRENT_LEVEL_NUM is set one less than SELECTED_LEVEL.
					GameParams.SELECTED_LEVEL = GameParams.LAST_UNLOCKED_LEVEL;
					GameState.CURRENT_LEVEL_NUM = GameParams.SELECTED_LEVEL-1;
					LevelLoader.LoadLevel("gameplay");
				}else{
					LevelLoader.LoadLevel("episodes");
				}		
				
				// Setting this makes ButtonEffectController skip its slide-in the next time the
				// menu buttons start.
				MainMenuController.MENU_BUTTON_ANIMATION_SHOWN = true;
			}else{
				// UnselectItems must come before setting Selected, or the new selection would be
				// cleared with the rest.
				UnselectItems();
				PersistManager.SelectCar(CURRENT_CARS_INDEX);
				GameParams.SELECTED_CAR = CURRENT_CARS_INDEX;
				functionButtonController.SetRace();
				info.Selected = true;
				SetSelectionTick(true);
				MusicManager.GetInstance().PlaySound("car_selected");
			}
		}else{
			if(GameParams.GLOBAL_TRASH_CURRENCY >= info.Price){
				MusicManager.GetInstance().PlaySound("purchase");
				MusicManager.GetInstance().PlaySound("car_selected");
				PersistManager.BuyCar(info.ItemName);
				// The price is taken off through PersistManager; DecrementCurrency below only
				// animates the label and then shows the persisted total.
				PersistManager.AddGlobalTrashCurrency(-info.Price);
				info.Equipped = true;
				UnselectItems();
				PersistManager.SelectCar(CURRENT_CARS_INDEX);
				functionButtonController.SetRace();
				info.Selected = true;
				SetSelectionTick(true);
				GameParams.SELECTED_CAR = CURRENT_CARS_INDEX;
				DecrementCurrency(true,info.Price);
				carsCounterController.SetCarsCounter();

				carAvailable.SetActive(false);
				carLocked.SetActive(false);

			}else{
				mainMenuController.ShowGetCoins();
			}
		}		
	}
	
	/// <summary>
	/// Clears only the in-memory flags; the persisted choice changes through
	/// PersistManager.SelectCar.
	/// </summary>
	private void UnselectItems(){
		foreach(HeroCarInfo info in HERO_CAR_INFOS){
			info.Selected = false;
		}
	}

	/// <summary>
	/// Builds the five car entries with fixed names, prices and stats, reads ownership and
	/// selection from PersistManager, and looks up each car's image under the car group object. Car
	/// 0 is always owned and has no price set here.
	/// </summary>
	private void InitCarItems(){
		GameObject itemsGroup  = GameObject.Find(GameParams.CAR_GROUP_OBJECT_NAME);
		
		HeroCarInfo hero1 = new HeroCarInfo();
		hero1.Equipped = true;
		hero1.First = true;
		hero1.ItemName = "shop_hero_1";
		hero1.Name = "Snake";
		hero1.Rank = 0;
		hero1.Selected = PersistManager.CarSelected(0);
		hero1.ArmorPoints = 2;
		hero1.MaxSpeedPoints = 3;
		// SetupCar derives MaxSpeed from MaxSpeedPoints, so it is called after the points are set:
		// 3 points give 520 + 3 * 40 = 640.
		hero1.SetupCar();
		HERO_CAR_INFOS[0] = hero1;
		carImages[0] = GameUtils.FindChild(itemsGroup,hero1.ItemName);


		HeroCarInfo hero2 = new HeroCarInfo();
		hero2.ItemName = "shop_hero_2";
		hero2.Price = 3000;
		hero2.Name = "EMPREROR";
		hero2.Equipped = PersistManager.IsCarBought(hero2.ItemName);
		hero2.Selected = PersistManager.CarSelected(1);
		hero2.Rank = 1;
		hero2.ArmorPoints = 4;
		hero2.MaxSpeedPoints = 5;
		hero2.SetupCar();
		HERO_CAR_INFOS[1] = hero2;
		carImages[1] = GameUtils.FindChild(itemsGroup,hero2.ItemName);

		GameParams.NEW_CAR_02_PROMO_PRIZE = hero2.Price/2;
		// The promotional car is fixed to index 1, and its promo price is half of its 3000 price,
		// 1500.
		GameParams.OFFER_CAR_ID = 1;

		HeroCarInfo hero3 = new HeroCarInfo();
		hero3.ItemName = "shop_hero_3";
		hero3.Price = 4000;
		hero3.Name = "Python";
		hero3.Equipped = PersistManager.IsCarBought(hero3.ItemName);
		hero3.Selected = PersistManager.CarSelected(2);
		hero3.Rank = 2;
		hero3.ArmorPoints = 6;
		hero3.MaxSpeedPoints = 5;
		hero3.SetupCar();
		HERO_CAR_INFOS[2] = hero3;
		carImages[2] = GameUtils.FindChild(itemsGroup,hero3.ItemName);

		HeroCarInfo hero4 = new HeroCarInfo();
		hero4.ItemName = "shop_hero_4";
		hero4.Price = 5000;
		hero4.Name = "VICIOUS";
		hero4.Equipped = PersistManager.IsCarBought(hero4.ItemName);
		hero4.Selected = PersistManager.CarSelected(3);
		hero4.Rank = 3;
		hero4.ArmorPoints = 7;
		hero4.MaxSpeedPoints = 8;
		hero4.SetupCar();
		HERO_CAR_INFOS[3] = hero4;
		carImages[3] = GameUtils.FindChild(itemsGroup,hero4.ItemName);

		HeroCarInfo hero5 = new HeroCarInfo();
		hero5.ItemName = "shop_hero_5";
		hero5.Price = 9000;
		hero5.Name = "HARPOON";
		hero5.Equipped = PersistManager.IsCarBought(hero5.ItemName);
		hero5.Selected = PersistManager.CarSelected(4);
		hero5.Rank = 4;
		hero5.ArmorPoints = 10;
		hero5.MaxSpeedPoints = 10;
		hero5.SetupCar();
		HERO_CAR_INFOS[4] = hero5;
		carImages[4] = GameUtils.FindChild(itemsGroup,hero5.ItemName);

		// The first car flagged as selected becomes both the browsed and the racing car; the break
		// keeps isAnySelected true.
		bool isAnySelected = false;
		int i =0;
		foreach(HeroCarInfo info in HERO_CAR_INFOS){
			isAnySelected = info.Selected;
			if(isAnySelected){
				CURRENT_CARS_INDEX = i;
				GameParams.SELECTED_CAR = i;
				break;
			}
			i++;
		}
		
		// If no car was persisted as selected, car 0 is selected and saved, while
		// CURRENT_CARS_INDEX keeps its earlier static value.
		if(!isAnySelected){
			HERO_CAR_INFOS[0].Selected = true;
			PersistManager.SelectCar(0);
			GameParams.SELECTED_CAR = 0;
		}
	}	
}
