/*
 * Slides the logo in from the left: Awake shifts it 1.5 sprite widths left, and Start tweens it
 * back after 0.5 seconds with an overshooting ease.
 */
using UnityEngine;

public class GameLogoController : MonoBehaviour {

	private Vector3 initLocalPos;
	private float spriteWidth;
	void Awake () {
		initLocalPos = transform.localPosition;
		spriteWidth = GetComponent<tk2dSprite>().GetBounds().size.x;
		transform.localPosition = new Vector3(initLocalPos.x-(spriteWidth*3)/2.0f,initLocalPos.y,initLocalPos.z);
	}
	
	void Start () {
		iTween.MoveTo(gameObject,iTween.Hash("x",initLocalPos.x,"delay",0.5f,"time",0.7f,"easetype",iTween.EaseType.easeOutBack,"islocal",true,"space",Space.Self));
	}
}
