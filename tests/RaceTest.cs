using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives a race as the player reaches it: the splash, the main menu, then the level that the episodes
/// would start. Cars and items put in the hero's way come from the game's own spawn calls.
/// </summary>
public static class RaceTest {

	/// <summary>
	/// Boots the splash and the main menu (whose garage fills HERO_CAR_INFOS), with the tutorials saved
	/// as done and the car selected, then does what the episodes would do (mode and level) and loads the race.
	/// </summary>
	public static void LoadLevel(int levelNum, int car = 0) {
		TestGame.Reset();
		PlayerPrefs.SetInt(GameParams.FIRST_PLAY_NAME, 0);
		for (int tutorial = 1; tutorial <= 4; tutorial++) {
			PlayerFlowManager.FlowTutorialDone(tutorial);
		}
		PlayerFlowManager.ArmorTutorialDone();
		PersistManager.SelectCar(car);
		MainMenuController.SCREEN = MainMenuController.MenuScreen.MAIN_MENU;
		EngineHost.LoadScene("splash");
		Program.Frames(1.1f);
		Assert.Equal("main_menu", Application.loadedLevelName);
		// A former run in this process may have left these as only a tutorial or a failed level
		// sets them; a new program starts with them so, and no scene load resets them.
		GameState.TUTORIAL_ACTIVE = false;
		GameState.INCREMENT_SPEED = true;
		GameState.INCREMENT_DISTANCE = true;
		GameState.CURRENT_HERO_MAX_SPEED = 0f;
		StartLevelController.AFTER_LEVEL_FAILED = false;
		GameState.GAMEPLAY = GameState.Gameplay.LEVELS;
		GameParams.SELECTED_LEVEL = levelNum;
		GameState.CURRENT_LEVEL_NUM = levelNum - 1;
		UnityEngine.Random.InitState(levelNum);
		EngineHost.LoadScene("gameplay");
	}

	/// <summary>Clicks race once the start menu shows it; without traffic, nothing spawns by itself.</summary>
	public static void Race(bool traffic = false) {
		Program.Frames(4f);
		Assert.True(Program.Click("race_button"));
		Spawner.SpawnItems = traffic;
	}

	public static SpawnController Spawner {
		get { return GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<SpawnController>(); }
	}

	public static Transform MainCamera {
		get { return GameObject.Find(GameParams.MAIN_CAMERA_NAME).transform; }
	}

	/// <summary>A car on a lane (0-based), above the screen when slower than the hero, through SpawnController's own SpawnCar.</summary>
	public static CarController SpawnCar(int lane, float speedY, CarType type) {
		typeof(SpawnController).GetMethod("SpawnCar", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Spawner, new object[] { lane, speedY, false, type });
		return Cars().First(car => car.LaneNum == lane && car.CarTypeValue == type);
	}

	public static void PutItem(GameObject prefab, int lane, float y) {
		Vector3 pos = new Vector3(GameParams.LANE_ANCHOR_POINTS[lane], y, SpawnParams.Z_ITEM_VALUE);
		PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Spawn(prefab.transform, pos, Quaternion.identity, MainCamera);
	}

	public static IEnumerable<CarController> Cars() {
		return EngineHost.ActiveObjects().Select(go => go.GetComponent<CarController>()).Where(car => car != null);
	}

	public static GameObject Shown(string pathEnd) {
		return EngineHost.ActiveObjects().FirstOrDefault(go => Program.Path(go).EndsWith(pathEnd));
	}

	public static string TextOf(string pathEnd) {
		GameObject go = Shown(pathEnd);
		return go == null ? null : go.GetComponent<tk2dTextMesh>().text;
	}

	public static bool Until(Func<bool> done, float seconds) {
		for (int i = 0; i < seconds / EngineHost.FRAME && !done(); i++) {
			EngineHost.Frame();
		}
		return done();
	}

	/// <summary>A touch at x for one frame, as the start program's "tap".</summary>
	public static void Tap(float x) {
		EngineHost.Press(x, 400f);
		EngineHost.Frame();
		EngineHost.Release();
		EngineHost.Frame();
	}

	/// <summary>
	/// Swerves out of the lane of a car coming down it, so that only the hero's outer box brushes the
	/// car's side (the tap comes when the car is 35 units of sideways travel away).
	/// </summary>
	public static void SideHit() {
		CarController car = SpawnCar(HeroLaneIndex, GameState.HERO_SPEED_Y - 140f, CarType.NORMAL_CAR);
		float heroY = GameState.HERO_Y_POS;
		Until(() => car.transform.position.y - heroY < 80f + 35f * (GameState.HERO_SPEED_Y - car.SpeedY) / 140f, 8f);
		Tap(470f);
		Program.Frames(1.5f);
	}

	public static int HeroLaneIndex {
		get { return GameState.HERO_LANE_POS - 1; }
	}
}
