/*
 * Shows the hero's speed as a number and as a bar scaled to the selected car's top speed. Awake
 * sets the bar's full value to MaxSpeed times SPEED_CONVERTION_RATIO. Every 0.05 seconds, Update
 * converts GameState.HERO_SPEED_Y with the same ratio, rounds it up, writes and commits the text,
 * and sets the bar's clip width.
 */
using UnityEngine;

public class SpeedometerController : MonoBehaviour
{
	private tk2dTextMesh meterValue;
	private GameObject bar;
	private tk2dClippedSprite barSprite;
	
	private Vector3 initialBarPos;
	
	private float fillupValue = 500f;
	private float fillupDist;
	private float clipValue = 0f;
	
	private float refreshDelta = 0f;
	private float barDelta = 0f;
	
	public static float SPEED_CONVERTION_RATIO = 0.45f;
	
	void Awake() {
		meterValue = GameUtils.FindChild(gameObject, "speed_value").GetComponent<tk2dTextMesh>();
		bar = GameUtils.FindChild(gameObject, "speedometer_bar");
		barSprite = bar.GetComponent<tk2dClippedSprite>();
		
		SetFillupValue();
	}
	
	void SetFillupValue() {
		// get the max speed, and set the meter bar max speed to that times some const
		float maxCarSpeed = CarsGarageController.HERO_CAR_INFOS[GameParams.SELECTED_CAR].MaxSpeed;
		
		// Scaling the maximum by the same ratio as the displayed speed lets top speed exactly fill
		// the bar.
		fillupValue = maxCarSpeed * SPEED_CONVERTION_RATIO;

	}
	
	void Start() {
		// A clip width of 0 makes the bar start empty; it grows from the left.
		barSprite.ClipRect = new Rect(0, 0, clipValue, 1f);
		initialBarPos = bar.transform.localPosition;
		fillupDist = Mathf.Abs(initialBarPos.x);
		UpdateMeter();
	}
	
	void Update() {
		refreshDelta += Time.deltaTime;
		barDelta += Time.deltaTime;
		
		if (refreshDelta > 0.05f) { // throttling
			refreshDelta = 0f;
			
			UpdateMeter();
		}
	}
	
	void UpdateMeter() {
		// Example: a speed of 201 becomes ceil(90.45) = 91. With MaxSpeed 400, the full value is
		// 180, so the bar width is about 0.51.
		float newValue = Mathf.Ceil(GameState.HERO_SPEED_Y * SPEED_CONVERTION_RATIO);
		
		meterValue.text =  string.Empty +  newValue;
		
		UpdateBar(newValue);
		
		meterValue.Commit();
	}
	
	void UpdateBar(float currentValue) {
		// Speeds above the car's maximum show the full bar.
		if (currentValue > fillupValue)
			currentValue = fillupValue;
		
		float newClipWidth = currentValue / fillupValue;
		barSprite.ClipRect = new Rect(0, 0, newClipWidth, 1f);
	}
}
