/*
 * Scrolls this object down every frame at HERO_SPEED_Y times SPEED_UP_MULTIPLIER, in all states
 * but CREATED and PAUSED. Once it moves one road part height below zero, it jumps back up by that
 * height, so the road repeats endlessly.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouteCameraController : MonoBehaviour {

	public static float ROAD_RESET_LENGTH;

	private static float HD_ROAD_PART_HEIGHT = 1200f;
	private static float ML_ROAD_PART_HEIGHT = 720f;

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
		// The 720 value is shared through the public static, which each waking controller
		// overwrites.
		ROAD_RESET_LENGTH = ML_ROAD_PART_HEIGHT;
		
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();

		startPosition = transform.localPosition;
	}

	private void ResetRoadCamera()
	{
		// Adds the length rather than setting y, so the overshoot is kept: y at -723 becomes -3
		// and the scroll stays smooth. Z goes back to its start value.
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
	
		transform.Translate(Vector3.down * Time.deltaTime * GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER, Space.World);
		
		if (transform.localPosition.y <= -ROAD_RESET_LENGTH)
		{
			ResetRoadCamera();
		}	
	}
}
