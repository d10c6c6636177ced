/*
 * On each spawn, lays one to three adjacent columns of coins above the screen, then returns itself
 * to the pool at once. The coin height used for spacing is measured once from the prefab and kept
 * in a shared static.
 */
using UnityEngine;

public class CoinLaneController : PoolableItemController {

    private int _pararelLanesNum;
    private int _coinsNum;

	public GameObject coinPrefab;
	
	private Transform staticCameraTransform;

    public int PararelLanesNum {
        get{return _pararelLanesNum;}
        set{_pararelLanesNum = value;}
    }

    public int CoinsNum {
        get{return _coinsNum;}
        set{_coinsNum = value;}
    }

	private void Awake() {
        base.Awake();

        PoolName = SpawnParams.COLLECTIBLES_POOL_NAME;

        itemStatic = true;
		
		SetupCoinSize();

        // Defaults. OnSpawned reads whatever values are current when it runs.
        PararelLanesNum = 1;
        CoinsNum = 10;

        staticCameraTransform = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<Transform>();
	}
	
	public void OnSpawned() {
        CreateCoinLanes();
	}

	void Start () {
        
	}

    private void CreateCoinLanes() {

        // Integer range excludes 8, so the lane is 0 to 7.
        int lanePosition = Random.Range(0, 8);

        if(PararelLanesNum == 1) {
            CreateCoinLane(lanePosition);
        } 

        else if (PararelLanesNum == 2) {
            // Extra lanes normally go to higher indices, but in the three-lane case a start above
            // 6 goes downward instead. For example, 7 gives 7, 6, 5.
            if(lanePosition > 7) {
                CreateCoinLane(lanePosition);
                CreateCoinLane(lanePosition - 1);
            } else {
                CreateCoinLane(lanePosition);
                CreateCoinLane(lanePosition + 1);
            }
        } 

        else if (PararelLanesNum == 3) {
            if(lanePosition > 6) {
                CreateCoinLane(lanePosition);
                CreateCoinLane(lanePosition - 1);
                CreateCoinLane(lanePosition - 2);
            } else {
                CreateCoinLane(lanePosition);
                CreateCoinLane(lanePosition + 1);
                CreateCoinLane(lanePosition + 2);
            }
        }

        // The item exists only to spawn coins, so it despawns right after.
        DestroyItem();
    }

    private void CreateCoinLane(int lanePosition) {

		float laneAnchorX = GameParams.LANE_ANCHOR_POINTS[lanePosition];

		for(int i = 0; i < _coinsNum; i++) {

			// The first coin sits a tenth of the screen above the top, and each next one 1.5 coin
			// heights higher. With screen 800 and coin 40, that gives 880, 940, 1000. The index is
			// passed on for the animation phase.
			float coinPositionY = GScreen.height + (GScreen.height / 10.0f) + i * 1.5f * SpawnParams.COIN_SPRITE_HEIGHT;

			Vector3 coinPosition = new Vector3 (laneAnchorX, coinPositionY, SpawnParams.Z_ITEM_VALUE);

			spawnController.SpawnSingleCoin(coinPosition, staticCameraTransform, true, i);
    	}
    }
	
	private void SetupCoinSize() {
		
		// -1 marks the height as not yet measured. The temporary instance is destroyed right after
		// measuring.
		if(SpawnParams.COIN_SPRITE_HEIGHT == -1.0f) {
			GameObject coinInstance;
			
			coinInstance = Instantiate (coinPrefab, gameObject.transform.localPosition, Quaternion.identity) as GameObject;
			
			SpawnParams.COIN_SPRITE_HEIGHT = coinInstance.GetComponent<tk2dSprite>().GetBounds().size.y;
			
			Destroy(coinInstance);
		}
	}
}
