/*
 * Both methods log the call and ask InterstitialManager to show more apps.
 */
using UnityEngine;

public class MoreGamesController : MonoBehaviour {

    public void GoToMoreGames() {
		Debug.Log ("GoToMoreGames invoked");
		InterstitialManager.ShowMoreApps();
    }

	public static void GoToMoreGamesStatic() {
		Debug.Log ("GoToMoreGames invoked");
		InterstitialManager.ShowMoreApps();
	}
}
