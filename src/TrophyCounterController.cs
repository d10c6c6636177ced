/*
 * Shows a menu badge with the number of trophies to announce, and hides itself when that number is
 * zero; Reset hides it and clears the stored count.
 */
using UnityEngine;

public class TrophyCounterController : MonoBehaviour {

	private tk2dTextMesh trophiesNumCounter;

	// Use this for initialization
	void Start () {

		int numToShow = PersistManager.GetTrophiesNumToShowOnMenu();

		if (numToShow == 0) {
			gameObject.SetActive(false);
		} else {
			trophiesNumCounter = GameUtils.FindChild(gameObject, "trophy_counter_num").GetComponent<tk2dTextMesh>();
			trophiesNumCounter.text = "" + numToShow;
			trophiesNumCounter.Commit();
		}

	}

	public void Reset() {
		gameObject.SetActive(false);
		PersistManager.ResetTrophiesNum();
	}
}
