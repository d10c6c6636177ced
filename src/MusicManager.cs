/*
 * Provides one long-lived audio player with a music channel and a one-shot sound channel. Awake
 * records the latest instance for GetInstance and keeps the object across scene loads. Music calls
 * pick the clip by theme and only start playback while music is enabled. Sound calls look up clips
 * by name and only play while sound is enabled.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

	public enum MusicType {
		MENU_THEME,
		ENGINE_THEME
	}

	/// <summary>
	/// The default music volume used whenever no volume is passed.
	/// </summary>
	static float MUSIC_VOLUME = 0.25f;

	static MusicManager instance;
	AudioSource musicSource;
	AudioSource soundSource;
	public AudioClip menuTheme;
	public AudioClip engineTheme;
	public AudioClip[] sounds;

	MusicType _musicType;

	public static MusicManager GetInstance() {
		return instance;
	}

	public MusicType MusicTypeValue {
		get {
			return _musicType;
		}
		set {
			_musicType = value;
		}
	}

	void Awake () {
		DontDestroyOnLoad(gameObject);
		// The static reference points to the most recent MusicManager to wake. Until one wakes,
		// GetInstance returns null.
		instance = this;

		// Expects at least two AudioSources below this object. The first found is used for music
		// and the second for sound effects.
		AudioSource[] audioSources = GetComponentsInChildren<AudioSource>();
		musicSource = audioSources[0];
		soundSource = audioSources[1];
	}

	AudioClip ResolveAudioClip(MusicType musicType) {
		if (musicType == MusicType.MENU_THEME) {
			return menuTheme;
		}
		else
		if (musicType == MusicType.ENGINE_THEME) {
			return engineTheme;
		}

		return null;
	}

	/// <summary>
	/// The clip is always replaced, but playback only starts if music is enabled and the source is
	/// not already playing.
	/// </summary>
	public void PlayMusic(MusicType musicType, float volume) {
		if (MusicTypeValue == musicType) {
			musicSource.clip = ResolveAudioClip (musicType);
			if (GameParams.MUSIC_ENABLED) {
				musicSource.loop = true;
				ResumeMusic(volume);
			}
		}
		else {
			musicSource.clip = ResolveAudioClip (musicType);
			if (GameParams.MUSIC_ENABLED) {
				musicSource.loop = true;
				ResumeMusic(volume);
			}
		}
	}

	public void PlayMusic(MusicType musicType) {
		PlayMusic (musicType, MUSIC_VOLUME);
	}

	public void PlayCurrentMusicClip() {
		// This does nothing before any clip is set. Otherwise it starts playback at the default
		// volume, but only if music is enabled and the source is idle.
		if (musicSource.clip == null) {
			return;
		}
		if (! musicSource.isPlaying && GameParams.MUSIC_ENABLED) {
			musicSource.loop = true;
			musicSource.volume = MUSIC_VOLUME;
			musicSource.Play ();
		}
	}

	public void StopMusic() {
		if (musicSource.isPlaying) {
			musicSource.Stop();
		}
	}

	public void PauseMusic() {
		if (musicSource.isPlaying) {
			musicSource.Pause();
		}
	}

	public void ResumeMusic() {
		ResumeMusic(MUSIC_VOLUME);
	}

	/// <summary>
	/// Does nothing while music is disabled or already playing, so the volume is only applied when
	/// playback starts.
	/// </summary>
	public void ResumeMusic(float volume) {
		if (! musicSource.isPlaying && GameParams.MUSIC_ENABLED) {
			musicSource.volume = volume;
			musicSource.Play();
		}
	}

	public void PlaySound(AudioClip audioClip, float volume) {
		if (! GameParams.SOUND_ENABLED) {
			return;
		}
		soundSource.PlayOneShot (audioClip, volume);
	}

	public void PlaySound(string audioClipName, float volume) {
		PlaySound (GetSound (audioClipName), volume);
	}

	/// <summary>
	/// Fixed volumes by clip name: 0.6 for start_race, magnet and emptyclip, 0.15 for lane_change,
	/// and 0.2 for all other names.
	/// </summary>
	public void PlaySound(string audioClipName) {
		if (audioClipName.Equals("start_race")) {
			PlaySound (GetSound (audioClipName), 0.6f);
		}
		else
		if (audioClipName.Equals("magnet")) {
			PlaySound (GetSound (audioClipName), 0.6f);
		}
		else
		if (audioClipName.Equals("lane_change")) {
			PlaySound (GetSound (audioClipName), 0.15f);
		}
		else
		if (audioClipName.Equals("emptyclip")) {
			PlaySound (GetSound (audioClipName), 0.6f);
		}
		else {
			PlaySound (GetSound (audioClipName), 0.2f);
		}
	}

	/// <summary>
	/// Scans every clip and keeps the last one whose name matches. It returns null when no clip
	/// matches.
	/// </summary>
	AudioClip GetSound(string soundName) {
		AudioClip sound = null;
		foreach(AudioClip audioClip in sounds) {
			if (audioClip.name == soundName) {
				sound = audioClip;
			}
		}
		return sound;
	}

}
