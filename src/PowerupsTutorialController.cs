/*
 * Shows any combination of three power-up tutorial panels (goggles, magnet and anti-radar), which
 * it finds as named children.
 */
using UnityEngine;

public class PowerupsTutorialController : MonoBehaviour {
	private GameObject goggles;
	private GameObject magnet;
	private GameObject antiRadar;

	///////////////////////////////////////////////////////
	////////////////// MONO BEHAVIOUR METHODS
	///////////////////////////////////////////////////////
	void Awake() {
		goggles = GameUtils.FindChild(gameObject, "goggles");
		magnet = GameUtils.FindChild(gameObject, "magnet");
		antiRadar = GameUtils.FindChild(gameObject, "antiradar");
		
		// All three panels start hidden, so only the ones passed to ShowTutorialParts appear. That
		// call must come after Awake, or the fields are still null.
		goggles.SetActive(false);
		magnet.SetActive(false);
		antiRadar.SetActive(false);
	}

	///////////////////////////////////////////////////////
	////////////////// PUBLIC METHODS
	///////////////////////////////////////////////////////
	public void ShowTutorialParts(bool showGoggles, bool showMagnet, bool showAntiRadar) {
		goggles.SetActive(showGoggles);
		magnet.SetActive(showMagnet);
		antiRadar.SetActive(showAntiRadar);
	}
}
