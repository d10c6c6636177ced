/*
 * Shows a like prompt that slides in from the right and offers a fixed coin award. Both choices
 * report to GameController.LikeRateUsDone and destroy the panel.
 */
using UnityEngine;

public class LikeUsController : MonoBehaviour {
	private GameController gameController; 
	
	/* AWAKE */
	void Awake () { 
		gameController = GameObject.Find (GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController> ();
		
		tk2dTextMesh likeUsRewardValue = GameUtils.FindChild (gameObject, "likeus_reward_value").GetComponent<tk2dTextMesh> ();
		// The award shown is the same constant that Like adds.
		likeUsRewardValue.text = string.Empty + GameParams.LIKEUS_COIN_AWARD;
		likeUsRewardValue.Commit ();
	}
	
	/* START */
	void Start () { 
		transform.localPosition = new Vector3 (GScreen.width * 3f / 2f, 0f, SpawnParams.Z_INGAME_MENU);
		iTween.MoveTo (
			gameObject, 
			iTween.Hash ( 	"x",			0, 
			              	"time",			0.7f, 
			              	"easetype",		iTween.EaseType.easeOutQuint,
			              	"islocal",		true,
			              	"oncomplete",	"MenuOnScreen", 
			              	"space",		Space.Self));
	}
	
	/* LIKE */
	public void Like () {
		Application.OpenURL (GameParams.FAN_PAGE_LINK);
		// Only Like opens the fan page link, grants LIKEUS_COIN_AWARD and records the like; Later
		// just closes.
		PersistManager.AddGlobalTrashCurrency (GameParams.LIKEUS_COIN_AWARD);
		PersistManager.GiveGameplayLike();
		gameController.LikeRateUsDone ();
		Destroy (this.gameObject);
	}
	
	/* LATER */
	public void Later () {
		gameController.LikeRateUsDone ();
		Destroy (this.gameObject);
	}
}
