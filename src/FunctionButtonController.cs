/*
 * Switches the garage action button between its select, race and buy children; each Set method
 * activates one child and hides the other two. SetBuy also writes the current car's price, read
 * from CarsGarageController's static table, into the buy label.
 */
using UnityEngine;

public class FunctionButtonController : MonoBehaviour {
	
	private GameObject select;
	private GameObject race;
	private GameObject buy;
	private tk2dTextMesh vehiclePrice;
	

	void Awake() {
		select = GameUtils.FindChild(gameObject,"select");
		race = GameUtils.FindChild(gameObject,"race");
		buy = GameUtils.FindChild(gameObject,"buy");
		vehiclePrice = GameUtils.FindChild(buy,"vehicle_price").GetComponent<tk2dTextMesh>();
	}

	public void SetSelect(){
		select.SetActive(true);
		race.SetActive(false);
		buy.SetActive(false);
	}

	public void SetRace(){
		select.SetActive(false);
		race.SetActive(true);
		buy.SetActive(false);
	}

	public void SetBuy(){
		select.SetActive(false);
		race.SetActive(false);
		buy.SetActive(true);
		
		vehiclePrice.text = CarsGarageController.HERO_CAR_INFOS[CarsGarageController.CURRENT_CARS_INDEX].Price+"";
		vehiclePrice.Commit();	
	}
}
