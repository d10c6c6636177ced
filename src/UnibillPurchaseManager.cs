/*
 * Keeps one object alive across scene loads that wraps the Unibiller store. It subscribes to
 * biller events, tracks readiness and fills in localized bundle prices. It also creates the coins
 * popup and forwards purchase results to it, or credits coins directly if no popup is alive. The
 * static ACTIVE_SCENE, together with one cached controller per scene or gameplay popup, decides
 * who receives dismissal and coin notifications. Gameplay popups must call SetActiveScene with a
 * scene value before these methods run, since the parameterless version only recognises the menu,
 * episodes and splash scenes.
 */
using System;
using UnityEngine;

public class UnibillPurchaseManager : MonoBehaviour
{
	public enum MonetizationMode
	{
		NONE,
		UNLOCK,
		COINS
	}
	
	/// <summary>
	/// Both popup methods set this to COINS.
	/// </summary>
	public static UnibillPurchaseManager.MonetizationMode MONETIZATION_MODE;
	
	public enum ActiveScene
	{
		SPLASH,
		MAIN_MENU,
		EPISODES,
		GAMEPLAY_BEFORE_START_STORE,
		GAMEPLAY_REVIVE,
		GAMEPLAY_LEVEL_COMPLETED,
		GAMEPLAY_LEVEL_FAILED,
		GAMEPLAY_ENDLESS_FAILED
	}
	
	/// <summary>
	/// Chooses which cached controller gets dismissal and coin calls, and which anchor the popup is
	/// parented under.
	/// </summary>
	public static UnibillPurchaseManager.ActiveScene ACTIVE_SCENE;
	
	private MainMenuController mainMenuController;
	private EpisodeController episodeController;
	private GameController gameController;
	private ReviveController reviveController;
	private BeforeStartShopController beforeStartShopController;
	private LevelCompletedController levelCompletedController;
	private LevelFailedController levelFailedController;
	private EndlessFailedController endlessFailedController;
	private UnibillGetCoinsController getCoinsController;
	
	public GameObject coinsPopupPrefab;
	private GameObject coinsPopup;
	
	/// <summary>
	/// Compared against item.Id in every biller callback, so these must match the store's product
	/// IDs.
	/// </summary>
	public static string BUNDLE_1_ID = "com.solnetro.br.coin3000";
	public static string BUNDLE_2_ID = "com.solnetro.br.coin8000";
	public static string BUNDLE_3_ID = "com.solnetro.br.coin12000";
	
	/// <summary>
	/// Default display prices, later replaced by localized strings. The *_PRICE_UNITS values go to
	/// analytics next to "USD", for example 99 for a 0.99 price.
	/// </summary>
	public static string UNLOCK_PRICE = "0,99$";
	public static int UNLOCK_PRICE_UNITS = 99;
	
	public static int BUNDLE_1_COINS = 3000;
	public static string BUNDLE_1_PRICE = "0,99$";
	public static int BUNDLE_1_PRICE_UNITS = 99;
	
	public static int BUNDLE_2_COINS = 8000;
	public static string BUNDLE_2_PRICE = "1,99$";
	public static int BUNDLE_2_PRICE_UNITS = 199;
	
	public static int BUNDLE_3_COINS = 12000;
	public static string BUNDLE_3_PRICE = "2,99$";
	public static int BUNDLE_3_PRICE_UNITS = 299;
	
	/// <summary>
	/// Surviving scene loads keeps the biller subscriptions and the static state in place for the
	/// whole session.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Handlers are subscribed before Initialise so the readiness callback is not missed. The video
	/// end handler is attached only when video ads are enabled.
	/// </summary>
	void Start()
	{
		Unibiller.onBillerReady += OnInitialised;
		Unibiller.onPurchaseCancelled += OnPurchaseCancelled;
		Unibiller.onPurchaseComplete += OnPurchaseComplete;
		Unibiller.onPurchaseFailed += OnPurchaseFailed;
		
		Unibiller.Initialise();
		
		SetActiveScene();
		
		if(GameParams.VIDEOAD_ENABLED)
		{
			VideoAdManager.Init();
			
			VungleAndroidManager.onAdEndEvent += OnVideoAdEnd;
		}
	}
	
