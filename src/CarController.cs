/*
 * Moves one pooled vehicle down its lane relative to the hero, gives each car type (police, mafia,
 * bank) its own child objects, and handles explosions and bank-car payouts. InitVehicle reads
 * CarTypeValue, and SetInitPosition reads LaneNum and Oposite, so those must be set before these
 * calls. Until SetInitPosition or SetInitPositionForTutorial sets drive, Update does not move the
 * car. Update moves the car, tracks whether it is on screen, and every half second checks whether
 * it has gone far enough off screen to despawn. An explosion ends in ComplexExplosionComplete,
 * which returns the car to the pool.
 */
using UnityEngine;
using System.Collections;

public class CarController : PoolableItemController {

    /// <summary>
    /// The car's own speed. Its on-screen motion uses the difference from GameState.HERO_SPEED_Y,
    /// so a car faster than the hero climbs up the screen and a slower one slides down.
    /// </summary>
    private float _speedY;
    private int _laneNum;
    /// <summary>
    /// Oncoming traffic flag. SetInitPosition places such cars above the screen and rotates them.
    /// </summary>
    private bool _oposite;
    /// <summary>
    /// 0 drives normally. 1 stops at the mafia rocket tutorial line. 2 stops at the bank tutorial
    /// line. OnSpawned resets it to 0.
    /// </summary>
    private int _tutorialType = 0;
	/// <summary>
	/// Never reset in this class, so a pooled instance calls ShowRocketTutorial at most once in its
	/// lifetime.
	/// </summary>
	private bool tutorialMafiaCarSet = false;
	
	/// <summary>
	/// Shared by every car. FLAG_0 records that the bank tutorial was shown, so it shows once.
	/// While FLAG_1 is true, a type-2 car drives past the stop line.
	/// </summary>
	public static bool TUTORIAL_BANKCAR_FLAG_0 = false;
	public static bool TUTORIAL_BANKCAR_FLAG_1 = false;
	
	/// <summary>
	/// Cached once in Awake and used for off-screen spawn offsets, the visibility and despawn
	/// margins, and debris sizing.
	/// </summary>
	private float spriteWidth;
	private float spriteHeight;

	private tk2dSprite sprite;

	/// <summary>
	/// False until a positioning call sets it. CheckDestroy clears it before despawning.
	/// </summary>
	private bool drive = false;

    public float SpeedY {
        get{return _speedY;}
        set{_speedY = value;}
    } 

    public int LaneNum {
        get{return _laneNum;}
        set{_laneNum = value;}
    }

    public bool Oposite {
        get{return _oposite;}
        set{_oposite = value;}
    }
    
    public int TutorialType {
        get{return _tutorialType;}
        set{_tutorialType = value;}
    }

    private CarType _carTypeValue;

    public CarType CarTypeValue {
        get{return _carTypeValue;}
        set{_carTypeValue = value;}
    }

    private GameObject targetAim;
    private TargetAimController targetAimController;
    private GameObject locked;
    private ExploderController exploderController;

    private GameObject radarField;
    private GameObject radarWave;
    private PoliceLightsController policeLightsController;
    private RadarFieldController radarFieldController;

    /// <summary>
    /// True while the car's y lies between 0 and screen height plus half a sprite height. Updated
    /// each Update once driving.
    /// </summary>
    public bool visible = false;
    private bool _destroying = false;

    public bool Destroying {
        get{return _destroying;}
        set{_destroying = value;}
    }

    private GameObject bankCarAnim;
    private GameObject bankCarTutorial;
    private tk2dSpriteAnimator spriteAnimator;
    private static float BANK_ANIM_TIME = 1.5f;
	
	/// <summary>
	/// Accumulates time so CheckDestroy runs about twice a second instead of every frame.
	/// </summary>
	private float destoryInterval = 0;

    private void Awake() {
        base.Awake();

		PoolName = SpawnParams.VEHICLES_POOL_NAME;

		// Caches the main camera's transform in the inherited field.
		cameraTransform = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<Transform>();

        sprite = GetComponent<tk2dSprite>();

        spriteWidth = sprite.GetBounds().size.x;
		spriteHeight = sprite.GetBounds().size.y;
		
		exploderController = GetComponent<ExploderController>();
		// Completion callback of the exploder, which is the route by which an exploded car finally
		// returns to the pool.
		exploderController.complexExplosionComplete = new ExploderController.ComplexExplosionComplete(ComplexExplosionComplete);
    }

