/*
 * Drives one level tile on the episode screen. Awake labels it with rawLevelNum and hides every
 * visual. SetLevelState then shows the locked, unlocked or selected look from LAST_UNLOCKED_LEVEL
 * and SELECTED_LEVEL, plus the saved stars. Tapping an unlocked tile punch-scales it and then
 * selects it through EpisodeController; tapping the selected tile punches it and asks to start the
 * race. The static EpisodeController.BUTTONS_BLOCKED is set for the length of the punch and
 * cleared in its callback.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {

	public enum LevelState {
		UNLOCKED,
		SELECTED,
		LOCKED
	}

	/// <summary>
	/// Holds the result of the last SetLevelState; DoClick and PunchCompleted branch on this value
	/// as it was before the tap.
	/// </summary>
	private LevelState levelState;

	// ranges from 1 to 30
	public int rawLevelNum;

	private GameObject locked;
	private GameObject unlocked;
	private GameObject selected;
	private GameObject levelNum;
	private GameObject stars;

	private GameObject star1Value;
	private GameObject star2Value;
	private GameObject star3Value;

	private EpisodeController episodeController;

	void Awake() {
		episodeController = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<EpisodeController>();

		locked = GameUtils.FindChild(gameObject, "locked");
		selected = GameUtils.FindChild(gameObject, "selected");
		unlocked = GameUtils.FindChild(gameObject, "unlocked");
		levelNum = GameUtils.FindChild(gameObject, "level_num");

		tk2dTextMesh lvl_txt = GameUtils.FindChild(levelNum, "num").GetComponent<tk2dTextMesh>();
		lvl_txt.text = "" + rawLevelNum;
		lvl_txt.Commit();

		stars = GameUtils.FindChild(gameObject, "stars");

		star1Value = GameUtils.FindChild(stars, "star1_value");
		star2Value = GameUtils.FindChild(stars, "star2_value");
		star3Value = GameUtils.FindChild(stars, "star3_value");

		// Everything starts hidden, so the locked branch of SetLevelState only has to turn the
		// lock on.
		locked.SetActive(false);
		selected.SetActive(false);
		unlocked.SetActive(false);
		levelNum.SetActive(false);
		stars.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		SetLevelState();
	}

	public void DoClick() {
		Debug.Log ("[DoClick] EpisodeController.BUTTONS_BLOCKED -> " + EpisodeController.BUTTONS_BLOCKED);

		// Taps are ignored on locked tiles and while any screen action is running.
		if (EpisodeController.BUTTONS_BLOCKED || levelState == LevelState.LOCKED) {
			return;
		}

		EpisodeController.BUTTONS_BLOCKED = true;

		const float scaleFactor = 1f;
		// Not null when the punch starts, because LOCKED has already returned and the other two
		// states each set it.
		GameObject objToPunch = null;

		if (levelState == LevelState.SELECTED) {
			Pulser pulser = selected.GetComponent<Pulser>();
			pulser.StopPulse();
			objToPunch = selected;

		} else if (levelState == LevelState.UNLOCKED) {
			objToPunch = unlocked;
		}

		iTween.PunchScale(objToPunch, iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f),
		                                               "x", scaleFactor,
		                                               "y", scaleFactor,
		                                               "z", scaleFactor,
		                                               "time", 0.7f,
		                                               "easetype", iTween.EaseType.linear,
		                                               "islocal", true,
		                                               "oncompletetarget", gameObject,
		                                               "oncomplete", "PunchCompleted",
		                                               "space", Space.Self));
	}

	/// <summary>
	/// Order matters. SetSelected refreshes the previously selected tile using the old
	/// SELECTED_LEVEL. The block is then cleared before RequestStartRace, which does nothing while
	/// blocked. Example: with 5 selected, tapping 7 makes 5 unlocked and 7 selected; tapping 7
	/// again starts the race.
	/// </summary>
	private void PunchCompleted() {
		episodeController.SetSelected(rawLevelNum);
		levelNum.transform.localScale = Vector3.one;
		EpisodeController.BUTTONS_BLOCKED = false;

		if (levelState == LevelState.SELECTED) {
			episodeController.RequestStartRace();
		} else {
			SetLevelState();
		}
	}

	public void SetLevelState() {
		// Example: with LAST_UNLOCKED_LEVEL 12, tile 13 and every tile above it are locked.
		bool levelLocked = rawLevelNum > GameParams.LAST_UNLOCKED_LEVEL;
		
		if (levelLocked) {
			locked.SetActive(true);
			levelState = LevelState.LOCKED;
		} else {
			if (rawLevelNum == GameParams.SELECTED_LEVEL) {
				levelState = LevelState.SELECTED;
				selected.SetActive(true);
				levelNum.SetActive(true);
				unlocked.SetActive(false);

				// Moving the number under the visible background makes it follow that object's
				// transform.
				levelNum.transform.parent = selected.transform;
				Pulser pulser = selected.GetComponent<Pulser>();
				pulser.Pulse();
			} else {
				levelState = LevelState.UNLOCKED;
				unlocked.SetActive(true);
				levelNum.SetActive(true);
				selected.SetActive(false);

				levelNum.transform.parent = unlocked.transform;
				levelNum.transform.localScale = Vector3.one;
			}

			// Stars are shown only for unlocked tiles.
			SetStars();
		}

		Debug.Log("LEVEL [" + rawLevelNum + "] levelState -> " + levelState);
	}

	private void SetStars() {
		stars.SetActive(true);

		// A count outside 0–3 leaves the star objects in whatever state they were in.
		int starsForLevel = PersistManager.GetStarsForLevel(rawLevelNum);

		if (starsForLevel == 0) {
			star1Value.SetActive(false);
			star2Value.SetActive(false);
			star3Value.SetActive(false);
		} else if (starsForLevel == 1) {
			star1Value.SetActive(true);
			star2Value.SetActive(false);
			star3Value.SetActive(false);
		} else if (starsForLevel == 2) {
			star1Value.SetActive(true);
			star2Value.SetActive(true);
			star3Value.SetActive(false);
		} else if (starsForLevel == 3) {
			star1Value.SetActive(true);
			star2Value.SetActive(true);
			star3Value.SetActive(true);
		}
	}

	public void Select() {

	}

	/// <summary>
	/// Punches the selected look and then requests the race. The callback clears the block first,
	/// because RequestStartRace returns at once while blocked.
	/// </summary>
	public void StartRace() {

		if (EpisodeController.BUTTONS_BLOCKED) {
			return;
		}

		EpisodeController.BUTTONS_BLOCKED = true;

		const float scaleFactor = 1f;

		iTween.PunchScale(this.selected, iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f),
		                                               "x", scaleFactor,
		                                               "y", scaleFactor,
		                                               "z", scaleFactor,
		                                               "time", 0.7f,
		                                               "easetype", iTween.EaseType.linear,
		                                               "islocal", true,
		                                               "oncompletetarget", gameObject,
		                                               "oncomplete", "StartRacePunchCompleted",
		                                               "space", Space.Self));
	}

	public void StartRacePunchCompleted() {
		EpisodeController.BUTTONS_BLOCKED = false;
		episodeController.RequestStartRace();
	}
}