	/// <summary>
	/// Walks the consumable items and copies each non-empty localized price into the matching
	/// field. A null or empty price keeps the previous value, and a null item list changes nothing.
	/// It is called both on biller init and in the popup's Awake.
	/// </summary>
	public static void SetBundlePrices()
	{
		PurchasableItem[] items = null;
		items = Unibiller.AllConsumablePurchasableItems;
		
		if(items != null)
		{
			foreach(PurchasableItem item in items)
			{
				if(item.Id == BUNDLE_1_ID)
				{
					if(item.localizedPriceString != null && !item.localizedPriceString.Equals(string.Empty))
					{
						BUNDLE_1_PRICE = item.localizedPriceString;
					}
					else
					{
						Debug.Log("BUNDLE_1_PRICE EMPTY");
					}
					
					Debug.Log("BUNDLE_1_PRICE -> " + BUNDLE_1_PRICE);
				}
				else if(item.Id == BUNDLE_2_ID)
				{
					if(item.localizedPriceString != null && !item.localizedPriceString.Equals(string.Empty))
					{
						BUNDLE_2_PRICE = item.localizedPriceString;
					}
					else
					{
						Debug.Log("BUNDLE_2_PRICE EMPTY");
					}
					
					Debug.Log("BUNDLE_2_PRICE -> " + BUNDLE_2_PRICE);
				}
				else if(item.Id == BUNDLE_3_ID)
				{
					if(item.localizedPriceString != null && !item.localizedPriceString.Equals(string.Empty))
					{
						BUNDLE_3_PRICE = item.localizedPriceString;
					}
					else
					{
						Debug.Log("BUNDLE_3_PRICE EMPTY");
					}
					
					Debug.Log("BUNDLE_3_PRICE -> " + BUNDLE_3_PRICE);
				}
			} 
		}
	}
	
	/// <summary>
	/// The Bundle buttons check this flag. SUCCESS_WITH_ERRORS also counts as ready, CRITICAL_ERROR
	/// clears it, and any other state leaves it unchanged.
	/// </summary>
	public static bool BILLER_READY = false;
	private void OnInitialised(UnibillState result)
	{
		Debug.Log("[onInitialised] result ->" + result);
		
		if(result == UnibillState.SUCCESS)
		{
			BILLER_READY = true;
			
			SetBundlePrices();
		}
		else if(result == UnibillState.SUCCESS_WITH_ERRORS)
		{
			BILLER_READY = true;
			
			SetBundlePrices();
		}
		else if(result == UnibillState.CRITICAL_ERROR)
		{
			BILLER_READY = false;
		}
	}

	/// <summary>
	/// Forwarded only while a popup controller is alive.
	/// </summary>
	private void OnPurchaseCancelled(PurchasableItem item)
	{
		Debug.Log("[OnPurchaseCancelled] Purchase cancelled: " + item.Id);
		
		if(getCoinsController != null)
		{
			getCoinsController.OnPurchaseCancelled(item);
		}
	}

	/// <summary>
	/// Records that a purchase happened, hides the banner and turns off interstitials and banners
	/// for the session, then logs revenue for known bundles. If the popup is alive, it credits the
	/// coins and shows success; otherwise they are credited here, so they are counted once either
	/// way. A destroyed popup's controller compares equal to null under Unity's overloaded ==.
	/// </summary>
	private void OnPurchaseComplete(PurchasableItem item)
	{
		Debug.Log("[OnPurchaseComplete] Purchase OK: " + item.Id);
		Debug.Log(string.Format("{0} has now been purchased {1} times.", item.name, Unibiller.GetPurchaseCount(item)));
		
		PersistManager.AnyPurchaseDone();
		BannerManager.HideBanner(true);
		
		GameParams.INTERSTITIAL_ENABLED = false;
		GameParams.BANNER_ENABLED = false;
		
		string bundleId = item.Id;
		if(bundleId == BUNDLE_1_ID)
		{
			GA.API.Business.NewEvent("bundle_1", "USD", BUNDLE_1_PRICE_UNITS);
		}
		else if(bundleId == BUNDLE_2_ID)
		{
			GA.API.Business.NewEvent("bundle_2", "USD", BUNDLE_2_PRICE_UNITS);
		}
		else if(bundleId == BUNDLE_3_ID)
		{
			GA.API.Business.NewEvent("bundle_3", "USD", BUNDLE_3_PRICE_UNITS);
		}
		
		if(getCoinsController != null)
		{
			getCoinsController.OnPurchaseComplete(item);
		}
		else
		{
			if(bundleId == BUNDLE_1_ID)
			{
				PersistManager.AddGlobalTrashCurrency(BUNDLE_1_COINS);
			}
			else if(bundleId == BUNDLE_2_ID)
			{
				PersistManager.AddGlobalTrashCurrency(BUNDLE_2_COINS);
			}
			else if(bundleId == BUNDLE_3_ID)
			{
				PersistManager.AddGlobalTrashCurrency(BUNDLE_3_COINS);
			}
			else
			{
				PersistManager.AddGlobalTrashCurrency(BUNDLE_2_COINS);
			}
		}
	}

