using UnityEngine;

/// <summary>
/// Resolution helpers. The layout is made for the 480-wide "ML" native resolution; ML_HD_RATIO
/// scales speeds for wider natives. Positions are in world units, which equal screen units: the
/// origin is bottom-left and the top-right corner is (GScreen.width, GScreen.height).
/// </summary>
public class PortingHelper {

	private static float ML_NATIVE_WIDTH = 480f;

	public static bool NATIVE_RESOLUTION;

	/// <summary>
	/// 1 on the ML layout. SetRes computes it from the native width.
	/// </summary>
	public static float ML_HD_RATIO = 1f;

	public static void SetRes(Vector2 targetRes, Vector2 nativeRes) {
		ML_HD_RATIO = nativeRes.x / ML_NATIVE_WIDTH;
		Debug.Log("[SetRes] ML_HD_RATIO -> " + ML_HD_RATIO);
	}

	public static void FixStatusBar(tk2dCamera camera) {
	}

	/// <summary>
	/// Scales the background sprite evenly so it covers the whole screen.
	/// </summary>
	public static void FitBackground(Transform background) {
		Vector3 size = background.gameObject.GetComponent<tk2dSprite>().GetBounds().size;
		float scale = Mathf.Max(GScreen.width / size.x, GScreen.height / size.y);
		background.localScale = new Vector3(scale, scale, 1f);
	}

	public static Vector3 GetCenterPos(float z) {
		return new Vector3(GScreen.width / 2f, GScreen.height / 2f, z);
	}

	/// <summary>
	/// Centred, two thirds of the way up.
	/// </summary>
	public static Vector3 GetPosForSplashLogo(float z) {
		return new Vector3(GScreen.width / 2f, GScreen.height * 2f / 3f, z);
	}

	/// <summary>
	/// Centred, a quarter of the way up.
	/// </summary>
	public static Vector3 GetPosForLoadingText(float z) {
		return new Vector3(GScreen.width / 2f, GScreen.height / 4f, z);
	}

	/// <summary>
	/// Local position under anchor_upper_right that keeps the meter inside the corner, in front of
	/// the fader so it shows over faded popups.
	/// </summary>
	public static Vector3 GetPosForCurrencyMeterUpperRight(GameObject currencyMeter) {
		return new Vector3(-GScreen.width / 5f, -GScreen.height / 20f, SpawnParams.Z_FADER - 1f);
	}

	/// <summary>
	/// The coin meter's position in the local space of anchor_middle_center, where the flying
	/// coins are parented.
	/// </summary>
	public static Vector3 GetFlyingCoinsPointUpperLeft(GameObject coinMeter) {
		Transform anchorMiddleCenter = GameUtils.FindChild(GameObject.Find(GameParams.MAIN_CAMERA_NAME), "anchor_middle_center").transform;
		Vector3 meterPos = coinMeter.transform.position;
		Vector3 anchorPos = anchorMiddleCenter.position;
		return new Vector3(meterPos.x - anchorPos.x, meterPos.y - anchorPos.y, meterPos.z - anchorPos.z);
	}
}
