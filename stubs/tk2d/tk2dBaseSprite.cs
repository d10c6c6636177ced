// Stand-in for 2D Toolkit's sprite base class: keeps the sprite's tint and its size (set by the
// scene setup, since no art is drawn here) and answers GetBounds() from that size.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour {

	public Vector2 size;

	[SerializeField]
	private Color spriteColor = Color.white;

	public Color color {
		get { return spriteColor; }
		set { spriteColor = value; }
	}

	/// <summary>
	/// Local bounds of the sprite, centred on its origin.
	/// </summary>
	public Bounds GetBounds() {
		return new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0f));
	}
}
