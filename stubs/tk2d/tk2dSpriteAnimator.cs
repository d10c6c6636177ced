// Stand-in for 2D Toolkit's sprite animator: there are no frames to show, so a clip started with
// Play() or PlayFromFrame() ends one frame later and AnimationCompleted is called from Update.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour {

	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip defaultClip = new tk2dSpriteAnimationClip();
	private bool playing;
	private float playedAt;

	public void Play() {
		PlayFromFrame(0);
	}

	public void PlayFromFrame(int frame) {
		playing = true;
		playedAt = Time.realtimeSinceStartup;
	}

	void Update() {
		// realtimeSinceStartup moves on every frame, so this waits for the frame after Play().
		if (playing && Time.realtimeSinceStartup > playedAt) {
			playing = false;
			if (AnimationCompleted != null) {
				AnimationCompleted(this, defaultClip);
			}
		}
	}
}
