// Stand-in for 2D Toolkit's animation clip: only passed to AnimationCompleted handlers here.
public class tk2dSpriteAnimationClip {
}
