/*
 * Keeps the sound and music toggle icons of a menu in step with the stored audio settings. On wake
 * it finds the four icon sprites among its children by their object names. If the sound-on icon
 * exists, the object is treated as the sound toggle; otherwise it is treated as the music toggle.
 * The two public handlers act only while the main menu screen is shown. Each one flips the stored
 * flag, swaps which icon of the pair is active and, for music, pauses or restarts playback.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	private GameObject soundOn;
	private GameObject soundOff;
	private GameObject musicOn;
	private GameObject musicOff;

	private void Awake () {
		// Each matching child is picked by exact name. Children with other names are ignored, so a
		// field stays null when its icon is absent.
		tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
		foreach(tk2dSprite sprite in sprites) {
			if (sprite.gameObject.name == "sound_icon_on") {
				soundOn = sprite.gameObject;
			}
			else
			if (sprite.gameObject.name == "sound_icon_off") {
				soundOff = sprite.gameObject;
			}
			else
			if (sprite.gameObject.name == "music_icon_on") {
				musicOn = sprite.gameObject;
			}
			else
			if (sprite.gameObject.name == "music_icon_off") {
				musicOff = sprite.gameObject;
			}
		}

		// Only one icon pair is initialised. An object that holds the sound icons never has its
		// music icons set here, and the reverse.
		if (soundOn != null) {
			SetSoundIcons(PersistManager.GetSound());
		}
		else {
			SetMusicIcons(PersistManager.GetMusic());
		}
	}

	public void SetSound() {
		// Taps that arrive while any other menu screen is up are ignored, so the settings cannot
		// change behind an open popup.
		if (MainMenuController.SCREEN != MainMenuController.MenuScreen.MAIN_MENU) {
			return;
		}
		Debug.Log("[SetSound] Params.SOUND_ENABLED -> " + GameParams.SOUND_ENABLED);
		// The current value decides the direction of the flip. For example, if sound is enabled,
		// the stored flag is set to false and the off icon is shown.
		if (GameParams.SOUND_ENABLED) {
			PersistManager.SetSound(false);
			SetSoundIcons(false);
		}
		else {
			PersistManager.SetSound(true);
			SetSoundIcons(true);
		}
	}

	public void SetMusic() {
		if (MainMenuController.SCREEN != MainMenuController.MenuScreen.MAIN_MENU) {
			return;
		}
		Debug.Log("[SetMusic] Params.MUSIC_ENABLED -> " + GameParams.MUSIC_ENABLED);
		// Turning music off pauses the music source. Turning it on calls PlayCurrentMusicClip,
		// which does nothing if no clip has been assigned yet.
		if (GameParams.MUSIC_ENABLED) {
			PersistManager.SetMusic(false);
			SetMusicIcons(false);

			MusicManager.GetInstance().PauseMusic();
		}
		else {
			PersistManager.SetMusic(true);
			SetMusicIcons(true);

			MusicManager.GetInstance().PlayCurrentMusicClip();
		}
	}

	/// <summary>
	/// Exactly one icon of the pair is active after the call. This needs both icon fields to have
	/// been found in Awake.
	/// </summary>
	private void SetSoundIcons(bool soundEnabled) {
		if (soundEnabled) {
			soundOn.active = true;
			soundOff.active = false;
		}
		else {
			soundOn.active = false;
			soundOff.active = true;
		}
	}

	private void SetMusicIcons(bool musicEnabled) {
		if (musicEnabled) {
			musicOn.active = true;
			musicOff.active = false;
		}
		else {
			musicOn.active = false;
			musicOff.active = true;
		}
	}

}
