using UnityEngine;

/// <summary>
/// Opens the game's Facebook fan page when Facebook is switched on.
/// </summary>
public class FacebookController {

	public static void LikeUsStatic() {
		if (GameParams.FACEBOOK_ENABLED) {
			Application.OpenURL(GameParams.FAN_PAGE_LINK);
		}
	}
}
