/*
 * Drops a rocket onto the enemy given in EnemyTransform. After a 0.5-second wait, it is placed at
 * the enemy's x, half the screen height and the rocket depth, at full rocket scale. It then
 * shrinks to 0.3 over ROCKET_DOWN_TIME. When the shrink ends, the enemy is killed and
 * GameController is told. If the enemy is gone at any of these steps, the rocket destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RocketDownController : MonoBehaviour
{
	private Transform _enemyTransform;
	
	public Transform EnemyTransform
	{
		get { return _enemyTransform; }
		// Setting a target also switches tracking on, so from the next frame Update starts closing
		// the vertical gap.
		set {
			_enemyTransform = value; 
			track = true;
		}
	}
	
	private bool track = false;

	void Awake() {

	}

	void Start() {
		StartCoroutine(FlyDownTimer());
	}

	IEnumerator FlyDownTimer() {
		yield return new WaitForSeconds(0.5f);
		// The enemy can be destroyed during the wait; Unity's == null comparison is also true for
		// destroyed objects.
		if (_enemyTransform == null) {
			RocketMissed();
			yield break;
		}
		transform.localPosition = new Vector3(_enemyTransform.position.x,
		                                      GScreen.height / 2f,
		                                      SpawnParams.Z_ROCKET_VALUE);
		transform.localScale = new Vector3(RocketController.ROCKET_SCALE,
		                                   RocketController.ROCKET_SCALE,
		                                   RocketController.ROCKET_SCALE);
		FlyDown();
	}
	
	void FlyDown() {
		if (_enemyTransform != null)
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0.3f,
		                                       "y", 0.3f,
		                                       "z", 0.3f,
		                                        "time", RocketController.ROCKET_DOWN_TIME,
		                                        "easetype", iTween.EaseType.easeOutCirc,
		                                        "islocal", true,
		                                        "oncomplete", "FlyDownDone",
		                                        "space", Space.Self));
	    else
			RocketMissed();
	}
	
	void FlyDownDone() {
		if (_enemyTransform != null) {
			CarController enemy = _enemyTransform.gameObject.GetComponent<CarController>();
			enemy.MafiaCarKilled();			
			enemy.ExplodeAndDie();
			
			// Unity destroys the object at the end of the frame, so the code below still runs.
			Destroy(gameObject);
			
			GameController gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
			// During tutorial 1, the kill goes to the tutorial flow instead of
			// GameController.MafiaCarKilled.
			if (GameState.TUTORIAL_ACTIVE && GameState.TUTORIAL_NUM == 1) { // mafia car tutorial
				gameController.ShowStartLevelMenuAfterTutorial(GameState.TUTORIAL_NUM);
				
			}
			
			else {
				Debug.Log("[FlyDownDone] GameState.MAFIA_CAR_KILLED -> " + GameState.MAFIA_CAR_KILLED );
				gameController.MafiaCarKilled();
			}
			
		}
		else
			RocketMissed();
	}
	
	void RocketMissed() {
		Destroy(gameObject);
	}
	
	void Update() {
		if (track) {
			if (_enemyTransform != null) {
				// Speed is ten times the vertical gap per second. At 50 units above the enemy it
				// moves down at 500 units per second, then slows as the gap closes. A negative gap
				// moves the rocket up.
				float distY = transform.position.y - _enemyTransform.position.y;
				transform.Translate(Vector3.down * Time.deltaTime * distY * 10f, Space.Self);
			}
			else
				track = false;
		}
	}
}
