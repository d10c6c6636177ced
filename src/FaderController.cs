/*
 * Dims the screen with a semi-transparent white tk2dSprite overlay placed at a chosen depth, and
 * hides it by deactivating its object.
 */
using UnityEngine;

public class FaderController : MonoBehaviour
{
	private tk2dSprite faderSprite;
	/// <summary>
	/// Only the alpha differs between the two colors.
	/// </summary>
	protected Color activeColor = new Color(1f, 1f, 1f, 0.5882353f);
	protected Color inactiveColor = new Color(1f, 1f, 1f, 0f);

	void Awake () {
		faderSprite = GetComponent<tk2dSprite>();
		
		gameObject.transform.localPosition = new Vector3(0, 0, SpawnParams.Z_FADER);
	}
	
	/// <summary>
	/// Activates the object before positioning and tinting it at the default fader depth.
	/// </summary>
	public void SetActive() {
		gameObject.SetActive(true);
		SetActive(SpawnParams.Z_FADER);
	}
	/// <summary>
	/// Moves and tints the overlay without activating it, so on an inactive object the change shows
	/// only once the object is turned on.
	/// </summary>
	public void SetActive(float z) {
		gameObject.transform.localPosition = new Vector3(0, 0, z);
		faderSprite.color = activeColor;
	}
	
	public void SetInactive() {
		gameObject.SetActive(false);
	}
	
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
