/*
 * Slides a sprite in from the right: Awake shifts it 1.5 sprite widths right of its layout
 * position, and Start tweens it back over 0.5 seconds.
 */
using UnityEngine;

public class ChessLabelController : MonoBehaviour {

	private Vector3 initLocalPos;
	private float spriteWidth;
	void Awake () {
		initLocalPos = transform.localPosition;
		spriteWidth = GetComponent<tk2dSprite>().GetBounds().size.x;
		transform.localPosition = new Vector3(initLocalPos.x+(spriteWidth*3)/2.0f,initLocalPos.y,initLocalPos.z);
	}
	
	void Start () {
		iTween.MoveTo(gameObject,iTween.Hash("x",initLocalPos.x,"time",0.5f,"easetype",iTween.EaseType.easeInQuint,"islocal",true,"space",Space.Self));
	}
}
