/*
 * Loops a sprite animation with a pause. When a play finishes, the object's renderer is hidden for
 * 1.5 seconds, then shown again and the animation replayed.
 */
using UnityEngine;
using System.Collections;
using URandom = UnityEngine.Random;
using System;

public class PlusAnimController : MonoBehaviour {

	private tk2dSpriteAnimator spriteAnimator;

	// Use this for initialization
	void Start () {
		spriteAnimator = GetComponent<tk2dSpriteAnimator> ();
		// Plain assignment replaces any existing completion handler instead of adding one.
		spriteAnimator.AnimationCompleted = new System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> (PlusComplete);
		spriteAnimator.Play ();
	}

	private void PlusComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) 
	{
		StartCoroutine (PlusTimer());
	}

	private IEnumerator PlusTimer() 
	{
		//Hide asset while waiting.
		//hide panel
		gameObject.renderer.enabled = false;
		// WaitForSeconds uses scaled time, so this pause halts while Time.timeScale is 0.
		yield return new WaitForSeconds (1.5f);
		//show panel again
		gameObject.renderer.enabled = true;
		//resume animation
		spriteAnimator.Play ();
	}
}
