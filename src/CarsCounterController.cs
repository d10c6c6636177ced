using UnityEngine;

public class CarsCounterController : MonoBehaviour {

	private tk2dTextMesh carsNumCounter;

	/// <summary>
	/// Counts cars not yet equipped whose price the current coins cover; hides the badge when none
	/// are affordable.
	/// </summary>
	public void SetCarsCounter() {

		int affordableCars = 0;
		int coins = PersistManager.GetGlobalTrashCurrency();
		foreach (HeroCarInfo info in CarsGarageController.HERO_CAR_INFOS) {
			// A price equal to the coin balance counts as affordable.
			if (!info.Equipped && coins >= info.Price) {
				affordableCars++;
			}
		}
		
		if (affordableCars == 0) {

			gameObject.SetActive(false);

		} else {

			carsNumCounter = GameUtils.FindChild(gameObject, "cars_counter_num").GetComponent<tk2dTextMesh>();

			carsNumCounter.text = "" + affordableCars;
			carsNumCounter.Commit();

		}

	}

	/// <summary>
	/// Hides the badge; SetCarsCounter never turns it back on, even once affordableCars is above zero.
	/// </summary>
	public void Reset() {
		gameObject.SetActive(false);
	}

}
