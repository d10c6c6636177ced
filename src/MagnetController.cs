/*
 * Pooled magnet pickup kept in the collectibles pool. The statics hold shared magnet durations.
 */
using UnityEngine;

public class MagnetController : PoolableItemController {

    public static float MAGNET_TIME;
    public static float MAGNET_ACTIVE_TIME = 6.0f;
    public static float MAGNET_POWERUP_ACTIVE_TIME = 10.0f;

    private float animDelta = 0;

    private void Awake() {
        base.Awake();

        PoolName = SpawnParams.COLLECTIBLES_POOL_NAME;

        itemStatic = true;
    }
}
