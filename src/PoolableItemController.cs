/*
 * Returns items to the PoolManager pool named by PoolName after removing them from the spawn
 * controller's tracking.
 */
using PathologicalGames;
using UnityEngine;

public class PoolableItemController : AbstractItemController {
	
	protected string _poolName;
	
  public string PoolName {
		get { 
			return _poolName;
	  }

    set {
		_poolName = value;
	  }
	}
	
	public override void DestroyItem()
	{
        spawnController.RemoveSpawnedItem(gameObject);
        // PoolName must already name a pool, as BridgeController sets in its Awake.
        PoolManager.Pools[_poolName].Despawn(gameObject.transform);
	}
}
