/*
 * Moves its object down in its own frame, with speed rising by 10 each frame, and destroys the
 * object after two seconds.
 */
using UnityEngine;

public class BoostParticleController : MonoBehaviour {

	private float delta = 0;
	private float speedY = 100;
	private float lifeTime = 2;
	private bool go = true;

	void Start () {

	}

	void Update () {
		if (!go) {
			return;
		}

		delta += Time.deltaTime;

		transform.Translate (Vector3.down * Time.deltaTime * speedY, Space.Self);

		speedY += 10;

		if (delta > lifeTime) {
			go = false;

			Destroy (this.gameObject);
		}
	}

}
