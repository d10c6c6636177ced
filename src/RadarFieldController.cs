/*
 * Calls the busted delegate when the hero enters the radar trigger, unless the hero is immortal or
 * no delegate is set.
 */
using UnityEngine;

public class RadarFieldController : MonoBehaviour {

    public delegate void HeroBusted();
    public HeroBusted heroBusted;

    private void OnTriggerEnter(Collider other) {
	    
        string tag = other.gameObject.tag;

        if(tag == "hero" && !GameState.HERO_IMMORTAL && heroBusted != null) {
            heroBusted();
        }
    }
}
