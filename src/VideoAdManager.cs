using UnityEngine;
using System;

public class VideoAdManager : MonoBehaviour {

    private static string VUNGLE_APP_ID = "YOUR_VUNGLE_APP_ID";
    
    public static void Init(){

        if (!GameParams.VIDEOAD_ENABLED){
            return;
        }
        //ID for Android app, passed as a String 
#if UNITY_ANDROID
        Debug.Log("[VideoAdManager] About to init video");
        VungleAndroid.init(VUNGLE_APP_ID);
        Debug.Log("[VideoAdManager] Video initialized.");
#endif
    }

    public static void PlayVideoAd(){
        if (!GameParams.VIDEOAD_ENABLED){
            return;
        }

#if UNITY_ANDROID
        Debug.Log("[VideoAdManager] about to invoke playIncentivizedAd");
        VungleAndroid.playModalAd();
        Debug.Log("[VideoAdManager] playIncentivizedAd invoked.");
#endif

    }

    public static bool IsVideoAvailable(){

        if (!GameParams.VIDEOAD_ENABLED){
            return false;
        }

        bool isAvailable = false;
#if UNITY_ANDROID
        isAvailable = VungleAndroid.isVideoAvailable();
#endif
        Debug.Log("[VideoAdManager] IsVideoAvailable:"+isAvailable);
        return isAvailable;
    }
}
