using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Kept across scene loads. Routes purchase and popup results to the controller of the scene in the
/// static PX_ACTIVE_SCENE.
/// </summary>
public class PXPaymentController : MonoBehaviour
{

    public enum PXActiveScene
    {
        SPLASH = 0,
        MAIN_MENU = 1,
        EPISODES = 2,
        GAMEPLAY_BEFORE_START_STORE = 3,
        GAMEPLAY_REVIVE = 4
    }

    public enum PXMode
    {
        NONE = 0,
        UNLOCK = 1,
        MORE_COINS = 2,
        INSERT_CODE = 3
    }

    /* START BASIC PAYMENT EDIT SECTION */

    // auxiliary name for PX_GAME_UNLOCKED_NAME
    public static string PX_GAME_UNLOCKED_NAME = "_PX_GAME_UNLOCKED_NAME_";

    //============================================
    // set the number of free levels (default=0)
    //============================================
    public static Int32 PX_GAME_FREE_LEVELS_NUM = 1;
    // auxiliary name to check if we already set the free levels number
    public static string PX_GAME_FREE_LEVELS_NUM_NAME = "_PX_GAME_FREE_LEVELS_NUM_NAME_";

    //============================================
    // set the game product key
    //============================================
    public static string PX_GAME_PRODUCT_KEY = "YOUR_PRODUCT_KEY";

    //============================================
    // set the unlock product id and its price
    //============================================
    public static int PX_UNLOCK_DEMO_PRODUCT_ID = 1;
    /// <summary>
    /// Prices are strings with a comma as the decimal separator.
    /// </summary>
    public static string PX_UNLOCK_DEMO_PRICE = "6,99";

    //============================================
    // set first bundle product id, coins and its price
    //============================================
    public static int PX_BUNDLE_1_PRODUCT_ID = 2;
    public static int PX_BUNDLE_1_COINS = 1000;
    public static string PX_BUNDLE_1_PRICE = "0,99";

    //============================================
    // set second bundle product id, coins and its price
    //============================================
    public static int PX_BUNDLE_2_PRODUCT_ID = 3;
    public static int PX_BUNDLE_2_COINS = 10000;
    public static string PX_BUNDLE_2_PRICE = "6,99";

    //============================================
    // set third bundle product id, coins and its price
    //============================================
    public static int PX_BUNDLE_3_PRODUCT_ID = 4;
    public static int PX_BUNDLE_3_COINS = 50000;
    public static string PX_BUNDLE_3_PRICE = "19,99";

    /* END BASIC PAYMENT EDIT SECTION */

    /* AUXILIARY SECTION */
    public static bool PX_TEST_MODE;
    public static bool DEBUG_TEST;
    public static bool PX_GAME_UNLOCKED;
    public static string PX_CGV_URL;
    public static string PX_MORE_GAMES_URL;
    public static bool PX_PAYMENT_IN_PROGRESS = false;
    public static PXActiveScene PX_ACTIVE_SCENE;
    public static PXMode PX_MODE;

    // gameobjects to handle unity interactions
    MainMenuController mainMenuController;
    EpisodeController episodeController;
    GameController gameController;
    ReviveController reviveController;
    BeforeStartShopController beforeStartShopController;

    public GameObject noCoinsPrefab;
    GameObject noCoins;
    NoCoinsController noCoinsController;

    /* AUXILIARY METHODS (can safely ignore)  */

    // simple method to check what scene is active
    void SetPXActiveScene()
    {
        string scene = Application.loadedLevelName;
        // Names are matched by prefix. An unmatched name leaves PX_ACTIVE_SCENE as it was; the
        // gameplay states come only from the two setters below.
        if (scene.StartsWith("main_menu"))
        {
            PX_ACTIVE_SCENE = PXActiveScene.MAIN_MENU;
            // The main camera object must carry the matching controller for this scene.
            mainMenuController = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<MainMenuController>();
        }
        else if (scene.StartsWith("episodes"))
        {
            PX_ACTIVE_SCENE = PXActiveScene.EPISODES;
            episodeController = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<EpisodeController>();
        }
        else if (scene.StartsWith("splash"))
        {
            PX_ACTIVE_SCENE = PXActiveScene.SPLASH;
        }

        // Set for game scene is set by setter
        Debug.Log("[SetPXActiveScene] PX_ACTIVE_SCENE -> " + PX_ACTIVE_SCENE + " | raw_scene_name -> " + scene);
    }

    public void SetReviveController(ReviveController controller)
    {
        reviveController = controller;
        // Registering a gameplay controller also switches routing, and the setter called last
        // decides the target.
        PX_ACTIVE_SCENE = PXActiveScene.GAMEPLAY_REVIVE;
        Debug.Log("[SetReviveController] PX_ACTIVE_SCENE -> " + PX_ACTIVE_SCENE);
    }

    public void SetBeforeStartShopController(BeforeStartShopController controller)
    {
        beforeStartShopController = controller;
        PX_ACTIVE_SCENE = PXActiveScene.GAMEPLAY_BEFORE_START_STORE;
        Debug.Log("[SetBeforeStartShopController] PX_ACTIVE_SCENE -> " + PX_ACTIVE_SCENE);
    }

    /* IMPLEMENTED METHODS */

    void Awake()
    {
        // Start runs only once, so SetPXActiveScene must be called again after a scene change, as
        // ShowNoCoinsPopup does.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        SetPXActiveScene();
        InitPaymentController(this);
        SetFreeLevelsNum();
    }