	private void OnPurchaseFailed(PurchasableItem item)
	{
		Debug.Log("[OnPurchaseFailed] Purchase failed: " + item.Id);
		
		if(getCoinsController != null)
		{
			getCoinsController.OnPurchaseFailed(item);
		}
	}
	
	/// <summary>
	/// Only logs the result.
	/// </summary>
	private void OnTransactionsRestored(bool success) 
	{
		Debug.Log("[OnTransactionsRestored] Transactions restored -> " + success);
	}
	
	public void FreeCoins()
	{
		VideoAdManager.PlayVideoAd();
	}
	
	/// <summary>
	/// Credits the reward to saved currency and notifies the scene even if the popup was closed;
	/// screen 6 is shown only while the popup still exists.
	/// </summary>
	private void OnVideoAdEnd()
	{
		GA.API.Design.NewEvent(AnalyticsParams.DSGN_VIDEO_WATCH);
		
		CoinsEarned(GameParams.VIDEO_AD_VIEW_REWARD, true);
		
		if(coinsPopup != null)
		{
			getCoinsController.ShowScreen(6);
		}
	}
	
	/// <summary>
	/// Matches on the start of the loaded level name and finds the menu or episodes controller on
	/// the main camera. Any other name leaves ACTIVE_SCENE as it was, for example a gameplay value
	/// set by the overload below.
	/// </summary>
	private void SetActiveScene()
	{
		string sceneName = Application.loadedLevelName;
		if(sceneName.StartsWith("main_menu"))
		{
			ACTIVE_SCENE = ActiveScene.MAIN_MENU;
			mainMenuController = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<MainMenuController>();
		}
		else if(sceneName.StartsWith("episodes"))
		{
			ACTIVE_SCENE = ActiveScene.EPISODES;
			episodeController = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<EpisodeController>();
		}
		else if(sceneName.StartsWith("splash"))
		{
			ACTIVE_SCENE = ActiveScene.SPLASH;
		}
		
		Debug.Log("[SetActiveScene] ACTIVE_SCENE -> " + ACTIVE_SCENE + " | raw_scene_name -> " + sceneName);
	}
	
	/// <summary>
	/// The tagged popup object must exist at the time of the call, because it is looked up by tag
	/// here.
	/// </summary>
	public void SetActiveScene(ActiveScene scene)
	{
		ACTIVE_SCENE = scene;
		
		if(scene == ActiveScene.GAMEPLAY_BEFORE_START_STORE)
		{
			beforeStartShopController = GameObject.FindGameObjectWithTag("before_start_shop").GetComponent<BeforeStartShopController>();
		}
		else if(scene == ActiveScene.GAMEPLAY_REVIVE)
		{
			reviveController = GameObject.FindGameObjectWithTag("revive_popup").GetComponent<ReviveController>();
		}
		else if(scene == ActiveScene.GAMEPLAY_LEVEL_COMPLETED)
		{
			levelCompletedController = GameObject.FindGameObjectWithTag("level_completed").GetComponent<LevelCompletedController>();
		}
		else if(scene == ActiveScene.GAMEPLAY_LEVEL_FAILED)
		{
			levelFailedController = GameObject.FindGameObjectWithTag("level_failed").GetComponent<LevelFailedController>();
		}
		else if(scene == ActiveScene.GAMEPLAY_ENDLESS_FAILED)
		{
			endlessFailedController = GameObject.FindGameObjectWithTag("endless_failed").GetComponent<EndlessFailedController>();
		}
	}
	
	/// <summary>
	/// Returns null for SPLASH, so a popup opened there would have no parent.
	/// </summary>
	public Transform GetAnchorMiddleCenter()
	{
		Transform anchor = null;
		
		if(ACTIVE_SCENE == ActiveScene.MAIN_MENU)
		{
			anchor = GameObject.Find("main_anchor_middle_center").transform;
		}
		else if(ACTIVE_SCENE == ActiveScene.EPISODES)
		{
			anchor = GameObject.Find("main_anchor_middle_center").transform;
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_REVIVE ||
				ACTIVE_SCENE == ActiveScene.GAMEPLAY_BEFORE_START_STORE ||
				ACTIVE_SCENE == ActiveScene.GAMEPLAY_LEVEL_COMPLETED ||
				ACTIVE_SCENE == ActiveScene.GAMEPLAY_LEVEL_FAILED ||
				ACTIVE_SCENE == ActiveScene.GAMEPLAY_ENDLESS_FAILED)
		{
			anchor = GameObject.Find("anchor_middle_center").transform;
		}
		
		return anchor;
	}
	
