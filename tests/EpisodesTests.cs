/*
 * Checks the episodes scene: which episode the camera opens on, how each level button shows
 * locked, unlocked or selected with its stars, and how taps select and start levels. It also
 * covers the arrows, the back button, and the episode-unlocked and coins popups. Each test writes
 * the save with Save, and Enter then boots the splash and loads episodes. Levels come ten to an
 * episode, so level 14 is ep_2_level_4, and the camera moves by -480 per episode.
 */
using UnityEngine;
using Xunit;
using static TestGame;

public class EpisodesTests {

	/// <summary>A new run whose save has reached LAST_UNLOCKED; the test may save more before Enter.</summary>
	private static void Save(int lastUnlocked) {
		TestGame.Reset();
		PlayerPrefs.SetInt(GameParams.LAST_LEVEL_UNLOCKED_NAME, lastUnlocked);
	}

	/// <summary>Runs the splash, then loads the episodes scene and runs its first frame; the log keeps only the episodes.</summary>
	private static void Enter() {
		EngineHost.LoadScene("splash");
		Program.Frames(1.1f);
		TestGame.Log.Clear();
		EngineHost.LoadScene("episodes");
		// One frame lets the scene's start code run, so the level buttons and popups exist before
		// the test looks.
		EngineHost.Frame();
	}

	private static GameObject Part(int episode, int level, string name) {
		// Level L of episode E is the object ep_E_level_L; FindChild then picks the named part
		// under it.
		return GameUtils.FindChild(GameObject.Find("ep_" + episode + "_level_" + level), name);
	}

	private static bool Shown(int episode, int level, string name) {
		// activeInHierarchy, so a part counts as hidden when it or any parent is inactive.
		return Part(episode, level, name).activeInHierarchy;
	}

	private static float CameraX() {
		// 0 for episode 1, -480 for episode 2, -960 for episode 3.
		return GameObject.Find("episode_camera").transform.localPosition.x;
	}

	private static void BackKey() {
		// A frame runs after the key so the scene handles it before the test checks.
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Frame();
	}

	[Fact]
	public void OpensOnTheEpisodeOfTheLastUnlockedLevelWithEachLevelLockedUnlockedOrSelectedAndItsStars() {
		// Level 14 is episode 2's fourth level, so the camera sits at -480 and ep_2_level_4 is
		// selected. Level 3, saved with 2 stars, shows two stars; level 13, saved with 3, shows
		// all three; level 15 is locked with neither stars nor number.
		Save(14);
		PlayerPrefs.SetInt(GameParams.LEVEL_STAR_NUM_PREFIX + 3, 2);
		PlayerPrefs.SetInt(GameParams.LEVEL_STAR_NUM_PREFIX + 13, 3);
		PlayerPrefs.SetInt(GameParams.GLOBAL_COINS_NAME, 1234);
		Enter();

		Assert.Equal(-480f, CameraX());
		Assert.Equal(14, GameParams.SELECTED_LEVEL);
		Assert.True(Shown(2, 4, "selected") && !Shown(2, 4, "unlocked") && Shown(2, 4, "level_num"));
		Assert.Equal("14", Part(2, 4, "num").GetComponent<tk2dTextMesh>().text);
		Assert.True(Shown(2, 3, "unlocked") && !Shown(2, 3, "selected"));
		Assert.True(Shown(2, 3, "star1_value") && Shown(2, 3, "star2_value") && Shown(2, 3, "star3_value"));
		Assert.True(Shown(1, 3, "star2_value") && !Shown(1, 3, "star3_value"));
		// The selected level shows its star row but no filled star, since none were saved for
		// level 14.
		Assert.True(Shown(2, 4, "stars") && !Shown(2, 4, "star1_value"));
		Assert.True(Shown(2, 5, "locked") && !Shown(2, 5, "stars") && !Shown(2, 5, "level_num"));
		Assert.Equal("1234", GameObject.Find("trash_currency_value").GetComponent<tk2dTextMesh>().text);
	}

