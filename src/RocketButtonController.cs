/*
 * Handles a rocket button: firing launches a rocket through the GameController and starts a
 * cooldown, which a clipped recharge sprite shows as a bar. Update refills the bar over time, and
 * pressing during the cooldown only plays an empty-clip sound. A glow highlights the button during
 * the first tutorial and is turned off after the first shot.
 */
using UnityEngine;
using System.Security.Cryptography;

public class RocketButtonController : MonoBehaviour {

	private float rechargeBar = 1;
	private GameController gameController;
	private tk2dClippedSprite recharge;
	private bool recharging = false;
	private GameObject rocketGlow;

	void Awake() {
		this.gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		this.recharge = GameUtils.FindChild(this.gameObject, "rocket_recharge").GetComponent<tk2dClippedSprite>();
		this.rocketGlow = GameUtils.FindChild(this.gameObject, "rocket_glow");
		Debug.Log("[ROCKET_BUTTON] GameState.TUTORIAL_ACTIVE -> " + GameState.TUTORIAL_ACTIVE + " | GameState.TUTORIAL_NUM -> " + GameState.TUTORIAL_NUM);
		this.rocketGlow.SetActive(false);
	}

	public void ShowGlow() {
		this.rocketGlow.SetActive(true);
	}

	public void HideButton() {
		this.gameObject.SetActive(false);
	}

	public void ShowButton() {
		this.gameObject.SetActive(true);
		if (GameState.TUTORIAL_ACTIVE && GameState.TUTORIAL_NUM == 1) {
			this.rocketGlow.SetActive(true);
		}
		else {
			this.rocketGlow.SetActive(false);
		}
	}

	/// <summary>
	/// While recharging the press is refused, so a rocket can only be fired after Update has reset
	/// the recharge flag.
	/// </summary>
	public void Fire() {
		if (!this.recharging) {
			this.gameController.LaunchRocket();
			this.RocketRecharging();
			rocketGlow.SetActive(false);
		}
		else {
			MusicManager.GetInstance().PlaySound("emptyclip");
		}
	}

	private void RocketRecharging() {
		// The bar restarts at 0.1 rather than 0, so a sliver of the sprite stays visible right
		// after firing.
		this.rechargeBar = 0.1f;
		this.recharge.ClipRect = new Rect(0, 0, 1, this.rechargeBar);
		this.recharging = true;
	}

	private float refreshDelta;

	void Update() {
		if (this.recharging) {
			this.refreshDelta += Time.deltaTime;
			// The delta is reset to zero, not reduced by 0.01, so the bar moves at most one step
			// per frame. Going from 0.1 to 0.65 takes about 184 steps of 0.003, which is about 3 s
			// at 60 fps and longer at lower frame rates.
			if (this.refreshDelta > 0.01f) {
				this.refreshDelta = 0;
				this.rechargeBar += 0.003f;
				this.recharge.ClipRect = new Rect(0, 0, 1, this.rechargeBar);
				// The bar stops at 0.65 and then jumps to full (1), which ends the cooldown.
				if (this.rechargeBar >= 0.65) {
					this.rechargeBar = 1;
					this.recharging = false;
					this.recharge.ClipRect = new Rect(0, 0, 1, this.rechargeBar);
				}
			}
		}
	}

}
