/*
 * Drives all in-game spawning from a single per-frame loop, plus on-demand helpers that other game
 * code calls for heroes, rockets, tutorial cars, bank loot and effects. Awake finds the camera
 * transforms, builds one timer config and one car list per lane, and instantiates the pool
 * prefabs; Update then does nothing until SpawnItems is set. Each frame, timers raise pending
 * mafia, bank and police flags before SpawnCars runs, so a flag raised in a frame can be used by
 * that frame's car batch. Most objects come from PoolManager pools named in SpawnParams and are
 * parented to the static camera. Cars are tracked per lane in spawnedCars, which feeds the lane
 * cap and GetEnemyCarOnLane; objects made with Instantiate are tracked in spawnedItems.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnController : MonoBehaviour
{
	public GameObject hero1Prefab;
	public GameObject hero2Prefab;
	public GameObject hero3Prefab;
	public GameObject hero4Prefab;
	public GameObject hero5Prefab;
	/// <summary>
	/// Index 0 is rerolled away in lanes 3 to 9, so these lanes need at least two entries.
	/// </summary>
	public GameObject[] normalCarPrefabs;
	/// <summary>
	/// Only element 0 is ever spawned, by both timed and tutorial mafia cars.
	/// </summary>
	public GameObject[] mafiaCarsPrefab;
	public GameObject bank1Prefab;
	public GameObject police1Prefab;
	public GameObject coinPrefab;
	public GameObject coinLanePrefab;
	public GameObject magnetPrefab;
	public GameObject diamondPrefab;
	public GameObject boostPrefab;
	public GameObject quickFixPrefab;
	public GameObject rocketPrefab;
	public GameObject rocketDownPrefab;
	public GameObject bankCoinPrefab;
	public GameObject bankDiamondPrefab;
	public GameObject obstacleAirplanePrefab;
	/// <summary>
	/// One cloud per entry is spawned per cloud obstacle, and each takes a distinct slot from four
	/// heights, so more than four entries cannot all get a slot.
	/// </summary>
	public GameObject[] obstacleCloudPrefabs;
	public GameObject ep1BridgePrefab;
	public GameObject ep2BridgePrefab;
	public GameObject ep3BridgePrefab;
	public GameObject flyAwayTextPrefab;
	public GameObject missedPrefab;

	private Transform staticCameraTransform;
	private Transform routeCameraTransform;

	/// <summary>
	/// Parent for the missed text, looked up under the static camera in Awake.
	/// </summary>
	private Transform anchorMiddleCenter;

	/// <summary>
	/// Gate read at the top of Update; while false, no timers advance and nothing is spawned
	/// automatically.
	/// </summary>
	private bool _spawnItems;

	/// <summary>
	/// Holds objects created with Instantiate by SpawnItem and SpawnHero, plus any registered
	/// through AddSpawnedItem; newest first. Pool-spawned cars are not added here.
	/// </summary>
	private LinkedList<GameObject> spawnedItems = new LinkedList<GameObject>();

	/// <summary>
	/// Keyed by 0-based lane index, with the newest car at the front of each list. Its counts drive
	/// the lane cap in SpawnCars and SpawnCar, and RemoveSpawnedItem takes cars out again using
	/// CarController.LaneNum.
	/// </summary>
	private Dictionary<int, LinkedList<GameObject>> spawnedCars = new Dictionary<int, LinkedList<GameObject>>();

	/// <summary>
	/// One timer config per lane; SpawnCars adds elapsed time to currentTime and spawns when it
	/// reaches nextSpawnInterval.
	/// </summary>
	private SpawnLaneConfig[] laneConfigs;

	private float obstacleTime = 0;
	/// <summary>
	/// Selects the next obstacle kind: 0 bridge, 1 cloud, 2 airplane.
	/// </summary>
	private int obstacleCounter = 0;

	private float coinTime;
	/// <summary>
	/// Counts single coins spawned since the last coin lane.
	/// </summary>
	private int coinTypeIndex = 0;

	private float magnetTime;

	private float diamondTime;

	public bool SpawnItems {
		set {
			this._spawnItems = value;
		}
		get {
			return this._spawnItems;
		}
	}

	//--------------------------

	public GameObject particleStarPrefab;
	public GameObject gpParticleStarPrefab;

	public GameObject heroSmokePrefab;
	public GameObject heroWavePrefab;
	public GameObject boatWavePrefab;

	public GameObject[] dpGenericPrefabs;
	public GameObject explosionSmokePrefab;
	public GameObject explosionPrefab;
	public GameObject smallExplosionPrefab;

	public GameObject ingameMenuPoolPrefab;
	public GameObject collectiblesPoolPrefab;
	public GameObject vehiclesPoolPrefab;
	public GameObject obstaclePoolPrefab;
	public GameObject explosionPoolPrefab;

	//--------------------------

	void Awake()
	{
		// GameObject.Find returns null when no object has that name, so both cameras must exist in
		// the scene before Awake runs.
		this.staticCameraTransform = GameObject.Find (GameParams.MAIN_CAMERA_NAME).GetComponent<Transform>();
		this.routeCameraTransform = GameObject.Find (GameParams.ROUTE_CAMERA_NAME).GetComponent<Transform>();

		this.anchorMiddleCenter = GameUtils.FindChild(this.staticCameraTransform.gameObject, "anchor_middle_center").transform;

		// Runs before the level check further down, so the 5-second obstacle interval for early
		// levels is set after this call.
		SpawnParams.SetupParams ();

		// Each lane is given its own random time between carMinTime and carMaxTime.
		this.laneConfigs = new SpawnLaneConfig[GameParams.ROAD_LANE_NUM];
		float carMinTime = 2F;
		float carMaxTime = 7F;
		this.laneConfigs[0] = new SpawnLaneConfig(1, Random.Range(carMinTime, carMaxTime), false);
		this.laneConfigs[1] = new SpawnLaneConfig(2, Random.Range(carMinTime, carMaxTime), false);
		this.laneConfigs[2] = new SpawnLaneConfig(3, Random.Range(carMinTime, carMaxTime), false);
		this.laneConfigs[3] = new SpawnLaneConfig(4, Random.Range(carMinTime, carMaxTime), false);
		this.laneConfigs[4] = new SpawnLaneConfig(5, Random.Range(carMinTime, carMaxTime), false);
		this.laneConfigs[5] = new SpawnLaneConfig(6, Random.Range(carMinTime, carMaxTime), false);
		this.laneConfigs[6] = new SpawnLaneConfig(7, Random.Range(carMinTime, carMaxTime), false);
		this.laneConfigs[7] = new SpawnLaneConfig(8, Random.Range(carMinTime, carMaxTime), false);
		this.laneConfigs[8] = new SpawnLaneConfig(9, Random.Range(carMinTime, carMaxTime), false);

		for( int laneNum=0; laneNum<GameParams.ROAD_LANE_NUM; laneNum++)
		{
			// An empty list per lane must exist before any car is spawned, because SpawnCar and
			// the tutorial spawners index it directly.
			this.spawnedCars.Add(laneNum, new LinkedList<GameObject>());
		}


		// Levels 0 and 1 get obstacles every 5 seconds.
		if (GameState.CURRENT_LEVEL_NUM < 2) {
			SpawnParams.SPAWN_OBSTACLE_TIME = 5.0F;				
		}

		// The pool prefabs are instantiated here, before any Update spawns from PoolManager.Pools
		// by name.
		InitSpawnPools ();
	}

	/// <summary>
	/// Each call instantiates all five pool prefabs again.
	/// </summary>
	public void InitSpawnPools()
	{
		Instantiate (this.ingameMenuPoolPrefab);
		Instantiate (this.collectiblesPoolPrefab);
		Instantiate (this.vehiclesPoolPrefab);
		Instantiate (this.obstaclePoolPrefab);
		Instantiate (this.explosionPoolPrefab);
	}

	void Update()
	{
		if (SpawnItems == false)
			return;
		
		// The same frame time is handed to every timer below.
		float delta = Time.deltaTime;

		//endless mode updates spawn params
		if (GameState.GAMEPLAY == GameState.Gameplay.ENDLESS) {
			// Runs before any timer checks, so this frame's spawns use the updated intervals.
			SpawnParams.UpdateEndlessSpawnParams();
		}

		if (SpawnParams.CanSpawnMafia ()) {
			UpdateSpawnMafiaTime (delta);
		}
		if (SpawnParams.CanSpawnBankCar ()) {
			UpdateSpawnBankTime (delta);
		}
		if (SpawnParams.CanSpawnPoliceCar ()) {
			UpdateSpawnPoliceTime (delta);
		}

		// Cars, obstacles and coins always run; diamonds and magnets depend on SpawnParams
		// permissions.
		SpawnCars (delta);
		SpawnObstacle (delta);
		SpawnCoins (delta);

		if (SpawnParams.CanSpawnDiamonds()) {
			SpawnDiamonds(delta);
		}
		if (SpawnParams.CanSpawnMagnets ()) {
			SpawnMagnets(delta);
		}
	}

	private void SpawnObstaclePlane()
	{
		Transform obstacleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.OBSTACLES_POOL_NAME].Spawn (this.obstacleAirplanePrefab.transform, Vector3.zero, Quaternion.identity, this.staticCameraTransform);
		GameObject obstacle = obstacleTransform.gameObject;
		ObstacleAirplaneController controller = obstacle.GetComponent<ObstacleAirplaneController> ();
		// Airplanes always enter from the left.
		controller.FromLeft = true;
		controller.InitPlane ();
		controller.StartFlying ();
	}

	private void SpawnObstacleCloud()
	{

		// All clouds in one wave share a single side.
		bool fromLeft = GameUtils.RandBool ();
		float[] yPositions = new float[4];
		// Four heights run from 1.5 screen heights down to 0.75 in quarter steps; with a height of
		// 640 they are 960, 800, 640 and 480.
		yPositions [0] = GScreen.height + GScreen.height/2;
		yPositions [1] = GScreen.height * 3 / 4 + GScreen.height/2;
		yPositions [2] = GScreen.height * 1 / 2 + GScreen.height/2;
		yPositions [3] = GScreen.height * 1 / 4 + GScreen.height/2;

		// Holds the slot indexes not yet used in this wave; removing each pick means no two clouds
		// share a height.
		System.Collections.ArrayList yPosNum = new System.Collections.ArrayList ();
		yPosNum.Add (0);
		yPosNum.Add (1);
		yPosNum.Add (2);
		yPosNum.Add (3);

		foreach (GameObject cloudPrefab in this.obstacleCloudPrefabs) {

			Transform obstacleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.OBSTACLES_POOL_NAME].Spawn (cloudPrefab.transform, Vector3.zero, Quaternion.identity, this.staticCameraTransform);
			GameObject obstacle = obstacleTransform.gameObject;

			ObstacleCloudController controller = obstacle.GetComponent<ObstacleCloudController> ();
			controller.FromLeft = fromLeft;

			// The upper bound is exclusive, so the pick is always a slot still left in the list.
			int randIndex = Random.Range (0, yPosNum.Count);
			int yIndex = (int)yPosNum [randIndex];
			controller.YPos = yPositions [yIndex];
			yPosNum.RemoveAt (randIndex);

			controller.InitCloud ();
			controller.StartFlying ();
		}
	}

	private void SpawnObstacleBridge()
	{
		// The prefab depends on the current route; CURRENT_ROUTE must be one of the three episodes
		// or obstacleTransform is still null when it is dereferenced below.
		Transform obstacleTransform = null;

		if (GameState.CURRENT_ROUTE == GameState.Road.EPISODE_1) {
			obstacleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.OBSTACLES_POOL_NAME].Spawn (this.ep1BridgePrefab.transform, Vector3.zero, Quaternion.identity, this.staticCameraTransform);
		} else if (GameState.CURRENT_ROUTE == GameState.Road.EPISODE_2) {
			obstacleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.OBSTACLES_POOL_NAME].Spawn (this.ep2BridgePrefab.transform, Vector3.zero, Quaternion.identity, this.staticCameraTransform);
		} else if (GameState.CURRENT_ROUTE == GameState.Road.EPISODE_3) {
			obstacleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.OBSTACLES_POOL_NAME].Spawn (this.ep3BridgePrefab.transform, Vector3.zero, Quaternion.identity, this.staticCameraTransform);
		}

		GameObject obstacle = obstacleTransform.gameObject;
		BridgeController controller = obstacle.GetComponent<BridgeController> ();
		controller.InitBridge ();
	}


	/// <summary>
	/// Obstacle kinds rotate bridge, cloud, airplane; a kind that is not allowed advances the
	/// counter so the next kind is tried in the same tick. Example: counter 0 with bridges barred
	/// becomes 1, a cloud spawns, and the final increment makes it 2 for the next tick. If all
	/// three are barred, the counter goes 0, 1, 2, 3, then 4, and resets to 0 with nothing spawned.
	/// </summary>
	private void SpawnObstacle(float delta)
	{
		obstacleTime += Time.deltaTime;
		if (GameUtils.TimeHasCome (obstacleTime, SpawnParams.SPAWN_OBSTACLE_TIME)) {
			obstacleTime = 0;

			if (obstacleCounter == 0)
			{
				if (SpawnParams.CanSpawnBridgeObstacles()) {
					SpawnObstacleBridge ();					
					Debug.Log("[SPAWN-OBSTACLE] BRIDGE , obstacleCounter -> "+this.obstacleCounter);
				} else {
					obstacleCounter ++;					
				}
			}

			if (obstacleCounter == 1)
			{
				if( SpawnParams.CanSpawnCloudObstacles() ){
					Debug.Log("[SPAWN-OBSTACLE] CLOUD , obstacleCounter -> "+this.obstacleCounter);
					SpawnObstacleCloud ();
				} else {
					obstacleCounter ++;					
				}
			}

			if (obstacleCounter == 2)
			{
				if( SpawnParams.CanSpawnPlaneObstacles() ) {
					Debug.Log("[SPAWN-OBSTACLE] AIRPLANE , obstacleCounter -> "+this.obstacleCounter);
					SpawnObstaclePlane ();
				} else {
					obstacleCounter ++;					
				}
			}

			// Moves to the next kind after a spawn; values above 2 wrap back to the bridge.
			obstacleCounter ++;
			if( obstacleCounter > 2 ) this.obstacleCounter = 0;
		}
	}

	//--------------------------------------------------------------------------
	private void SpawnCoins(float deltaTime)
	{
		// Spawns SINGLE_COINS_IN_ROW single coins, one per interval, then one coin lane, and
		// starts again; with a value of 3, ticks 1 to 3 give single coins and tick 4 gives a lane.
		this.coinTime += deltaTime;
		if (GameUtils.TimeHasCome (this.coinTime, SpawnParams.SPAWN_COINS_TIME)) {
			this.coinTime = 0;

			if (this.coinTypeIndex < SpawnParams.SINGLE_COINS_IN_ROW) {
				Transform coinTransform = PathologicalGames.PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Spawn (this.coinPrefab.transform, SpawnParams.GetRandomCollectiblePosition(), Quaternion.identity, this.staticCameraTransform);
				// -1 means not measured yet; the first single coin's tk2dSprite bounds give the
				// height once, and it is kept from then on.
				if( SpawnParams.COIN_SPRITE_HEIGHT == -1 ) {
					SpawnParams.COIN_SPRITE_HEIGHT = coinTransform.gameObject.GetComponent<tk2dSprite>().GetBounds().size.y;
				}
				this.coinTypeIndex ++;
			} else {
				Transform coinLaneTransform = PathologicalGames.PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Spawn (this.coinLanePrefab.transform, SpawnParams.GetRandomCollectiblePosition(), Quaternion.identity, this.staticCameraTransform);
				GameObject coinLane = coinLaneTransform.gameObject;
				CoinLaneController controler = coinLane.GetComponent<CoinLaneController>();
				// Random.Range with ints excludes the upper bound: 1 or 2 parallel lanes and 10 to
				// 19 coins.
				controler.PararelLanesNum = Random.Range(1, 3);
				controler.CoinsNum = Random.Range(10, 20);
				this.coinTypeIndex = 0;
			}

		}
	}

	public void SpawnSingleCoin(Vector3 pos, Transform t, bool onLane, int onLaneNum)
	{
		// Spawn places the coin at pos, then localPosition reassigns the same vector in t's space,
		// so pos is used as an offset under t.
		Transform coinTransform = PathologicalGames.PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Spawn (this.coinPrefab.transform, pos, Quaternion.identity, t);
		coinTransform.parent = t;
		coinTransform.localPosition = pos;
		GameObject coin = coinTransform.gameObject;
		CoinController controller = coin.GetComponent<CoinController> ();
		controller.OnLane = onLane;
		controller.OnLaneNum = onLaneNum;
	}

	private void SpawnMagnets(float delta)
	{
		this.magnetTime += delta;
		// Keeps its own accumulator, so magnet timing is independent of the coin and diamond
		// timers.
		if (GameUtils.TimeHasCome (this.magnetTime, SpawnParams.SPAWN_MAGNET_TIME)) {
			this.magnetTime = 0;
			PathologicalGames.PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Spawn (this.magnetPrefab.transform, SpawnParams.GetRandomCollectiblePosition(), Quaternion.identity, this.staticCameraTransform);
		}
	}

	private void SpawnDiamonds(float delta)
	{
		this.diamondTime += delta;
		// The interval comes from SpawnParams.SPAWN_BOOST_TIME.
		if (GameUtils.TimeHasCome (this.diamondTime, SpawnParams.SPAWN_BOOST_TIME)) {
			this.diamondTime = 0;	
			PathologicalGames.PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Spawn (this.diamondPrefab.transform, SpawnParams.GetRandomCollectiblePosition(), Quaternion.identity, this.staticCameraTransform);
		}
	}
	//---------

	private float carSpawnDelta = 0;

	private void SpawnCars(float delta)
	{	
		// Lanes are processed in batches at most every 0.3 s; the whole accumulated time is then
		// credited to every lane at once.
		this.carSpawnDelta += delta;

		if (this.carSpawnDelta >= 0.3F) 
		{
			int mafiaCarLaneNum = -1;
			int bankCarLaneNum = -1;
			int policeCarLaneNum = -1;
			// Each pending special car is given one random lane per batch. If that lane's timer
			// isn't due or the lane is full, the flag stays set and a new lane is rolled in the next
			// batch.
			if (this.spawnMafiaCar) {
				mafiaCarLaneNum = UnityEngine.Random.Range (0, GameParams.ROAD_LANE_NUM);
			}
			if (this.spawnBankCar) {
				bankCarLaneNum = UnityEngine.Random.Range (0, GameParams.ROAD_LANE_NUM);
			}
			if (this.spawnPoliceCar) {
				policeCarLaneNum = UnityEngine.Random.Range (0, GameParams.ROAD_LANE_NUM);
			}

			// Lanes run from the last index down to 0; when several pending special cars roll the
			// same lane, the mafia car has first claim, then the bank car, then the police car.
			for( int laneNum=GameParams.ROAD_LANE_NUM-1; laneNum>=0; laneNum--)
			{
				SpawnLaneConfig currentLaneconfig = this.laneConfigs[laneNum];

				// The batch time, not the frame delta, is added, because lanes are only visited
				// once per batch.
				currentLaneconfig.currentTime += this.carSpawnDelta;

				if( currentLaneconfig.currentTime >= currentLaneconfig.nextSpawnInterval)
				{
					// The lane timer restarts even when SpawnCar later refuses the spawn because
					// the lane is full.
					currentLaneconfig.currentTime = 0;

					float speedY = CalculateSpeedY(laneNum, currentLaneconfig.oposite);

					// A special car may only take a lane holding four or fewer cars; otherwise
					// that lane gets a normal car and the flag stays pending.
					if(this.spawnMafiaCar && mafiaCarLaneNum == laneNum && this.spawnedCars [laneNum].Count <= 4)
					{
						SpawnCar (laneNum, speedY, currentLaneconfig.oposite, CarType.MAFIA_CAR);
						this.spawnMafiaCar = false;
						// The next interval is derived from this car's speed and type, so each
						// lane's rhythm follows what it just spawned.
						currentLaneconfig.nextSpawnInterval = CalculateNextSpawnInterval(laneNum, speedY, currentLaneconfig.oposite, CarType.MAFIA_CAR);
					}
					else if(this.spawnBankCar && bankCarLaneNum == laneNum && this.spawnedCars [laneNum].Count <= 4)
					{
						SpawnCar (laneNum, speedY, currentLaneconfig.oposite, CarType.BANK_CAR);
						this.spawnBankCar = false;
						currentLaneconfig.nextSpawnInterval = CalculateNextSpawnInterval(laneNum, speedY, currentLaneconfig.oposite, CarType.BANK_CAR);
					}
					else if(this.spawnPoliceCar && policeCarLaneNum == laneNum && this.spawnedCars [laneNum].Count <= 4)
					{
						SpawnCar (laneNum, speedY, currentLaneconfig.oposite, CarType.POLICE_CAR);
						this.spawnPoliceCar = false;
						currentLaneconfig.nextSpawnInterval = CalculateNextSpawnInterval(laneNum, speedY, currentLaneconfig.oposite, CarType.POLICE_CAR);
					}
					else
					{
						SpawnCar (laneNum, speedY, currentLaneconfig.oposite, CarType.NORMAL_CAR);
						currentLaneconfig.nextSpawnInterval = CalculateNextSpawnInterval(laneNum, speedY, currentLaneconfig.oposite, CarType.NORMAL_CAR);
					}
				}
			}
			this.carSpawnDelta = 0;
		}
	}

	private void SpawnCar(int laneNum, float speedY, bool oposite, CarType carType)
	{
		// Cars start off-screen left; SetInitPosition then places them using the speed.
		Vector3 pos = new Vector3(-GScreen.width, 0, SpawnParams.Z_GAME_ACTION );

		Transform vehicleTransform = null;
		GameObject vehicle = null;

		int countOnLane = this.spawnedCars [laneNum].Count;
		// A lane holding more than four cars gets no new car, so at most five are tracked per
		// lane.
		if( countOnLane > 4)
		{
			return;
		}


		if( carType == CarType.NORMAL_CAR )
		{
			int carNum = Random.Range(0, normalCarPrefabs.Length);

			// In lanes 3 to 9 prefab 0 is never used: a roll of 0 is replaced by a roll in 1 to
			// Length-1, e.g. 1 to 4 with five prefabs.
			if(carNum == 0 && laneNum < 10 && laneNum > 2)
				carNum = Random.Range(1, normalCarPrefabs.Length);

			vehicleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.VEHICLES_POOL_NAME].Spawn (this.normalCarPrefabs[carNum].transform, pos, Quaternion.identity, this.staticCameraTransform);
		}
		else if( carType == CarType.MAFIA_CAR ) 
		{
			vehicleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.VEHICLES_POOL_NAME].Spawn (this.mafiaCarsPrefab[0].transform, pos, Quaternion.identity, this.staticCameraTransform);
		}
		else if( carType == CarType.BANK_CAR )
		{
			vehicleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.VEHICLES_POOL_NAME].Spawn (this.bank1Prefab.transform, pos, Quaternion.identity, this.staticCameraTransform);
		}
		else if( carType == CarType.POLICE_CAR )
		{
			vehicleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.VEHICLES_POOL_NAME].Spawn (this.police1Prefab.transform, pos, Quaternion.identity, this.staticCameraTransform);
		}

		vehicle = vehicleTransform.gameObject;

		CarController controller = vehicle.GetComponent<CarController> ();
		controller.Oposite = oposite;
		controller.LaneNum = laneNum;
		controller.CarTypeValue = carType;
		// InitVehicle runs before SetInitPosition here; the tutorial spawners set position before
		// InitVehicle.
		controller.InitVehicle();
		controller.SetInitPosition (speedY);

		AddCarToSpawnedList (laneNum, vehicle, speedY);
	}

	private void AddCarToSpawnedList(int laneNum, GameObject car, float carSpeedY)
	{
		// Adding at the front keeps each lane list newest first, which GetEnemyCarOnLane relies on
		// when it returns the first match.
		this.spawnedCars [laneNum].AddFirst (car);
	}

	private float CalculateNextSpawnInterval(int laneNum, float speedY, bool oposite, CarType carType)
	{
		// The base gap shrinks linearly from 3 s at the starting hero speed to 1.5 s at 700;
		// faster heroes are clamped to 700.
		float heroSpeedY = GameState.HERO_SPEED_Y;
		if( heroSpeedY > 700 )
		{
			heroSpeedY = 700;
		}
		float addedTime = 3.0F - 1.5F * ((heroSpeedY-GameState.STARTING_HERO_SPEED_Y)/(700-GameState.STARTING_HERO_SPEED_Y));

		// This step uses the unclamped hero speed. The gap grows as 200 divided by the speed
		// difference: a difference of 100 adds 2 s, 50 adds 4 s, and anything under 10, including
		// 0 where the division gives infinity, is replaced by a random 17 to 20 s.
		float spdDiff = Mathf.Abs(GameState.HERO_SPEED_Y - speedY)/100;
		float custDistance = 2/spdDiff;
		if( custDistance > 20)
			custDistance = UnityEngine.Random.Range(17F, 20F);
		addedTime += custDistance;

		// Below level 55, normal and police cars get double the gap; e.g. 3 + 2 = 5 s becomes 10
		// s, while mafia and bank cars keep 5 s.
		if(GameState.CURRENT_LEVEL_NUM < 55)
		{

			if( carType != CarType.MAFIA_CAR && carType != CarType.BANK_CAR )
			{
				addedTime = addedTime + addedTime;
			}
		}
		return addedTime;	
	}

	private float CalculateSpeedY(int laneNum, bool oposite)
	{
		float speedY;
		
		if(!oposite)
		{
			// For same-direction lanes the distance from the last lane sets speed: with nine lanes
			// and a ratio of 1, lane 8 moves at start speed - 200 and lane 0 at start speed + 40,
			// 30 faster per lane.
			int relativeLaneNum = Mathf.Abs(laneNum - (GameParams.ROAD_LANE_NUM-1));
			float final = (30*PortingHelper.ML_HD_RATIO)*relativeLaneNum - 200*PortingHelper.ML_HD_RATIO;
				
			speedY = GameState.STARTING_HERO_SPEED_Y + final;
		}
		else
		{
			// Opposite-direction cars ignore the lane: they move at -200 times the ratio, more
			// negative as the hero speeds up beyond the starting speed.
			speedY = (-200*PortingHelper.ML_HD_RATIO) - (((GameState.HERO_SPEED_Y - GameState.STARTING_HERO_SPEED_Y)*PortingHelper.ML_HD_RATIO));
		}
		return speedY;
	}

	/// <summary>
	/// Set by its timer and cleared only once a mafia car actually spawns; the timer keeps running
	/// meanwhile, so requests never stack beyond one.
	/// </summary>
	private bool spawnMafiaCar = false;
	private float mafiaSpawnDelta = 0;
	private void UpdateSpawnMafiaTime(float delta)
	{
		this.mafiaSpawnDelta += delta;
		if (GameUtils.TimeHasCome (this.mafiaSpawnDelta, SpawnParams.SPAWN_MAFIA_CAR_TIME)) {
			this.mafiaSpawnDelta = 0;
			// A due time only raises the flag; SpawnCars chooses the lane and spawns the car.
			this.spawnMafiaCar = true;
		}
	}

	private bool spawnBankCar = false;
	private float bankSpawnDelta = 0;
	private void UpdateSpawnBankTime(float delta)
	{
		this.bankSpawnDelta += delta;
		if (GameUtils.TimeHasCome (this.bankSpawnDelta, SpawnParams.SPAWN_BANK_CAR_TIME)) {
			this.bankSpawnDelta = 0;
			// Same pattern as the mafia flag, cleared when a bank car spawns.
			this.spawnBankCar = true;
		}
	}

	private bool spawnPoliceCar = false;
	private float policeSpawnDelta = 0;
	private void UpdateSpawnPoliceTime(float delta)
	{
		this.policeSpawnDelta += delta;
		if (GameUtils.TimeHasCome (this.policeSpawnDelta, SpawnParams.SPAWN_POLICE_CAR_TIME)) {
			this.policeSpawnDelta = 0;
			// Same pattern, cleared when a police car spawns.
			this.spawnPoliceCar = true;
		}
	}

	//-----------------------------------------------------------------------------------
	 
	public GameObject SpawnHero()
	{
		// SELECTED_CAR 0 to 4 maps to the five hero prefabs; any other value leaves prefab null
		// for Instantiate.
		GameObject prefab = null;

		if (GameParams.SELECTED_CAR == 0)
			prefab = this.hero1Prefab;
		else if (GameParams.SELECTED_CAR == 1)
			prefab = this.hero2Prefab;
		else if (GameParams.SELECTED_CAR == 2)
			prefab = this.hero3Prefab;
		else if (GameParams.SELECTED_CAR == 3)
			prefab = this.hero4Prefab;
		else if (GameParams.SELECTED_CAR == 4)
			prefab = this.hero5Prefab;
		
		GameObject hero = (GameObject)GameObject.Instantiate (prefab, Vector3.zero, Quaternion.identity);

		hero.transform.parent = this.staticCameraTransform;
		
		// Heroes are not pooled, so they are listed here and DestoroyAllSpawnedItems destroys them
		// with the rest.
		this.spawnedItems.AddFirst (hero);	

		return hero;
	}
	public void SpawnItemsFromBankVehicle(int coinNum, int diamondsNum, float x, float y)
	{
		Vector3 startCollectPosition = new Vector3 (x, y, SpawnParams.Z_GAME_ACTION);
		// Both coroutines run side by side, so coins and diamonds come out interleaved from the
		// same start point.
		StartCoroutine( SpawnBankItemDelayed(this.bankCoinPrefab, coinNum, this.staticCameraTransform, startCollectPosition) );
		StartCoroutine( SpawnBankItemDelayed(this.bankDiamondPrefab, diamondsNum, this.staticCameraTransform, startCollectPosition) );

		// Text sits a tenth of the screen above the car; off-screen values are pulled to
		// mid-screen, e.g. height 640 and y 600 gives 664, which becomes 320.
		y = y + GScreen.height/10;
		if( y > GScreen.height || y < 0) y = GScreen.height/2;
		if( coinNum > 0 )
		{
			GameObject coinText = (GameObject)Instantiate (this.flyAwayTextPrefab);
			FlyAwayTextController ct = coinText.GetComponent<FlyAwayTextController>();
			ct.Value = coinNum;
			ct.IsCoin = true;
			ct.Delay = 0;
			coinText.transform.parent = this.staticCameraTransform;
			coinText.transform.localPosition = new Vector3(x, y, SpawnParams.Z_GAME_ACTION);				
		}
		if( diamondsNum > 0 )
		{
			GameObject diamondText = (GameObject)Instantiate (this.flyAwayTextPrefab);
			FlyAwayTextController ct = diamondText.GetComponent<FlyAwayTextController>();
			ct.Value = diamondsNum;
			ct.IsCoin = false;
			// The diamond text gets a 0.5 Delay against the coin text's 0, so the two texts are
			// offset in time.
			ct.Delay = 0.5F;
			diamondText.transform.parent = this.staticCameraTransform;
			diamondText.transform.localPosition = new Vector3(x, y, SpawnParams.Z_GAME_ACTION);			
		}
	}

	IEnumerator SpawnBankItemDelayed(GameObject itemPrefab, int num, Transform t, Vector3 pos)
	{
		for( int i=0; i<num; i++)
		{
			// The wait comes before each spawn: num 0 spawns nothing and the first item appears
			// after a short delay.
			yield return new WaitForSeconds(0.01F);
			PathologicalGames.PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Spawn (itemPrefab.transform, pos, Quaternion.identity, t);			
		}
	}

	//-----------------------------------------------------------------------------------

	private GameObject SpawnItem(GameObject prefab, Vector3 pos)
	{
		return SpawnItem (prefab, pos, this.staticCameraTransform);
	}

	private GameObject SpawnItem(GameObject prefab, Vector3 pos, Transform parentTransform)
	{
		// Not pooled; localPosition is set after parenting, so pos is read in the parent's local
		// space.
		GameObject item = (GameObject)GameObject.Instantiate (prefab, pos, Quaternion.identity);
		item.transform.parent = parentTransform;
		item.transform.localPosition = pos;
		
		// Registered so that DestoroyAllSpawnedItems can destroy it later.
		this.spawnedItems.AddFirst (item);
			
		return item;
	}

	public void AddSpawnedItem(GameObject spawnedItem)
	{
		this.spawnedItems.AddFirst (spawnedItem);	
	}

	//-------

	public void RemoveSpawnedItem(GameObject spawnedItem)
	{
		// LinkedList.Remove removes the first matching node and does nothing if the object is not
		// listed.
		this.spawnedItems.Remove (spawnedItem);

		// Cars also leave their lane list, found through LaneNum, which must still be the lane
		// used when the car was added.
		CarController controller = spawnedItem.GetComponent<CarController> ();
		if (controller != null) {
			spawnedCars [controller.LaneNum].Remove (spawnedItem);
		}
	}

	public void RemoveAllSpawnedItems()
	{
		// Only forgets references; nothing is destroyed or returned to a pool.
		this.spawnedItems.Clear ();

		for( int laneNum=0; laneNum < GameParams.ROAD_LANE_NUM; laneNum++)
		{
			this.spawnedCars[laneNum].Clear();
		}
		// After clearing each lane, the lane entries themselves are removed, leaving the
		// dictionary empty.
		this.spawnedCars.Clear ();
	}

	public void DestoroyAllSpawnedItems()
	{
		foreach( GameObject item in this.spawnedItems )
		{
			// Destroy is deferred to the end of the frame, so the list can be iterated and then
			// cleared safely.
			GameObject.Destroy(item);
		}
		this.spawnedItems.Clear ();

		for( int laneNum=0; laneNum < GameParams.ROAD_LANE_NUM; laneNum++)
		{
			this.spawnedCars[laneNum].Clear();
		}
		this.spawnedCars.Clear ();
	}

	private static float GetRandValue(float defaultValue, float randDenominator)
	{
		// The range is lopsided, twice as wide below as above: default 10 with denominator 5 gives
		// Range(-2, 1), i.e. 8 to 11.
		return defaultValue + UnityEngine.Random.Range(-defaultValue/randDenominator, defaultValue/(randDenominator*2));
	}

	public static float GetRandValueFair(float defaultValue, float randDenominator)
	{
		// Symmetric range: default 10 with denominator 5 gives 8 to 12.
		return defaultValue + UnityEngine.Random.Range(-defaultValue/randDenominator, defaultValue/randDenominator);
	}

	//--------------------------------------------------------------------------------------------
	// ROCKET PERKS
	//--------------------------------------------------------------------------------------------

	public void SpawnRocketUp()
	{
		// The upward rocket starts at the hero's position.
		Vector3 vec = new Vector3(GameState.HERO_X_POS, GameState.HERO_Y_POS, SpawnParams.Z_ROCKET_VALUE);
		SpawnItem (rocketPrefab, vec, this.staticCameraTransform);
	}

	public void SpawnRocketDown(Transform enemyTransform)
	{
		// The downward rocket starts off-screen bottom-left; its controller is given the target
		// transform.
		Vector3 vec = new Vector3(-GScreen.width, -GScreen.height, SpawnParams.Z_ROCKET_VALUE);
		GameObject item = SpawnItem (rocketDownPrefab, vec, this.staticCameraTransform);
		RocketDownController controller = item.GetComponent<RocketDownController> ();
		controller.EnemyTransform = enemyTransform;
	}

	public GameObject GetEnemyCarOnLane(int laneNum)
	{
		// Callers pass a 1-based lane; e.g. lane 3 reads the list under key 2.
		laneNum = laneNum - 1;
		GameObject enemyMafia = null;
		LinkedList<GameObject> cars = this.spawnedCars [laneNum];

		// The newest mafia car in the lane wins, because lists are kept newest first; null if the
		// lane has none.
		foreach (GameObject car in cars) {
			CarController controller = car.GetComponent<CarController>();
			if( controller.CarTypeValue == CarType.MAFIA_CAR ) {
				enemyMafia = car;
				break;
			}
		}

		return enemyMafia;
	}

	//-------

	public void SpawnMissed(float delay)
	{
		GameObject missedText = (GameObject)Instantiate (this.missedPrefab);
		// A delay of 0 or less leaves the prefab's own delay value.
		if (delay > 0)
						missedText.GetComponent<FlyAwayEffect> ().delay = delay;
		missedText.transform.parent = this.anchorMiddleCenter;
		// One unit in front of the game-action plane, centered on the anchor.
		missedText.transform.localPosition = new Vector3 (0,0,SpawnParams.Z_GAME_ACTION-1);
	}

	//---------
	public void SpawnMafiaCarForTutorial()
	{
		// The parameterless overload uses lane 2.
		SpawnMafiaCarForTutorial (2);
	}

	public void SpawnMafiaCarForTutorial(int laneNum)
	{
		// Tutorial cars use a fixed speed and bypass the lane timers and the per-lane cap, but
		// still enter the lane list.
		float speedY = 200*PortingHelper.ML_HD_RATIO;
		Vector3 pos = new Vector3(-GScreen.width, 0, SpawnParams.Z_GAME_ACTION );
		GameObject vehicle = null;

		Transform vehicleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.VEHICLES_POOL_NAME].Spawn (this.mafiaCarsPrefab[0].transform, pos, Quaternion.identity, this.staticCameraTransform);
		vehicle = vehicleTransform.gameObject;
		CarController controller = vehicle.GetComponent<CarController> ();
		controller.Oposite = false;
		controller.LaneNum = laneNum;
		controller.CarTypeValue = CarType.MAFIA_CAR;
		controller.SetInitPositionForTutorial (speedY);
		controller.TutorialType = 1;
		controller.InitVehicle();

		AddCarToSpawnedList (laneNum, vehicle, speedY);
	}

	//---------
	public void SpawnBankCarsForTutorial()
	{
		// Fills every lane with one bank car.
		for( int i=0; i<GameParams.ROAD_LANE_NUM; i++)
		{
			SpawnBankCarForTutorial (i);
		}
	}

	public void SpawnBankCarForTutorial(int laneNum)
	{
		float speedY = 200*PortingHelper.ML_HD_RATIO;
		Vector3 pos = new Vector3(-GScreen.width, 0, SpawnParams.Z_GAME_ACTION );
		GameObject vehicle = null;
		
		Transform vehicleTransform = PathologicalGames.PoolManager.Pools[SpawnParams.VEHICLES_POOL_NAME].Spawn (this.bank1Prefab.transform, pos, Quaternion.identity, this.staticCameraTransform);
		vehicle = vehicleTransform.gameObject;
		CarController controller = vehicle.GetComponent<CarController> ();
		controller.Oposite = false;
		controller.LaneNum = laneNum;
		controller.CarTypeValue = CarType.BANK_CAR;
		controller.SetInitPositionForTutorial (speedY);
		controller.TutorialType = 2;
		controller.InitVehicle ();
		
		AddCarToSpawnedList (laneNum, vehicle, speedY);
	}

	//------ PARTICLES

	public void SpawnIngameMenuParicles(Vector3 startPos, Transform t, int num)
	{
		// Stars come 0.02 s apart, the first one immediately, parented to t.
		StartCoroutine( SpawnStarPariclesTimer(startPos, t, num) );
	}

	IEnumerator SpawnStarPariclesTimer(Vector3 pos, Transform t, int num)
	{
		for( int i=0; i<num; i++)
		{
			PathologicalGames.PoolManager.Pools[SpawnParams.INGAME_MENU_POOL_NAME].Spawn (this.particleStarPrefab.transform, pos, Quaternion.identity, t);
			yield return new WaitForSeconds(0.02F);			
		}
	}

	public void SpawnCollectParticles(Vector3 pos, int num, float delay)
	{
		StartCoroutine (SpawnCollectPariclesTimer (pos, num, delay));
	}

	/// <summary>
	/// The first particle is immediate, with delay seconds between the rest.
	/// </summary>
	IEnumerator SpawnCollectPariclesTimer(Vector3 pos, int num, float delay)
	{
		for( int i=0; i<num; i++)
		{
			PathologicalGames.PoolManager.Pools[SpawnParams.COLLECTIBLES_POOL_NAME].Spawn (this.gpParticleStarPrefab.transform, pos, Quaternion.identity, this.staticCameraTransform);
			yield return new WaitForSeconds(delay);			
		}
	}

	public void SpawnHeroSmoke()
	{
		// Smoke starts at the bottom edge of the hero sprite, jittered a quarter-width left or
		// right, five units in front of the action plane.
		Vector3 pos = new Vector3 (GameState.HERO_X_POS + UnityEngine.Random.Range (-GameState.HERO_SPRITE_WIDTH / 4, GameState.HERO_SPRITE_WIDTH / 4), GameState.HERO_Y_POS - (GameState.HERO_SPRITE_HEIGHT / 2), SpawnParams.Z_GAME_ACTION - 5);
		PathologicalGames.PoolManager.Pools[SpawnParams.EXPLOSION_POOL_NAME].Spawn (this.heroSmokePrefab.transform, pos, Quaternion.identity, this.staticCameraTransform);
	}

	//---------------------------------
	public void SpawnDestroyParts(Transform parent, float w, float h)
	{
		StartCoroutine (SpawnDestroyPartsTimer (parent, w, h));
	}
	
	/// <summary>
	/// One part per generic prefab, scattered inside a w by h box around t, 0.05 s apart.
	/// </summary>
	IEnumerator SpawnDestroyPartsTimer(Transform t, float w, float h)
	{
		foreach(GameObject destroyPartPrefab in this.dpGenericPrefabs)
		{
			Vector3 pos = new Vector3(t.localPosition.x + UnityEngine.Random.Range (-w/2, w/2), t.localPosition.y + UnityEngine.Random.Range (-h/2, h/2), t.localPosition.z);
			PathologicalGames.PoolManager.Pools[SpawnParams.EXPLOSION_POOL_NAME].Spawn (destroyPartPrefab.transform, pos, Quaternion.identity, this.staticCameraTransform);
			yield return new WaitForSeconds(0.05F);			
		}
	}
	//----------------------------------

	public void SpawnExplosionSmokes(Transform t, float w, float h, int num)
	{
		StartCoroutine (SpawnExplosionSmokesDelayed (t, w, h, num));
	}
	
	IEnumerator SpawnExplosionSmokesDelayed(Transform t, float w, float h, int num)
	{
		for( int i=0; i<num; i++)
		{
			yield return new WaitForSeconds(0.01F);
			// Smokes land in a w by h box around t, two units in front of it, and are parented to
			// t.
			Vector3 pos = new Vector3(t.localPosition.x + UnityEngine.Random.Range (-w/2, w/2), t.localPosition.y + UnityEngine.Random.Range (-h/2, h/2), t.localPosition.z - 2);
			PathologicalGames.PoolManager.Pools[SpawnParams.EXPLOSION_POOL_NAME].Spawn (this.explosionSmokePrefab.transform, pos, Quaternion.identity, t );

		}
	}
	// Small Explosion Smoke 
	
	public void SpawnSmallExplosion(Vector3 pos, Transform parentTransform)
	{
		PathologicalGames.PoolManager.Pools[SpawnParams.EXPLOSION_POOL_NAME].Spawn (this.smallExplosionPrefab.transform, pos, Quaternion.identity, parentTransform);
	}

	// Explosion Smoke
	
	public void SpawnExplosionSmoke(Vector3 pos, Transform parentTransform)
	{
		PathologicalGames.PoolManager.Pools[SpawnParams.EXPLOSION_POOL_NAME].Spawn (this.explosionSmokePrefab.transform, pos, Quaternion.identity, parentTransform);
	}

	// Explosion
	public GameObject SpawnExplosion(Vector3 pos, Transform parentTransform)
	{
		Transform item = PathologicalGames.PoolManager.Pools[SpawnParams.EXPLOSION_POOL_NAME].Spawn (this.explosionPrefab.transform, pos, Quaternion.identity, parentTransform);
		return item.gameObject;
	}

	public GameObject SpawnExplosion(Vector3 pos)
	{
		Transform item = PathologicalGames.PoolManager.Pools[SpawnParams.EXPLOSION_POOL_NAME].Spawn (this.explosionPrefab.transform, pos, Quaternion.identity, this.staticCameraTransform);
		return item.gameObject;
	}

	public void SpawnHeroWave()
	{
		// The jitter leans right, from an eighth-width left to a quarter-width right; the wave
		// comes from the vehicles pool.
		Vector3 pos = new Vector3 (GameState.HERO_X_POS + UnityEngine.Random.Range (-GameState.HERO_SPRITE_WIDTH / 8, GameState.HERO_SPRITE_WIDTH / 4), GameState.HERO_Y_POS - (GameState.HERO_SPRITE_HEIGHT / 2), SpawnParams.Z_GAME_ACTION + 2);
		PathologicalGames.PoolManager.Pools[SpawnParams.VEHICLES_POOL_NAME].Spawn (this.heroWavePrefab.transform, pos, Quaternion.identity, this.staticCameraTransform);
	}

	public void SpawnBoatWave(Vector3 pos, float height, float speed, Transform t)
	{
		// The speed argument is overwritten, so WaveSpeed is always 100.
		speed = 100;
		// The wave sits a third of the boat's height below pos, with a right-leaning jitter.
		pos = new Vector3 (pos.x + UnityEngine.Random.Range (-GameState.HERO_SPRITE_WIDTH / 9, GameState.HERO_SPRITE_WIDTH / 6), pos.y - (height / 3), SpawnParams.Z_GAME_ACTION + 2);
		Transform waveTransform = PathologicalGames.PoolManager.Pools[SpawnParams.VEHICLES_POOL_NAME].Spawn (this.boatWavePrefab.transform, pos, Quaternion.identity, t);
		waveTransform.gameObject.GetComponent<BoatSmallWaveController> ().WaveSpeed = speed;
	}
}
