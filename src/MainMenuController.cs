/*
 * Runs the main menu scene. The cars, main and trophies screens sit side by side and are switched
 * by sliding the menu camera, while popups for exit, locked endless mode and coin purchases are
 * laid over a fader. Awake gathers scene references, then Start restores the screen that the
 * static SCREEN names, since statics outlive the scene. Guarded handlers first check the shared
 * BUTTONS_BLOCKED flag. Opening a popup or starting a load sets it, and the matching dismiss
 * method clears it along with the fader and SCREEN.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour {
	
	public enum MenuScreen {
		MAIN_MENU,
		MAIN_MENU_ENDLESS_LOCKED_POPUP,
		GET_COINS_POPUP,
		MAIN_MENU_EXIT_POPUP,
		UNLOCK_GAME,
		NO_COINS_PUPUP,
		MORE_COINS_POPUP,
		CARS,
		TROPHIES,
	}

	/// <summary>
	/// Static, so the last screen survives scene loads. Start reads it to pick the opening screen,
	/// and BackPressed reads it to route Escape.
	/// </summary>
	public static MenuScreen SCREEN = MenuScreen.MAIN_MENU;

	public static void SetScreen(MenuScreen screen) {
		SCREEN = screen;
		Debug.Log("SCREEN -> " + SCREEN);
	}

	public GameObject loadingTextPrefab;

	private Transform mainCameraTransform;
	private Transform menuCameraTransform;
	
	/// <summary>
	/// Shared input lock: while it is true, guarded handlers return at once. Awake clears it, so a
	/// lock left over from an earlier scene does not carry into this one.
	/// </summary>
	public static bool BUTTONS_BLOCKED = false;
	
	private GameObject raceButton;
	private GameObject currencyMeter;
	/// <summary>
	/// Taken in Awake so that CoinsPopupDismissed can put the meter back after ShowGetCoins moved
	/// it to the fader's depth.
	/// </summary>
	private Vector3 currencyMeterPos;
	private CurrencyMeterController currencyMeterController;
	private TrophyCounterController trophyCounterController;

	private GameObject endlessPadlock;
	
	public static bool MENU_BUTTON_ANIMATION_SHOWN = false;
	
	private FaderController faderController;

	public GameObject endlessLockedPrefab;
	private Transform anchorMiddleCenter;

	public GameObject getCoinsPrefab;
	private GameObject getCoins;

	public GameObject exitPopupPrefab;
	private GameObject exitPopup;

	private CarsGarageController carsGarageController;
	
	private UnibillPurchaseManager purchaseManager;

	private bool exitPressed;

	/// <summary>
	/// Set while the endless-locked popup is up, so EndlessRace never creates a second one.
	/// </summary>
	private bool endlessPopupOnScreen;
	private GameObject endlessLockedPopup;

	void Awake() {

		purchaseManager = GameObject.Find(GameParams.PURCHASE_MANAGER_NAME).GetComponent<UnibillPurchaseManager>();

		MusicManager.GetInstance().PlayMusic(MusicManager.MusicType.MENU_THEME);

		tk2dCamera camera = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<tk2dCamera>();
		PortingHelper.FixStatusBar(camera);

		mainCameraTransform = GameObject.Find(GameParams.MAIN_CAMERA_NAME).transform;
		menuCameraTransform = GameObject.Find(GameParams.MENU_CAMERA_NAME).transform;

		raceButton = GameObject.Find(GameParams.MENU_RACE_BUTTON_NAME);
		raceButton.GetComponent<ButtonEffectController>().pulseName = GameParams.MENU_RACE_BTN_PULS_NAME;
		
		anchorMiddleCenter = GameUtils.FindChild(mainCameraTransform.gameObject, "main_anchor_middle_center").transform;
		
		currencyMeter = GameUtils.FindChild(mainCameraTransform.gameObject, "currency_meter");
		currencyMeterPos = currencyMeter.transform.localPosition;
		currencyMeterController = currencyMeter.GetComponent<CurrencyMeterController>();
		trophyCounterController = GameUtils.FindChild(menuCameraTransform.gameObject, "trophy_counter").GetComponent<TrophyCounterController>();

		endlessPadlock = GameUtils.FindChild(menuCameraTransform.gameObject, "endless_padlock");
		faderController = GameUtils.FindChild(menuCameraTransform.gameObject, "fader").GetComponent<FaderController>();

		carsGarageController = GameObject.Find("shop").GetComponent<CarsGarageController>();

		Transform bg = GameUtils.FindChild(mainCameraTransform.gameObject, "main_bg").transform;
			
		PortingHelper.FitBackground(bg);

		BUTTONS_BLOCKED = false;

	}	

	private IEnumerator ShowInterstialDelayed(float delay) {
		yield return new WaitForSeconds(delay);
		InterstitialManager.ShowInterstialSometimesForMenu("gamestart");
	}

	/// <summary>
	/// Relies on the references that Awake found. The meter is hidden first and shown again by
	/// screen. For a SCREEN other than MAIN_MENU or CARS, the camera is left where it is.
	/// </summary>
	void Start() {

		faderController.SetInactive();

		// Endless mode opens either from the saved flag or once the last unlocked level reaches
		// the threshold. In the second case the unlock is also saved, so later visits take the
		// first branch.
		if (PersistManager.EndlessUnlocked()) {
			Destroy(endlessPadlock);
		} else if (PersistManager.GetLastLevelUnlocked() >= GameParams.LEVEL_NUM_TO_UNLOCK_ENDLESS) {
			PersistManager.UnlockEndless();
			Destroy(endlessPadlock);
		}

		SetIndicatorsVisible(false);

		if (SCREEN == MenuScreen.MAIN_MENU) {
			BannerManager.HideBanner(false);
			GoToMenuForce(false);
			ShowIndicators();
		} else if (SCREEN == MenuScreen.CARS) {
			GoToCarsForce(false);
			SetIndicatorsVisible(true);
		}

		StartCoroutine(ShowInterstialDelayed(0.6f));

	}

	private void Update() {
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				BackPressed();
			}
		} else {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				BackPressed();
			}
		}
	}

	/// <summary>
	/// On the main screen, Escape opens the exit popup. On cars or trophies it slides back to the
	/// main screen unless buttons are blocked. On popup screens it does nothing, so those popups
	/// close only through their own dismiss calls.
	/// </summary>
	private void BackPressed() {
		if (SCREEN == MenuScreen.MAIN_MENU) {
			ExitGame();
		} else if (SCREEN == MenuScreen.TROPHIES) {
			GoToMenu();
		} else if (SCREEN == MenuScreen.CARS) {
			GoToMenu();
		} else if (SCREEN == MenuScreen.MAIN_MENU_ENDLESS_LOCKED_POPUP) {
		} else if (SCREEN == MenuScreen.MAIN_MENU_EXIT_POPUP) {
		} else if (SCREEN == MenuScreen.GET_COINS_POPUP) {
		}
	}
	
	/// <summary>
	/// The meter appears after 1.5 seconds, and only if PlayerFlowManager allows it; otherwise it
	/// stays hidden from Start.
	/// </summary>
	private void ShowIndicators() {
		if (PlayerFlowManager.CanShowMenuIndicators()) {
			StartCoroutine(ShowIndicatorsTimer());
		}
	}

	private IEnumerator ShowIndicatorsTimer()
	{
		yield return new WaitForSeconds(1.5f);
		SetIndicatorsVisible(true);
	}

	private void SetIndicatorsVisible(bool visibility) {
		currencyMeter.SetActive(visibility);
	}
	
	public void ExitGame() {
			
		if (BUTTONS_BLOCKED) {
			return;
		}
		
		BUTTONS_BLOCKED = true;

		faderController.SetActive();

		exitPopup = Instantiate(exitPopupPrefab) as GameObject;
		exitPopup.transform.parent = anchorMiddleCenter;

		SetScreen(MenuScreen.MAIN_MENU_EXIT_POPUP);

	}
		
	/// <summary>
	/// Locks input before loading so that a second tap cannot start another load. A first play goes
	/// straight to gameplay on the last unlocked level; otherwise the episodes scene opens.
	/// </summary>
	public void Race() {
		
		if (BUTTONS_BLOCKED) {
			return;
		}
		
		BUTTONS_BLOCKED = true;
		
		GameState.GAMEPLAY = GameState.Gameplay.LEVELS;

		faderController.SetActive();

		GameObject textLoading = Instantiate(loadingTextPrefab) as GameObject;
		textLoading.transform.localPosition = PortingHelper.GetPosForLoadingText(SpawnParams.Z_FADER - 1);
		textLoading.transform.parent = anchorMiddleCenter;

		if (PlayerFlowManager.IsFirstPlay()) {
			GameState.INCREMENT_DISTANCE = false;
			GameState.INCREMENT_SPEED = false;
			GameParams.SELECTED_LEVEL = GameParams.LAST_UNLOCKED_LEVEL;
			// One below the selected level, so selecting level 3 gives 2.
			GameState.CURRENT_LEVEL_NUM = GameParams.SELECTED_LEVEL - 1;
			LevelLoader.LoadLevel("gameplay");
		} else {
			LevelLoader.LoadLevel("episodes");
		}
		
		MENU_BUTTON_ANIMATION_SHOWN = true;
		
	}
	
	/// <summary>
	/// While endless mode is locked, this shows the locked popup instead of loading, and
	/// EndlessLockedPopupShown or PopupDismissed closes it. Once unlocked, it works like Race but
	/// loads gameplay in endless mode.
	/// </summary>
	public void EndlessRace() {
		
		if (BUTTONS_BLOCKED) {
			return;
		}
		
		if (!PersistManager.EndlessUnlocked()) {

			if (!endlessPopupOnScreen) {
				
				SetScreen(MenuScreen.MAIN_MENU_ENDLESS_LOCKED_POPUP);
				
				BUTTONS_BLOCKED = true;
				endlessPopupOnScreen = true;
				
				faderController.SetActive();
				
				endlessLockedPopup = Instantiate(endlessLockedPrefab) as GameObject;
				endlessLockedPopup.transform.parent = anchorMiddleCenter;
				
			}
			
		} else {
			
			MENU_BUTTON_ANIMATION_SHOWN = true;
			
			BUTTONS_BLOCKED = true;
			
			GameState.GAMEPLAY = GameState.Gameplay.ENDLESS;
			
			faderController.SetActive();

			GameObject textLoading = Instantiate(loadingTextPrefab) as GameObject;
			textLoading.transform.localPosition = PortingHelper.GetPosForLoadingText(SpawnParams.Z_FADER - 1);
			textLoading.transform.parent = anchorMiddleCenter;

			LevelLoader.LoadLevel("gameplay");
			
		}
		
	}
	
	public void EndlessLockedPopupShown() {
		
		// No popup script exists to remove it, so it goes here.
		Destroy(endlessLockedPopup);

		SetScreen(MenuScreen.MAIN_MENU);
		
		endlessPopupOnScreen = false;
		
		faderController.SetInactive();
		
		BUTTONS_BLOCKED = false;
		
	}
	
	public void ExitPopupDismissed() {

		// No popup script exists to remove it, so it goes here.
		Destroy(exitPopup);

		SetScreen(MenuScreen.MAIN_MENU);

		faderController.SetInactive();

		BUTTONS_BLOCKED = false;

	}

	public void ExitPopupConfirmed() {
		Application.Quit();
	}

	/// <summary>
	/// With effect, iTween slides the camera's local x to destX over 0.7 seconds; without it, x is
	/// set at once and y and z are kept. The cars screen sits at -GScreen.width, the main menu at 0
	/// and trophies at +GScreen.width, so a width of 1024 puts cars at -1024.
	/// </summary>
	private void MoveCamera(float destX, bool effect) {
		if (effect) {
			iTween.MoveTo(menuCameraTransform.gameObject, iTween.Hash("x", destX, "time", 0.7f, "easetype", iTween.EaseType.easeOutBack, "islocal", true, "space", Space.Self));
		} else {
			menuCameraTransform.localPosition = new Vector3(destX, menuCameraTransform.localPosition.y, menuCameraTransform.localPosition.z);
		}
	}

	public void GoToCars() {
		if (BUTTONS_BLOCKED) {
			return;
		}
		// Start may have left the meter hidden on a first play, so it is turned on before the
		// slide.
		if (PlayerFlowManager.IsFirstPlay()) {
			currencyMeter.SetActive(true);
		}
		GoToCars(true);
	}

	public void GoToCars(bool effect) {
		if (BUTTONS_BLOCKED) {
			return;
		}
		MoveCamera(-GScreen.width, effect);
		SetScreen(MenuScreen.CARS);
	}

	/// <summary>
	/// Same move without the lock check, so Start can place the camera whatever the flag holds.
	/// </summary>
	public void GoToCarsForce(bool effect) {
		MoveCamera(-GScreen.width, effect);
		SetScreen(MenuScreen.CARS);
	}

	public void GoToMenu() {
		if (BUTTONS_BLOCKED) {
			return;
		}
		GoToMenu(true);
	}

	public void GoToMenu(bool effect) {
		MoveCamera(0, effect);
		SetScreen(MenuScreen.MAIN_MENU);
	}

	public void GoToMenuForce(bool effect) {
		MoveCamera(0, effect);
		SetScreen(MenuScreen.MAIN_MENU);
	}

	public void GoToTrophies() {
		if (BUTTONS_BLOCKED) {
			return;
		}
		GoToTrophies(true);
	}

	public void GoToTrophies(bool effect) {
		if (BUTTONS_BLOCKED) {
			return;
		}
		MoveCamera(GScreen.width, effect);
		SetScreen(MenuScreen.TROPHIES);
		trophyCounterController.Reset();
	}

	public void PlusCoins() {
		ShowGetCoins();
	}

	public void ShowGetCoins() {

		if (BUTTONS_BLOCKED) {
			return;
		}

		// Keeps the meter's x and y but puts it one unit below the fader's depth, the same depth
		// used for the loading text.
		currencyMeter.transform.localPosition = new Vector3(currencyMeterPos.x, currencyMeterPos.y, SpawnParams.Z_FADER - 1);

		BUTTONS_BLOCKED = true;

		purchaseManager.ShowGetCoinsPopup();

		faderController.SetActive();

		SetScreen(MenuScreen.MORE_COINS_POPUP);

	}

	public void CoinsEarned(int coins) {
		currencyMeterController.IncrementCurrencyMeter(coins);
		MusicManager.GetInstance().PlaySound("coins_scattering");
	}

	public void BuyFullVersion() {
		
	}

	public void InsertCode() {
		
	}
	
	/// <summary>
	/// Clears popup state, fader and lock, but destroys no popup object itself.
	/// </summary>
	public void PopupDismissed() {

		SetScreen(MenuScreen.MAIN_MENU);

		endlessPopupOnScreen = false;

		faderController.SetInactive();

		BUTTONS_BLOCKED = false;

	}

	/// <summary>
	/// Undoes ShowGetCoins by restoring the saved meter position, then unlocks input and hides the
	/// fader.
	/// </summary>
	public void CoinsPopupDismissed() {

		currencyMeter.transform.localPosition = new Vector3(currencyMeterPos.x, currencyMeterPos.y, currencyMeterPos.z);

		BUTTONS_BLOCKED = false;

		faderController.SetInactive();

		SetScreen(MenuScreen.MAIN_MENU);

	} 

	/// <summary>
	/// Uses the static entry, so no MoreGamesController instance is needed.
	/// </summary>
	public void GoToMoreGames() {
		if (BUTTONS_BLOCKED) {
			return;
		}
		MoreGamesController.GoToMoreGamesStatic();
	}

	public void GameUnlocked() {
		Debug.Log("[GameUnlocked] done");
	}
	
}
