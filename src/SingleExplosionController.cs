/*
 * Pooled explosion animation that plays when spawned. When its clip completes, it calls the
 * optional singleExplosionComplete callback and then returns itself to the pool.
 */
using UnityEngine;

using PathologicalGames;

public class SingleExplosionController : PoolableItemController {

	public delegate void SingleExplosionComplete();
	public SingleExplosionComplete singleExplosionComplete;

	private tk2dSpriteAnimator spriteAnimator;

	bool spawned = false;
	
	void Awake() {
		base.Awake ();

		PoolName = SpawnParams.EXPLOSION_POOL_NAME;

		spriteAnimator = GetComponent<tk2dSpriteAnimator> ();
		// Plain assignment replaces any other completion handler on the animator.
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
		if (singleExplosionComplete != null) {
			singleExplosionComplete();
		}

		DestroyItem ();
	}

}
