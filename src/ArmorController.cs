/*
 * Builds the row of armor icons for the selected hero car and keeps it in step with the shared
 * armor count in GameState. Awake keeps as many of the ten child icons as the car's ArmorPoints
 * and destroys the rest. UpdateArmor hides icons beyond CURRENT_ARMOR, and FillupArmor resets that
 * count to HERO_MAX_ARMOR and shows every hidden icon again.
 */
using UnityEngine;

public class ArmorController : MonoBehaviour
{
	private GameObject[] armorItems;
	
	void Awake() {
		HeroCarInfo heroCarInfo = CarsGarageController.HERO_CAR_INFOS[GameParams.SELECTED_CAR];
		int maxArmorPoints = heroCarInfo.ArmorPoints;
		
		armorItems = new GameObject[maxArmorPoints];
		
		// Children are named armor1 to armor10. With ArmorPoints 4, armor1 to armor4 fill slots 0
		// to 3 and armor5 to armor10 are destroyed.
		for (int i=1; i<=10; i++) {
			GameObject armor = GameUtils.FindChild(gameObject, "armor" + i);
			if (i <= maxArmorPoints) {
				armor.SetActive(true);
				armorItems[i-1] = armor;
			}
			else
				Destroy(armor);
		}
	}
	
	public void UpdateArmor() {
		for (int i=0; i<armorItems.Length; i++) {
			// Indices are zero-based, so with CURRENT_ARMOR 3 the icons at 3 and above vanish. The
			// armorActive check keeps an icon that is already hidden from replaying its animation.
			if (i > GameState.CURRENT_ARMOR - 1) {
				GameObject armorValue = GameUtils.FindChild(armorItems[i], "armor_value");
				ArmorValueController armorValueController = armorValue.GetComponent<ArmorValueController>();
				if (armorValueController.armorActive) {
					armorValueController.Vanish();
					armorValueController.armorActive = false;
				}
			}
		}
	}
	
	public void FillupArmor() {
		GameState.CURRENT_ARMOR = GameState.HERO_MAX_ARMOR;
		for (int i=0; i<armorItems.Length; i++) {
				GameObject armorValue = GameUtils.FindChild(armorItems[i], "armor_value");
				ArmorValueController armorValueController = armorValue.GetComponent<ArmorValueController>();
				if (!armorValueController.armorActive) {
					armorValueController.Activate();
				}
		}
		
	}
}
