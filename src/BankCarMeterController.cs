/*
 * Shows the number of bank cars robbed against a target set through FillupValue, both as text and
 * as a sliding, clipped bar. UpdateMeter writes the text and moves the bar's target. Update
 * commits pending text at most every 0.2 seconds and eases the bar toward its target. Fanfare
 * spawns particles just in front of the meter.
 */
using UnityEngine;

public class BankCarMeterController : MonoBehaviour
{
	private tk2dTextMesh meterValue;
	private GameObject bar;
	private tk2dClippedSprite barSprite;
	
	private GameController gameController;
	private SpawnController spawnController;
	
	private Vector3 initialBarPos;
	
	private float fillupDist;
	private float newX;
	
	/// <summary>
	/// Stays -1 until it is set. While it is -1, any non-negative count is larger, so UpdateBar
	/// returns early and the bar does not move.
	/// </summary>
	private float _fillupValue = -1f;
	/// <summary>
	/// Start x of the clip rect. UpdateBar lowers it toward 0 as the count approaches the target.
	/// </summary>
	private float clipValue = 0.9f;
	
	private float refreshDelta = 0f;
	private float barDelta = 0f;
	
	/// <summary>
	/// Set by UpdateMeter and cleared when Update commits the text, so the mesh is rebuilt only
	/// after a change.
	/// </summary>
	private bool doUpdate = true;
	
	public float FillupValue
	{
		get { return _fillupValue; }
		set { _fillupValue = value; }
	}
	
	void Awake() {
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		spawnController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<SpawnController>();
		
		meterValue = GameUtils.FindChild(gameObject, "value").GetComponent<tk2dTextMesh>();
		bar = GameUtils.FindChild(gameObject, "bar");
		barSprite = bar.GetComponent<tk2dClippedSprite>();
	}
	
	void Start() {
		barSprite.ClipRect = new Rect(clipValue, 0, 1f, 1f);
		initialBarPos = bar.transform.localPosition;
		newX = initialBarPos.x;
		// fillupDist is the bar's distance from the local origin. If the bar starts at x -100, a
		// full meter moves it to x 0.
		fillupDist = Mathf.Abs(initialBarPos.x);
		UpdateMeter();
		
		// Start clears the text that UpdateMeter just wrote, so no count is shown until the next
		// UpdateMeter call; Commit applies the empty text right away.
		meterValue.text = string.Empty;
		meterValue.Commit();
	}
	
	void Update() {
		refreshDelta += Time.deltaTime;
		barDelta += Time.deltaTime;
		
		if (refreshDelta > 0.2f && doUpdate) { // throttling
			refreshDelta = 0f;
			doUpdate = false;
			meterValue.Commit();
		}
		
		// The bar moves right at 200 units per second until it passes newX, then snaps to newX. A
		// lower target is never animated; the bar jumps back to it at once.
		if (bar.transform.localPosition.x < newX)
			bar.transform.Translate(Vector3.right * Time.deltaTime * 200f, Space.Self);
		if (bar.transform.localPosition.x > newX)
			bar.transform.localPosition = new Vector3(newX,
			                                             bar.transform.localPosition.y,
			                                             bar.transform.localPosition.z);
	}
	
	public void UpdateMeter() {
		meterValue.text =  string.Empty +  GameState.BANK_CAR_ROBBED + " / " + _fillupValue;
		doUpdate = true;
		UpdateBar(GameState.BANK_CAR_ROBBED);
	}
	
	void UpdateBar(float currentValue) {
		// A count above the target still updates the text, but the bar stays where it last was.
		if (currentValue > _fillupValue)
			return;
		
		// For example, with a target of 10, fillupDist 100 and 4 robbed, the bar moves 40 units
		// and the clip x becomes 0.9 - 0.36 = 0.54.
		float dist = currentValue * fillupDist / _fillupValue;
		newX = initialBarPos.x + dist;
		
		float newClipWidth = currentValue * clipValue / _fillupValue;
		barSprite.ClipRect = new Rect(clipValue - newClipWidth, 0, 1f, 1f);
	}
	
	public void Fanfare() {
		Vector3 locationV = gameObject.transform.position;
		locationV = new Vector3(locationV.x, locationV.y, locationV.z - 5);
		spawnController.SpawnIngameMenuParicles(locationV, gameObject.transform, 30);
	}
}
