/*
 * When a car other than a bank car enters this trigger, while the hero is mortal and not destroyed
 * and the car is not already being destroyed, both the car and the hero are told of the crash.
 */
using UnityEngine;

public class HeroColliderController : MonoBehaviour {

	private HeroController heroController;

	void Start () {
	
		heroController = GameObject.FindGameObjectWithTag(GameParams.HERO_TAG_NAME).GetComponent<HeroController>();

	}

	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other) {
		string tag = other.gameObject.tag;

		if (tag == "car") {

			Debug.Log("[HERO_INNER_COLIDER] COLLISION CAR -> " + tag);

			CarController carController = other.gameObject.GetComponent<CarController>();

			CarType carType = carController.CarTypeValue;

			if (carType != CarType.BANK_CAR) {

				if (GameState.HERO_IMMORTAL == false && HeroController.HERO_STATE != HeroState.HERO_DESTROYED && !carController.Destroying) {
					carController.CollisionWithHero();

					heroController.CrashOccured();
				}

			}

		}

	}

}
