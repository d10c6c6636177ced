/*
 * Runs one race scene: it wires up the camera HUD, spawns the hero, turns touches into turn
 * commands, and moves the shared static GameState through created, prepare, play, paused, freeze,
 * level-complete and over states. Awake finds the HUD objects by name and removes the meters the
 * level type does not use. Start then picks a tutorial path, the start-level menu, or an immediate
 * endless race. Collect and kill callbacks raise GameState counters, and FixedUpdate adds distance
 * and checks the level goal. The ending paths first run the trophy queue through ShowNextTrophy
 * and TrophyShown, then place a result, revive, like or rate popup under the middle-center anchor,
 * while the static SCREEN decides whether touches and the back key act.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Registered with the TouchController in Start, so TouchStarted and TouchEnded receive touches.
/// Most other public methods are entry points that change GameState, start or stop spawning, and
/// show or remove popups.
/// </summary>
public class GameController : MonoBehaviour, ITouchListener {

	public static bool SCREEN_TOUCHED = false;

	/// <summary>
	/// Which overlay is in front. Any value but GAME makes TouchStarted ignore touches, and
	/// BackPressed acts only on GAME, so NON_BACK_MENU is used for the end-of-race and bank
	/// tutorial popups that back must not pause.
	/// </summary>
	public enum GameScreen
	{
		GAME,
		PAUSE_MENU,
        POWER_UP_MENU,
        REVIVE_MENU,
        NON_BACK_MENU
	}

	/// <summary>
	/// Static, so it keeps its value between scene loads; Awake sets it back to GAME each time this
	/// scene starts.
	/// </summary>
	public static GameScreen SCREEN = GameScreen.GAME;

	/// <summary>
	/// This class changes SCREEN only through here, so each screen change is logged.
	/// </summary>
	public static void SetScreen(GameScreen screen)
	{
		SCREEN = screen;
        Debug.Log("SCREEN -> " + SCREEN);
	}
    
	/// <summary>
	/// Null until CreateHero spawns it. LevelCompleted destroys it, and StartArmorTutorialTimer
	/// checks it for null before starting the armor tutorial.
	/// </summary>
	private GameObject hero;
	private HeroController heroController;
	
	private TouchController touchController;
	private SpawnController spawnController;
	private RoadComposer roadComposer;
	private FaderController faderController;
	
	private Transform cameraTransform;
    private Transform routeCameraTransform;
	private bool heroControlPressed;
	
	private GameObject pauseButton;
    private GameObject rocketButton;
	
	private CoinMeterController coinMeterController;
	private DiamondMeterController diamondMeterController;
	
	private DistanceMeterController distanceMeterController;
	private RocketButtonController rocketButtonController;
	private MafiaCarMeterController mafiaCarMeterController;
	private BankCarMeterController bankCarMeterController;
	
	private GameObject coinMeter;
	private GameObject diamondMeter;
	
	private GameObject distanceMeter;
	private GameObject mafiaCarMeter;
	private GameObject bankCarMeter;

	/// <summary>
	/// Filled by SetLevel only in LEVELS mode. In endless mode level stays null; its one use, in
	/// CheckIfLevelComplete, comes after the ENDLESS early return.
	/// </summary>
	private Level level;
	private LevelType levelType;

    /// <summary>
    /// Children of the main camera, found by name in Awake. Most popups are parented to
    /// anchorMiddleCenter and the armor tutorial to anchorUpperRight.
    /// </summary>
    private Transform anchorMiddleCenter;
    private Transform anchorUpperRight;
    private Transform anchorMiddleRight;
	private Transform anchorUpperLeft;

	public GameObject startLevelMenuPrefab;

    public GameObject beforeStartStorePrefab;
    /// <summary>
    /// Exists only while the before-start shop is open; CountingDone destroys it when the start
    /// count ends.
    /// </summary>
    private GameObject beforeStartStore;
	
	public GameObject levelCompletedPrefab;
	
	public GameObject levelFailedPrefab;
    
	public GameObject gamePausedPrefab;
	
	private StartCounterController startCounterController;
	
	private GameObject finishLine;
	private FinishLineController finishLineController;
	
	private GameObject gogglesIcon;
	private GameObject magnetPowerupIcon;
    private GameObject antiRadarPowerupIcon;
	private GameObject magnetIcon;
	
	public GameObject revivePrefab;
	/// <summary>
	/// Holds the latest revive popup, whose ReviveController is read by AboutToEarnCoins.
	/// </summary>
	private GameObject revive;
	
	public GameObject tutorial0Prefab;
	private GameTutorialController tutorialController;

	private ArmorController armorController;
	private GameObject armor;

	public GameObject tutorialArmorPrefab;
	private GameObject tutorialArmor;

    public GameObject tutorialRocketPrefab;
    private GameObject tutorialRocket;

    public GameObject tutorialRocket2Prefab;
    private GameObject tutorialRocket2;

    public GameObject tutorialBankPrefab;
    private GameObject tutorialBank;
	
	public GameObject trophyAchievedPrefab;
	private GameTrophyController trophyController;

	public GameObject rateUsPrefab;
	public GameObject likeUsPrefab;

    public GameObject carOfferPrefab;
    public GameObject endlessUnlockedPrefab;

    public GameObject powerupsTutorialPrefab;
    private GameObject powerupsTutorial;
    private PowerupsTutorialController powerupsTutorialController;

    public GameObject endlessFailedPrefab;

    public GameObject loadingTextPrefab;

    /// <summary>
    /// Keeps ShowRocketTutorial2 from stacking hints; RocketTutorial2Timer clears it after 5
    /// seconds so the hint can appear again.
    /// </summary>
    private bool rocketTuturial2Shown = false;

    /// <summary>
    /// Latches once ShowLevelEnding runs, so CheckIfLevelComplete, which is called on every fixed
    /// step, fires the ending only once. The local GameObject variables named levelComplete in
    /// LevelCompleted, LikeRateUsDone and TrophyShown shadow this field and do not change it.
    /// </summary>
    private bool levelComplete;

	/// <summary>
	/// Order matters. SetLevel must run before the meter trimming reads levelType, and every HUD
	/// lookup must finish before Start and the callbacks use those fields.
	/// </summary>
	void Awake()
	{
        tk2dCamera tk2dCam = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<tk2dCamera>();
        PortingHelper.FixStatusBar(tk2dCam);

		HOTween.Init();

		// Needs GameState.GAMEPLAY and CURRENT_LEVEL_NUM to be set before this scene loads.
		SetLevel();
		
        cameraTransform = GameObject.Find(GameParams.MAIN_CAMERA_NAME).transform;
        routeCameraTransform = GameObject.Find(GameParams.ROUTE_CAMERA_NAME).transform;

        // Anchors are looked up under the main camera by exact child name.
        anchorMiddleCenter = GameUtils.FindChild(cameraTransform.gameObject, "anchor_middle_center").transform;
        anchorUpperRight = GameUtils.FindChild(cameraTransform.gameObject, "anchor_upper_right").transform;
        anchorMiddleRight = GameUtils.FindChild(cameraTransform.gameObject, "anchor_middle_right").transform;
		anchorUpperLeft = GameUtils.FindChild(cameraTransform.gameObject, "anchor_upper_left").transform;

		spawnController = GetComponent<SpawnController>();
		roadComposer = GetComponent<RoadComposer>();
		
        pauseButton = GameUtils.FindChild(cameraTransform.gameObject, "pause_button");
        rocketButton = GameUtils.FindChild(cameraTransform.gameObject, "rocket_button");
		rocketButtonController = rocketButton.GetComponent<RocketButtonController>();
		
        // HUD meters are found scene-wide with GameObject.Find, which returns only active objects,
        // so these must be active when the scene loads.
        coinMeter = GameObject.Find("gp_coin_meter");
		coinMeterController = coinMeter.GetComponent<CoinMeterController>();
		
        diamondMeter = GameObject.Find("gp_diamond_meter");
		diamondMeterController = diamondMeter.GetComponent<DiamondMeterController>();
		
        distanceMeter = GameObject.Find("gp_dist_meter");
		distanceMeterController = distanceMeter.GetComponent<DistanceMeterController>();
		
        mafiaCarMeter = GameObject.Find("gp_mafiacar_meter");
		mafiaCarMeterController = mafiaCarMeter.GetComponent<MafiaCarMeterController>();
		
        bankCarMeter = GameObject.Find("gp_bankcar_meter");
		bankCarMeterController = bankCarMeter.GetComponent<BankCarMeterController>();

        // Every level type keeps the coin and diamond meters plus its own goal meter. COINS,
        // DIAMONDS and DISTANCE keep the distance meter, MAFIA_CAR keeps the mafia-car meter, and
        // BANK_CAR keeps the bank-car meter. Endless mode keeps only distance and also destroys
        // the finish line, so finishLineController stays null there. Its one user,
        // ShowLevelEnding, cannot be reached in endless mode because CheckIfLevelComplete returns
        // first.
        finishLine = GameUtils.FindChild(cameraTransform.gameObject, "finish_line");
        if (GameState.GAMEPLAY == GameState.Gameplay.LEVELS)
        {
            if (levelType == LevelType.COINS)
            {
                Destroy(mafiaCarMeter);
                Destroy(bankCarMeter);
            }
            else if (levelType == LevelType.DIAMONDS)
            {
                Destroy(mafiaCarMeter);
                Destroy(bankCarMeter);
            }
            else if (levelType == LevelType.DISTANCE)
            {
                Destroy(mafiaCarMeter);
                Destroy(bankCarMeter);
            }
            else if (levelType == LevelType.MAFIA_CAR)
            {
                Destroy(distanceMeter);
                Destroy(bankCarMeter);
            }
            else if (levelType == LevelType.BANK_CAR)
            {
                Destroy(distanceMeter);
                Destroy(mafiaCarMeter);
            }

            // The finish line starts hidden; ShowLevelEnding reveals it through ShowAndGo.
            finishLineController = finishLine.GetComponent<FinishLineController>();
            finishLineController.Hide();
        }
        else //ENDLESS
        {
            Destroy(mafiaCarMeter);
            Destroy(bankCarMeter);
            Destroy(finishLine);
        }

        // Kept so StartArmorTutorial can move the armor in front of the fader and back.
        armor = GameUtils.FindChild(cameraTransform.gameObject, "armor");
        armorController = armor.GetComponent<ArmorController>();

		trophyController = GetComponent<GameTrophyController>();
		
        GameObject fader = GameUtils.FindChild(cameraTransform.gameObject, "fader");
        faderController = fader.GetComponent<FaderController>();

        // The counter starts inactive. StartRace or the powerup tutorial callbacks set its value
        // and start it.
        startCounterController = GameUtils.FindChild(cameraTransform.gameObject, "race_counter").GetComponent<StartCounterController>();
		startCounterController.SetInactive();

        // All four powerup icons start hidden; the Show...Icon methods switch them on.
        gogglesIcon = GameUtils.FindChild(cameraTransform.gameObject, "goggle_icon");
		gogglesIcon.SetActive(false);
        magnetPowerupIcon = GameUtils.FindChild(cameraTransform.gameObject, "magnet_powerup_icon");
		magnetPowerupIcon.SetActive(false);
        antiRadarPowerupIcon = GameUtils.FindChild(cameraTransform.gameObject, "anti_radar_icon");
        antiRadarPowerupIcon.SetActive(false);
        magnetIcon = GameUtils.FindChild(cameraTransform.gameObject, "magnet_icon");
        magnetIcon.SetActive(false);

        GameState.SPEED_UP_MULTIPLIER = 1.5f * PortingHelper.ML_HD_RATIO;
        
        roadComposer.CreateRoad();

		heroControlPressed = false;

		// GameState is static and survives scene loads, so it is reset before the first state is
		// set. The result is cleared to NO_RESULT so TrophyShown cannot act on the last race's
		// result.
		GameState.ResetGameState(GameState.State.GAME_STATE_CREATED);
		SetState(GameState.State.GAME_STATE_CREATED);
		GameState.GAME_RESULT = GameState.GameResult.NO_RESULT;
		SetScreen(GameScreen.GAME);
		MusicManager.GetInstance().PlayMusic(MusicManager.MusicType.ENGINE_THEME);

		BannerManager.HideBanner(false);
	}

	/// <summary>
	/// Touch listening begins here, after Awake has built the HUD. Levels 0, 2 and 4 run tutorial
	/// flows 0, 1 and 2 until PlayerFlowManager reports each one done. Other levels open the
	/// start-level menu, and endless mode races at once.
	/// </summary>
	void Start () {

		touchController = gameObject.GetComponent<TouchController>();
		touchController.AddListener(this);

		// The rocket button stays hidden until ShowHudButtons, ShowRocketTutorial or ResumeGame
		// shows it.
		rocketButtonController.HideButton();

        Debug.Log("!!!!!!!!! GameState.CURRENT_LEVEL_NUM -> " + GameState.CURRENT_LEVEL_NUM + " | PlayerFlowManager.IsFlowTutorialDone(2) -> " + PlayerFlowManager.IsFlowTutorialDone(2));

        if (GameState.GAMEPLAY == GameState.Gameplay.LEVELS)
        {
            if (GameState.CURRENT_LEVEL_NUM == 0)
            {
                if (PlayerFlowManager.IsFlowTutorialDone(0))
                {
                    ShowStartLevelMenu();
                }
                else
                {
                    // Tutorial path: the hero spawns at once and the state jumps to PREPARE with
                    // no start count. InitTutorial then places the content for TUTORIAL_NUM.
                    GameState.TUTORIAL_NUM = 0;
                    GameState.TUTORIAL_ACTIVE = true;

                    CreateHero();
                    SetState(GameState.State.GAME_STATE_PREPARE);
                    InitTutorial();
                }
            }
            else if (GameState.CURRENT_LEVEL_NUM == 2)
            {
                if (PlayerFlowManager.IsFlowTutorialDone(1))
                {
                    ShowStartLevelMenu();
                }
                else
                {
                    GameState.TUTORIAL_NUM = 1;
                    GameState.TUTORIAL_ACTIVE = true;
                    // Flows 1 and 2 hold speed and distance still until
                    // ShowStartLevelMenuAfterTutorialTimer turns them back on. Flow 0 leaves both
                    // running.
                    GameState.INCREMENT_SPEED = false;
                    GameState.INCREMENT_DISTANCE = false;

                    CreateHero();
                    SetState(GameState.State.GAME_STATE_PREPARE);
                    InitTutorial();
                }
            }
            else if (GameState.CURRENT_LEVEL_NUM == 4)
            {
                if (PlayerFlowManager.IsFlowTutorialDone(2))
                {
                    ShowStartLevelMenu();
                }
                else
                {
                    GameState.TUTORIAL_NUM = 2;
                    GameState.TUTORIAL_ACTIVE = true;
                    GameState.INCREMENT_SPEED = false;
                    GameState.INCREMENT_DISTANCE = false;

                    CreateHero();
                    SetState(GameState.State.GAME_STATE_PREPARE);
                    InitTutorial();
                }
            }
            else
            {
                ShowStartLevelMenu();
            }
        }
        else
        {
            StartRace();
        }
	}
	
	/// <summary>
	/// Drops touches while the level-info, paused, freeze or level-complete state is active, or
	/// while any overlay screen is up. Each accepted touch sets heroControlPressed, even when it
	/// lands in the no-turn zone.
	/// </summary>
	public void TouchStarted(TouchController.TouchObject touch) {
		
		if(GameState.CURRENT_STATE == GameState.State.GAME_STATE_LEVEL_INFO) {
			return;
		}

        if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_PAUSED)
        {
			return;
        }
        
        if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_FREEZE_BUT_MOVING)
        {
			return;
        }

        if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_LEVEL_COMPLETE)
        {
            return;
        }
		
		if(SCREEN != GameController.GameScreen.GAME) {
			return;
		}
		
		float xPos = touch.position.x;
		
		heroControlPressed = true;

		// Tutorial 0 is told only which half of the screen was touched. The actual turn uses the
		// finer zones below.
		if(touch.position.x <= GScreen.width / 2f) {

            if (GameState.TUTORIAL_ACTIVE && GameState.TUTORIAL_NUM == 0)
            {
                tutorialController.TurnedLeft();
            }
		}
		else {
            if (GameState.TUTORIAL_ACTIVE && GameState.TUTORIAL_NUM == 0)
            {
                tutorialController.TurnedRight();
            }
        }
		
		// Turn zones: the outer tenth at either edge always turns that way. Elsewhere a touch
		// turns only if it lies more than a quarter of the hero sprite width from the hero's x.
		// With width 800, hero at 400 and sprite width 100, x below 375 turns left, x above 425
		// turns right, and 375 to 425 does not turn.
		if(xPos < GScreen.width / 10f) {
			heroController.TurnLeftStarted();
		}
		else if(xPos > GScreen.width - GScreen.width / 10f) {
			heroController.TurnRightStarted();
		}
		else if(xPos < GameState.HERO_X_POS - GameState.HERO_SPRITE_WIDTH / 4f) {
			heroController.TurnLeftStarted();
		}
		else if(xPos > GameState.HERO_X_POS + GameState.HERO_SPRITE_WIDTH / 4f) {
			heroController.TurnRightStarted();
		}
	}
	
	/// <summary>
	/// Unlike TouchStarted, this still runs in the freeze, level-complete and overlay cases. A
	/// release therefore reaches the hero unless the level-info or paused state is active.
	/// </summary>
	public void TouchEnded(TouchController.TouchObject touch) {
		
		if(GameState.CURRENT_STATE == GameState.State.GAME_STATE_LEVEL_INFO) {
			return;
		}
        
		if(GameState.CURRENT_STATE == GameState.State.GAME_STATE_PAUSED) {
			return;
		}
		
		heroControlPressed = false;
		
        heroController.TouchEnded();
	}

	/// <summary>
	/// Back pauses only during play. On every other screen, including PAUSE_MENU, it has no effect
	/// here.
	/// </summary>
	public void BackPressed()
	{
        if (SCREEN == GameScreen.GAME)
        {
			PauseGame();
        }
        else if (SCREEN == GameScreen.PAUSE_MENU)
        {
        }
	}

	/// <summary>
	/// A call made while a hero already exists keeps the first hero, so Start and StartRace can
	/// both call this.
	/// </summary>
	private void CreateHero() 
	{
		if(hero == null) {

			hero = spawnController.SpawnHero();
			heroController = hero.GetComponent<HeroController>();
		}
	}

	/// <summary>
	/// LEVEL_INFO makes both touch handlers ignore input while the menu is open.
	/// </summary>
	public void ShowStartLevelMenu()
	{
        SetState(GameState.State.GAME_STATE_LEVEL_INFO);

		faderController.SetActive();

		HideHudButtons();

		GameObject startLevelMenu = Instantiate(startLevelMenuPrefab) as GameObject;
        startLevelMenu.transform.parent = anchorMiddleCenter;
	}

    /// <summary>
    /// Same as ShowStartLevelMenu, but it first shows the hero's armor. heroController must already
    /// exist, as it does after the tutorial path in Start.
    /// </summary>
    public void ShowStartLevelMenuFromTutorial0()
    {
        heroController.ArmorVisible(true);

        SetState(GameState.State.GAME_STATE_LEVEL_INFO);

        faderController.SetActive();

        HideHudButtons();

        GameObject startLevelMenu = Instantiate(startLevelMenuPrefab) as GameObject;
        startLevelMenu.transform.parent = anchorMiddleCenter;
    }

	public void ShowStartLevelMenuAfterTutorial(int tutorialNum)
	{
		StartCoroutine(ShowStartLevelMenuAfterTutorialTimer(tutorialNum));
	}

	/// <summary>
	/// Waits 1.5 s of scaled time, so a pause stretches the delay. It then ends the tutorial flag,
	/// turns speed and distance growth back on, and opens the start-level menu. Tutorial 1 is not
	/// marked done here: its kill count is reset so the real level starts from zero, and
	/// LevelCompleted marks flow 1 done when level 2 is won. Other tutorials are marked done at
	/// once.
	/// </summary>
	private IEnumerator ShowStartLevelMenuAfterTutorialTimer(int tutorialNum) {
		
		yield return new WaitForSeconds(1.5f);
		
        GameState.TUTORIAL_ACTIVE = false;
        GameState.INCREMENT_SPEED = true;
        GameState.INCREMENT_DISTANCE = true;

        SetState(GameState.State.GAME_STATE_LEVEL_INFO);

		faderController.SetActive();

        // The second rocket hint may still be on screen because its 5 s timer has not finished.
        if (tutorialRocket2 != null)
        {
            Destroy(tutorialRocket2);
        }

		HideHudButtons();

		GameObject startLevelMenu = Instantiate(startLevelMenuPrefab) as GameObject;
        startLevelMenu.transform.parent = anchorMiddleCenter;

        if (tutorialNum == 1)
        {
            GameState.MAFIA_CAR_KILLED = 0;
			mafiaCarMeterController.UpdateMeter();
        }
		else
		{
			PlayerFlowManager.FlowTutorialDone(tutorialNum);
		}
	}

    /// <summary>
    /// When the before-start shop opens, the counter is set to 5 and the HUD stays hidden until
    /// CountingDone. Otherwise the counter is 3 and the HUD shows at once. In LEVELS mode, levels 1
    /// and 7 may start a powerups tutorial instead, which leaves spawning and counting to
    /// TutorialMagnetTaken or TutorialAntiRadarTaken. Endless mode always spawns the hero and
    /// counts from 5, overriding the value set above.
    /// </summary>
    public void StartRace()
	{
		faderController.SetInactive();

        if (PlayerFlowManager.CanShowBeforeStartShop())
        {
            beforeStartStore = Instantiate(beforeStartStorePrefab) as GameObject;
            beforeStartStore.transform.parent = anchorMiddleCenter;
            startCounterController.CurrentValue = 5;
            HideHudButtons();
        }
        else
        {
            startCounterController.CurrentValue = 3;
			SetScreen(GameScreen.GAME);
            ShowHudButtons();
        }

        if (GameState.GAMEPLAY == GameState.Gameplay.LEVELS)
        {
            if (GameState.CURRENT_LEVEL_NUM == 1 && !PlayerFlowManager.IsFlowTutorialDone(3))
            {
                powerupsTutorial = Instantiate(powerupsTutorialPrefab) as GameObject;
                powerupsTutorialController = powerupsTutorial.GetComponent<PowerupsTutorialController>();
                powerupsTutorialController.ShowTutorialParts(true, false, false);
                powerupsTutorial.transform.parent = anchorMiddleCenter;
                // Placed 230 units above the middle-center anchor at depth Z_FADER - 1f, the depth
                // the other tutorial popups here also use.
                powerupsTutorial.transform.localPosition = new Vector3(0f, 230f, SpawnParams.Z_FADER - 1f);
                HideHudButtons();

                faderController.SetActive();
            }
            else if (GameState.CURRENT_LEVEL_NUM == 7 && !PlayerFlowManager.IsFlowTutorialDone(4))
			{
                powerupsTutorial = Instantiate(powerupsTutorialPrefab) as GameObject;
                powerupsTutorialController = powerupsTutorial.GetComponent<PowerupsTutorialController>();
                powerupsTutorialController.ShowTutorialParts(false, false, true);
                powerupsTutorial.transform.parent = anchorMiddleCenter;
                powerupsTutorial.transform.localPosition = new Vector3(0f, 230f, SpawnParams.Z_FADER - 1f);
                HideHudButtons();

				faderController.SetActive();
			}
			else
			{
				StartToSpawn();
	        	startCounterController.StartCounting();
		        SetState(GameState.State.GAME_STATE_PREPARE);
		        rocketButtonController.HideButton();
			}

	        // On first play, only FirstPlayDone runs and no hero is spawned here. Later plays call
	        // CreateHero, which keeps any hero that already exists.
	        if (PlayerFlowManager.IsFirstPlay())
	        {
	            PlayerFlowManager.FirstPlayDone();
	        }
	        else
	        {
				CreateHero();
	        }
        }
        else
        {
			CreateHero();
            SetState(GameState.State.GAME_STATE_PREPARE);
            startCounterController.CurrentValue = 5;
            startCounterController.StartCounting();
            StartToSpawn();
        }
	}

    /// <summary>
    /// The first powerups tutorial step is finished, so the popup switches to its second part.
    /// </summary>
    public void TutorialGogglesTaken()
    {
        powerupsTutorialController.ShowTutorialParts(false, true, false);
    }

    /// <summary>
    /// Ends the level 1 powerups tutorial. The race start that StartRace skipped happens here with
    /// a count of 3, and then flow 3 is marked done.
    /// </summary>
    public void TutorialMagnetTaken()
    {
        Destroy(powerupsTutorial);
		faderController.SetInactive();
		
		startCounterController.CurrentValue = 3;
        StartToSpawn();
		ShowHudButtons();
        startCounterController.StartCounting();
        SetState(GameState.State.GAME_STATE_PREPARE);

        PlayerFlowManager.FlowTutorialDone(3);
    }

    /// <summary>
    /// Ends the level 7 powerups tutorial the same way and marks flow 4 done.
    /// </summary>
    public void TutorialAntiRadarTaken()
    {
        Destroy(powerupsTutorial);
        faderController.SetInactive();

        startCounterController.CurrentValue = 3;
        StartToSpawn();
        ShowHudButtons();
        startCounterController.StartCounting();
        SetState(GameState.State.GAME_STATE_PREPARE);

        PlayerFlowManager.FlowTutorialDone(4);
    }

	/// <summary>
	/// Runs when the start count ends. It closes the before-start shop if it was opened, shows the
	/// HUD, and turns speed and distance growth on.
	/// </summary>
	public void CountingDone() {
		
        Destroy(beforeStartStore);
		SetScreen(GameScreen.GAME);
		ShowHudButtons();
        GameState.INCREMENT_DISTANCE = true;
        GameState.INCREMENT_SPEED = true;
	}

	private void HideHudButtons() {
		pauseButton.SetActive(false);
		rocketButtonController.HideButton();
	}
	
	/// <summary>
	/// The pause button always returns; the rocket button returns only when PlayerFlowManager
	/// allows it.
	/// </summary>
	private void ShowHudButtons() {
		pauseButton.SetActive(true);
        if (PlayerFlowManager.CanShowRocketButton())
        {
            rocketButtonController.ShowButton();
        }
	}

	/// <summary>
	/// Level.LEVELS is indexed by CURRENT_LEVEL_NUM, so that number must be a valid index in LEVELS
	/// mode.
	/// </summary>
	private void SetLevel() {
        if (GameState.GAMEPLAY == GameState.Gameplay.LEVELS)
        {
			level = Level.LEVELS[GameState.CURRENT_LEVEL_NUM];
			levelType = level.LevelTypeValue;
        }
	}

	/// <summary>
	/// Each state change this class makes goes through here, so it is logged.
	/// </summary>
	public void SetState(GameState.State state) {
		
		GameState.CURRENT_STATE = state;
		Debug.Log("[SetState] CURRENT_STATE -> " + GameState.CURRENT_STATE);
	}

	public void StartToSpawn() {
		spawnController.SpawnItems = true;
	}
	
	/// <summary>
	/// A second call while already paused returns early. Setting timeScale and fixedDeltaTime to 0
	/// stops scaled time, so the WaitForSeconds coroutines here (tutorial timers, icon and meter
	/// blinks) stall until ResumeGame restores both values.
	/// </summary>
	public void PauseGame() {
		
		if(GameState.CURRENT_STATE == GameState.State.GAME_STATE_PAUSED) {
			return;
		}

		SetScreen(GameScreen.PAUSE_MENU);
		MusicManager.GetInstance().PlayMusic(MusicManager.MusicType.MENU_THEME);

		SetState(GameState.State.GAME_STATE_PAUSED);

        faderController.SetActive();

		HideHudButtons();
		
		Time.timeScale = 0f;
        Time.fixedDeltaTime = 0f;
        
		GameObject pauseMenu = Instantiate(gamePausedPrefab) as GameObject;
        pauseMenu.transform.parent = anchorMiddleCenter;
	}
	
	/// <summary>
	/// The state after resuming is always PLAY. fixedDeltaTime comes back from
	/// GameParams.DEFAULT_FIXED_TIMESTAMP.
	/// </summary>
	public void ResumeGame() {

        faderController.SetInactive();
		
		ShowHudButtons();
		
        Time.timeScale = 1f;
        Time.fixedDeltaTime = GameParams.DEFAULT_FIXED_TIMESTAMP;

		SetState(GameState.State.GAME_STATE_PLAY);

        // During tutorial level 2 the rocket button is shown even if the flow check in
        // ShowHudButtons kept it hidden.
        if (GameState.TUTORIAL_ACTIVE && GameState.CURRENT_LEVEL_NUM == 2)
        {
            rocketButtonController.ShowButton();
        }

        SetScreen(GameScreen.GAME);

		MusicManager.GetInstance().PlayMusic(MusicManager.MusicType.ENGINE_THEME);
	}

	/// <summary>
	/// Stops spawning, sets the result to SUCCESS and destroys the hero. It then either starts the
	/// trophy queue, which TrophyShown finishes with the level-completed screen, or goes straight
	/// to the level-completed, like or rate popup.
	/// </summary>
	public void LevelCompleted() {

        if (GameState.CURRENT_LEVEL_NUM == 2)
        {
            PlayerFlowManager.FlowTutorialDone(1);
        }

		MusicManager.GetInstance().PlaySound("level_completed");

		SetScreen(GameScreen.NON_BACK_MENU);

        spawnController.SpawnItems = false;
		SetState(GameState.State.GAME_STATE_OVER);
        GameState.GAME_RESULT = GameState.GameResult.SUCCESS;
        faderController.SetActive();

		Destroy(hero);

		HideHudButtons();

		PersistManager.IncrementLikeRateCounter();
		
		trophyController.CheckTrophiesAchieved();
		// While trophies are shown, the coin meter sits in front of the fader; TrophyShown moves
		// it back once the queue is empty.
		if(trophyController.Next()) {
			SetMeterBeforeFader(coinMeter);
			ShowNextTrophy();
		}
		else {

			bool isRateGiven = PersistManager.IsRateGiven();
			bool isLikeGiven = PersistManager.IsGameplayLikeGiven();
			
			if(isRateGiven && isLikeGiven) {

				GameObject levelComplete = Instantiate(levelCompletedPrefab) as GameObject;
		        levelComplete.transform.parent = anchorMiddleCenter;
			}
			else {
				// The like/rate counter is raised on every completion. Once it exceeds 3 it is
				// reset, and one popup is shown instead of the level-completed screen, which this
				// branch does not create; LikeRateUsDone creates it. The switch alternates between
				// like (0) and rate (1) only while the other one is still missing. For example,
				// with the counter at 4, switch 0 and no rating given, the like popup shows and
				// the switch becomes 1, so the rate popup shows the next time.
				int likeRateCounter = PersistManager.GetLikeRateCounter();
				
				int likeRateSwitchValue = PersistManager.GetLikeRateSwitchValue();
				if(likeRateCounter > 3) {
					
					PersistManager.ResetLikeRateCounter();
					
					if(likeRateSwitchValue == 0) {
						GameObject likeUs = Instantiate(likeUsPrefab) as GameObject;
						likeUs.transform.parent = anchorMiddleCenter;
						
						if(!isRateGiven) {
							PersistManager.SetLikeRateSwitchValue(1);
						}
						
					} else if(likeRateSwitchValue == 1) {
						
						GameObject rateUsMenu = Instantiate(rateUsPrefab) as GameObject;
						rateUsMenu.transform.parent = anchorMiddleCenter;
						
						if(!isLikeGiven) {
							PersistManager.SetLikeRateSwitchValue(0);
						}
					}
				}
				else {
					GameObject levelComplete = Instantiate(levelCompletedPrefab) as GameObject;
	        		levelComplete.transform.parent = anchorMiddleCenter;
				}
			}
		} 
	}

    public void LikeRateUsDone()
    {
        GameObject levelComplete = Instantiate(levelCompletedPrefab) as GameObject;
		levelComplete.transform.parent = anchorMiddleCenter;
    }
	
	/// <summary>
	/// Shows the trophy that GameTrophyController reports as next, and counts it for the menu
	/// through AddTrophyToShowOnMenu.
	/// </summary>
	public void ShowNextTrophy() {
		
		int nextTrophyToShow = trophyController.GetNextTrophyToShow();
		
		GameObject trophyAchievedObject = Instantiate(trophyAchievedPrefab) as GameObject;
		TrophyAchievedController trophyAchievedController = trophyAchievedObject.GetComponent<TrophyAchievedController>(); 
        trophyAchievedController.SetupTrophyInfo(nextTrophyToShow);
		trophyAchievedObject.transform.parent = anchorMiddleCenter;
		
		PersistManager.AddTrophyToShowOnMenu();
	}
	
	/// <summary>
	/// Continues the trophy queue one popup per call. When the queue is empty it restores the coin
	/// meter and opens the screen for GAME_RESULT: level completed on SUCCESS, revive or failed on
	/// FAIL_DESTROY, and failed otherwise. This is the shared tail of LevelCompleted and HeroFailed
	/// when trophies were pending.
	/// </summary>
	public void TrophyShown() {
		if(trophyController.Next()) {
			ShowNextTrophy();
		}
		else {
			SetMeterBeforeNormal(coinMeter);
            if (GameState.GAME_RESULT == GameState.GameResult.SUCCESS)
            {
                GameObject levelComplete = Instantiate(levelCompletedPrefab) as GameObject;
                levelComplete.transform.parent = anchorMiddleCenter;
            }
            else if (GameState.GAME_RESULT == GameState.GameResult.FAIL_DESTROY)
            {
                if (PlayerFlowManager.CanShowRevive())
                {
                    revive = Instantiate(revivePrefab) as GameObject;
                    revive.transform.parent = anchorMiddleCenter;
                }
                else
                {
                    ShowLevelFailedMenu();
                }
            }
            else
            {
                ShowLevelFailedMenu();
            }
		}
	}
	
	/// <summary>
	/// Unlike LevelCompleted, this keeps the hero object, which ReviveGame later uses through
	/// HeroRevived. Only FAIL_DESTROY can offer a revive; every other result goes to the failed
	/// menu.
	/// </summary>
	public void HeroFailed(GameState.GameResult failResult) {
		
		MusicManager.GetInstance().PlayMusic(MusicManager.MusicType.MENU_THEME);
		
		SetScreen(GameScreen.NON_BACK_MENU);
		
		GameState.GAME_RESULT = failResult;

        spawnController.SpawnItems = false;
		SetState(GameState.State.GAME_STATE_OVER);
        faderController.SetActive();
		HideHudButtons();
		
		trophyController.CheckTrophiesAchieved();
        if (trophyController.Next())
        {
            SetMeterBeforeFader(coinMeter);
            ShowNextTrophy();
        }
        else
        {
            if (GameState.GAME_RESULT == GameState.GameResult.FAIL_DESTROY)
            {
                if (PlayerFlowManager.CanShowRevive())
                {
                    revive = Instantiate(revivePrefab) as GameObject;
                    revive.transform.parent = anchorMiddleCenter;
                }
                else
                {
                    ShowLevelFailedMenu();
                }
            }
            else
            {
                ShowLevelFailedMenu();
            }
        }
	}

    /// <summary>
    /// Levels mode and endless mode each use their own failed screen.
    /// </summary>
    public void ShowLevelFailedMenu()
    {
        if (GameState.GAMEPLAY == GameState.Gameplay.LEVELS)
        {
			GameObject levelFailed = Instantiate(levelFailedPrefab) as GameObject;
            levelFailed.transform.parent = anchorMiddleCenter;
        }
        else
        {
            GameObject endlessFailed = Instantiate(endlessFailedPrefab) as GameObject;
            endlessFailed.transform.parent = anchorMiddleCenter;
        }
    }

    /// <summary>
    /// Clears the result so a later TrophyShown cannot act on the old failure, then turns play,
    /// spawning and the engine music back on.
    /// </summary>
    public void ReviveGame()
    {
        MusicManager.GetInstance().PlaySound("armor_repair");
        GameState.GAME_RESULT = GameState.GameResult.NO_RESULT;
        faderController.SetInactive();
        ShowHudButtons();

        SetState(GameState.State.GAME_STATE_PLAY);
        SetScreen(GameScreen.GAME);

        spawnController.SpawnItems = true;
        heroController.HeroRevived();

        MusicManager.GetInstance().PlayMusic(MusicManager.MusicType.ENGINE_THEME);
    }
	
	/// <summary>
	/// Shows at most one of three things. The car offer appears if it was never shown, the offer
	/// car is not owned, and the global currency reaches NEW_CAR_02_PROMO_PRIZE. Otherwise the
	/// endless-unlocked popup appears if endless is still locked and the last unlocked level equals
	/// the unlock level. Otherwise the loading text shows and the episodes scene loads.
	/// </summary>
	public void NextLevel() {
		
		SetScreen(GameScreen.NON_BACK_MENU);

        bool newCarOfferPopupWasShown = false;
        if (!PersistManager.NewCarOfferPopupShown() && !PersistManager.IsCarBought(CarsGarageController.HERO_CAR_INFOS[GameParams.OFFER_CAR_ID].ItemName) && PersistManager.GetGlobalTrashCurrency() >= GameParams.NEW_CAR_02_PROMO_PRIZE)
        {
            GameObject newCarOfferMenu = Instantiate(carOfferPrefab) as GameObject;
            newCarOfferMenu.transform.parent = anchorMiddleCenter;
            PersistManager.ShowNewCarOfferPopup();
            newCarOfferPopupWasShown = true;
        }
        
        if (!newCarOfferPopupWasShown)
        {
            if (!PersistManager.EndlessUnlocked() && PersistManager.GetLastLevelUnlocked() == GameParams.LEVEL_NUM_TO_UNLOCK_ENDLESS)
            {
                // The unlock is saved before the popup is created, so the popup appears only once.
                PersistManager.UnlockEndless();
                GameObject endlessUnlocked = Instantiate(endlessUnlockedPrefab) as GameObject;
                endlessUnlocked.transform.parent = anchorMiddleCenter;
            }
            else
            {
                Instantiate(loadingTextPrefab, PortingHelper.GetPosForLoadingText(SpawnParams.Z_FADER - 1f), Quaternion.identity);
				LevelLoader.LoadLevel("episodes"); 
            }
        }
	}
	
	/// <summary>
	/// Adds the count and refreshes the meter. The sound plays only for a single coin, so a batch
	/// of 5 added at once is silent.
	/// </summary>
	public void CoinCollected(int coinsNum) {
		
		GameState.COINS_COLLECTED += coinsNum;

		coinMeterController.UpdateMeter();
		
		if(coinsNum == 1) {
			MusicManager.GetInstance().PlaySound("coin");
		}
	}

	/// <summary>
	/// Same rule as CoinCollected: only a single diamond plays a sound.
	/// </summary>
	public void DiamondCollected(int diamondsNum) {
        GameState.DIAMONDS_COLLECTED += diamondsNum;

		diamondMeterController.UpdateMeter();
		
		if(diamondsNum == 1) {
			MusicManager.GetInstance().PlaySound("diamond");
		}
	}

	/// <summary>
	/// Each kill adds one, refreshes the meter, and shakes the route camera by 10 units in x and y
	/// for 0.3 s. This shake does not go through the shaking flag of ShakeRouteCamera.
	/// </summary>
	public void MafiaCarKilled() {
		
        GameState.MAFIA_CAR_KILLED++;

		mafiaCarMeterController.UpdateMeter();

        iTween.ShakePosition(routeCameraTransform.gameObject, new Vector3(10, 10, 0), 0.3f);
	}
	
	/// <summary>
	/// Same as MafiaCarKilled, for the bank-car counter and meter.
	/// </summary>
	public void BankCarRobbed() {
		
        GameState.BANK_CAR_ROBBED++;

		bankCarMeterController.UpdateMeter();

        iTween.ShakePosition(routeCameraTransform.gameObject, new Vector3(10, 10, 0), 0.3f);
	}

	/// <summary>
	/// The icon object is switched on; only its renderer blinks.
	/// </summary>
	public void ShowGogglesIcon(bool effect) {
		gogglesIcon.SetActive(true);
		if(effect) {
			StartCoroutine(BlinkGogglesIcon());
		}
	}
	
	/// <summary>
	/// Seven toggles 0.1 s apart leave the renderer in the opposite state from where it started, so
	/// the last line forces it visible.
	/// </summary>
	private IEnumerator BlinkGogglesIcon() {
		for(int i = 0; i < 7; ++i) {
			gogglesIcon.renderer.enabled = !gogglesIcon.renderer.enabled;
			yield return new WaitForSeconds(0.1f);
		}
		gogglesIcon.renderer.enabled = true;
	}

    public void ShowMagnetPowerupIcon(bool effect) {
        magnetPowerupIcon.SetActive(true);
        if (effect)
        {
            StartCoroutine(BlinkMagnetPowerupIcon());
        }
    }

    /// <summary>
    /// Same seven-toggle blink as the goggles icon, ending visible.
    /// </summary>
    private IEnumerator BlinkMagnetPowerupIcon() {
        for (int i = 0; i < 7; ++i)
        {
            magnetPowerupIcon.renderer.enabled = !magnetPowerupIcon.renderer.enabled;
            yield return new WaitForSeconds(0.1f);
        }
        magnetPowerupIcon.renderer.enabled = true;
    }
    
    public void ShowAntiRadarPowerupIcon(bool effect)
    {
        antiRadarPowerupIcon.SetActive(true);
        if (effect)
        {
            StartCoroutine(BlinkAntiRadarPowerupIcon());
        }
    }
    
    /// <summary>
    /// Same seven-toggle blink, ending visible.
    /// </summary>
    private IEnumerator BlinkAntiRadarPowerupIcon()
    {
        for (int i = 0; i < 7; ++i)
        {
            antiRadarPowerupIcon.renderer.enabled = !antiRadarPowerupIcon.renderer.enabled;
            yield return new WaitForSeconds(0.1f);
        }
        antiRadarPowerupIcon.renderer.enabled = true;
    }

    /// <summary>
    /// The plain magnet icon is shown only when the magnet powerup is not active, because in that
    /// case the blink loop toggles the powerup icon instead.
    /// </summary>
    public void ShowMagnetIconAndBlink()
    {
        if (!GameState.MAGNET_POWERUP_ACTIVE)
        {
            magnetIcon.SetActive(true);
        }
        StartCoroutine(BlinkMagnetIcon());
    }

    /// <summary>
    /// Toggles every 0.3 s while MAGNET_ACTIVE holds, choosing the icon by MAGNET_POWERUP_ACTIVE on
    /// each tick. On exit the powerup icon is left visible, but the plain icon's renderer is turned
    /// off while its object stays active.
    /// </summary>
    private IEnumerator BlinkMagnetIcon()
    {
        while (GameState.MAGNET_ACTIVE)
        {
            yield return new WaitForSeconds(0.3f);
            if (GameState.MAGNET_POWERUP_ACTIVE)
            {
                magnetPowerupIcon.renderer.enabled = !magnetPowerupIcon.renderer.enabled;
            }
            else
            {
                magnetIcon.renderer.enabled = !magnetIcon.renderer.enabled;
            }
        }
        if (GameState.MAGNET_POWERUP_ACTIVE)
        {
            magnetPowerupIcon.renderer.enabled = true;
        }
        else
        {
            magnetIcon.renderer.enabled = false;
        }
    }
    
	/// <summary>
	/// Distance grows only in PLAY with distance growth on. CeilToInt rounds up on each step: from
	/// 10 with HERO_SPEED_Y 500 the value becomes ceil(10.5) = 11, and with 1500 it becomes 12. So
	/// once the value is whole, any positive speed adds at least 1 per fixed step.
	/// </summary>
	void FixedUpdate() {
		
        if (!GameState.INCREMENT_DISTANCE)
        {
            return;
        }

		if(GameState.CURRENT_STATE != GameState.State.GAME_STATE_PLAY) {
			return;
		}

        GameState.CURRENT_DISTANCE = Mathf.CeilToInt(GameState.CURRENT_DISTANCE + GameState.HERO_SPEED_Y / 1000f);

		CheckIfLevelComplete();
	}
	
	/// <summary>
	/// In tutorial 1 the rocket hint is removed at launch. The launch itself needs a spawned hero.
	/// </summary>
	public void LaunchRocket() {

        if (GameState.TUTORIAL_ACTIVE && GameState.TUTORIAL_NUM == 1)
        {
            Destroy(tutorialRocket);
        }

		if(heroController != null) {
			heroController.LaunchRocket();
			MusicManager.GetInstance().PlaySound("rocket_launched");
		}
	}

	/// <summary>
	/// Tutorial 0 is a popup at depth Z_BACKGROUND - 100 under the middle anchor, and its
	/// controller receives the half-screen taps from TouchStarted. Tutorials 1 and 2 spawn their
	/// target cars instead.
	/// </summary>
	private void InitTutorial() {
        if (GameState.TUTORIAL_ACTIVE)
        {
            GameObject tutorial = null;
            if (GameState.TUTORIAL_NUM == 0)
            {
                tutorial = Instantiate(tutorial0Prefab) as GameObject;
                tutorial.transform.parent = anchorMiddleCenter;
                tutorial.transform.localPosition = new Vector3(0f, 0f, SpawnParams.Z_BACKGROUND - 100f);
                tutorialController = tutorial.GetComponent<GameTutorialController>();
            }
            else if (GameState.TUTORIAL_NUM == 1)
            {
                spawnController.SpawnMafiaCarForTutorial();
            }
            else if (GameState.TUTORIAL_NUM == 2)
            {
                spawnController.SpawnBankCarsForTutorial();
            }
        }
	}

    /// <summary>
    /// Shows the rocket button directly, skipping the flow check in ShowHudButtons. The hint goes
    /// 250 units below the middle anchor, and LaunchRocket removes it in tutorial 1.
    /// </summary>
    public void ShowRocketTutorial()
    {
        rocketButtonController.ShowButton();

        tutorialRocket = Instantiate(tutorialRocketPrefab) as GameObject;
        tutorialRocket.transform.parent = anchorMiddleCenter;
        tutorialRocket.transform.localPosition = new Vector3(0f, -250f, SpawnParams.Z_FADER - 1f);
    }

    public void ShowRocketTutorial2()
    {
        if (rocketTuturial2Shown)
            return;

        rocketTuturial2Shown = true;

        tutorialRocket2 = Instantiate(tutorialRocket2Prefab) as GameObject;
        tutorialRocket2.transform.parent = anchorMiddleCenter;
        tutorialRocket2.transform.localPosition = new Vector3(0f, 0f, SpawnParams.Z_FADER - 1f);
        StartCoroutine(RocketTutorial2Timer());
    }

    /// <summary>
    /// Waits 5 s of scaled time before removing the hint.
    /// </summary>
    private IEnumerator RocketTutorial2Timer()
    {
        yield return new WaitForSeconds(5);
        Destroy(tutorialRocket2);

        rocketTuturial2Shown = false;
    }

    /// <summary>
    /// FREEZE_BUT_MOVING and the NON_BACK_MENU screen block touches and back while the popup is up.
    /// DestroyBankCarTutorial undoes both, restores the HUD, and sets the car flag.
    /// </summary>
    public void ShowBankTutorial()
    {
        faderController.SetActive();
		SetScreen(GameScreen.NON_BACK_MENU);
        HideHudButtons();

        tutorialBank = Instantiate(tutorialBankPrefab) as GameObject;
        tutorialBank.transform.parent = anchorMiddleCenter;
        tutorialBank.transform.localPosition = new Vector3(0f, 0f, SpawnParams.Z_FADER - 1f);

        StartCoroutine(ShowBankTutorialTimer());
    }

    /// <summary>
    /// The freeze state is set right away; the popup's button appears only after 3 s.
    /// </summary>
    private IEnumerator ShowBankTutorialTimer()
    {
        SetState(GameState.State.GAME_STATE_FREEZE_BUT_MOVING);

        yield return new WaitForSeconds(3);
        tutorialBank.GetComponent<BankCarTutorialController>().ShowButton();
    }

    public void DestroyBankCarTutorial()
    {
        SetState(GameState.State.GAME_STATE_PLAY);
        SetScreen(GameScreen.GAME);
        faderController.SetInactive();
        ShowHudButtons();
        Destroy(tutorialBank);
        CarController.TUTORIAL_BANKCAR_FLAG_1 = true;
    }

	/// <summary>
	/// Acts only during PLAY. Spawning stops at once, and the tutorial starts 0.5 s later only if
	/// play, a live hero and the HERO_RACING state all still hold.
	/// </summary>
	public void TriggerArmorTutorial()
	{
        if (GameState.CURRENT_STATE != GameState.State.GAME_STATE_PLAY)
        {
            return;
        }

		spawnController.SpawnItems = false;
		StartCoroutine(StartArmorTutorialTimer());
	}

	private IEnumerator StartArmorTutorialTimer() {
		
		yield return new WaitForSeconds(0.5f);

        if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_PLAY && hero != null && HeroController.HERO_STATE == HeroState.HERO_RACING)
        {
            StartArmorTutorial();
        }
		
	}
	
	/// <summary>
	/// Marks the tutorial done before it is shown, fills the armor, then brings the armor and the
	/// popup in front of the fader. After 3 s, ShowArmorTutorialTimer restores spawning, the state,
	/// the fader and the armor's HUD depth.
	/// </summary>
	private void StartArmorTutorial() {
		
		PlayerFlowManager.ArmorTutorialDone();
		
		armorController.FillupArmor();
	
		SetState(GameState.State.GAME_STATE_FREEZE_BUT_MOVING);

		faderController.SetActive();

		HideHudButtons();

        armor.transform.localPosition = new Vector3(armor.transform.localPosition.x, armor.transform.localPosition.y, SpawnParams.Z_FADER - 1f);

		tutorialArmor = Instantiate(tutorialArmorPrefab) as GameObject;
        tutorialArmor.transform.parent = anchorUpperRight;
        tutorialArmor.transform.localPosition = new Vector3(-100f, -110f, SpawnParams.Z_FADER - 1f);

		StartCoroutine(ShowArmorTutorialTimer());
	}
	
	private IEnumerator ShowArmorTutorialTimer() {

		yield return new WaitForSeconds(3f);

		spawnController.SpawnItems = true;

		Destroy(tutorialArmor);

		ShowHudButtons();

		SetState(GameState.State.GAME_STATE_PLAY);

		faderController.SetInactive();
		
		armor.transform.localPosition = new Vector3(armor.transform.localPosition.x, armor.transform.localPosition.y, SpawnParams.Z_HUD);
		ShowHudButtons();
	}

	/// <summary>
	/// Blinks the distance goal meter and dims the coin and diamond meters to a partly transparent
	/// white, while their ico sprites are set back to full white.
	/// </summary>
	public void BlinkDistanceMeter() {
		StartCoroutine(BlinkTimer(distanceMeter));
		GameUtils.SetColorFromRoot(coinMeter, new Color(1f, 1f, 1f, 0.47058824f));
        tk2dSprite coinSprite = GameUtils.FindChild(coinMeter, "ico").GetComponent<tk2dSprite>();
		coinSprite.color = Color.white;
		GameUtils.SetColorFromRoot(diamondMeter, new Color(1f, 1f, 1f, 0.47058824f));
        tk2dSprite diamondSprite = GameUtils.FindChild(diamondMeter, "ico").GetComponent<tk2dSprite>();
        diamondSprite.color = Color.white;
	}

    /// <summary>
    /// Same pattern with coins as the goal: the distance and diamond meters are dimmed.
    /// </summary>
    public void BlinkCoinMeter() {
		StartCoroutine(BlinkTimer(coinMeter));
		GameUtils.SetColorFromRoot(distanceMeter, new Color(1f, 1f, 1f, 0.47058824f));
        tk2dSprite distanceSprite = GameUtils.FindChild(distanceMeter, "ico").GetComponent<tk2dSprite>();
        distanceSprite.color = Color.white;
		GameUtils.SetColorFromRoot(diamondMeter, new Color(1f, 1f, 1f, 0.47058824f));
        tk2dSprite diamondSprite = GameUtils.FindChild(diamondMeter, "ico").GetComponent<tk2dSprite>();
		diamondSprite.color = Color.white;
	}
	
	/// <summary>
	/// Same pattern with diamonds as the goal: the distance and coin meters are dimmed.
	/// </summary>
	public void BlinkDiamondMeter() {
		StartCoroutine(BlinkTimer(diamondMeter));
		GameUtils.SetColorFromRoot(distanceMeter, new Color(1f, 1f, 1f, 0.47058824f));
        tk2dSprite distanceSprite = GameUtils.FindChild(distanceMeter, "ico").GetComponent<tk2dSprite>();
        distanceSprite.color = Color.white;
		GameUtils.SetColorFromRoot(coinMeter, new Color(1f, 1f, 1f, 0.47058824f));
        tk2dSprite coinSprite = GameUtils.FindChild(coinMeter, "ico").GetComponent<tk2dSprite>();
        coinSprite.color = Color.white;
	}

    /// <summary>
    /// The coin and diamond meters are dimmed; the distance meter is left unchanged.
    /// </summary>
    public void BlinkMafiaCarMeter()
    {
        StartCoroutine(BlinkTimer(mafiaCarMeter));
        GameUtils.SetColorFromRoot(coinMeter, new Color(1f, 1f, 1f, 0.47058824f));
		tk2dSprite coinSprite = GameUtils.FindChild(coinMeter, "ico").GetComponent<tk2dSprite>();
		coinSprite.color = Color.white;
		GameUtils.SetColorFromRoot(diamondMeter, new Color(1f, 1f, 1f, 0.47058824f));
        tk2dSprite diamondSprite = GameUtils.FindChild(diamondMeter, "ico").GetComponent<tk2dSprite>();
		diamondSprite.color = Color.white;
    }

    /// <summary>
    /// As with the mafia-car meter, only the coin and diamond meters are dimmed.
    /// </summary>
    public void BlinkBankCarMeter()
    {
        StartCoroutine(BlinkTimer(bankCarMeter));
        GameUtils.SetColorFromRoot(coinMeter, new Color(1f, 1f, 1f, 0.47058824f));
		tk2dSprite coinSprite = GameUtils.FindChild(coinMeter, "ico").GetComponent<tk2dSprite>();
		coinSprite.color = Color.white;
		GameUtils.SetColorFromRoot(diamondMeter, new Color(1f, 1f, 1f, 0.47058824f));
        tk2dSprite diamondSprite = GameUtils.FindChild(diamondMeter, "ico").GetComponent<tk2dSprite>();
		diamondSprite.color = Color.white;
    }
	
	/// <summary>
	/// Ten steps 0.3 s apart (3 s in all), starting with the meter hidden. The meter is brought in
	/// front of the fader for the blink and returned to HUD depth afterwards.
	/// </summary>
	private IEnumerator BlinkTimer(GameObject meter) {
		SetMeterBeforeFader(meter);
        bool activeFlag = false;
		for(int i = 0; i < 10; i++) {
            meter.SetActive(activeFlag);
            activeFlag = !activeFlag;
			yield return new WaitForSeconds(0.3f);
		}
		meter.SetActive(true);
		SetMeterBeforeNormal(meter);
	}
	
	/// <summary>
	/// Changes only z, to the popup depth just past the fader; x and y stay.
	/// </summary>
	public void SetMeterBeforeFader(GameObject meter) {
		Vector3 pos = meter.transform.localPosition;
        meter.transform.localPosition = new Vector3(pos.x, pos.y, SpawnParams.Z_FADER - 1f);
	}
	
	/// <summary>
	/// Changes only z, back to Z_HUD.
	/// </summary>
	public void SetMeterBeforeNormal(GameObject meter) {
		Vector3 pos = meter.transform.localPosition;
        meter.transform.localPosition = new Vector3(pos.x, pos.y, SpawnParams.Z_HUD);
	}

	/// <summary>
	/// The fill value is set first, because UpdateMeter redraws from it.
	/// </summary>
	public void SetDistanceFillupValue(float val) {
		distanceMeterController.FillupValue = val;
		distanceMeterController.UpdateMeter();
	}

	public void SetCoinsFillupValue(float val) {
		coinMeterController.FillupValue = val;
		coinMeterController.UpdateMeter();
	}

	public void SetDiamondsFillupValue(float val) {
		diamondMeterController.FillupValue = val;
		diamondMeterController.UpdateMeter();
	}

	public void SetMafiaCarFillupValue(float val) {
		mafiaCarMeterController.FillupValue = val;
		mafiaCarMeterController.UpdateMeter();
	}

	public void SetBankCarFillupValue(float val) {
		bankCarMeterController.FillupValue = val;
		bankCarMeterController.UpdateMeter();
	}
	
	/// <summary>
	/// Each level type compares its GameState counter with the matching Level target using &gt;=,
	/// so overshooting in one step still counts. For example, a 500 distance goal reached at 503
	/// ends the level.
	/// </summary>
	private void CheckIfLevelComplete() {

        if (GameState.GAMEPLAY == GameState.Gameplay.ENDLESS)
        {
			return;
		}

        if (GameState.TUTORIAL_ACTIVE)
        {
            return;
        }

        if (levelComplete)
        {
            return;
        }

		if(levelType == LevelType.DISTANCE) {
			
            if (GameState.CURRENT_DISTANCE >= level.Distance)
            {
				ShowLevelEnding();
			}
		}
		else if(levelType == LevelType.COINS) {
			
            if (GameState.COINS_COLLECTED >= level.Coins)
            {
				ShowLevelEnding();
			}
		}
		else if(levelType == LevelType.DIAMONDS) {
			
            if (GameState.DIAMONDS_COLLECTED >= level.Diamonds)
            {
				ShowLevelEnding();
			}
		}
		else if(levelType == LevelType.MAFIA_CAR) {

            if (GameState.MAFIA_CAR_KILLED >= level.MafiaCars)
            {
				ShowLevelEnding();
			}
		}
        else if (levelType == LevelType.BANK_CAR)
        {
            if (GameState.BANK_CAR_ROBBED >= level.BankCars)
            {
                ShowLevelEnding();
            }
        }
	}
	
	/// <summary>
	/// Plays the goal meter's fanfare, latches levelComplete, sends the finish line off, and enters
	/// LEVEL_COMPLETE. That state stops FixedUpdate's distance growth and blocks new touches.
	/// LevelCompleted is not called here.
	/// </summary>
	private void ShowLevelEnding() {
		
		if(levelType == LevelType.DISTANCE) {
			distanceMeterController.Fanfare();
		}
		else if(levelType == LevelType.COINS) {
			coinMeterController.Fanfare();
		}
		else if(levelType == LevelType.DIAMONDS) {
			diamondMeterController.Fanfare();
		}
		else if(levelType == LevelType.MAFIA_CAR) {
			mafiaCarMeterController.Fanfare();
		}
		else if(levelType == LevelType.BANK_CAR) {
			bankCarMeterController.Fanfare();
		}
		
        levelComplete = true;

		finishLineController.ShowAndGo();

		SetState(GameState.State.GAME_STATE_LEVEL_COMPLETE);
        spawnController.SpawnItems = false;
	}

    public Transform GetAnchorUpperLeft()
    {
        return anchorUpperLeft;
    }

    public Transform GetAnchorMiddleCenter()
    {
        return anchorMiddleCenter;
    }

    /// <summary>
    /// Raises the start count to at least val, so 3 becomes 10 for val 10. A counter already at 0
    /// is left alone.
    /// </summary>
    public void SetCounterValueForOfferWall(int val)
    {
        if (startCounterController.CurrentValue == 0)
        {
            return;
        }

        if (startCounterController.CurrentValue < val)
        {
            startCounterController.CurrentValue = val;
        }
    }

    /// <summary>
    /// Lowers the start count to at most val, so 5 becomes 1 for val 1. A counter at 0 is again
    /// left alone.
    /// </summary>
    public void SetCounterValueForFasterExit(int val)
    {
        if (startCounterController.CurrentValue == 0)
        {
            return;
        }

        if (startCounterController.CurrentValue > val)
        {
            startCounterController.CurrentValue = val;
        }
    }

    /// <summary>
    /// Only the revive menu case does anything: it resets the revive popup's progress.
    /// </summary>
    public void AboutToEarnCoins()
    {
        if (SCREEN == GameScreen.POWER_UP_MENU)
        {
        }
        else if (SCREEN == GameScreen.REVIVE_MENU)
        {
            ReviveController reviceController = revive.GetComponent<ReviveController>();
            reviceController.ResetProgressValue();
        }
    }

    /// <summary>
    /// Dims the scene and places the loading text just in front of the fader.
    /// </summary>
    public void ShowLoading()
    {
        faderController.SetActive();
		Instantiate(loadingTextPrefab, PortingHelper.GetPosForLoadingText(SpawnParams.Z_FADER - 1f), Quaternion.identity);
    }

    /// <summary>
    /// True while a ShakeRouteCamera shake is running. iTween's oncomplete calls ShakeDone on this
    /// object to clear it, so overlapping shake calls are ignored.
    /// </summary>
    private bool shaking;

    public void ShakeRouteCamera()
    {
        if (!shaking)
        {
            shaking = true;
            iTween.ShakePosition(routeCameraTransform.gameObject, iTween.Hash("x", 10, "y", 10, "z", 0, "time", 0.5f, "oncomplete", "ShakeDone", "oncompletetarget", gameObject));
        }
    }

    private void ShakeDone()
    {
        shaking = false;
    }
}
