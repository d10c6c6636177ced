/*
 * Shows a floating "+value" label with a coin or diamond icon that rises and fades, then destroys
 * itself. Awake finds the text and both icons among the children. Start reads Value, Delay and
 * IsCoin, so callers must set them before Start runs. Start destroys the unused icon, then starts
 * the flight either at once or after a hidden delay. The move and the fade run in parallel, and
 * the move's completion callback ends the object.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class FlyAwayTextController : MonoBehaviour {

	GameObject coin;
	GameObject diamond;

	tk2dSprite sprite;
	tk2dTextMesh valueText;

	protected Color transparentColor = new Color(1f,1f,1f,0f);

	float spriteHeight;
	public float flyAwayTime = 1;

	/// <summary>
	/// The value shown with a plus sign. With the default of 10, the label reads "+10".
	/// </summary>
	int _value = 10;
	public int Value {
		get { return _value; }
		set { _value = value; }
	}

	/// <summary>
	/// The number of seconds the label stays hidden before it rises. Zero or less starts it at
	/// once.
	/// </summary>
	float _delay = 1;
	public float Delay {
		get { return _delay; }
		set { _delay = value; }
	}

	/// <summary>
	/// Chooses the icon. True keeps the coin and destroys the diamond, and false does the opposite.
	/// </summary>
	bool _isCoin = true;
	public bool IsCoin {
		get { return _isCoin; }
		set { _isCoin = value; }
	}

	void Awake() {
		valueText = GameUtils.FindChild(gameObject,"value_text").GetComponent<tk2dTextMesh>();
		coin = GameUtils.FindChild(gameObject, "coin");
		diamond = GameUtils.FindChild(gameObject, "diamond");
	}

	void Start() {
		valueText.text = "+"+_value;
		// Commit applies the new text to the tk2d mesh. Without it, the label keeps its old
		// content.
		valueText.Commit();

		if (_isCoin) {
			Destroy(diamond);
			sprite = coin.GetComponent<tk2dSprite>();
			spriteHeight = sprite.GetBounds ().size.y;
		}
		else {
			Destroy(coin);
			sprite = diamond.GetComponent<tk2dSprite>();
			spriteHeight = sprite.GetBounds ().size.y;
		}

		if (_delay > 0) {
			StartCoroutine(FlyAwayTimer());
		}
		else {
			FlyAway();
		}
	}

	IEnumerator FlyAwayTimer() {
		// Both the text and the icon are hidden for the whole delay, so nothing shows until the
		// flight begins.
		valueText.renderer.enabled = false;
		sprite.renderer.enabled = false;
		yield return new WaitForSeconds(_delay);
		valueText.renderer.enabled = true;
		sprite.renderer.enabled = true;
		FlyAway();
	}

	void FlyAway() {
		// The label rises four icon heights in flyAwayTime seconds, and the move also runs when
		// the time scale is zero.
		iTween.MoveTo(gameObject, iTween.Hash(
			"y", transform.localPosition.y + (spriteHeight) * 4,
			"time", flyAwayTime,
			"islocal", true,
			"easetype", iTween.EaseType.linear,
			"ignoretimescale", true,
			"oncomplete", "FlyAwayDone",
			"space", Space.Self)
		);
		FadeOut ();
	}

	public void FadeOut() {
		TweenParms parms = new TweenParms();
		parms.Prop("color", transparentColor);
		parms.Ease(EaseType.Linear);
		// The fade lasts twice the move time, but the object is destroyed when the move ends. So
		// it disappears at about half alpha. The same parameters are reused for the icon and the
		// text.
		HOTween.To(sprite, flyAwayTime*2, parms);
		HOTween.To(valueText, flyAwayTime*2, parms);
	}

	public void FlyAwayDone() {
		Destroy (gameObject);
	}

}
