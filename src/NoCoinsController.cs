/*
 * Pauses the game while a no-coins popup slides in from the right. Exit restores time, tells
 * PXPaymentController the popup was dismissed, and destroys the popup.
 */
using UnityEngine;
using System;
using URandom = UnityEngine.Random;
using Object = UnityEngine.Object;

public class NoCoinsController : MonoBehaviour {

    PXPaymentController pxPaymentController;

    void Awake()
    {
        pxPaymentController = GameObject.Find (GameParams.PURCHASE_MANAGER_NAME).GetComponent<PXPaymentController> ();
    }
    // Use this for initialization
	void Start () {

		// Pause first
		Time.timeScale = 0;
		Time.fixedDeltaTime = 0;

		transform.localPosition = new Vector3(GScreen.width * 3/2, 0, SpawnParams.Z_INGAME_MENU);


		// ignoretimescale lets this slide run even though timeScale was just set to 0.
		iTween.MoveTo (gameObject, iTween.Hash("x", 0, 
			"time", 0.7f, 
			"easetype", iTween.EaseType.easeOutQuint, "islocal", true,
			"oncomplete", "MenuOnScreen",
			"ignoretimescale", true, 
			"space", Space.Self));
	}
	
    public void Exit() {

		Time.timeScale = 1;
		Time.fixedDeltaTime = GameParams.DEFAULT_FIXED_TIMESTAMP;

		pxPaymentController.MoreCoinsPopupDismissed();
		UnityEngine.Object.Destroy (gameObject);
    }
}