	/// <summary>
	/// Level 10 is still episode 1, with no left arrow. Level 20 is the last of episode 2. Level 21
	/// opens episode 3, the last, with no right arrow.
	/// </summary>
	[Theory]
	[InlineData(10, 0f, false, true)]
	[InlineData(20, -480f, true, true)]
	[InlineData(21, -960f, true, false)]
	public void TheEpisodeShownAndItsArrowsFollowTheLastUnlockedLevel(int lastUnlocked, float cameraX, bool left, bool right) {
		Save(lastUnlocked);
		Enter();

		Assert.Equal(cameraX, CameraX());
		Assert.Equal(left, GameObject.Find("arrow_left") != null);
		Assert.Equal(right, GameObject.Find("arrow_right") != null);
	}

	[Fact]
	public void AClickSelectsAnUnlockedLevelAndAClickOnTheSelectedLevelStartsIt() {
		Save(5);
		Enter();
		// Set to ENDLESS first, so the check below shows that starting a level switches back to
		// LEVELS.
		GameState.GAMEPLAY = GameState.Gameplay.ENDLESS;

		Click("ep_1_level_3/unlocked");
		Program.Frames(0.7f);

		Assert.Equal(3, GameParams.SELECTED_LEVEL);
		Assert.True(Shown(1, 3, "selected") && Shown(1, 5, "unlocked") && !Shown(1, 5, "selected"));
		Assert.False(TestGame.Logged("[LoadLevel] levelName -> gameplay"));

		Click("ep_1_level_3/selected");
		Program.Frames(0.7f);

		Assert.True(TestGame.Logged("[LoadLevel] levelName -> gameplay"));
		Assert.Equal(GameState.Gameplay.LEVELS, GameState.GAMEPLAY);
		// CURRENT_LEVEL_NUM is one less than the level number: level 3 gives 2.
		Assert.Equal(2, GameState.CURRENT_LEVEL_NUM);
	}

	[Fact]
	public void ALockedLevelHasNothingToTapAndATapDuringAPunchIsIgnored() {
		Save(5);
		Enter();

		// Level 6 is past the last unlocked level (5), so neither of its parts takes a tap.
		Assert.False(Program.Click("ep_1_level_6/unlocked") || Program.Click("ep_1_level_6/selected"));

		// The second tap comes while the first is still animating and is dropped: level 2 stays
		// selected and nothing loads.
		Click("ep_1_level_2/unlocked");
		Click("ep_1_level_4/unlocked");
		Program.Frames(0.7f);

		Assert.Equal(2, GameParams.SELECTED_LEVEL);
		Assert.True(Shown(1, 2, "selected") && Shown(1, 4, "unlocked") && Shown(1, 5, "unlocked"));
		Assert.False(TestGame.Logged("[LoadLevel]"));
	}

	[Fact]
	public void TheArrowsSlideBetweenTheEpisodesAndTheBackButtonReturnsToTheMainMenu() {
		Save(1);
		Enter();
		// Set to CARS so the back button's switch to MAIN_MENU can be seen.
		MainMenuController.SCREEN = MainMenuController.MenuScreen.CARS;

		Click("arrow_right");
		// During the slide, the right arrow and the back button are hidden.
		Assert.Null(GameObject.Find("arrow_right"));
		Assert.Null(GameObject.Find("back_button"));
		Program.Frames(0.7f);
		Assert.Equal(-480f, CameraX());
		Assert.NotNull(GameObject.Find("arrow_left"));

		Click("arrow_right");
		Program.Frames(0.7f);
		// Episode 3 is the last, so its right arrow stays hidden.
		Assert.Equal(-960f, CameraX());
		Assert.Null(GameObject.Find("arrow_right"));

		Click("arrow_left");
		Program.Frames(0.7f);
		Assert.Equal(-480f, CameraX());

		Click("back_button");
		Assert.True(TestGame.Logged("[LoadLevel] levelName -> main_menu"));
		Assert.Equal(MainMenuController.MenuScreen.MAIN_MENU, MainMenuController.SCREEN);
	}

