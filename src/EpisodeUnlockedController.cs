/*
 * Slides the episode-unlocked popup in from one and a half screen widths to the right, plays a
 * sound, waits 1.5 seconds, then slides it back out. When it is gone, it tells EpisodeController
 * to clear the fader and input block, and destroys itself. Each step is chained through iTween
 * oncomplete callbacks and one coroutine.
 */
using UnityEngine;
using System.Collections;

public class EpisodeUnlockedController : MonoBehaviour {

	private EpisodeController episodeController;

	void Awake() {
		episodeController = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<EpisodeController>();
	}

	// Use this for initialization
	void Start () {
		// The start x is 1.5 × screen width, for example 960 when the width is 640, which is fully
		// off screen to the right.
		transform.localPosition = new Vector3(GScreen.width * 3f / 2f, 0f, SpawnParams.Z_INGAME_MENU);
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
		yield return new WaitForSeconds(1.5f);
		MoveAway();
	}

	private void MoveAway() {
		iTween.MoveTo(gameObject, iTween.Hash("x", GScreen.width * 3f / 2f,
		                                  "time", 0.7f,
		                                  "easetype", iTween.EaseType.easeInBack,
		                                  "islocal", true,
		                                  "oncomplete", "PopupOutOfScreen",
		                                  "space", Space.Self));
	}

	/// <summary>
	/// The callback must run before Destroy, or the episode screen stays faded and blocked.
	/// </summary>
	private void PopupOutOfScreen() {
		episodeController.EpisodeUnlockedPopupShown();
		Destroy(gameObject);
	}
}