    public void InitPaymentController(MonoBehaviour behaviour)
    {
    }

    private void SetFreeLevelsNum()
    {
    }

    void OnApplicationQuit()
    {
    }

    void OnApplicationFocus(bool focusStatus)
    {
    }

    // get the anchor middle center (pretty much center of screen)
    public Transform GetAnchorMiddleCenter()
    {
        // Stays null for SPLASH, so callers get null there.
        Transform anchor = null;

        if (PX_ACTIVE_SCENE == PXActiveScene.MAIN_MENU)
        {
            // Menu scenes use main_anchor_middle_center and gameplay uses anchor_middle_center.
            anchor = GameObject.Find("main_anchor_middle_center").transform;
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.EPISODES)
        {
            anchor = GameObject.Find("main_anchor_middle_center").transform;
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_REVIVE ||
            PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_BEFORE_START_STORE)
        {
            anchor = GameObject.Find("anchor_middle_center").transform;
        }

        return anchor;
    }

    /* IMPLEMENT THIS METHODS IN UNITY FOR BEHAVIOR */

    // is called when requesting a buy game popup
    public void ShowUnlockPopup()
    {
    }

    public void ShowUnlockPopup(PXActiveScene pxActiveScreen)
    {
    }

    // NOTE: This method is mandatory to close the payment popup and see a free level
    public void UnlockPopupDismissed()
    {
        // These calls have no null checks, so the controller for the active scene must already be
        // set.
        if (PX_ACTIVE_SCENE == PXActiveScene.MAIN_MENU)
        {
            mainMenuController.PopupDismissed();
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.EPISODES)
        {
            episodeController.PopupDismissed();
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_REVIVE)
        {
            reviveController.UnlockPopupDismissed();
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_BEFORE_START_STORE)
        {
            beforeStartShopController.UnlockPopupDismissed();
        }

        // The mode is reset in every scene, including SPLASH, where no controller is notified.
        PX_MODE = PXMode.NONE;
        Debug.Log("[UnlockPopupDismissed] PX_MODE -> " + PX_MODE);
    }

    public void InsertCodePopupDismissed()
    {
        // Always routes to the main menu, whatever scene is active.
        mainMenuController.PopupDismissed();
        PX_MODE = PXMode.NONE;
        Debug.Log("[InsertCodePopupDismissed] PX_MODE -> " + PX_MODE);
    }

    public void ShowNoCoinsPopup()
    {
        // Refresh the scene first so the popup attaches to the current scene's anchor.
        SetPXActiveScene();

        noCoins = Instantiate(noCoinsPrefab) as GameObject;
        noCoinsController = noCoins.GetComponent<NoCoinsController>();
        // Parented before NoCoinsController.Start runs, so its start position and slide are
        // relative to this anchor.
        noCoins.transform.parent = GetAnchorMiddleCenter();

        PX_MODE = PXMode.MORE_COINS;
        Debug.Log("[ShowMoreCoinsPopupForMenu] PX_MODE -> " + PX_MODE);
    }

    public void ShowMoreCoinsPopupForRevive()
    {
    }

    public void ShowMoreCoinsPopupForBeforeStartShop()
    {
    }

    // NOTE: This method is mandatory to close the payment popup and earn the currency
    public void MoreCoinsPopupDismissed()
    {
        if (PX_ACTIVE_SCENE == PXActiveScene.MAIN_MENU)
        {
            mainMenuController.CoinsPopupDismissed();
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.EPISODES)
        {
            // Episodes get the general PopupDismissed here, not a coins-specific callback.
            episodeController.PopupDismissed();
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_REVIVE)
        {
            reviveController.CoinsPopupDismissed();
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_BEFORE_START_STORE)
        {
            beforeStartShopController.CoinsPopupDismissed();
        }

        PX_MODE = PXMode.NONE;
        Debug.Log("[MoreCoinsPopupDismissed] PX_MODE -> " + PX_MODE);
    }

    // NOTE: This method is mandatory to notify the plugin that the coins has been added 
    public void CoinsEarned(int amount)
    {
        // When the scene's controller is null, the amount is not forwarded to any controller.
        if (PX_ACTIVE_SCENE == PXActiveScene.MAIN_MENU)
        {
            if (mainMenuController != null)
            {
                mainMenuController.CoinsEarned(amount);
            }
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.EPISODES)
        {
            if (episodeController != null)
            {
                episodeController.CoinsEarned(amount);
            }
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_REVIVE)
        {
            if (reviveController != null)
            {
                reviveController.CoinsEarned(amount);
            }
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_BEFORE_START_STORE)
        {
            if (beforeStartShopController != null)
            {
                beforeStartShopController.CoinsEarned(amount);
            }
        }
    }

    // NOTE: This method is mandatory to notify the plugin that the game has been unlocked 
    public void GameUnlocked()
    {
        // Only the main menu is notified of an unlock.
        if (PX_ACTIVE_SCENE == PXActiveScene.MAIN_MENU)
        {
            if (mainMenuController != null)
            {
                mainMenuController.GameUnlocked();
            }
        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.EPISODES)
        {

        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_REVIVE)
        {

        }
        else if (PX_ACTIVE_SCENE == PXActiveScene.GAMEPLAY_BEFORE_START_STORE)
        {

        }
    }

    public void ShowInsertCodePopup()
    {
    }
}
