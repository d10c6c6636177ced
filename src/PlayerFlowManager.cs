using UnityEngine;

/// <summary>
/// First-play and tutorial progress, saved in PlayerPrefs, and the rules for which screens and HUD
/// parts the player may see at each point. Flow tutorials: 0 steering (level index 0), 1 mafia car
/// and rocket (index 2), 2 bank car (index 4), 3 goggles and magnet in the pre-race shop (index 1),
/// 4 anti-radar in the pre-race shop (index 7).
/// </summary>
public class PlayerFlowManager {

	public static bool ARMOR_TUTORIAL_DONE = false;

	/// <summary>
	/// Call once at game start, before anything reads ARMOR_TUTORIAL_DONE.
	/// </summary>
	public static void Init() {
		ARMOR_TUTORIAL_DONE = PlayerPrefs.GetInt(GameParams.ARMOR_TUTORIAL_NAME, 0) == 1;
		Debug.Log("[Init] ARMOR_TUTORIAL_DONE -> " + ARMOR_TUTORIAL_DONE);
	}

	public static void ArmorTutorialDone() {
		ARMOR_TUTORIAL_DONE = true;
		PlayerPrefs.SetInt(GameParams.ARMOR_TUTORIAL_NAME, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Tutorial 0 is read from the first-play flag, not from its own key. Its key is saved before
	/// FirstPlayDone runs; had the game stopped between the two, level 0 would open the start menu
	/// while StartRace still skipped creating the hero.
	/// </summary>
	public static bool IsFlowTutorialDone(int tutorialNum) {
		if (tutorialNum == 0) {
			return !IsFirstPlay();
		}
		return PlayerPrefs.GetInt(GameParams.TUTORIAL_DONE_PREFIX_NAME + tutorialNum, 0) == 1;
	}

	public static void FlowTutorialDone(int tutorialNum) {
		PlayerPrefs.SetInt(GameParams.TUTORIAL_DONE_PREFIX_NAME + tutorialNum, 1);
		PlayerPrefs.Save();
		Debug.Log("[FlowTutorialDone] TUTORIAL_DONE -> " + tutorialNum);
	}

	/// <summary>
	/// True until the first level race starts, after tutorial 0.
	/// </summary>
	public static bool IsFirstPlay() {
		return PlayerPrefs.GetInt(GameParams.FIRST_PLAY_NAME, 1) == 1;
	}

	public static void FirstPlayDone() {
		PlayerPrefs.SetInt(GameParams.FIRST_PLAY_NAME, 0);
		PlayerPrefs.Save();
		Debug.Log("[FirstPlayDone] FIRST_PLAY -> false");
	}

	/// <summary>
	/// Hidden for the hero made in tutorial 0; ShowStartLevelMenuFromTutorial0 shows it afterwards.
	/// </summary>
	public static bool CanShowArmor() {
		return !IsFirstPlay();
	}

	/// <summary>
	/// Every level after the first and endless get the shop. This covers the shop tutorials on
	/// level index 1 (tutorial 3) and 7 (tutorial 4), whose race only starts from the shop.
	/// </summary>
	public static bool CanShowBeforeStartShop() {
		return GameState.GAMEPLAY == GameState.Gameplay.ENDLESS || GameState.CURRENT_LEVEL_NUM >= 1;
	}

	/// <summary>
	/// From level index 2, the first mafia car level, where a rocket is the only way to kill one.
	/// </summary>
	public static bool CanShowRocketButton() {
		return GameState.GAMEPLAY == GameState.Gameplay.ENDLESS || GameState.CURRENT_LEVEL_NUM >= 2;
	}

	public static bool CanShowRevive() {
		return !GameState.TUTORIAL_ACTIVE;
	}

	/// <summary>
	/// On first play the garage turns the currency meter on by itself.
	/// </summary>
	public static bool CanShowMenuIndicators() {
		return !IsFirstPlay();
	}
}
