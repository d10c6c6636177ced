/*
 * Pooled collectible that flies off toward the top-right corner. Update despawns it once it is out
 * of the top, checking twice a second.
 */
using UnityEngine;

public class ItemBloomController : PoolableItemController {

    private bool fly = false;

    private float speedX;
    private float speedY;

    private float speedIncrement = 0.1f;
    private float incrementValue = 1.0f;

    private void Awake() {
        base.Awake();

        PoolName = SpawnParams.COLLECTIBLES_POOL_NAME;

        itemStatic = true;
    }

    void Update() {
        checkInterval += Time.deltaTime;

        if(checkInterval > 0.5f) {
            checkInterval = 0;
            if(IsOutOfTop()) {
                DestroyItem();
            }
        }
    }

    /// <summary>
    /// Stage 1 moves the item locally to the destination over one second. After 0.2 seconds, stage
    /// 2 starts: a world-space ease-out move to one twentieth beyond the screen's top-right corner.
    /// </summary>
    public void StartBloom(float destX, float destY) {
        
        iTween.MoveTo (gameObject, iTween.Hash(
            "name", "stage_1",
            "x", destX,
            "y", destY,
            "time", 1.0f,
            "oncomplete", "BloomCompleted",
            "islocal", true
            ));

        iTween.MoveTo (gameObject, iTween.Hash(
            "x", GScreen.width + GScreen.width / 20,
            "y", GScreen.height + GScreen.height / 20,
            "delay", 0.2f,
            "time", 1.0f,
    		"easetype", iTween.EaseType.easeOutQuad,
            "islocal", false,
            "onstart", "Stage2Started"
            ));
    }

    /// <summary>
    /// Stops stage 1 by its name, so the two tweens do not fight over the position.
    /// </summary>
    private void Stage2Started() {
        iTween.StopByName("stage_1");
    }

    private void BloomCompleted() {
        
    }

    /// <summary>
    /// Flies to the same corner over two seconds, then despawns the item through DestroyBloomItem.
    /// </summary>
    private void FlyToCounter() {
        iTween.MoveTo (gameObject, iTween.Hash(
            "x", GScreen.width + GScreen.width / 20,
            "y", GScreen.height + GScreen.height / 20,
            "time", 2.0f,
            "oncomplete", "DestroyBloomItem"
            ));
    }

    private void DestroyBloomItem () {
        DestroyItem();
    }
}
