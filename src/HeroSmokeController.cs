/*
 * Fades a pooled sprite out while sliding it down at the hero's scroll speed. OnSpawned resets it
 * to alpha 200 and arms Update, which hands the object to DestroyItem once alpha drops below zero.
 */
using UnityEngine;

public class HeroSmokeController : PoolableItemController {

    private float alpha;

    private tk2dBaseSprite sprite;
    private float alphaDelta = 0;

    private bool live;

    private void Awake() {

        base.Awake();

        PoolName = SpawnParams.EXPLOSION_POOL_NAME;

        itemStatic = true;

        sprite = GetComponent<tk2dBaseSprite>();
    }

    public void OnSpawned() {
        alpha = 200f;

        live = true;
    }

    private void Update() {

        if (!live) {
            return;
        }

        transform.Translate(Vector3.down * Time.deltaTime * GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER, Space.Self);

        alphaDelta += Time.deltaTime;
        // The accumulator is reset, not reduced, so at most one 10-point step runs per frame.
        // Alpha goes from 200 to -10 after 21 steps, which takes at least 0.42 s.
        if (alphaDelta > 0.02f) {
            alphaDelta = 0f;

            alpha -= 10f;

            if (alpha >= 0) {
                sprite.color = new Color(1f, 1f, 1f, alpha / 255f);
            }
            else {
                live = false;
                DestroyItem();
            }
        }
    }
}