    public void InitVehicle() {

        // Child objects are found by name, so each prefab must contain the children its CarType
        // uses.
        if(_carTypeValue == CarType.POLICE_CAR) {

            radarField = GameUtils.FindChild(gameObject, "radar_field");
            radarFieldController = radarField.GetComponent<RadarFieldController>();

            radarWave = GameUtils.FindChild(gameObject, "radar_wave");

            // Antiradar state is read only here. With the power-up on at init, the radar is hidden
            // and the busted delegate is not hooked, so this car cannot bust the hero.
            if(GameState.ANTIRADAR_POWERUP_ACTIVE) {
                radarField.SetActive(false);
                radarWave.SetActive(false);
            } else {
                radarField.SetActive(true);
                radarWave.SetActive(true);
                // Assigning, not adding, the delegate means repeated inits of a pooled car never
                // stack handlers.
                radarFieldController.heroBusted = new RadarFieldController.HeroBusted(HeroBusted);
            }

            policeLightsController = GameUtils.FindChild(gameObject, "police_lights").GetComponent<PoliceLightsController>();
            policeLightsController.BlinkInterval = 1.0f;

        } else if (_carTypeValue == CarType.MAFIA_CAR) {
            
            // Lookups are cached on the first init and reused each time the pooled instance comes
            // back. Aim and lock marker are then reset to the unlocked state.
            if(targetAim == null) {
                targetAim = GameUtils.FindChild(gameObject, "target_aim");
                targetAimController = targetAim.GetComponent<TargetAimController>();
			}
			
            targetAim.SetActive(true);
            targetAimController.Locked = false;
			targetAimController.ResetTargetAim();
			
            if(locked == null) {
                locked = GameUtils.FindChild(gameObject, "locked");
            }
            locked.SetActive(false);

        } else if (_carTypeValue == CarType.BANK_CAR) {
            bankCarAnim = GameUtils.FindChild(gameObject, "bank_car_anim");
            spriteAnimator = bankCarAnim.GetComponent<tk2dSpriteAnimator>();

            bankCarTutorial = GameUtils.FindChild(gameObject, "bank_car_tutorial");

            // The bank tutorial marker is hidden after level 9 and whenever the tutorial is
            // active. OnDespawned shows it again.
            if(GameState.CURRENT_LEVEL_NUM > 9 && bankCarTutorial != null) {
                bankCarTutorial.SetActive(false);
            }

            if(GameState.TUTORIAL_ACTIVE) {
                bankCarTutorial.SetActive(false);
            }
        }
    }

    
    /// <summary>
    /// Undoes what ExplodeAndDie and the tutorial changed: shows the sprite again, clears
    /// Destroying and returns to normal driving.
    /// </summary>
    void OnSpawned() {
        sprite.renderer.enabled = true;
        Destroying = false;
        _tutorialType = 0;
    }

    /// <summary>
    /// Restores the bank children hidden by a hero hit, so the reused instance is complete.
    /// </summary>
    void OnDespawned() {
        if(_carTypeValue == CarType.BANK_CAR) {
            bankCarAnim.SetActive(true);
            bankCarTutorial.SetActive(true);
        }
    }

    /// <summary>
    /// Places the car just off screen in its lane. Example with spriteHeight 100 and screen height
    /// 800: a car faster than the hero starts at y = -150 and drives up into view; a slower one
    /// starts at 950 and the hero catches it.
    /// </summary>
    public void SetInitPosition(float speedY) {

        SpeedY = speedY;

		if(!_oposite) {
			
	        float finalY = 0.0f;

	        if(_speedY > GameState.HERO_SPEED_Y) {
	            finalY = -(spriteHeight * 3.0f / 2.0f);
	        } else {
	            finalY = GScreen.height + spriteHeight * 3.0f / 2.0f;
	        }

	        Vector3 newPosition = new Vector3 (
	            GameParams.LANE_ANCHOR_POINTS[_laneNum], 
	            finalY,
	            SpawnParams.Z_GAME_ACTION);

	        transform.position = newPosition;
	    } else {
	        // Oncoming cars always start above the screen, whatever their speed.
	        float finalY = 0.0f;

	        finalY = GScreen.height + spriteHeight * 3.0f / 2.0f;

	        transform.rotation = new Quaternion(180, 0, 0, 0);

	        Vector3 newPosition = new Vector3 (
	            GameParams.LANE_ANCHOR_POINTS[_laneNum], 
	            finalY,
	            SpawnParams.Z_GAME_ACTION);

	        transform.position = newPosition;
	    }

        drive = true;
    }

    /// <summary>
    /// Always starts above the screen. Ignores Oposite and leaves rotation unchanged.
    /// </summary>
    public void SetInitPositionForTutorial(float speedY) {

        SpeedY = speedY;

        float finalY = 0.0f;

        finalY = GScreen.height + spriteHeight * 3.0f / 2.0f;

        Vector3 newPosition = new Vector3 (
            GameParams.LANE_ANCHOR_POINTS[_laneNum], 
            finalY,
            SpawnParams.Z_GAME_ACTION);

        transform.position = newPosition;

        drive = true;
    }

