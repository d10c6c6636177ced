/*
 * Runs the episode screen. Awake finds the cameras, arrows, back button, currency meter and fader,
 * collects the 30 level tiles, and places the three episode panels one screen width apart. It then
 * moves the episode camera to the episode that holds the last unlocked level. Start refreshes the
 * coin meter and may show an episode-unlocked popup. The static BUTTONS_BLOCKED flag is shared
 * with the level tiles and popups: back, gameplay loading, the coins popup and the unlock popup
 * set it, and the matching dismiss callbacks clear it. Left and Right change CURRENT_EPISODE,
 * slide the camera one screen width, and restore the arrows in the tween's callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EpisodeController : MonoBehaviour {

	/// <summary>
	/// Static, so the value outlives this scene; SetStartingPosition overwrites it on every Awake,
	/// and this starting value only matters before that.
	/// </summary>
	public static Episode CURRENT_EPISODE = Episode.EPISODE_3;

	private Transform mainCameraTransform;
	private Transform episodeCameraTransform;

	private GameObject arrowLeft;
	private GameObject arrowRight;
	private GameObject backButton;

	/// <summary>
	/// Index is level number minus one, matching SetSelected's lookup with SELECTED_LEVEL - 1.
	/// </summary>
	private GameObject[] levels;
	private GameObject currencyMeter;
	/// <summary>
	/// The meter's home position, saved so ShowGetCoins can pull it in front of the fader and
	/// CoinsPopupDismissed can put it back.
	/// </summary>
	private Vector3 currencyPos;
	private CurrencyMeterController currencyMeterController;

	/// <summary>
	/// Static input gate read by LevelController; while true, Back, Left, Right, RequestStartRace
	/// and ShowGetCoins return at once.
	/// </summary>
	public static bool BUTTONS_BLOCKED;

	private FaderController faderController;

	private Transform anchorMiddleCenter;
	public GameObject episodeUnlockedPrefab;

	public GameObject loadingTextPrefab;

	private UnibillPurchaseManager purchaseManager;

	void Awake(){
		tk2dCamera tk2dCam = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<tk2dCamera>();
		PortingHelper.FixStatusBar(tk2dCam);

		purchaseManager = GameObject.Find(GameParams.PURCHASE_MANAGER_NAME).GetComponent<UnibillPurchaseManager>();

		mainCameraTransform = GameObject.Find(GameParams.MAIN_CAMERA_NAME).transform;
		episodeCameraTransform = GameObject.Find(GameParams.EPISODE_EP_CAM_NAME).transform;

		arrowLeft = GameUtils.FindChild(gameObject, "arrow_left");
		arrowRight = GameUtils.FindChild(gameObject, "arrow_right");
		backButton = GameUtils.FindChild(gameObject, "back_button");

		anchorMiddleCenter = GameUtils.FindChild(gameObject, "main_anchor_middle_center").transform;

		currencyMeter = GameUtils.FindChild(mainCameraTransform.gameObject, "currency_meter");
		currencyMeterController = currencyMeter.GetComponent<CurrencyMeterController>();
		currencyPos = currencyMeter.transform.localPosition;
		
		faderController = GameUtils.FindChild(mainCameraTransform.gameObject, "fader").GetComponent<FaderController>();
		
		// Every time the screen opens, the selection starts at the last unlocked level.
		GameParams.SELECTED_LEVEL = GameParams.LAST_UNLOCKED_LEVEL;
		SetLevelArray();
		SetEpisodesPositions();

		// Must run before SetArrowVisibility, because the arrows shown depend on the
		// CURRENT_EPISODE set here.
		SetStartingPosition();
		SetArrowVisibility();

		// Clears a block left over from an earlier scene, since the static flag survives scene
		// loads.
		BUTTONS_BLOCKED = false;
		faderController.SetInactive();
		Transform bg = GameUtils.FindChild(mainCameraTransform.gameObject, "main_bg").transform;
		PortingHelper.FitBackground(bg);
	}

	// Use this for initialization
	void Start () {
		UpdateGlobalTrashCurrency();
		CheckEpisodeUnlocked();
	}

	/// <summary>
	/// Shows the unlock popup at most once per episode. Level 11 is the first level of episode 2 in
	/// SetLevelArray, and 21 the first of episode 3. A persisted flag (1 or 2) stops a repeat. The
	/// block set here lasts until the popup calls EpisodeUnlockedPopupShown.
	/// </summary>
	private bool CheckEpisodeUnlocked() {

		bool blockInput = false;
		int lastLevelUnlocked = PersistManager.GetLastLevelUnlocked();
		// Matches only the exact values 11 and 21, so the popup shows only while that level is the
		// newest one unlocked.
		if (lastLevelUnlocked == 11 && !PersistManager.EpisodeUnlockedNotified(1)) {
			faderController.SetActive();
			GameObject episodeUnlocked = Instantiate(episodeUnlockedPrefab) as GameObject;
			episodeUnlocked.transform.parent = anchorMiddleCenter;
			PersistManager.NotifyEpisodeUnlocked(1);
			blockInput = true;
		} else if (lastLevelUnlocked == 21 && !PersistManager.EpisodeUnlockedNotified(2)) {
			faderController.SetActive();
			GameObject episodeUnlocked = Instantiate(episodeUnlockedPrefab) as GameObject;
			episodeUnlocked.transform.parent = anchorMiddleCenter;
			PersistManager.NotifyEpisodeUnlocked(2);
			blockInput = true;
		}

		if (blockInput) {
			BUTTONS_BLOCKED = true;
		}

		return blockInput;
	}

	// Update is called once per frame
	void Update () {
		// Escape, which is also the Android back key, calls Back in both branches.
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				BackPressed();
			}
		} else {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				BackPressed();
			} 
		}
	}

	private void BackPressed() {
		Back();
	}

	/// <summary>
	/// Called by EpisodeUnlockedController after its popup has slid off screen.
	/// </summary>
	public void EpisodeUnlockedPopupShown() {
		faderController.SetInactive();
		BUTTONS_BLOCKED = false;
	}

	private void UpdateGlobalTrashCurrency() {
		currencyMeterController.UpdateMeter();
	}

	/// <summary>
	/// Records the new selection, then refreshes the old tile so it loses its selected look.
	/// Example: with level 5 selected, tapping 7 sets SELECTED_LEVEL to 7 and refreshes levels[4]
	/// to UNLOCKED. The tapped tile refreshes itself afterwards in its PunchCompleted.
	/// </summary>
	public void SetSelected(int unlockedPos) {
		// The old tile must be read before SELECTED_LEVEL is overwritten. A SELECTED_LEVEL outside
		// 1–30 would throw here.
		GameObject previousSelected = this.levels[GameParams.SELECTED_LEVEL - 1];

		GameParams.SELECTED_LEVEL = unlockedPos;

		LevelController levelController = previousSelected.GetComponent<LevelController>();
		levelController.SetLevelState();
	}

	private void SetLevelArray() {
		// Three episodes of ten tiles each; episode e, level l goes to index (e-1)*10 + l - 1, so
		// ep_2_level_3 is index 12.
		levels = new GameObject[30];

		levels[0] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_1");
		levels[1] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_2");
		levels[2] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_3");
		levels[3] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_4");
		levels[4] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_5");
		levels[5] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_6");
		levels[6] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_7");
		levels[7] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_8");
		levels[8] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_9");
		levels[9] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_1_level_10");

		levels[10] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_1");
		levels[11] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_2");
		levels[12] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_3");
		levels[13] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_4");
		levels[14] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_5");
		levels[15] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_6");
		levels[16] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_7");
		levels[17] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_8");
		levels[18] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_9");
		levels[19] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_2_level_10");

		levels[20] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_1");
		levels[21] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_2");
		levels[22] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_3");
		levels[23] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_4");
		levels[24] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_5");
		levels[25] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_6");
		levels[26] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_7");
		levels[27] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_8");
		levels[28] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_9");
		levels[29] = GameUtils.FindChild(episodeCameraTransform.gameObject, "ep_3_level_10");
	}

	/// <summary>
	/// Episode n's panel and logo go to x = (n-1) × screen width, which matches the episode camera
	/// x of -(n-1) × width set in SetStartingPosition.
	/// </summary>
	private void SetEpisodesPositions() {
		// 2ND EPISODE
		Transform episode2Transform = GameUtils.FindChild(gameObject, "2_episode").transform;
		episode2Transform.localPosition = new Vector3(GScreen.width, episode2Transform.localPosition.y, episode2Transform.localPosition.z);
		Transform episode2Logo = GameUtils.FindChild(gameObject, "ep_logo_2").transform;
		episode2Logo.localPosition = new Vector3(GScreen.width, episode2Logo.localPosition.y, episode2Logo.localPosition.z);

		// 3RD EPISODE
		Transform episode3Transform = GameUtils.FindChild(gameObject, "3_episode").transform;
		episode3Transform.localPosition = new Vector3(GScreen.width * 2f, episode3Transform.localPosition.y, episode3Transform.localPosition.z);
		Transform episode3Logo = GameUtils.FindChild(gameObject, "ep_logo_3").transform;
		episode3Logo.localPosition = new Vector3(GScreen.width * 2f, episode3Logo.localPosition.y, episode3Logo.localPosition.z);
	}

	/// <summary>
	/// Example: LAST_UNLOCKED_LEVEL 15 falls in 11–20, giving EPISODE_2 and a camera x of minus one
	/// screen width.
	/// </summary>
	private void SetStartingPosition() {
		if (GameParams.LAST_UNLOCKED_LEVEL <= 10) {
			CURRENT_EPISODE = Episode.EPISODE_1;
		} else if (GameParams.LAST_UNLOCKED_LEVEL > 10 && GameParams.LAST_UNLOCKED_LEVEL <= 20) {
			CURRENT_EPISODE = Episode.EPISODE_2;
		} else if (GameParams.LAST_UNLOCKED_LEVEL > 20) {
			CURRENT_EPISODE = Episode.EPISODE_3;
		}

		if (CURRENT_EPISODE == Episode.EPISODE_1) {
			episodeCameraTransform.localPosition = new Vector3(0f, episodeCameraTransform.localPosition.y, episodeCameraTransform.localPosition.z);
		} else if (CURRENT_EPISODE == Episode.EPISODE_2) {
			episodeCameraTransform.localPosition = new Vector3(-GScreen.width, episodeCameraTransform.localPosition.y, episodeCameraTransform.localPosition.z);
		} else if (CURRENT_EPISODE == Episode.EPISODE_3) {
			episodeCameraTransform.localPosition = new Vector3(-GScreen.width * 2f, episodeCameraTransform.localPosition.y, episodeCameraTransform.localPosition.z);
		}
	}

	/// <summary>
	/// Only the EPISODE_3 branch turns on the back button and currency meter; the other branches
	/// leave them as they are.
	/// </summary>
	private void SetArrowVisibility() {
		if (CURRENT_EPISODE == Episode.EPISODE_1) {
			arrowLeft.SetActive(false);
			arrowRight.SetActive(true);
		} else if (CURRENT_EPISODE == Episode.EPISODE_2) {
			arrowLeft.SetActive(true);
			arrowRight.SetActive(true);
		} else if (CURRENT_EPISODE == Episode.EPISODE_3) {
			arrowLeft.SetActive(true);
			arrowRight.SetActive(false);
			backButton.SetActive(true);
			currencyMeter.SetActive(true);
		}
	}

	/// <summary>
	/// Sets the block and never clears it, because the scene is replaced by main_menu.
	/// </summary>
	public void Back() {
		if (BUTTONS_BLOCKED) {
			return;
		}

		BUTTONS_BLOCKED = true;

		MainMenuController.SetScreen(MainMenuController.MenuScreen.MAIN_MENU);

		faderController.SetActive();

		GameObject loadingObj = Instantiate(loadingTextPrefab) as GameObject;
		// Set before parenting: with no parent, localPosition is the world position, and Unity's
		// parent setter keeps the world position. The z of Z_FADER - 1 puts the text in front of
		// the fader.
		loadingObj.transform.localPosition = PortingHelper.GetPosForLoadingText(SpawnParams.Z_FADER - 1f);
		loadingObj.transform.parent = anchorMiddleCenter;

		LevelLoader.LoadLevel("main_menu");
	}

	/// <summary>
	/// The left arrow is hidden in EPISODE_1, so this normally runs only from episodes 2 or 3,
	/// stepping the enum down by one before the slide.
	/// </summary>
	public void Left() {
		if (BUTTONS_BLOCKED) {
			return;
		}

		if (CURRENT_EPISODE == Episode.EPISODE_3) {
			CURRENT_EPISODE = Episode.EPISODE_2;
		} else if (CURRENT_EPISODE == Episode.EPISODE_2) {
			CURRENT_EPISODE = Episode.EPISODE_1;
		}

		GoToNextEpisode(true);
	}

	public void Right() {
		if (BUTTONS_BLOCKED) {
			return;
		}

		if (CURRENT_EPISODE == Episode.EPISODE_1) {
			CURRENT_EPISODE = Episode.EPISODE_2;
		} else if (CURRENT_EPISODE == Episode.EPISODE_2) {
			CURRENT_EPISODE = Episode.EPISODE_3;
		}

		GoToNextEpisode(false);
	}

	/// <summary>
	/// Hides all navigation for the 0.7 s slide, so no second move or back press can start
	/// mid-tween. Going left adds one width: from -width to 0 when returning to episode 1.
	/// </summary>
	private void GoToNextEpisode(bool left) {
		arrowLeft.SetActive(false);
		arrowRight.SetActive(false);
		backButton.SetActive(false);

		float toX = left ? GScreen.width : -GScreen.width;

		// The tween runs on the camera object, so oncompletetarget points the callback at this
		// component, where NextEpisodeAppeared lives.
		iTween.MoveTo(episodeCameraTransform.gameObject, iTween.Hash("x", episodeCameraTransform.localPosition.x + toX,
		                                      "time", 0.7f,
		                                      "easetype", iTween.EaseType.easeOutBack,
		                                      "islocal", true,
		                                      "oncompletetarget", gameObject,
		                                      "oncomplete", "NextEpisodeAppeared",
		                                      "space", Space.Self));
	}

	/// <summary>
	/// Arrows are restored from the new CURRENT_EPISODE; the back button stays hidden only for
	/// COMMING_SOON.
	/// </summary>
	private void NextEpisodeAppeared() {
		SetArrowVisibility();
		if (CURRENT_EPISODE == Episode.COMMING_SOON) {
			backButton.SetActive(false);
		} else {
			backButton.SetActive(true);
		}
	}

	/// <summary>
	/// The guarded entry point used by the level tiles; StartRace below skips the block check.
	/// </summary>
	public void RequestStartRace() {
		if (BUTTONS_BLOCKED) {
			return;
		}

		GoToGameplay();
	}

	public void StartRace() {
		GoToGameplay();
	}

	/// <summary>
	/// Runs 7 steps of 0.3 s, starting hidden and toggling each step, so the object flickers for
	/// about 2.1 s and then stays visible.
	/// </summary>
	private IEnumerator BlinkGameObject(GameObject go) {

		bool activeFlag = false;
		for (int i = 0; i < 7; i++) {
			go.SetActive(activeFlag);
			activeFlag = !activeFlag;
			yield return new WaitForSeconds(0.3f);
		}
		go.SetActive(true);
	}

	/// <summary>
	/// The block is not cleared here, because LoadGameplay replaces the scene.
	/// </summary>
	public void GoToGameplay() {
		BUTTONS_BLOCKED = true;

		LoadGameplay();
	}

	private void LoadGameplay() {
		GameState.GAMEPLAY = GameState.Gameplay.LEVELS;

		// Gameplay uses a zero-based level number, so selected level 1 becomes 0.
		GameState.CURRENT_LEVEL_NUM = GameParams.SELECTED_LEVEL - 1;

		faderController.SetActive();

		GameObject loadingObj = Instantiate(loadingTextPrefab) as GameObject;
		loadingObj.transform.localPosition = PortingHelper.GetPosForLoadingText(SpawnParams.Z_FADER - 1f);
		loadingObj.transform.parent = anchorMiddleCenter;

		LevelLoader.LoadLevel("gameplay");
	}

	private void ShowUnlockGamePopup() {
	}
	
	public void RateUs() {
		Adunion4Unity.Instance.linkTo("gamescore");
	}

	public void PlusCoins() {
		ShowGetCoins();
		Debug.Log ("[PlusCoins] EpisodeController.BUTTONS_BLOCKED -> " + BUTTONS_BLOCKED);
	}

	/// <summary>
	/// Moves the meter just in front of the fader so it stays visible above the dimmed screen while
	/// the purchase popup is open; CoinsPopupDismissed undoes both the move and the block.
	/// </summary>
	public void ShowGetCoins() {
		if (BUTTONS_BLOCKED) {
			return;
		}

		currencyMeter.transform.localPosition = new Vector3(currencyPos.x, currencyPos.y, SpawnParams.Z_FADER - 1f);

		BUTTONS_BLOCKED = true;
		faderController.SetActive();

		purchaseManager.ShowGetCoinsPopup();
	}

	/// <summary>
	/// Adds a known amount to the meter; the overload without arguments instead rereads the stored
	/// total through UpdateMeter.
	/// </summary>
	public void CoinsEarned(int coins) {
		currencyMeterController.IncrementCurrencyMeter(coins);
		MusicManager.GetInstance().PlaySound("coins_scattering");
	}

	public void CoinsEarned() {
		UpdateGlobalTrashCurrency();
		MusicManager.GetInstance().PlaySound ("coins_scattering");
	}

	/// <summary>
	/// Also puts the meter back at its saved position; PopupDismissed clears only the fader and the
	/// block.
	/// </summary>
	public void CoinsPopupDismissed() {
		currencyMeter.transform.localPosition = currencyPos;
		BUTTONS_BLOCKED = false;
		faderController.SetInactive();
	}

	public void PopupDismissed() {
		faderController.SetInactive();
		BUTTONS_BLOCKED = false;
	}

}
