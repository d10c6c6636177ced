using UnityEngine;

/// <summary>
/// Bank car tutorial popup (tutorial 2). Its "ok_button" child stays hidden until GameController
/// calls ShowButton; the button's click calls Continue, which ends the tutorial freeze.
/// </summary>
public class BankCarTutorialController : MonoBehaviour {

	private GameObject okButton;

	void Awake() {
		okButton = GameUtils.FindChild(gameObject, "ok_button");
		okButton.SetActive(false);
	}

	public void ShowButton() {
		okButton.SetActive(true);
	}

	/// <summary>
	/// GameController.DestroyBankCarTutorial also destroys this popup.
	/// </summary>
	public void Continue() {
		GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>().DestroyBankCarTutorial();
	}
}
