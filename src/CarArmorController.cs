/*
 * Fills the armor bar for the garage's current car by clipping the progress sprite's width to
 * ArmorPoints / 10, so 7 points shows 70 percent.
 */
using UnityEngine;

public class CarArmorController : MonoBehaviour {

	private tk2dClippedSprite progressValue;

	private void Awake() {
		progressValue = GameUtils.FindChild(gameObject, "progress_value").GetComponent<tk2dClippedSprite>();
	}

	public void SetArmorPoints() {
		
		HeroCarInfo currentCarInfo = CarsGarageController.HERO_CAR_INFOS[CarsGarageController.CURRENT_CARS_INDEX];
		
		progressValue.ClipRect = new Rect(0, 0, currentCarInfo.ArmorPoints / 10f, 1);
		
	}
	
}
