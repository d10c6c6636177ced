using UnityEngine;

/// <summary>
/// Steering lesson of tutorial 0, on level index 0. GameController reports each touch on the left
/// or right half of the screen. Once the player has turned both ways, in any order, the lesson ends
/// and the start-level menu opens.
/// </summary>
public class GameTutorialController : MonoBehaviour {

	private bool turnedLeft = false;
	private bool turnedRight = false;

	public void TurnedLeft() {
		turnedLeft = true;
		Debug.Log("[TurnedLeft] turnedLeft -> " + turnedLeft);
		CheckTutorialDone();
	}

	public void TurnedRight() {
		turnedRight = true;
		Debug.Log("[TurnedRight] turnedRight -> " + turnedRight);
		CheckTutorialDone();
	}

	/// <summary>
	/// Nothing else ends tutorial 0. TUTORIAL_ACTIVE is cleared first, so the level can complete and
	/// touches no longer reach this destroyed tutorial.
	/// </summary>
	private void CheckTutorialDone() {
		if (!turnedLeft || !turnedRight) {
			return;
		}

		GameState.TUTORIAL_ACTIVE = false;
		PlayerFlowManager.FlowTutorialDone(0);

		Destroy(gameObject);

		GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>().ShowStartLevelMenuFromTutorial0();
	}
}
