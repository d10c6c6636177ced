/*
 * Runs a start countdown from 5 down to 1. Each number plays a sound and a one-second punch-scale
 * animation, and iTween's oncomplete then calls CountDownDone. That method lowers the value and
 * starts the next tick, or, after the last one, tells the GameController that counting is done and
 * destroys the counter.
 */
using UnityEngine;
using System.Security.Cryptography;

public class StartCounterController : MonoBehaviour {

	private tk2dTextMesh countValue;
	private int _currentValue = 5;
	private GameController gameController;

	public int CurrentValue {
		get {
			return _currentValue;
		}
		set {
			// Setting the value also refreshes the text, so the displayed number matches the
			// stored one.
			_currentValue = value;
			this.UpdateValue();
		}
	}
    		
	void Awake() {
		this.gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		this.countValue = GameUtils.FindChild(this.gameObject, "count_value").GetComponent<tk2dTextMesh>();
		// The text mesh has to be found before UpdateValue runs, so that the starting 5 is shown.
		this.UpdateValue();
	}

	public void SetInactive() {
		this.gameObject.SetActive(false);
	}

	private void UpdateValue() {
		this.countValue.text = "" + this._currentValue;
		this.countValue.Commit();
	}
    		
	public void StartCounting() {
		this.gameObject.SetActive(true);
		this.StartCountDown();
	}

	private void StartCountDown() {
		// Values 5 to 2 play the low sound and 1 plays the high one.
		if (this._currentValue > 1) {
			MusicManager.GetInstance().PlaySound("countdown_low");
		}
		else {
			MusicManager.GetInstance().PlaySound("countdown_high");
		}
		// The "oncomplete" hook refers to CountDownDone by name, so that method has to stay public
		// and keep its name.
		iTween.PunchScale(this.gameObject, iTween.Hash("x",1.5f, "y", 1.5f, "z", 1.5f
			, "time", 1f, "easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "CountDownDone", "space", Space.Self));
	}
	
	public void CountDownDone() {
		this._currentValue--;
		// After the tick for 1, the value becomes 0, so the whole countdown lasts about five
		// seconds before CountingDone is called.
		if (this._currentValue > 0) {
			this.UpdateValue();
			this.StartCountDown();
		}
		else {
			this.gameController.CountingDone();
			Destroy(this.gameObject);
		}
	}
    
}
