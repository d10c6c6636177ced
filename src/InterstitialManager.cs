/*
 * Static helpers that show interstitial ads and a more-games link through Adunion4Unity. Both show
 * paths return early when interstitials are disabled or GameParams.GAME_COUNT is at most
 * MIN_GAME_COUNT.
 */
using UnityEngine;

public class InterstitialManager : MonoBehaviour {

	private static string APP_ID = "YOUR_APP_ID";
	private static string APP_SIGNATURE = "YOUR_APP_SIGNATURE";

	public static int CB_COUNTER = -5;
	public static int SHOW_CB_THRESHOLD = 20;
	public static int CB_COUNTER_FOR_MENU = 10;
	public static int SHOW_CB_THRESHOLD_FOR_MENU = 3;

    private static string INTERSITIAL_NAME = "or";
	public static int MIN_GAME_COUNT = 1;

	public static void Init(){

        if (!GameParams.INTERSTITIAL_ENABLED){
            return;
        }        
    }

	public static void ShowInterstial(string intersitialDesc) {
        if (!GameParams.INTERSTITIAL_ENABLED){
            return;
        }

		if (GameParams.GAME_COUNT <= MIN_GAME_COUNT) {
			return;
		}

        Adunion4Unity.Instance.showInterstitialAd (intersitialDesc);
	}

	public static void ShowInterstialSometimesForMenu(string intersitialDesc) {
		if (!GameParams.INTERSTITIAL_ENABLED){
			return;
		}

		if (GameParams.GAME_COUNT <= MIN_GAME_COUNT) {
			return;
		}

		// Shows an ad on every third eligible call. The counter starts at 10, so the first call
		// shows one at once; it then resets to 0 and reaches 3 again after three more calls.
		CB_COUNTER_FOR_MENU++;
		if (CB_COUNTER_FOR_MENU >= SHOW_CB_THRESHOLD_FOR_MENU) {
			Adunion4Unity.Instance.showInterstitialAd (intersitialDesc);
			CB_COUNTER_FOR_MENU = 0;
		}
	}


    public static void ShowMoreApps(){
        Adunion4Unity.Instance.linkTo("moregame");
    }


}