	/// <summary>
	/// Undoes the popup's time freeze, setting fixedDeltaTime back to the game's default, then
	/// tells the active scene's controller; SPLASH has no controller to call.
	/// </summary>
	public void CoinsPopupDissmissed()
	{
		Debug.Log("[CoinsPopupDissmissed] invoked");
		
		Time.timeScale = 1;
		Time.fixedDeltaTime = GameParams.DEFAULT_FIXED_TIMESTAMP;
		
		if(ACTIVE_SCENE == ActiveScene.MAIN_MENU)
		{
			mainMenuController.CoinsPopupDismissed();
		}
		else if(ACTIVE_SCENE == ActiveScene.EPISODES)
		{
			episodeController.CoinsPopupDismissed();
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_REVIVE)
		{
			reviveController.CoinsPopupDismissed();
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_BEFORE_START_STORE)
		{
			beforeStartShopController.CoinsPopupDismissed();
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_LEVEL_COMPLETED)
		{
			levelCompletedController.CoinsPopupDismissed();
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_LEVEL_FAILED)
		{
			levelFailedController.CoinsPopupDismissed();
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_ENDLESS_FAILED)
		{
			endlessFailedController.CoinsPopupDismissed();
		}
	}
	
	/// <summary>
	/// When no free option is left (like given and no video), it opens on the bundle list with
	/// ForceExit so Back closes the popup. ShowScreen works right after Instantiate because Awake
	/// has already run there, while Start with the time freeze and slide-in runs later.
	/// </summary>
	public void ShowGetCoinsPopup()
	{
		SetActiveScene();
		
		coinsPopup = Instantiate(coinsPopupPrefab) as GameObject;
		getCoinsController = coinsPopup.GetComponent<UnibillGetCoinsController>();
		coinsPopup.transform.parent = GetAnchorMiddleCenter();

		if(PersistManager.IsLikeGiven() && !VideoAdManager.IsVideoAvailable())
		{
			getCoinsController.ShowScreen(2);
			getCoinsController.ForceExit = true;
		}
		else
		{
			getCoinsController.ShowScreen(1);
		}
		
		MONETIZATION_MODE = MonetizationMode.COINS;
	}
	
	public void ShowBuyCoinsPopup()
	{
		SetActiveScene();
		
		coinsPopup = Instantiate(coinsPopupPrefab) as GameObject;
		getCoinsController = coinsPopup.GetComponent<UnibillGetCoinsController>();
		coinsPopup.transform.parent = GetAnchorMiddleCenter();
		
		getCoinsController.ShowScreen(2);
		getCoinsController.ForceExit = true;
		
		MONETIZATION_MODE = MonetizationMode.COINS;
	}
	
	/// <summary>
	/// addCoins is false when the coins were already added, as after a purchase shown on the
	/// success screen. The scene's controller is told either way.
	/// </summary>
	public void CoinsEarned(int amount, bool addCoins)
	{	
		Debug.Log("[CoinsEarned] amount -> " + amount + "| addCoins -> " + addCoins);
		if(addCoins)
		{
			PersistManager.AddGlobalTrashCurrency(amount);
		}
		
		if(ACTIVE_SCENE == ActiveScene.MAIN_MENU)
		{
			mainMenuController.CoinsEarned(amount);
		}
		else if(ACTIVE_SCENE == ActiveScene.EPISODES)
		{
			episodeController.CoinsEarned(amount);
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_REVIVE)
		{
			reviveController.CoinsEarned(amount);
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_BEFORE_START_STORE)
		{
			beforeStartShopController.CoinsEarned(amount);
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_LEVEL_COMPLETED)
		{
			levelCompletedController.CoinsEarned(amount);
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_LEVEL_FAILED)
		{
			levelFailedController.CoinsEarned(amount);
		}
		else if(ACTIVE_SCENE == ActiveScene.GAMEPLAY_ENDLESS_FAILED)
		{
			endlessFailedController.CoinsEarned(amount);
		}
	}

	/// <summary>
	/// Starts the store purchase; the outcome arrives through the biller events subscribed in
	/// Start.
	/// </summary>
	public void InitiatePurchase(string purchasableId)
	{
		Unibiller.initiatePurchase(purchasableId, string.Empty);
	}
}
