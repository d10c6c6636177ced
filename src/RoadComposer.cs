/*
 * Chooses the current route episode and removes the other two episode objects from the route
 * camera. SetCurrentRoad picks the episode from the level number in LEVELS mode. Otherwise it uses
 * a random roll, with episode 3 possible only once level 19 is unlocked. CreateRoad calls it
 * first, then destroys the two unused episode children.
 */
using UnityEngine;

public class RoadComposer : MonoBehaviour {

  public static float REAL_TILED_ROAD_PART_HEIGHT = -1;

  public void CreateRoad()
  {
      SetCurrentRoad();

      GameState.Road route = GameState.CURRENT_ROUTE;
      Transform routeCameraTransform =
        GameObject.Find(GameParams.ROUTE_CAMERA_NAME).transform;

      GameObject episodeOne = GameUtils.FindChild(routeCameraTransform.gameObject, "episode_1");
      GameObject episodeTwo = GameUtils.FindChild(routeCameraTransform.gameObject, "episode_2");
      GameObject episodeThree = GameUtils.FindChild(routeCameraTransform.gameObject, "episode_3");

      // Unity's Destroy takes effect at the end of the frame, so the unused episodes disappear
      // after this method returns.
      switch (route)
      {
          case GameState.Road.EPISODE_1:
              Debug.Log("[CreateRoad] Episode 1");
              Destroy(episodeTwo);
              Destroy(episodeThree);

              break;

          case GameState.Road.EPISODE_2:
              Debug.Log("[CreateRoad] Episode 2");
              Destroy(episodeOne);
              Destroy(episodeThree);
              break;

          case GameState.Road.EPISODE_3:
              Debug.Log("[CreateRoad] Episode 3");
              Destroy(episodeOne);
              Destroy(episodeTwo);
              break;
      }
  }

  public static void SetCurrentRoad()
  {
  if (GameState.GAMEPLAY == GameState.Gameplay.LEVELS)
  {
		// Levels 0 to 9 use episode 1, levels 10 to 19 use episode 2, and level 20 and up use
		// episode 3.
		if (GameState.CURRENT_LEVEL_NUM < 10)
		{
		    GameState.CURRENT_ROUTE = GameState.Road.EPISODE_1;
		}
		else if (GameState.CURRENT_LEVEL_NUM >= 10 && GameState.CURRENT_LEVEL_NUM < 20)
		{
		    GameState.CURRENT_ROUTE = GameState.Road.EPISODE_2;
		}
		else if (GameState.CURRENT_LEVEL_NUM >= 20)
		{
		    GameState.CURRENT_ROUTE = GameState.Road.EPISODE_3;
		}
      
      return;
  }

  int lastLevelUnlocked = PersistManager.GetLastLevelUnlocked();

  // Before that, third episode is blocked
  if (lastLevelUnlocked < 19)
  {
      // The integer Random.Range gives 1 to 99. A roll of 51 to 99 (49 values) picks episode 1,
      // and 1 to 50 picks episode 2.
      int rnd = Random.Range(1, 100);
      if (rnd > 50)
      {
          GameState.CURRENT_ROUTE = GameState.Road.EPISODE_1;
      }
      else
      {
          GameState.CURRENT_ROUTE = GameState.Road.EPISODE_2;
      }
  }

  if (lastLevelUnlocked >= 19)
  { 
	  int rnd = Random.Range(1, 100);
	
	  // In integer math 100/3 is 33 and 100*2/3 is 66. So 1 to 32 gives episode 3, 33 to 65 gives
	  // episode 1, and 66 to 99 gives episode 2. For example, a roll of 40 picks episode 1.
	  if (rnd < 100/3)
		GameState.CURRENT_ROUTE = GameState.Road.EPISODE_3;
	  else if (rnd >= 100/3 && rnd < 100*2/3)
	    GameState.CURRENT_ROUTE = GameState.Road.EPISODE_1;
	  else if (rnd >= 100*2/3)
	    GameState.CURRENT_ROUTE = GameState.Road.EPISODE_2;
  }
  }
}
