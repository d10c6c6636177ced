/*
 * Spawns bursts of star prefabs under an anchor transform and tweens each star outward to a random
 * nearby point. Fanfare starts one coroutine per row, each delayed by its row index times
 * rowsDelay. FanfareOnce runs a single row at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class FanfareEffect : MonoBehaviour {

	public GameObject fanfareStarPrefab;

	public float xRange = 200;
	public float yRange = 200;
	public int particlesNum = 40;
	public int rowsNum = 3;
	public float rowsDelay = 0.3f;

	public void Fanfare(float x, float y, Transform anchor) {
		// The z value sits 2 below the in-game menu depth so the stars get their own layer
		// relative to the menu.
		Vector3 pos = new Vector3(x, y, SpawnParams.Z_INGAME_MENU - 2);
		for(int i=0; i<rowsNum; i++) {
			// With the defaults, rows start at 0, 0.3 and 0.6 s, giving 3 × 40 = 120 stars.
			StartCoroutine(FanfareTimer(i*rowsDelay, pos, anchor));
		}
	}

	IEnumerator FanfareTimer(float delay, Vector3 pos, Transform anchor) {
		// The wait counts in scaled time, while the move tween below ignores the time scale.
		yield return new WaitForSeconds(delay);

		for(int i=0; i<particlesNum; i++) {
			GameObject fanfareStar = Instantiate(fanfareStarPrefab) as GameObject;
			// The star is parented before its position is set, so pos is read in the anchor's
			// local space.
			fanfareStar.transform.parent = anchor;
			fanfareStar.transform.localPosition = pos;

			// Each target lies within ±xRange and ±yRange of the start point. With 200, a star
			// from (0,0) can land anywhere from −200 to 200 on each axis.
			float starX = pos.x + UnityEngine.Random.Range(-xRange, xRange);
			float starY = pos.y + UnityEngine.Random.Range(-yRange, yRange);

			iTween.MoveTo(fanfareStar, iTween.Hash(
				"x", starX,
				"y", starY,
				"islocal", true,
				"time", 1f,
				"ignoretimescale", true,
				"space", Space.Self)
			);
		}
	}

	public void FanfareOnce(float x, float y, Transform anchor) {
		Vector3 pos = new Vector3(x, y, SpawnParams.Z_INGAME_MENU - 2);
		StartCoroutine(FanfareTimer(0, pos, anchor));
	}

}
