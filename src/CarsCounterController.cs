using UnityEngine;

public class CarsCounterController : MonoBehaviour {

	private tk2dTextMesh carsNumCounter;

	/// <summary>
	/// Counts cars not yet equipped whose price the current coins cover; hides the badge when none
	/// are affordable.
	/// </summary>
	public void SetCarsCounter() {

		int num = 0;
		int coins = PersistManager.GetGlobalTrashCurrency();
		foreach (HeroCarInfo info in CarsGarageController.HERO_CAR_INFOS) {
			// A price equal to the coin balance counts as affordable.
			if (!info.Equipped && coins >= info.Price) {
				num++;
			}
		}
		
		if (num == 0) {

			gameObject.SetActive(false);

		} else {

			carsNumCounter = GameUtils.FindChild(gameObject, "cars_counter_num").GetComponent<tk2dTextMesh>();

			carsNumCounter.text = "" + num;
			carsNumCounter.Commit();

		}

	}

	/// <summary>
	/// Hides the badge; SetCarsCounter never turns it back on, even once num is above zero.
	/// </summary>
	public void Reset() {
		gameObject.SetActive(false);
	}

}
