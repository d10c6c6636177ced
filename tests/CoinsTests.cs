/*
 * Drives the coins popup through the menu and episodes scenes by clicking named objects, then
 * checks the saved balance, the screen shown, the time scale and the logged ad, billing and
 * analytics calls. Each test starts from OpenMenu, which sets up a run through MenuTest and lets
 * 1.6 s of frames pass so the menu and its meter are in place. AssertScreen and AssertClosed check
 * the popup's state after clicks. A purchase is paid only after Unibiller.PayNextPurchaseForTest,
 * so tests that skip it see the cancelled path.
 */
using UnityEngine;
using Xunit;
using static TestGame;
using static MenuTest;

/// <summary>
/// The coins popup as the player reaches it: the "+" on the currency meter or a short balance in the
/// garage opens it; free coins for a video or a like, bundles through the billing stand-in (unpaid
/// unless the test pays), and the banner and interstitial asks around them.
/// </summary>
public class CoinsTests {

	/// <summary>A new run past its first play, on the main menu with its meter shown.</summary>
	private static void OpenMenu(int coins, int launches = 1) {
		// Only the launch count varies between tests, so the ad tests can start from a later
		// launch.
		MenuTest.OpenMenu(coins, 1, false, launches);
		Program.Frames(1.6f);
	}

	private static int SavedCoins() {
		return PlayerPrefs.GetInt(GameParams.GLOBAL_COINS_NAME);
	}

	private static void AssertScreen(int screen) {
		// The popup has six screens and exactly one is expected active: AssertScreen(4) wants
		// screen_4 shown and screen_1 to screen_6 otherwise hidden.
		for (int i = 1; i <= 6; i++) {
			Assert.Equal(i == screen, Shown("screen_" + i));
		}
	}

