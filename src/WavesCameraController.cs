/*
 * Scrolls this object down every frame in all states but CREATED and PAUSED, at hero speed times
 * SPEED_UP_MULTIPLIER plus 50. Once it moves 900 below zero, it jumps back up by 900, so the waves
 * repeat endlessly.
 */
using UnityEngine;
using System.Collections.Generic;

public class WavesCameraController : MonoBehaviour {

	/// <summary>
	/// This static is separate from RouteCameraController's, so the waves and the road loop over
	/// different lengths.
	/// </summary>
	public static float ROAD_RESET_LENGTH;

	private static float HD_ROAD_PART_HEIGHT = 1200f;
	private static float ML_ROAD_PART_HEIGHT = 900f;
	
	public struct RouteItem
	{
		public int indexId;
		public GameObject go;
		public tk2dSprite[] parts;
	}

	private GameController gameController;
	
	private Vector3 startPosition;
	
	private RouteItem activeRouteItem;
	
	private RouteItem nextRouteItem;

	private Dictionary<int, RouteItem> routes = new Dictionary<int, RouteItem>();

	private void Awake()
	{
		ROAD_RESET_LENGTH = ML_ROAD_PART_HEIGHT;
		
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		
		startPosition = transform.localPosition;
	}

	private void ResetRoadCamera()
	{
		// Adds the length instead of setting y, so the overshoot carries over: -905 becomes -5.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + ROAD_RESET_LENGTH, startPosition.z);
	}
	
	private void Update()
	{
		if (GameState.CURRENT_STATE != GameState.State.GAME_STATE_LEVEL_INFO && GameState.CURRENT_STATE != GameState.State.GAME_STATE_PREPARE && GameState.CURRENT_STATE != GameState.State.GAME_STATE_PLAY &&
		    GameState.CURRENT_STATE != GameState.State.GAME_STATE_FREEZE_BUT_MOVING && GameState.CURRENT_STATE != GameState.State.GAME_STATE_LEVEL_COMPLETE && GameState.CURRENT_STATE != GameState.State.GAME_STATE_BUSTED
		    && GameState.CURRENT_STATE != GameState.State.GAME_STATE_OVER)
		{
			return;
		}
		
		// extra 50 keeps the waves offset when the game starts
		transform.Translate(Vector3.down * Time.deltaTime * (GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER + 50), Space.World);
		
		// With hero speed 300 and multiplier 1 the scroll runs at 350 units per second, so one 900
		// loop takes about 2.6 s.
		if (transform.localPosition.y <= -ROAD_RESET_LENGTH)
		{
			ResetRoadCamera();
		}	
	}

}
