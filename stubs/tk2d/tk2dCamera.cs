// Stand-in for 2D Toolkit's camera: keeps the target and native resolution that the scene setup
// gives it (the splash scene's camera has 480 x 800).
using UnityEngine;

public class tk2dCamera : MonoBehaviour {

	public Vector2 TargetResolution { get; set; }

	public Vector2 NativeResolution { get; set; }
}
