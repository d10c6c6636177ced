/*
 * Flashes the police lights: blue starts on and red off, and both flip every BlinkInterval
 * seconds. Because they flip together, exactly one is visible at a time.
 */
using UnityEngine;

public class PoliceLightsController : MonoBehaviour {

    private tk2dSprite blue;
    private tk2dSprite red;

    private float _blinkInterval = 1.0f;

    public float BlinkInterval {
        get{return _blinkInterval;}
        set{_blinkInterval = value;}
    }

    private float delta = 0;

    private void Awake() {
        blue = GameUtils.FindChild(gameObject, "blue").GetComponent<tk2dSprite>();
        red = GameUtils.FindChild(gameObject, "red").GetComponent<tk2dSprite>();

        blue.renderer.enabled = true;
        red.renderer.enabled = false;
    }
        
    private void Start () {
        
    }
    
    private void Update () {
        delta += Time.deltaTime;

        // A larger interval gives a slower flash. HeroBusted halves it.
        if(delta > _blinkInterval) {
            delta = 0;

            blue.renderer.enabled = !blue.renderer.enabled;
            red.renderer.enabled = !red.renderer.enabled;
        }
    }
}
