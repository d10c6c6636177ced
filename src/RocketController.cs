/*
 * Animates a rocket rising off the screen. Start begins the flight: each frame it moves up in
 * local space at 1000 units per second, while iTween scales it to ROCKET_SCALE over ROCKET_UP_TIME
 * and punches its z rotation. When the scale tween completes, the object is deactivated.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RocketController : MonoBehaviour
{
	/// <summary>
	/// These public statics are also read by RocketDownController for its starting scale and
	/// descent time.
	/// </summary>
	public static float ROCKET_SCALE = 8f;
	public static float ROCKET_UP_TIME = 1.0f;
	public static float ROCKET_DOWN_TIME = 0.5f;
	
	private int _laneNum;
	
	private bool doFly = false;

	public int LaneNum
	{
		get { return _laneNum; }
		set { _laneNum = value; }
	}

	void Start() {
		FlyUp();
		
		transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
	}

	void Update() {
		if (doFly)
			transform.Translate(Vector3.up * Time.deltaTime * 1000f, Space.Self);
	}

	void FlyUp() {
		doFly = true;
		iTween.ScaleTo(gameObject, iTween.Hash("x", ROCKET_SCALE,
		                                       "y", ROCKET_SCALE,
		                                       "z", ROCKET_SCALE,
		                                        "time", ROCKET_UP_TIME,
		                                        "easetype", iTween.EaseType.easeInCirc,
		                                        "islocal", true,
		                                       "oncomplete", "FlyUpDone",
		                                       "space", Space.Self
		                                        ));
		// This 2-second wobble outlasts the 1-second scale tween, so the object is deactivated
		// before the wobble finishes.
		iTween.PunchRotation(gameObject, iTween.Hash("z", 40,
		                                             "time", 2f,
		                                             "easetype", iTween.EaseType.easeInCirc,
		                                             "islocal", true,
		                                             "space", Space.Self));
	}
	
	/// <summary>
	/// iTween calls this by name; stopping the movement and deactivating the object end the rise.
	/// </summary>
	void FlyUpDone() {
		doFly = false;
		gameObject.SetActive(false);
	}
}
