using PathologicalGames;
using UnityEngine;
using static Placeholders;

public static partial class Scenes {

	// Boxes: a car fits its lane (lanes are 45 apart, so cars in two lanes side by side do not
	// touch); the hero's inner box is narrower and shorter than its outer one, so a car brushing
	// the side touches only the outer box.
	private const float CAR_WIDTH = 40f;
	private const float CAR_HEIGHT = 80f;
	private const float ITEM_SIZE = 30f;

	/// <summary>
	/// SpawnController's prefabs: the five hero cars, the traffic, the collectibles, obstacles,
	/// effects and rockets, and the five pools they are spawned into.
	/// </summary>
	private static void SpawnControllerPrefabs(SpawnController spawn) {
		GameObject bump = Obj("bump_anim", null);
		Add<tk2dSpriteAnimator>(bump);
		Add<BumpAnimController>(bump);
		bump = Prefab(bump);
		GameObject[] heroes = new GameObject[5];
		for (int i = 0; i < heroes.Length; i++) {
			GameObject hero = Sprite("hero_" + (i + 1), null, CAR_WIDTH, CAR_HEIGHT);
			hero.tag = GameParams.HERO_TAG_NAME;
			Add<HeroController>(hero).bumpAnimPrefab = bump;
			Add<ExploderController>(hero);
			Box(hero, CAR_WIDTH, CAR_HEIGHT);
			GameObject inner = Obj("hero_collider", hero);
			Box(inner, CAR_WIDTH / 2f, CAR_HEIGHT * 5f / 8f);
			Add<HeroColliderController>(inner);
			heroes[i] = Prefab(hero);
		}
		spawn.hero1Prefab = heroes[0];
		spawn.hero2Prefab = heroes[1];
		spawn.hero3Prefab = heroes[2];
		spawn.hero4Prefab = heroes[3];
		spawn.hero5Prefab = heroes[4];

		// SpawnController draws Random.Range(0, Length) and rerolls the first entry on lanes above 2, so
		// with two the first runs only on lanes 0 to 2 and the second on every lane.
		spawn.normalCarPrefabs = new GameObject[2];
		for (int i = 0; i < spawn.normalCarPrefabs.Length; i++) {
			spawn.normalCarPrefabs[i] = Prefab(Car("car_" + (i + 1)));
		}
		GameObject mafia = Car("mafia_car");
		Add<TargetAimController>(Sprite("target_aim", mafia, 50f, 50f));
		Sprite("locked", mafia, 50f, 50f);
		spawn.mafiaCarsPrefab = new GameObject[] { Prefab(mafia) };
		GameObject bank = Car("bank_car");
		Add<tk2dSpriteAnimator>(Obj("bank_car_anim", bank));
		Sprite("bank_car_tutorial", bank, 120f, 40f, 0f, 60f);
		spawn.bank1Prefab = Prefab(bank);
		GameObject police = Car("police_car");
		GameObject radar = Obj("radar_field", police);
		radar.tag = "radar_field";
		Add<RadarFieldController>(radar);
		Box(radar, 3f * CAR_WIDTH, 3f * CAR_WIDTH);
		Sprite("radar_wave", police, 3f * CAR_WIDTH, 3f * CAR_WIDTH);
		GameObject lights = Obj("police_lights", police);
		Add<PoliceLightsController>(lights);
		Sprite("blue", lights, 10f, 6f, -8f, 0f);
		Sprite("red", lights, 10f, 6f, 8f, 0f);
		spawn.police1Prefab = Prefab(police);

		GameObject coin = Item<CoinController>("coin", "coin");
		Add<tk2dSpriteAnimator>(coin);
		spawn.coinPrefab = Prefab(coin);
		GameObject coinLane = Obj("coin_lane", null);
		Add<CoinLaneController>(coinLane).coinPrefab = spawn.coinPrefab;
		spawn.coinLanePrefab = Prefab(coinLane);
		spawn.magnetPrefab = Prefab(Item<MagnetController>("magnet", "magnet"));
		GameObject diamond = Item<DiamondController>("diamond", "diamond");
		Add<tk2dSpriteAnimator>(diamond);
		spawn.diamondPrefab = Prefab(diamond);
		spawn.bankCoinPrefab = Effect<BankCarItemController>("bank_coin");
		spawn.bankDiamondPrefab = Effect<BankCarItemController>("bank_diamond");
		spawn.gpParticleStarPrefab = Effect<CollectParticleController>("gp_particle_star");
		spawn.particleStarPrefab = Effect<ParticleStarController>("particle_star");

		spawn.obstacleAirplanePrefab = Effect<ObstacleAirplaneController>("airplane");
		spawn.obstacleCloudPrefabs = new GameObject[3];
		for (int i = 0; i < spawn.obstacleCloudPrefabs.Length; i++) {
			GameObject cloud = Obj("cloud_" + (i + 1), null);
			Add<ObstacleCloudController>(cloud);
			Sprite("cloud", cloud, 200f, 120f);
			spawn.obstacleCloudPrefabs[i] = Prefab(cloud);
		}
		spawn.ep1BridgePrefab = Bridge("bridge_ep_1");
		spawn.ep2BridgePrefab = Bridge("bridge_ep_2");
		spawn.ep3BridgePrefab = Bridge("bridge_ep_3");

		spawn.heroWavePrefab = Effect<HeroWaveController>("hero_wave");
		spawn.boatWavePrefab = Effect<BoatSmallWaveController>("boat_wave");
		spawn.heroSmokePrefab = Effect<HeroSmokeController>("hero_smoke");
		spawn.explosionSmokePrefab = Effect<ExplosionSmokeController>("explosion_smoke");
		spawn.dpGenericPrefabs = new GameObject[3];
		for (int i = 0; i < spawn.dpGenericPrefabs.Length; i++) {
			spawn.dpGenericPrefabs[i] = Effect<DestroyPartController>("destroy_part_" + (i + 1));
		}
		GameObject explosion = Sprite("explosion", null, 60f, 60f);
		Add<tk2dSpriteAnimator>(explosion);
		Add<SingleExplosionController>(explosion);
		spawn.explosionPrefab = Prefab(explosion);
		GameObject smallExplosion = Sprite("small_explosion", null, 30f, 30f);
		Add<tk2dSpriteAnimator>(smallExplosion);
		Add<SmallExplosionController>(smallExplosion);
		spawn.smallExplosionPrefab = Prefab(smallExplosion);

		spawn.rocketPrefab = Effect<RocketController>("rocket");
		spawn.rocketDownPrefab = Effect<RocketDownController>("rocket_down");
		GameObject flyAwayText = Obj("fly_away_text", null);
		Add<FlyAwayTextController>(flyAwayText);
		Text("value_text", flyAwayText);
		Sprite("coin", flyAwayText, 20f, 20f, -30f, 0f);
		Sprite("diamond", flyAwayText, 20f, 20f, -30f, 0f);
		spawn.flyAwayTextPrefab = Prefab(flyAwayText);
		spawn.missedPrefab = Effect<FlyAwayEffect>("missed");

		spawn.ingameMenuPoolPrefab = Pool(SpawnParams.INGAME_MENU_POOL_NAME);
		spawn.collectiblesPoolPrefab = Pool(SpawnParams.COLLECTIBLES_POOL_NAME);
		spawn.vehiclesPoolPrefab = Pool(SpawnParams.VEHICLES_POOL_NAME);
		spawn.obstaclePoolPrefab = Pool(SpawnParams.OBSTACLES_POOL_NAME);
		spawn.explosionPoolPrefab = Pool(SpawnParams.EXPLOSION_POOL_NAME);
	}

