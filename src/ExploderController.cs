/*
 * Spawns several explosions at random points in a width-by-height box centred on an item, spaced
 * out in time, and raises complexExplosionComplete once every burst of the latest sequence has
 * finished. Explode starts one coroutine per burst. Each coroutine spawns an explosion and hooks
 * its completion callback into ExplosionComplete, which counts finished bursts. A newer Explode
 * call makes the callbacks of older bursts ignored.
 */
using UnityEngine;
using System.Collections;

public class ExploderController : MonoBehaviour {

	public delegate void ComplexExplosionComplete ();
	public ComplexExplosionComplete complexExplosionComplete;

	private SpawnController spawnController;

	private int explosionCounter = 0;
	private int explosionSequence = 0;

	private int explosionNum = 3;
	private float delay = 0.2f;

	void Awake () {
		spawnController = GameObject.Find (GameParams.GAME_CONTROLLER_NAME).GetComponent<SpawnController> ();
	}

	public void Explode(Transform itemTransform, float width, float height, int num, float explosionDelay, bool local) {
		// A new sequence restarts the count, and bursts of an earlier sequence no longer count.
		explosionCounter = 0;
		explosionSequence++;
		delay = explosionDelay;
		explosionNum = num;

		// Burst i waits i times delay, so num 3 with delay 0.2 starts bursts at 0, 0.2 and 0.4
		// seconds.
		for (int i = 0 ; i < explosionNum ; i++) {
			StartCoroutine(StartSingleExplosion(i * delay, itemTransform, width, height, local));
		}
	}

	/// <summary>
	/// The shorter overloads fill in 3 bursts, 0.2 seconds spacing and local coordinates.
	/// </summary>
	public void Explode(Transform itemTransform, float width, float height) {
		this.Explode (itemTransform, width, height, 3, 0.2f, true);
	}

	public void Explode(Transform itemTransform, float width, float height, int num) {
		this.Explode (itemTransform, width, height, num, 0.2f, true);
	}
	
	public void Explode(Transform itemTransform, float width, float height, int num, float delay) {
		this.Explode (itemTransform, width, height, num, delay, true);
	}

	public void Explode(Transform itemTransform, float width, float height, bool local) {
		this.Explode (itemTransform, width, height, 3, 0.2f, local);
	}

	IEnumerator StartSingleExplosion(float delay, Transform itemTransform, float width, float height, bool local) {
		// The sequence is read before the wait, so a burst that outlives a newer Explode call
		// keeps its old number.
		int sequence = explosionSequence;
		yield return new WaitForSeconds(delay);

		Vector3 pos;

		// Local mode offsets from the item's local position, and the other mode from its world
		// position; both put the explosion one unit lower on z.
		if (local) {
			pos = new Vector3 (itemTransform.localPosition.x + Random.Range (-width / 2, width / 2),
		                 	   itemTransform.localPosition.y + Random.Range (-height / 2, height / 2),
		                   	   itemTransform.localPosition.z - 1);
		} else {
			pos = new Vector3 (itemTransform.position.x + Random.Range (-width / 2, width / 2),
		                 	   itemTransform.position.y + Random.Range (-height / 2, height / 2),
		                   	   itemTransform.position.z - 1);
		}

		
		GameObject explosion = spawnController.SpawnExplosion (pos, itemTransform);

		explosion.transform.localEulerAngles = new Vector3 (0, 0, Random.Range (0f, 180f));

		// Ties the burst's finish back to this controller's counter, while its sequence is still the
		// current one.
		explosion.GetComponent<SingleExplosionController>().singleExplosionComplete = delegate {
			if (sequence == explosionSequence) {
				ExplosionComplete();
			}
		};
	}

	public void ExplosionComplete() {
		explosionCounter += 1;

		// The test is equality, not at-least, so the event fires once per sequence, when the last
		// expected burst completes.
		if (explosionCounter == explosionNum && complexExplosionComplete != null) {
			complexExplosionComplete();
		}
	}
	
}