	[Fact]
	public void TheEpisodeTwoPopupSlidesInAndOutOnceWhileTheScreenWaits() {
		// Level 11 is episode 2's first level, so the popup comes and notified index 1 is saved.
		Save(11);
		Enter();

		GameObject popup = GameObject.Find("episode_unlocked_popup(Clone)");
		Assert.Equal("main_anchor_middle_center", popup.transform.parent.gameObject.name);
		Assert.NotNull(GameObject.Find("fader"));
		Assert.True(PersistManager.EpisodeUnlockedNotified(1));

		// A level tap and the Back key while the popup is up do nothing.
		Click("ep_2_level_1/selected");
		BackKey();
		Program.Frames(0.7f);
		Assert.Equal(0f, popup.transform.localPosition.x);
		// The popup is at x = 0 after 0.7 s and still there 1.8 s later. After 0.5 s more, the
		// popup, the fader and the button block are gone.
		Program.Frames(1.8f);
		Assert.NotNull(GameObject.Find("episode_unlocked_popup(Clone)"));
		Assert.True(EpisodeController.BUTTONS_BLOCKED);

		Program.Frames(0.5f);
		Assert.Null(GameObject.Find("episode_unlocked_popup(Clone)"));
		Assert.Null(GameObject.Find("fader"));
		Assert.False(EpisodeController.BUTTONS_BLOCKED);
		Assert.False(TestGame.Logged("[LoadLevel]"));

		// Reloading shows no popup, since the notice is already saved.
		EngineHost.LoadScene("episodes");
		EngineHost.Frame();
		Assert.Null(GameObject.Find("episode_unlocked_popup(Clone)"));
		Assert.False(EpisodeController.BUTTONS_BLOCKED);
	}

	/// <summary>RateUs has no BUTTONS_BLOCKED check, so the rate link opens even under the unlock popup.</summary>
	[Fact]
	public void TheRateButtonOpensTheRateLinkEvenWhileThePopupBlocksTheScreen() {
		Save(11);
		Enter();
		Assert.True(EpisodeController.BUTTONS_BLOCKED);

		Click("rate_button");

		Assert.Single(TestGame.Log.FindAll(line => line.Contains("[Adunion] linkTo gamescore")));
		Assert.False(TestGame.Logged("[LoadLevel]"));
	}

	[Fact]
	public void EachEpisodePopupComesOnlyOnItsFirstLevel() {
		// Episode 2's notice is marked done, so at level 21 the popup is episode 3's, saved under
		// index 2. At level 12, which is not an episode's first level, none comes and index 1
		// stays unset.
		Save(21);
		PlayerPrefs.SetInt(GameParams.EPISODE_UNLOCKED_NOTIFIED_PREFIX + 1, 1);
		Enter();
		Assert.NotNull(GameObject.Find("episode_unlocked_popup(Clone)"));
		Assert.True(PersistManager.EpisodeUnlockedNotified(2));

		Save(12);
		Enter();
		Assert.Null(GameObject.Find("episode_unlocked_popup(Clone)"));
		Assert.False(PersistManager.EpisodeUnlockedNotified(1));
	}

	[Fact]
	public void PlusOpensTheCoinsPopupOnItsFirstScreenAndClosingItGivesTheScreenBack() {
		Save(1);
		Enter();
		Transform meter = GameObject.Find("currency_meter").transform;
		Vector3 meterPos = meter.localPosition;

		Click("plus_button");

		GameObject popup = GameObject.Find("coins_popup(Clone)");
		Assert.Equal("main_anchor_middle_center", popup.transform.parent.gameObject.name);
		Assert.True(GameUtils.FindChild(popup, "screen_1").activeSelf);
		Assert.False(GameUtils.FindChild(popup, "screen_2").activeSelf);
		Assert.NotNull(GameObject.Find("fader"));
		// While the popup is up, the meter is moved to z = Z_FADER - 1; closing puts it back where
		// it was.
		Assert.Equal(SpawnParams.Z_FADER - 1f, meter.localPosition.z);

		// A level tap and the Back key under the popup load nothing.
		Click("ep_1_level_1/selected");
		BackKey();
		Program.Frames(0.7f);
		Assert.False(TestGame.Logged("[LoadLevel]"));

		Click("screen_1/back_button");

		Assert.Null(GameObject.Find("coins_popup(Clone)"));
		Assert.Null(GameObject.Find("fader"));
		Assert.Equal(meterPos, meter.localPosition);
		Assert.Equal(1f, Time.timeScale);
		// Once the popup is closed, Back works again and loads the main menu.
		BackKey();
		Assert.True(TestGame.Logged("[LoadLevel] levelName -> main_menu"));
	}
}
