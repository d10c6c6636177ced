/*
 * Fills the speed bar for the garage's current car by clipping the progress sprite's width to
 * MaxSpeedPoints / 10, so 4 points shows 40 percent.
 */
using UnityEngine;

public class CarSpeedController : MonoBehaviour {

	private tk2dClippedSprite progressValue;

	private void Awake() {
		progressValue = GameUtils.FindChild(gameObject, "progress_value").GetComponent<tk2dClippedSprite>();
	}

	public void SetSpeedPoints() {

		HeroCarInfo currentCarInfo = CarsGarageController.HERO_CAR_INFOS[CarsGarageController.CURRENT_CARS_INDEX];

		progressValue.ClipRect = new Rect(0, 0, currentCarInfo.MaxSpeedPoints / 10f, 1);

	}

}
