/*
 * Slides an endless-unlocked popup in from the right, holds it 1.5 s after a jingle, slides it
 * back out, and then loads the episodes scene.
 */
using UnityEngine;
using System.Collections;

public class EndlessUnlockedController : MonoBehaviour
{
	private GameController gameController;
	
	void Awake() {
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
	}
	
	void Start() {
		transform.localPosition = new Vector3(GScreen.width*3/2, 0, SpawnParams.Z_INGAME_MENU);
		
		iTween.MoveTo(gameObject, iTween.Hash("x", 0, 
		                                        "time", 0.7f,
		                                        "easetype", iTween.EaseType.easeOutQuint,
		                                        "islocal", true,
		                                        "oncomplete", "PopupOnScreen",
		                                        "space", Space.Self));
	}
	
	private void PopupOnScreen() {
		MusicManager.GetInstance().PlaySound("level_completed");
		
		StartCoroutine(PopupTimer());
	}

	private IEnumerator PopupTimer() {	
		// The wait starts only once the slide-in finishes, about 2.2 s after Start.
		yield return new WaitForSeconds(1.5f);
		MoveAway();
	}

	private void MoveAway() {
		iTween.MoveTo(gameObject, iTween.Hash("x", GScreen.width*3/2, 
		                                        "time", 0.7f,
		                                        "easetype", iTween.EaseType.easeInBack,
		                                        "islocal", true,
		                                        "oncomplete", "PopupOutOfScreen",
		                                        "space", Space.Self));
	}

	/// <summary>
	/// Runs when the easeInBack slide-out ends, after the popup has left the screen.
	/// </summary>
	private void PopupOutOfScreen() {
		LevelLoader.LoadLevel("episodes");
		Destroy(gameObject);
	}
}
