/*
 * Base for scrolling game items. Awake finds the shared game-controller object and caches its
 * SpawnController and GameController. Update moves the item down at the hero's speed and, every
 * half second, calls the subclass's DestroyItem once the item is below the screen.
 */
using UnityEngine;

public abstract class AbstractItemController : MonoBehaviour {
  protected float checkInterval;
  protected SpawnController spawnController;
  protected GameController gameController;

  protected Transform cameraTransform;
  protected bool itemStatic; 

  public void Awake() 
  {
    GameObject gameControllerObject = GameObject.Find(GameParams.GAME_CONTROLLER_NAME);
    spawnController = gameControllerObject.GetComponent<SpawnController>();
    gameController = gameControllerObject.GetComponent<GameController>();
  }

  public abstract void DestroyItem();

  public bool IsOutOfBottom()
  {
    // The bottom margin is a twentieth of the screen height, so a height of 800 puts the cutoff at
    // y = -40.
    return transform.position.y < -GScreen.height / 20f;
  }

  public bool IsOutOfTop()
  {
    return transform.position.y > GScreen.height + GScreen.height / 20f;
  }

  public void Update() 
  {
    // Only items flagged itemStatic are scrolled and checked here.
    if (!itemStatic)
      return;

    transform.Translate(Vector3.down * Time.deltaTime * GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER, Space.World);

    checkInterval += Time.deltaTime;
    if (checkInterval > 0.5f)
    {
      checkInterval = 0;
      if (IsOutOfBottom())
      {
        DestroyItem();
      }
    }
  }
}
