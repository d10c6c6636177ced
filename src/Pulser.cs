/*
 * Makes an object pulse by tweening its scale back and forth between its current scale and
 * pulseScale. The tween ignores the time scale and starts on Start when onStart is set. StopPulse
 * halts the tween and restores a unit scale.
 */
using UnityEngine;

public class Pulser : MonoBehaviour {

	public float pulseScale = 1.05f;
	public bool onStart = true;
	public float pulseLoopTime = 0.7f;

	void Start() {
		if (onStart) {
			Pulse ();
		}
	}

	public void Pulse() {
		// Ping-pong looping takes pulseLoopTime each way. With the defaults, one full
		// grow-and-shrink cycle lasts 1.4 s.
		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", pulseScale,
			"y", pulseScale,
			"z", pulseScale,
			"time", pulseLoopTime,
			"islocal", true,
			"looptype", iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.linear,
			"ignoretimescale", true,
			"space", Space.Self)
		);
	}
	
	public void StopPulse() {
		// iTween.Stop with only an object stops all iTweens on it, not just the pulse. Scale is
		// then forced to 1, whatever it was before pulsing.
		iTween.Stop(gameObject);
		gameObject.transform.localScale = new Vector3(1, 1, 1);
	}
}