    void Update() {

		// Outside these states the car freezes, and its despawn timer pauses too.
		if(GameState.CURRENT_STATE != GameState.State.GAME_STATE_PLAY && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_LEVEL_COMPLETE && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_BUSTED && 
            GameState.CURRENT_STATE != GameState.State.GAME_STATE_OVER) 
        {
            return;
        }
		
		destoryInterval += Time.deltaTime;

        if(!drive) {
            return;
        }

        // Read before this frame's move, so the tutorial stop and the visibility check use the
        // pre-move position.
        float currentY = transform.localPosition.y;

        if(GameState.CURRENT_STATE == GameState.State.GAME_STATE_PLAY ||
            GameState.CURRENT_STATE == GameState.State.GAME_STATE_OVER) {
            
            // Moves by relative speed: car 300 and hero 200 moves up 100 units per second.
            if(_tutorialType == 0) {
                transform.Translate (
                    Vector3.up * (_speedY - GameState.HERO_SPEED_Y) * Time.deltaTime, 
                    Space.World);
            } else if (_tutorialType == 1) {
                // Drives until it crosses three quarters of the screen height (600 on an 800
                // screen), then holds still there. The first frame it holds asks the controller
                // for the rocket tutorial.
                if(currentY > GScreen.height - (GScreen.height / 4.0f)) {
                    transform.Translate (
                        Vector3.up * (_speedY - GameState.HERO_SPEED_Y) * Time.deltaTime, 
                        Space.World);
                } else {
                    transform.Translate (
                        Vector3.up * 0.0f * Time.deltaTime, 
                        Space.World);

                    if(!tutorialMafiaCarSet) {
                        tutorialMafiaCarSet = true;
                        gameController.ShowRocketTutorial();
                    }

                }
            } else if (_tutorialType == 2) {
                // Like type 1, but the stop holds only until FLAG_1 turns true. After that the car
                // resumes relative driving.
                if(!TUTORIAL_BANKCAR_FLAG_1) {
                    if(currentY > GScreen.height - (GScreen.height / 4.0f)) {
                        transform.Translate (
                            Vector3.up * (_speedY - GameState.HERO_SPEED_Y) * Time.deltaTime, 
                            Space.World);
                    } else {
                        transform.Translate (
                            Vector3.up * 0.0f * Time.deltaTime, 
                            Space.World);

                        if (!TUTORIAL_BANKCAR_FLAG_0) {
                            TUTORIAL_BANKCAR_FLAG_0 = true;
                            gameController.ShowBankTutorial();
                        }
                    }
                } else {
                    transform.Translate (
                        Vector3.up * (_speedY - GameState.HERO_SPEED_Y) * Time.deltaTime, 
                        Space.World);
                }
            }
        } else if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_LEVEL_COMPLETE || GameState.CURRENT_STATE == GameState.State.GAME_STATE_FREEZE_BUT_MOVING) {
            // On level complete the car holds its screen position.
            transform.Translate (
                Vector3.up * 0.0f * Time.deltaTime, 
                Space.World);
        } 

        // Animates a live radar: the wave spins 30 degrees per second and the field creeps up 0.05
        // units per second.
        if(_carTypeValue == CarType.POLICE_CAR && !GameState.ANTIRADAR_POWERUP_ACTIVE) {
            radarWave.transform.Rotate(Vector3.back, Time.deltaTime * 30.0f, Space.Self);
            radarField.transform.Translate (
                Vector3.up * Time.deltaTime * 0.05f, 
                Space.World);
        }
	
		if(currentY < 0 || currentY > GScreen.height+spriteHeight/2.0f) {
			visible = false;
		} else {
			visible = true;
		}
			
        // Replays the bank-car animation every BANK_ANIM_TIME (1.5) seconds.
        if(_carTypeValue == CarType.BANK_CAR) {
            animDelta += Time.deltaTime;

            if(animDelta > BANK_ANIM_TIME) {
                animDelta = 0;
                spriteAnimator.Play();
            }
		}

