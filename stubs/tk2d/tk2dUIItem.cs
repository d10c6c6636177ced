// Stand-in for 2D Toolkit's button: raises OnDown and OnUp and, when clicked, sends its method
// name to its target object (both set by the scene setup). The start program clicks it with Click().
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {

	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName;

	public event System.Action OnDown;
	public event System.Action OnUp;

	/// <summary>
	/// A press and release: OnDown, OnUp, then the click message, sent to the target or, when
	/// there is none, to this button's own object. The receiving method may be private.
	/// </summary>
	public void Click() {
		if (OnDown != null) {
			OnDown();
		}
		if (OnUp != null) {
			OnUp();
		}
		if (!string.IsNullOrEmpty(SendMessageOnClickMethodName)) {
			GameObject target = sendMessageTarget != null ? sendMessageTarget : gameObject;
			target.SendMessage(SendMessageOnClickMethodName, SendMessageOptions.RequireReceiver);
		}
	}
}
