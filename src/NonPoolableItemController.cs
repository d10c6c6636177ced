/*
 * Removes an item from spawn tracking, then destroys its GameObject instead of pooling it.
 */
using UnityEngine;

public class NonPoolableItemController : AbstractItemController {
	
	public override void DestroyItem()
	{
      spawnController.RemoveSpawnedItem(gameObject);	  
	  Destroy(gameObject);
	}
}