	/// <summary>
	/// Closing must undo what opening did: the popup and fader are gone, and the time scale and
	/// fixed step are back at 1 and 0.02 after opening set both to 0.
	/// </summary>
	private static void AssertClosed() {
		Assert.False(Shown("coins_popup(Clone)"));
		Assert.False(Shown("fader"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime);
	}

	[Fact]
	public void PlusOnTheMeterOpensOnePopupOnItsFirstScreenWithTimeStoppedAndClosingItGoesBackToTheMenuOrEpisodes() {
		OpenMenu(400);

		// The second click finds the popup already open, so there is still only one
		// UnibillGetCoinsController under the middle anchor.
		Click("plus_button");
		Click("plus_button");
		Assert.Single(GameObject.Find("main_anchor_middle_center").GetComponentsInChildren<UnibillGetCoinsController>());
		AssertScreen(1);
		Assert.Equal("300", TextOf("like_value"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, Time.fixedDeltaTime);
		Assert.True(Shown("fader"));
		Assert.Equal(MainMenuController.MenuScreen.MORE_COINS_POPUP, MainMenuController.SCREEN);
		// After 0.7 s the popup has slid in to x = 0.
		Program.Frames(0.7f);
		Assert.Equal(0f, GameObject.Find("coins_popup(Clone)").transform.localPosition.x);
		// Neither the Escape key nor the garage button gets past the open popup, so the menu
		// screen stays MORE_COINS_POPUP.
		EngineHost.KeyDown(KeyCode.Escape);
		Click("garage_button");
		Assert.Equal(MainMenuController.MenuScreen.MORE_COINS_POPUP, MainMenuController.SCREEN);

		Click("screen_1/back_button");
		AssertClosed();
		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU, MainMenuController.SCREEN);
		Assert.False(MainMenuController.BUTTONS_BLOCKED);

		// The same popup opens over the episodes scene, where it blocks EpisodeController's
		// buttons; screen 2's back button returns to screen 1 instead of closing.
		Click("1_race_button");
		Assert.Equal("episodes", Application.loadedLevelName);
		Click("plus_button");
		AssertScreen(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(EpisodeController.BUTTONS_BLOCKED);
		Click("buy_coins");
		AssertScreen(2);
		Click("screen_2/back_button");
		AssertScreen(1);
		Click("screen_1/back_button");
		AssertClosed();
		Assert.False(EpisodeController.BUTTONS_BLOCKED);
		Assert.Equal("episodes", Application.loadedLevelName);
	}

	[Fact]
	public void AVideoWatchedToItsEndAdds150SavedShownOnTheThanksScreenAndCountedUpOnTheMeter() {
		OpenMenu(400);
		Click("1_race_button");
		Click("plus_button");

		Click("free_coins");
		Assert.True(TestGame.Logged("[Vungle] playModalAd"));
		Assert.True(TestGame.Logged("[GA] Design.NewEvent " + AnalyticsParams.DSGN_VIDEO_WATCH));
		// 400 saved plus 150 for the video gives 550, saved before the meter has finished
		// counting.
		Assert.Equal(550, SavedCoins());
		AssertScreen(6);
		Assert.Equal("Tanks for watching ! You have 150 more coins !", TextOf("success_text"));
		// 0.1 s in, the meter is between the old and new balance (401 to 549); 0.6 s later it
		// shows 550.
		Program.Frames(0.1f);
		int counting = int.Parse(TextOf("trash_currency_value"));
		Assert.InRange(counting, 401, 549);
		Program.Frames(0.6f);
		Assert.Equal("550", TextOf("trash_currency_value"));

		Click("screen_6/close_button");
		AssertClosed();
	}

	[Fact]
	public void ALikeOpensTheFanPageAdds300AndLeavesTheLikeButtonFadedAndDeadForGood() {
		OpenMenu(400);
		Click("plus_button");

		Click("like_coins");
		Assert.True(TestGame.Logged("[Application] OpenURL " + GameParams.FAN_PAGE_LINK));
		Assert.Equal(700, SavedCoins());
		// The like pays once: 400 + 300 = 700. After that like_coins takes no click, so the
		// balance stays at 700.
		Assert.True(PersistManager.IsLikeGiven());
		Assert.False(Program.Click("like_coins"));
		Assert.Equal(700, SavedCoins());
		Program.Frames(0.6f);
		Assert.Equal("700", TextOf("trash_currency_value"));

		Click("screen_1/back_button");
		Click("plus_button");
		AssertScreen(1);
		// Reopened, the like value is drawn at alpha 100/255 (compared to 3 decimals) and still
		// takes no click.
		Assert.Equal(100f / 255f, GameObject.Find("like_value").GetComponent<tk2dTextMesh>().color.a, 3);
		Assert.False(Program.Click("like_coins"));
		Assert.Equal(700, SavedCoins());
	}

	[Fact]
	public void EachBundleAnswersUnpaidSoThePopupSaysNoPurchaseWasMadeAndAddsNothing() {
		OpenMenu(400);

		// Without PayNextPurchaseForTest every bundle is cancelled: screen 5 shows the failed
		// text, and there are no coins, no purchase flag and no banner closed.
		for (int bundle = 1; bundle <= 3; bundle++) {
			Click("plus_button");
			Click("buy_coins");
			Click("bundle_" + bundle);
			AssertScreen(5);
			Assert.Equal("Transaction cancelled, no purchase was made.", TextOf("failed_text"));
			Click("screen_5/close_button");
			AssertClosed();
		}
		Assert.True(TestGame.Logged("[OnPurchaseCancelled] Purchase cancelled: " + UnibillPurchaseManager.BUNDLE_3_ID));
		Assert.Equal(400, SavedCoins());
		Assert.False(PersistManager.IsAnyPurchaseDone());
		Assert.False(TestGame.Logged("closeBannerAd"));
	}

	[Fact]
	public void APaidBundleAddsItsCoinsSavesThePurchaseAndStopsBannersAndInterstitials() {
		OpenMenu(400);
		// Coins per bundle. The running balance is 3400, 11400 and 23400 after the three
		// purchases.
		int[] coins = { 3000, 8000, 12000 };
		int balance = 400;

		for (int bundle = 1; bundle <= 3; bundle++) {
			Click("plus_button");
			// The ads-removal note shows only while no purchase has been made, which here means
			// before bundle 1.
			Assert.Equal(bundle == 1, Shown("ads_remove_info"));
			Click("buy_coins");
			Unibiller.PayNextPurchaseForTest();
			Click("bundle_" + bundle);
			balance += coins[bundle - 1];
			AssertScreen(4);
			Assert.Equal("Congratulations! You have " + coins[bundle - 1] + " more coins!", TextOf("success_text"));
			Assert.Equal(balance, SavedCoins());
			Assert.True(TestGame.Logged("[GA] Business.NewEvent bundle_" + bundle + " USD"));
			Click("play_button");
			AssertClosed();
			Program.Frames(0.6f);
			Assert.Equal("" + balance, TextOf("trash_currency_value"));
		}
		Assert.True(PersistManager.IsAnyPurchaseDone());
		// Banners are closed once, at the first purchase, and not again for the later ones.
		Assert.Single(TestGame.Log.FindAll(line => line.Contains("[Adunion] closeBannerAd")));
		Assert.False(GameParams.BANNER_ENABLED || GameParams.INTERSTITIAL_ENABLED);
	}

	[Fact]
	public void TheMenuShowsTheBannerAndFromTheSecondLaunchAsksForAnInterstitialOnItsFirstAndEveryThirdOpening() {
		OpenMenu(400);
		Assert.True(TestGame.Logged("[Adunion] showBannerAd"));
		Assert.False(TestGame.Logged("showInterstitialAd"));

		// From the second launch, the first opening asks for an interstitial, the second and third
		// do not, and the fourth does again.
		OpenMenu(400, 2);
		Assert.True(TestGame.Logged("[Adunion] showBannerAd"));
		Assert.True(TestGame.Logged("[Adunion] showInterstitialAd gamestart"));
		for (int opening = 2; opening <= 4; opening++) {
			TestGame.Log.Clear();
			EngineHost.LoadScene("main_menu");
			Program.Frames(0.7f);
			Assert.Equal(opening == 4, TestGame.Logged("showInterstitialAd gamestart"));
		}

		// Opened on the garage, no banner is shown.
		TestGame.Log.Clear();
		// Set before loading, so the menu opens on the garage.
		MainMenuController.SCREEN = MainMenuController.MenuScreen.CARS;
		EngineHost.LoadScene("main_menu");
		Program.Frames(0.7f);
		Assert.False(TestGame.Logged("showBannerAd"));
	}

	[Fact]
	public void AfterAPurchaseNoBannerOrInterstitialIsAskedForNowNorOnTheNextStart() {
		OpenMenu(400, 5);
		Click("plus_button");
		Click("buy_coins");
		Unibiller.PayNextPurchaseForTest();
		Click("bundle_1");
		Click("play_button");
		// Cleared so the checks below see only what follows the purchase: a race and back, with no
		// ad call.
		TestGame.Log.Clear();

		Click("1_race_button");
		Click("back_button");
		Program.Frames(1f);
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.False(TestGame.Logged("[Adunion]"));

		Assert.True(PersistManager.IsAnyPurchaseDone());
		// The purchase flag and game count are written again after Reset, so the next start from
		// the splash reads them from the save. With InterstitialManager.CB_COUNTER_FOR_MENU at 10,
		// no Adunion call is logged on the way to the main menu.
		TestGame.Reset();
		InterstitialManager.CB_COUNTER_FOR_MENU = 10;
		PlayerPrefs.SetInt(GameParams.ANY_PURCHASE_DONE_NAME, 1);
		PlayerPrefs.SetInt(PersistManager.GAME_COUNT_NAME, 5);
		EngineHost.LoadScene("splash");
		Program.Frames(2f);
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.False(TestGame.Logged("[Adunion]"));
	}

	[Fact]
	public void GarageShortOfCoinsOpensThePopupAndAfterClosingOrBuyingCoinsTheGarageGoesOn() {
		OpenMenu(400);
		Click("garage_button");
		Program.Frames(0.7f);
		// arrow_right moves to a car the 400 coins don't cover, so function_button opens the popup
		// instead of buying.
		Click("arrow_right");

		Click("function_button");
		AssertScreen(1);
		Click("screen_1/back_button");
		AssertClosed();
		// Closing leaves the garage camera where it was, at x = -480.
		Assert.Equal(-480f, GameObject.Find(GameParams.MENU_CAMERA_NAME).transform.localPosition.x);

		Click("function_button");
		Click("buy_coins");
		Unibiller.PayNextPurchaseForTest();
		Click("bundle_1");
		// Bundle 1 raises 400 to 3400. The next function_button buys shop_hero_2 and leaves 400,
		// so that car costs 3000.
		Click("play_button");
		Click("function_button");
		Assert.True(PersistManager.IsCarBought("shop_hero_2"));
		Assert.Equal(400, SavedCoins());
	}

	[Fact]
	public void WithoutVideoOrBillerThePopupSaysSoAndWithTheLikeAlsoGivenItOpensOnTheBundlesThatBackCloses() {
		OpenMenu(400);
		// Set before the popup opens. The popup shows the video-unavailable text, free_coins takes
		// no click, and a bundle fails at once with no purchase callback logged.
		GameParams.VIDEOAD_ENABLED = false;
		UnibillPurchaseManager.BILLER_READY = false;

		Click("plus_button");
		Assert.Equal("free coins for video unavailable", TextOf("text"));
		Assert.False(Program.Click("free_coins"));
		Click("buy_coins");
		Click("bundle_1");
		AssertScreen(5);
		Assert.Equal("Someting went wrong. Please try again later.", TextOf("failed_text"));
		Assert.False(TestGame.Logged("[OnPurchase"));
		Click("screen_5/close_button");
		Assert.Equal(400, SavedCoins());

		// With the like also given, nothing free is left. The popup opens straight on screen 2,
		// and its back button closes the popup instead of going to screen 1.
		PlayerPrefs.SetInt(GameParams.LIKE_GIVEN_NAME, 1);
		Click("plus_button");
		AssertScreen(2);
		Click("screen_2/back_button");
		AssertClosed();
		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU, MainMenuController.SCREEN);
	}
}
