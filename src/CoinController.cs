/*
 * Moves a pooled coin down the screen at hero speed times the speed-up multiplier, pulls it toward
 * the hero's x once the magnet captures it, and returns it to the pool after it leaves the bottom.
 * The off-screen check runs twice a second. Coins laid in lanes start their animation at a frame
 * taken from their index.
 */
using UnityEngine;

public class CoinController : PoolableItemController {

	private bool _onLane = false;
	private int _onLaneNum = 0;
    private bool magnetActive = false;
    

	public bool OnLane {
		get{return _onLane;}
		set{_onLane = value;}
	}
	
	public int OnLaneNum {
		get{return _onLaneNum;}
		set{_onLaneNum = value;}
	}

	private void Awake() {
        base.Awake();

		PoolName = SpawnParams.COLLECTIBLES_POOL_NAME;

        itemStatic = true;
	}

    void Start() {
		// Start runs once per instance, so a reused pooled coin keeps its first animation phase.
		// Lane index 13 becomes frame 1. Only one 12 is subtracted, so 24 and above stay 12 or
		// more.
		if(!_onLane) {
        	GetComponent<tk2dSpriteAnimator>().Play();
		} else {
			if(_onLaneNum >= 12)
				_onLaneNum = _onLaneNum - 12;
			
			GetComponent<tk2dSpriteAnimator>().PlayFromFrame(_onLaneNum);
		}
    }
	
	public void OnDespawned() {
        // Cleared so a reused coin does not start already captured.
        magnetActive = false;
	}

    void Update() {
		
		if(GameState.CURRENT_STATE != GameState.State.GAME_STATE_PLAY &&
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_FREEZE_BUT_MOVING && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_LEVEL_COMPLETE && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_BUSTED && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_OVER) 
        {
            return;
        }

        float currentY = transform.position.y;

        if(!magnetActive) {
            // Capture happens only while the magnet is on and the coin is between the hero's y and
            // three quarters of the screen height. Once captured, the coin stays pulled until it
            // despawns.
            magnetActive = GameState.MAGNET_ACTIVE && (currentY < GScreen.height - (GScreen.height / 4.0f)) && (currentY >= GameState.HERO_Y_POS);
        }

        if(magnetActive) {
                
            // The pull is proportional to the gap: each frame closes about deltaTime times 15 of
            // it (8 while boosting). At 60 fps that is a quarter of a 100-unit gap.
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

            // Captured coins fall twice as fast as free ones.
            transform.Translate (
                Vector3.down * Time.deltaTime * GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER * 2.0f, 
                Space.Self);

        } else {
            transform.Translate (
                Vector3.down * Time.deltaTime * GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER, 
                Space.Self);
        }

        checkInterval += Time.deltaTime;

        if(checkInterval > 0.5f) {
            checkInterval = 0;
            if(IsOutOfBottom()) {
                DestroyItem();
            }
        }
    }
}
