/*
 * Moves a finish-line object down the screen once it is shown, and tells the GameController that
 * the level is complete when the line reaches the hero's height. The object then removes itself
 * after it has scrolled below the screen.
 */
using UnityEngine;
using System.Security.Cryptography;

public class FinishLineController : MonoBehaviour {

	private Vector3 initialPos;
	private bool goDown = false;
	private bool levelCompleteInvoked = false;
	private GameController gameController;

	void Awake() {
		this.gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		// Starts one unit above the top of the screen, so the line is out of view until ShowAndGo
		// makes it move down into sight.
		this.transform.localPosition = new Vector3(0, GScreen.height+1, SpawnParams.Z_BACKGROUND - 1);
		this.initialPos = this.transform.localPosition;
	}

	public void Hide() {
		this.gameObject.SetActive(false);
	}

	public void ShowAndGo() {
		this.gameObject.SetActive(true);
		goDown = true;
	}

	void Update() {
		if (goDown) {
			this.transform.Translate(Vector3.down * Time.deltaTime * GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER, Space.Self);
			// The flag makes sure LevelCompleted is called once, even though the line stays at or
			// below the hero's height for many frames.
			if (this.transform.localPosition.y <= GameState.HERO_Y_POS && !levelCompleteInvoked) {
				this.levelCompleteInvoked = true;
				this.gameController.LevelCompleted();
			}
			if (this.transform.localPosition.y <= -GScreen.height/10) {
				Destroy(this.gameObject);
			}
		}
	}

}
