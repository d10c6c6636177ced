/*
 * Splash scene. Awake runs one-time game setup, then spawns the background, logo and loading text
 * as children of the main camera. Start loads the main menu after loadingDelay seconds. InitGame
 * copies the tk2d camera's native resolution into GScreen and passes target and native resolutions
 * to PortingHelper. It then initialises persisted sound settings, levels, trophies and game
 * parameters, sets up the banner and interstitial managers when they are enabled, and counts one
 * more game start.
 */
using UnityEngine;
using System.Collections;

public class SplashController : MonoBehaviour {

	public GameObject backgroundPrefab;
	public GameObject loadingTextPrefab;
	public GameObject gameLogoPrefab;

	private GameObject background;
	private GameObject gameLogo;
	private GameObject loadingText;

	private Transform cameraTransform;

	/// <summary>
	/// Seconds the splash stays up before the main menu loads.
	/// </summary>
	private float loadingDelay = 1f;

	public GameObject bannerManagerPrefab;
	public GameObject interstitialManagerPrefab;

	private tk2dCamera camera;
	
	void Awake() {
		// InitGame runs first, so GScreen and PortingHelper.SetRes are set before the
		// PortingHelper position calls below.
		InitGame();
		cameraTransform = GameObject.Find(GameParams.MAIN_CAMERA_NAME).transform;
		background = Instantiate(backgroundPrefab, PortingHelper.GetCenterPos(SpawnParams.Z_BACKGROUND), Quaternion.identity) as GameObject;
		gameLogo = Instantiate(gameLogoPrefab, PortingHelper.GetPosForSplashLogo(SpawnParams.Z_BACKGROUND - 1), Quaternion.identity) as GameObject;
		loadingText = Instantiate(loadingTextPrefab, PortingHelper.GetPosForLoadingText(SpawnParams.Z_BACKGROUND - 1), Quaternion.identity) as GameObject;
		background.transform.parent = cameraTransform;
		gameLogo.transform.parent = cameraTransform;
		loadingText.transform.parent = cameraTransform;

		PortingHelper.FitBackground(background.transform);
	}

	void Start () {
		StartCoroutine(LoadingDelay());
	}

	private IEnumerator LoadingDelay() {
		yield return new WaitForSeconds(loadingDelay);
		LevelLoader.LoadLevel("main_menu");
	}

	private void InitGame() {

		PlayerFlowManager.Init();

		camera = GameObject.Find(GameParams.MAIN_CAMERA_NAME).GetComponent<tk2dCamera>();
		Vector2 target_res = camera.TargetResolution;
		Debug.Log("TARGET_RESOLUTION_X -> " + target_res.x);
		Debug.Log("TARGET_RESOLUTION_Y -> " + target_res.y);

		Vector2 native_res = camera.NativeResolution;

		GScreen.width = native_res.x;
		GScreen.height = native_res.y;

		Debug.Log("NATIVE_RESOLUTION_X -> " + native_res.x);
		Debug.Log("NATIVE_RESOLUTION_Y -> " + native_res.y);

		// True only on an exact match: a target of 1024x768 against a native 1024x768 gives true,
		// and against 2048x1536 gives false.
		PortingHelper.NATIVE_RESOLUTION = target_res.x == GScreen.width && target_res.y == GScreen.height;

		Debug.Log("NATIVE_RESOLUTION -> " + PortingHelper.NATIVE_RESOLUTION);

		// Writes the resolution values into the res_test text mesh and then deactivates it, so the
		// text is built but never shown.
		tk2dTextMesh mesh = GameObject.Find("res_test").GetComponent<tk2dTextMesh>();
		Camera cam = GameObject.Find(GameParams.MAIN_CAMERA_NAME).camera;
		mesh.text = "T_R_X " + target_res.x
					+ "!T_R_Y " + target_res.y
					+ "!N_R_X " + native_res.x
					+ "!N_R_Y " + native_res.y
					+ "!R_W " + Screen.width
					+ "!R_H " + Screen.height
					+ "!CPW " + cam.pixelWidth
					+ "!CPH " + cam.pixelHeight;
		mesh.Commit();
		mesh.gameObject.SetActive(false);

		PortingHelper.FixStatusBar(camera);
		PortingHelper.SetRes(target_res, native_res);

		PersistManager.GetMusic();
		PersistManager.GetSound();

		Debug.Log("Params.TOUCHABLE -> " + GameParams.TOUCHABLE);

		Level.CreateLevels();
		Trophy.InitTrophies();
		GameParams.InitParams();

		if (GameParams.BANNER_ENABLED) {
			BannerManager.Init();
		}
		if (GameParams.INTERSTITIAL_ENABLED) {
			InterstitialManager.Init();
		}

		PersistManager.IncreaseGameCount();

	}

}
