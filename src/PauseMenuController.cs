/*
 * Slides the pause menu in from the right and offers either resuming or quitting to the episodes
 * scene. It shows an interstitial ad on open once GameParams.GAME_COUNT exceeds 3.
 */
using UnityEngine;

public class PauseMenuController : MonoBehaviour {
	private GameController gameController;
	public GameObject loadingTextPrefab;

	///////////////////////////////////////////////////////
	////////////////// MONO BEHAVIOUR METHODS
	///////////////////////////////////////////////////////
	void Awake() {
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
	}
	
	// Use this for initialization
	void Start () {
		if(GameParams.GAME_COUNT > 3) {
			InterstitialManager.ShowInterstial("gamepause");
		}
		
		transform.localPosition = new Vector3(GScreen.width * 3 / 2f, 0, SpawnParams.Z_INGAME_MENU);
		
		// ignoretimescale makes the slide run on real time, so it still animates when
		// Time.timeScale is low or zero.
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", 0,
			"time", 0.7f,
			"easetype", iTween.EaseType.easeOutQuint,
			"islocal", true,
			"oncomplete", "MenuOnScreen",
			"ignoretimescale", true,
			"space", Space.Self
		));
	}
	
	///////////////////////////////////////////////////////
	////////////////// PRIVATE METHODS
	///////////////////////////////////////////////////////
	private void MenuOnScreen() {
	}
	
	///////////////////////////////////////////////////////
	////////////////// PUBLIC METHODS
	///////////////////////////////////////////////////////
	public void Resume() {
		Destroy(gameObject);
		gameController.ResumeGame();
	}
	
	public void GoToMenu() {
		// The time scale and fixed step are global and outlive the scene, so they are restored
		// before the menu scene loads.
		Time.timeScale = 1;
		Time.fixedDeltaTime = GameParams.DEFAULT_FIXED_TIMESTAMP;
		
		Destroy(gameObject);
		gameController.ShowLoading();
		
		LevelLoader.LoadLevel("episodes");
	}
}
