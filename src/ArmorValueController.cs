/*
 * Controls one armor icon: it can play a punch-scale animation and then hide its renderer, or be
 * shown again. armorActive records which of these states the icon was last put in.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class ArmorValueController : MonoBehaviour
{
	public bool armorActive = true;
	
	public void Vanish() {
		// iTween calls VanishDone by name when the 0.4-second punch ends, so the renderer is
		// hidden only after the animation finishes. Vanish does not clear armorActive itself; the
		// caller does that.
		iTween.PunchScale(gameObject, iTween.Hash("x", 3f,
		                                          "y", 3f,
		                                          "z", 3f,
		                                          "time", 0.4f,
		                                           "easetype", iTween.EaseType.linear,
		                                          "islocal", true,
		                                          "oncomplete", "VanishDone",
		                                          "space", Space.Self
		                                          ));
	}
	void VanishDone() {
        renderer.enabled = false;
	}
	
	public void Activate() {
        renderer.enabled = true;
		armorActive = true;
	}
}
