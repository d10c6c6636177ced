/*
 * Animates a tk2d UI button at scene start. It either slides in horizontally from one screen width
 * off to the left or right and may then pulse, or it only pulses. The pulse is a looping ping-pong
 * scale tween: pressing the button stops it by name, and releasing resets the scale to 1 and
 * restarts it. The slide-in is skipped once MainMenuController.MENU_BUTTON_ANIMATION_SHOWN is set.
 */
using UnityEngine;

public class ButtonEffectController : MonoBehaviour {

	public bool fromLeft;
	public float delay;
	public bool pulseAfterAppear;
	public bool onlyPulse;
	private Vector3 initLocalPos;
	public string pulseName;
	private tk2dUIItem uiItem;
	private bool isPulsing = true;

	public float pulseScale = 1.05f;

	/// <summary>
	/// Caches the layout position before Start moves the button off screen, so the slide-in tween
	/// has its real target.
	/// </summary>
	void Awake() {
		initLocalPos = transform.localPosition;
		uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnDown += new System.Action(ButtonDown);
		uiItem.OnUp += new System.Action(ButtonUp);		
	}
	
	public void ButtonDown(){
		if(pulseName != null){
			iTween.StopByName(gameObject,pulseName);
		}
	}
	
	/// <summary>
	/// Scale is reset to 1 first because the stopped tween leaves it partway, and the new ping-pong
	/// would otherwise loop from that point.
	/// </summary>
	public void ButtonUp(){
		if(pulseName != null){
		    if(pulseAfterAppear || onlyPulse){
				gameObject.transform.localScale = new Vector3(1,1,1);
				Pulse();
			}
		}
	}

	void Start () {
	
		// ----------------------------------------------
		// Define if it should appear from the left side
		// ----------------------------------------------
		if(!onlyPulse){
			if(!MainMenuController.MENU_BUTTON_ANIMATION_SHOWN){
				if(fromLeft){
					transform.localPosition = new Vector3(initLocalPos.x-GScreen.width,initLocalPos.y,initLocalPos.z);
				}else{
					transform.localPosition = new Vector3(initLocalPos.x+GScreen.width,initLocalPos.y,initLocalPos.z);
				}
				StartAppearFromSide();
			}else{
				if(pulseAfterAppear){
					Pulse();
				}
			}
		}else{
			Pulse();
		}
	}

	public void StartAppearFromSide(){
		if(delay>0){
			iTween.MoveTo(gameObject,iTween.Hash("x",initLocalPos.x,"delay",delay,"time",0.5f,"easetype",iTween.EaseType.easeInQuint,"islocal",true,"oncomplete","ButtonAppeared","space",Space.Self));
		}else{			
			iTween.MoveTo(gameObject,iTween.Hash("x",initLocalPos.x,"time",0.5f,"easetype",iTween.EaseType.easeInQuint,"islocal",true,"oncomplete","ButtonAppeared","space",Space.Self));	
		}
	}
	
	private void ButtonAppeared(){
		if(pulseAfterAppear){
			Pulse();
		}
	}


	/// <summary>
	/// Without a pulseName the tween is unnamed, so ButtonDown and StopPulse cannot stop it.
	/// </summary>
	public void Pulse() {
		if(pulseName != null){
			iTween.ScaleTo(gameObject,iTween.Hash("name",pulseName,"x",pulseScale,"y",pulseScale,"z",pulseScale,"time",1f,"islocal",true,"looptype",iTween.LoopType.pingPong, "easetype",iTween.EaseType.linear,"space",Space.Self));
		}else{
			iTween.ScaleTo(gameObject,iTween.Hash("x",pulseScale,"y",pulseScale,"z",pulseScale,"time",1f,"islocal",true,"looptype",iTween.LoopType.pingPong, "easetype",iTween.EaseType.linear,"space",Space.Self));
		}
	}

	public void StopPulse() {
		if(pulseName != null){
			iTween.StopByName(gameObject,pulseName);
		}
	}
}
