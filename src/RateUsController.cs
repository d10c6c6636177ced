/*
 * Slides a rate-us prompt in from the right. Both buttons call GameController.LikeRateUsDone and
 * destroy the prompt, but only Rate opens the rating link and records the rating through
 * PersistManager.GiveRate.
 */
using UnityEngine;

public class RateUsController : MonoBehaviour {
	private GameController gameController;

	///////////////////////////////////////////////////////
	////////////////// MONO BEHAVIOUR METHODS
	///////////////////////////////////////////////////////
	void Awake() {
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
	}

	// Use this for initialization
	void Start () {
		// The prompt starts one and a half screen widths to the right and eases to x = 0 in 0.7
		// seconds.
		transform.localPosition = new Vector3(GScreen.width * 3 / 2f, 0, SpawnParams.Z_INGAME_MENU);
		
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", 0,
			"time", 0.7f,
			"easetype", iTween.EaseType.easeOutQuint,
			"islocal", true,
			"oncomplete", "MenuOnScreen",
			"space", Space.Self
		));
	}

	///////////////////////////////////////////////////////
	////////////////// PUBLIC METHODS
	///////////////////////////////////////////////////////
	public void Rate() {
		Adunion4Unity.Instance.linkTo("gamescore");
		PersistManager.GiveRate();
		gameController.LikeRateUsDone();
		Destroy(gameObject);
	}
	
	public void Later() {
		gameController.LikeRateUsDone();
		Destroy(gameObject);
	}
}
