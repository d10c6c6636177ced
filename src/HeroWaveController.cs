/*
 * Fades a pooled sprite out while sliding it down at the hero's scroll speed, using the vehicles
 * pool. OnSpawned sets alpha to 200 and arms Update, which steps alpha down by 10 about every 0.02
 * s.
 */
using UnityEngine;

public class HeroWaveController : PoolableItemController {

    private float alpha;

    private tk2dBaseSprite sprite;
    private float alphaDelta = 0;

    private bool live;

    private void Awake() {

        base.Awake();

        PoolName = SpawnParams.VEHICLES_POOL_NAME;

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
        if (alphaDelta > 0.02f) {
            alphaDelta = 0f;

            alpha -= 10f;

            if (alpha >= 0) {
                sprite.color = new Color(1f, 1f, 1f, alpha / 255f);
            }
            else {
                // Clearing live keeps Update from stepping alpha again until OnSpawned re-arms it.
                live = false;
                DestroyItem();
            }
        }
    }
}
