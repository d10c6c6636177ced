using UnityEngine;
using static Placeholders;

public static partial class Scenes {

	/// <summary>
	/// The coins popup that the purchase manager opens: six screens (free coins, bundles, progress,
	/// success, failure, thanks for the video), their texts and their buttons, sent to the popup's root.
	/// </summary>
	private static GameObject CoinsPopupPrefab() {
		GameObject popup = Obj("coins_popup", null);
		Add<UnibillGetCoinsController>(popup);

		GameObject screen1 = Obj("screen_1", popup);
		Text("text", Button("free_coins", screen1, popup, "FreeCoins", 0f, 140f), "free coins for video");
		Text("like_value", Button("like_coins", screen1, popup, "LikeCoins"));
		Button("buy_coins", screen1, popup, "BuyCoins", 0f, -140f);
		Sprite("ads_remove_info", screen1, 300f, 30f, 0f, -220f);
		Button("back_button", screen1, popup, "Back", 0f, -300f);

		GameObject screen2 = Obj("screen_2", popup);
		for (int i = 1; i <= 3; i++) {
			GameObject bundle = Button("bundle_" + i, screen2, popup, "Bundle" + i, 0f, 240f - 120f * i);
			Text("price_value", bundle);
			Text("bundle_text", bundle);
		}
		Sprite("ads_remove_info", screen2, 300f, 30f, 0f, -220f);
		Button("back_button", screen2, popup, "Back", 0f, -300f);

		Text("progress_text", Obj("screen_3", popup));

		GameObject screen4 = Obj("screen_4", popup);
		Text("success_text", screen4);
		Button("play_button", screen4, popup, "Play", 0f, -300f);

		GameObject screen5 = Obj("screen_5", popup);
		Text("failed_text", screen5);
		Button("close_button", screen5, popup, "Exit", 0f, -300f);

		GameObject screen6 = Obj("screen_6", popup);
		Text("success_text", screen6);
		Button("close_button", screen6, popup, "Exit", 0f, -300f);

		return Prefab(popup);
	}
}
