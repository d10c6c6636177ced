/*
 * Shows or hides a bottom banner ad through Adunion4Unity, and does nothing when
 * GameParams.BANNER_ENABLED is false; Init only makes that check and returns.
 */
using UnityEngine;

public class BannerManager : MonoBehaviour {

    private static string ADMOB_PUBLISHER_ID = "YOUR_ADMOB_PUBLISHER_ID";
    
    public static void Init(){
        if (!GameParams.BANNER_ENABLED){
            return;
        }
    }

    public static void HideBanner(bool shouldHide) {
        if (!GameParams.BANNER_ENABLED){
            return;
        }
        // True closes the banner, and false shows it anchored at the bottom of the screen.
        if (shouldHide) {
            Adunion4Unity.Instance.closeBannerAd();
            Debug.Log ("Banner HIDE");
        } else {
            Adunion4Unity.Instance.showBannerAd(AdunionBannerPosition.ADSERVER_BANNER_POSITION_BOTTOM);
            Debug.Log ("Banner SHOW");
        }
        
    }
}