		if(destoryInterval > 0.5f) {
			destoryInterval = 0;
			CheckDestroy();
		}
    }

    private float animDelta = 0;
    private float waveDelta = 0;
	
	/// <summary>
	/// Spawns a wake every 0.25 seconds using the car's relative speed. It runs whatever the game
	/// state and whether or not the car is driving.
	/// </summary>
	void FixedUpdate() {
		
		waveDelta += Time.deltaTime;
		
		if(waveDelta > 0.25f) {
			waveDelta = 0.0f;
			spawnController.SpawnBoatWave(transform.localPosition, spriteHeight, _speedY - GameState.HERO_SPEED_Y, transform);
		}
	}

    /// <summary>
    /// Despawns only far off screen. With spriteHeight 100 and screen 800, that means above 1300 or
    /// below -500, well past the 150-unit spawn offset, so a freshly placed car is not removed.
    /// </summary>
    void CheckDestroy() {
        float currentY = transform.position.y;
		
        if(currentY > GScreen.height + spriteHeight * 5.0f || currentY < -spriteHeight * 5.0f) {
            drive = false;
            DestroyItem();
        }
    }

    void OnTriggerEnter2D(Collider2D other) {

        if(other == null) {
            return;
        }

        string tag = other.gameObject.tag;

        // A car-to-car contact despawns this car at once, without an explosion.
        if(tag == "car") {
            DestroyItem();   
        } 
        
        // Here only a bank car reacts to the hero, and only while the hero is racing.
        if(!GameState.HERO_IMMORTAL && tag == "hero") {

            Debug.Log ("[CAR] COLLISION HERO -> "+tag+ " | ME -> "+_carTypeValue);

            if(HeroController.HERO_STATE != HeroState.HERO_RACING) return;

            if(_carTypeValue == CarType.BANK_CAR) {

                // Payout always totals 20 items. The integer Random.Range excludes its maximum, so
                // diamonds are 0 to 4 and coins 16 to 20. For example, 3 diamonds gives 17 coins.
                int diamondsNum = Random.Range(0, 5);
                int coinsNum = 20 - diamondsNum;

                gameController.CoinCollected(coinsNum);
                gameController.DiamondCollected(diamondsNum);

                // Hidden here and restored in OnDespawned.
                bankCarAnim.SetActive(false);
                bankCarTutorial.SetActive(false);

                spawnController.SpawnItemsFromBankVehicle(coinsNum, diamondsNum, transform.position.x, transform.position.y);

                ExplodeAndDie();

                MusicManager.GetInstance().PlaySound("bankcar_hit");
            }
        }
    }

    /// <summary>
    /// Destroying stays true until ComplexExplosionComplete or the next OnSpawned clears it.
    /// </summary>
    public void CollisionWithHero() {
        Destroying = true;
        ExplodeAndDie();
        MusicManager.GetInstance().PlaySound("car_crash");
    }

    /// <summary>
    /// Mafia markers come from InitVehicle, which must have run. The sprite is hidden, but the
    /// object stays until the exploder calls ComplexExplosionComplete.
    /// </summary>
    public void ExplodeAndDie() {
        
        if(_carTypeValue == CarType.MAFIA_CAR) {
            locked.SetActive(false);
            targetAim.SetActive(false);
        }

        spawnController.SpawnDestroyParts(transform, spriteWidth, spriteHeight);
        spawnController.SpawnExplosionSmokes(transform, spriteWidth, spriteHeight, 5);

        // The exploder is sized by the hero sprite dimensions, not this car's.
        exploderController.Explode(transform, GameState.HERO_SPRITE_WIDTH, GameState.HERO_SPRITE_HEIGHT);
        sprite.renderer.enabled = false;
    }

    public void ComplexExplosionComplete() {
        DestroyItem();
        Destroying = false;
    }

    /// <summary>
    /// Locks the aim and shows the lock marker. 0.6 seconds later, a rocket is spawned at this
    /// car's transform. Relies on the mafia children found in InitVehicle.
    /// </summary>
    public void ActivateTargetAim() {

        Debug.Log ("targetAimController -> "+targetAimController+"<-");

        targetAimController.Locked = true;

        locked.SetActive(true);

        StartCoroutine(SpawnRocketDownTimer());
    }

    private IEnumerator SpawnRocketDownTimer() {
        yield return new WaitForSeconds(0.6f);
        
        spawnController.SpawnRocketDown(gameObject.transform);
    }

    /// <summary>
    /// Halves the blink interval from 1.0 to 0.5 seconds. InitVehicle sets it back to 1.0.
    /// </summary>
    public void HeroBusted() {
        policeLightsController.BlinkInterval = 0.5f;
    }

    /// <summary>
    /// Credits 5 to 14 coins, since the integer maximum is excluded, and spawns them at the car
    /// with zero diamonds. It neither explodes nor despawns the car itself.
    /// </summary>
    public void MafiaCarKilled() {
        int coinsNum = Random.Range(5, 15);
        
        gameController.CoinCollected(coinsNum);
        
        spawnController.SpawnItemsFromBankVehicle(coinsNum, 0, transform.position.x, transform.position.y);
        
        MusicManager.GetInstance().PlaySound("car_crash");
    }
}
