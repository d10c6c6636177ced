// Stand-in for the Vungle video-ad SDK: it always has a video, and playing it prints what was
// asked and reports the video watched to its end at once, so the game's reward path runs.
using UnityEngine;

public static class VungleAndroid {

	public static void init(string appId) {
		Debug.Log("[Vungle] init " + appId);
	}

	public static void playModalAd() {
		Debug.Log("[Vungle] playModalAd (watched to the end)");
		VungleAndroidManager.AdEnded();
	}

	public static bool isVideoAvailable() {
		return true;
	}
}

public static class VungleAndroidManager {

	public static event System.Action onAdEndEvent;

	static VungleAndroidManager() {
		EngineHost.Resetting += () => onAdEndEvent = null;
	}

	internal static void AdEnded() {
		if (onAdEndEvent != null) {
			onAdEndEvent();
		}
	}
}
