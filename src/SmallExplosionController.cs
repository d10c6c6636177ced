/*
 * Pooled explosion animation that plays when spawned and returns itself to the explosion pool as
 * soon as its clip completes, with no completion callback.
 */
using UnityEngine;

using PathologicalGames;

public class SmallExplosionController : PoolableItemController {

	private tk2dSpriteAnimator spriteAnimator;
	
	bool spawned = false;

	void Awake() {
		base.Awake ();
		
		PoolName = SpawnParams.EXPLOSION_POOL_NAME;
		
		spriteAnimator = GetComponent<tk2dSpriteAnimator> ();
		spriteAnimator.AnimationCompleted = ExplosionComplete;
	}

	public void OnSpawned () {
		spriteAnimator.Play ();
		spawned = true;
	}
	
	public void OnDespawned () {
		spawned = false;
	}
	
	private void ExplosionComplete (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
		DestroyItem ();
	}
	
}