	/// <summary>
	/// A traffic car: tagged "car", with its trigger box and the exploder that ends its crash.
	/// </summary>
	private static GameObject Car(string name) {
		GameObject car = Sprite(name, null, CAR_WIDTH, CAR_HEIGHT);
		car.tag = "car";
		Add<CarController>(car);
		Add<ExploderController>(car);
		Box(car, CAR_WIDTH, CAR_HEIGHT);
		return car;
	}

	/// <summary>
	/// A collectible the hero picks up by its tag.
	/// </summary>
	private static GameObject Item<T>(string name, string tag) where T : Component {
		GameObject item = Sprite(name, null, ITEM_SIZE, ITEM_SIZE);
		item.tag = tag;
		Add<T>(item);
		Box(item, ITEM_SIZE, ITEM_SIZE);
		return item;
	}

	/// <summary>
	/// A prefab sprite with its controller and nothing else (effects, particles, rockets).
	/// </summary>
	private static GameObject Effect<T>(string name) where T : Component {
		GameObject effect = Sprite(name, null, ITEM_SIZE, ITEM_SIZE);
		Add<T>(effect);
		return Prefab(effect);
	}

	/// <summary>
	/// A bridge over the road with one car going up and one going down, on a tilting pivot.
	/// </summary>
	private static GameObject Bridge(string name) {
		GameObject bridge = Sprite(name, null, GAMEPLAY_WIDTH, 120f);
		Add<BridgeController>(bridge);
		GameObject pivot = Obj("pivot_point", bridge);
		Add<BridgeCarController>(Sprite("bridge_car_1", pivot, 30f, 60f, -20f, 0f)).Up = true;
		Add<BridgeCarController>(Sprite("bridge_car_2", pivot, 30f, 60f, 20f, 0f)).Up = false;
		return Prefab(bridge);
	}

	private static GameObject Pool(string poolName) {
		GameObject pool = Obj("pool_" + poolName, null);
		Add<SpawnPool>(pool).poolName = poolName;
		return Prefab(pool);
	}
}
