// Stand-in for 2D Toolkit's clipped sprite (the meter bars): keeps the visible part as ClipRect
// (0..1 of the sprite), which nothing draws here.
using UnityEngine;

public class tk2dClippedSprite : tk2dBaseSprite {

	[SerializeField]
	private Rect clipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect {
		get { return clipRect; }
		set { clipRect = value; }
	}
}
