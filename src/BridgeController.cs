/*
 * Pooled bridge obstacle. InitBridge places it two screen heights up, turns its pivot to a random
 * angle, fades its sprites while goggles are active and enables one of its two cars. Update then
 * scrolls it down at the hero's speed and despawns it once it is a full screen below the bottom.
 */
using UnityEngine;

public class BridgeController : PoolableItemController {

    private BridgeCarController upCarController;
    private BridgeCarController downCarController;

    protected Color transparentColor = new Color(1,1,1,0.392157f);
	
	void Awake() 
	{
	  // This Awake hides the base one, so base.Awake is called explicitly to fetch the controllers
	  // that DestroyItem needs.
	  base.Awake();
	  
	  PoolName = SpawnParams.OBSTACLES_POOL_NAME;
	  itemStatic = true;

      upCarController = GameUtils.FindChild(gameObject, "bridge_car_1").GetComponent<BridgeCarController>();
      downCarController = GameUtils.FindChild(gameObject, "bridge_car_2").GetComponent<BridgeCarController>();
    }
	
	void OnSpawned()
	{
	}
	
	public void InitBridge()
	{
      // The bridge is reset to opaque white first, so a pooled bridge faded on an earlier use does
      // not stay transparent.
      GameUtils.SetColorFromRoot(gameObject, Color.white);

      transform.localPosition = new Vector3(0, GScreen.height*2, SpawnParams.Z_OBSTACLES_BRIDGE);
  
      Transform pivotPoint = GameUtils.FindChild(gameObject, "pivot_point").GetComponent<Transform>();
      // With the float overload, any angle from 240 to 300 degrees can come out.
      float angle = Random.Range(240f, 300);
      pivotPoint.localEulerAngles = new Vector3(0, 0, angle);

      if (GameState.GOGGLES_ACTIVE)
          SetBridgeTransparent(gameObject);

      if (GameUtils.RandBool())
      {
          upCarController.gameObject.SetActive(true);
          upCarController.ResetCarBridge();
          downCarController.gameObject.SetActive(false);
      }
      else
      {
          downCarController.gameObject.SetActive(true);
          downCarController.ResetCarBridge();
          upCarController.gameObject.SetActive(false);
      }
    }
	
	// Update is called once per frame
	void Update () 
	{   
	  transform.Translate(Vector3.down * Time.deltaTime * GameState.HERO_SPEED_Y * GameState.SPEED_UP_MULTIPLIER, Space.World);
	  
	  checkInterval += Time.deltaTime;
      if (checkInterval > 0.5f)
	  {
        checkInterval = 0;
        // Unlike the base class, which checks a twentieth of the screen below zero, the bridge
        // waits a whole screen height below zero before it despawns.
        if (transform.position.y < -GScreen.height)
        {
          DestroyItem();
		}
	  }
    }

    public void SetBridgeTransparent(GameObject root)
    {
        Transform[] childList = root.GetComponentsInChildren<Transform>();
        foreach (Transform child in childList)
        {
            tk2dSprite sprite = child.gameObject.GetComponent<tk2dSprite>();
            if (sprite != null)
            {
                sprite.color = transparentColor;
            }
        }
    }
}
