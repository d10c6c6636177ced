// Stand-in for the Adunion ad SDK (banners, interstitials, store links): shows no ad and prints
// what was asked.
using UnityEngine;

public enum AdunionBannerPosition {
	ADSERVER_BANNER_POSITION_BOTTOM
}

public class Adunion4Unity {

	private static readonly Adunion4Unity instance = new Adunion4Unity();

	private Adunion4Unity() {
	}

	public static Adunion4Unity Instance {
		get { return instance; }
	}

	public void closeBannerAd() {
		Debug.Log("[Adunion] closeBannerAd");
	}

	public void showBannerAd(AdunionBannerPosition position) {
		Debug.Log("[Adunion] showBannerAd " + position);
	}

	public void showInterstitialAd(string desc) {
		Debug.Log("[Adunion] showInterstitialAd " + desc);
	}

	public void linkTo(string place) {
		Debug.Log("[Adunion] linkTo " + place);
	}
}
