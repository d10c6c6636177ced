/*
 * Pooled diamond that moves like a coin: it falls at hero speed, is drawn to the hero by the
 * magnet, and despawns after leaving the bottom. Its sparkle animation replays every DIAMOND_TIME
 * second.
 */
using UnityEngine;

public class DiamondController : PoolableItemController {

    private tk2dSpriteAnimator spriteAnimator;
	private static float DIAMOND_TIME = 1.0f;
    private float animDelta = 0;
    private bool playAnim = true;

	private void Awake() {
        base.Awake();

        PoolName = SpawnParams.COLLECTIBLES_POOL_NAME;

        itemStatic = true;

        spriteAnimator = GetComponent<tk2dSpriteAnimator>();
	}
	
	public void OnSpawned() {
        animDelta = 0;
	}

	public void OnDespawned() {
	}

	void Start () {

	}
	
	void Update () {
		
		if(GameState.CURRENT_STATE != GameState.State.GAME_STATE_PLAY && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_FREEZE_BUT_MOVING && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_LEVEL_COMPLETE && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_BUSTED && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_OVER) 
        {
            return;
        }
		

        float currentY = transform.position.y;

        // The magnet test runs afresh every frame instead of latching. A diamond therefore stops
        // being pulled once it drops below the hero's y or the magnet ends. Coins keep being
        // pulled after capture.
        if(GameState.MAGNET_ACTIVE && (currentY < GScreen.height - (GScreen.height / 4.0f)) && (currentY >= GameState.HERO_Y_POS)) {

            // The horizontal pull closes about deltaTime times 15 of the gap each frame, or 8
            // while boosting.
            float distX = transform.position.x - GameState.HERO_X_POS;

            if(GameState.BOOST_ACTIVE) {
                transform.Translate (
                    Vector3.left * Time.deltaTime * distX * 8.0f, 
                    Space.World);
            } else {
                transform.Translate (
                    Vector3.left * Time.deltaTime * distX * 15.0f, 
                    Space.World);
            }

            transform.Translate (
                Vector3.down * Time.deltaTime * GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER * 2.0f, 
                Space.Self);

        } else {
            transform.Translate (
                Vector3.down * Time.deltaTime * GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER, 
                Space.Self);
        }

        // Despawn check runs twice a second instead of every frame.
        checkInterval += Time.deltaTime;

        if(checkInterval > 0.5f) {
            checkInterval = 0;
            if(IsOutOfBottom()) {
                DestroyItem();
            }
        }
		
		// Replays the one-shot animation each second, counting from OnSpawned's reset.
		animDelta += Time.deltaTime;

		if(animDelta > DIAMOND_TIME) {
			animDelta = 0;
            spriteAnimator.Play();
		}
	}
}
