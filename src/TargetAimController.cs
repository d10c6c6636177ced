using UnityEngine;

public class TargetAimController : MonoBehaviour {

	private tk2dSprite sprite;

	private bool _locked;

	public bool Locked { 
		get{
			return _locked;
		}
		// Locking forces the aim visible and white; unlocking changes nothing until Update resumes
		// blinking.
		set{
			_locked = value;
			if(_locked)
			{
				gameObject.renderer.enabled = true;
				sprite.color = Color.white;
			}
		}
	}
	
	/// <summary>
	/// Current blink interval, rewritten on every toggle according to the new visibility.
	/// </summary>
	private float timeout = 0.5f;
	private float delta = 0f;

	private int lockedCounter = 0;

	private bool lockedDone = false;
	
	// Use this for initialization
	void Awake () {
		sprite = GetComponent<tk2dSprite> ();
	}
	
	/// <summary>
	/// Return to unlocked blinking with a fresh timer and lock flicker.
	/// </summary>
	public void ResetTargetAim()
	{
		Locked = false;
		delta = 0f;
		lockedCounter = 0;
		lockedDone = false;
	}
	// Update is called once per frame
	void Update () {		


		if (!_locked) {


			
			delta+=Time.deltaTime;
			
			if(delta > timeout)
			{
				delta = 0f;

				// Tutorial step 1 blinks evenly at 0.3 s.
				if(GameState.TUTORIAL_ACTIVE && GameState.TUTORIAL_NUM == 1)
				{
					gameObject.renderer.enabled = !gameObject.renderer.enabled;		
					timeout = gameObject.renderer.enabled? 0.3f : 0.3f;
				}else
				{

					Debug.Log("TARGET AIM BLINKING ....");
					gameObject.renderer.enabled = !gameObject.renderer.enabled;		
					// Otherwise visible for 1 s, hidden for 0.5 s.
					timeout = gameObject.renderer.enabled? 1f : 0.5f;

				}

			}
			
		} else {

			delta+=Time.deltaTime;

			// Locked: toggle every 0.1 s; lockedCounter exceeds 10 on the 11th toggle, then
			// flickering stops.
			if (!lockedDone && delta > 0.1f) {

				lockedCounter++;
				delta = 0f;
				gameObject.renderer.enabled = !gameObject.renderer.enabled;		

				if(lockedCounter > 10)
				{
					lockedDone = true;
				}

			}

		}
	}
}
