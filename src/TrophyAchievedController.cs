/*
 * Plays one trophy popup and then removes itself. SetupTrophyInfo fills the texts and picks the
 * cup for the trophy's level, then Start slides the panel in, and its iTween completion calls
 * TrophyOnScreen. After a pause the cup scales in and CupShown fires, spawning stars and running
 * the coin flow. That flow credits the reward, destroys the popup and calls
 * gameController.TrophyShown.
 */
using UnityEngine;
using System.Collections;

public class TrophyAchievedController : MonoBehaviour {

	GameObject bronze;
	
	GameObject silver;
	
	GameObject gold;
	
	GameObject cup;
	
	tk2dTextMesh title;
	
	tk2dTextMesh desc;
	
	tk2dTextMesh reward;
	
	GameController gameController;
	
	SpawnController spawnController;

	TrophyInfo trophyInfo;
	
	public GameObject coinPrefab;

	private void Awake()
	{
		bronze = GameUtils.FindChild(gameObject, "bronze");		
		silver = GameUtils.FindChild(gameObject, "silver");		
		gold = GameUtils.FindChild(gameObject, "gold");
		
		title = GameUtils.FindChild(gameObject, "title").GetComponent<tk2dTextMesh>();
		desc = GameUtils.FindChild(gameObject, "desc").GetComponent<tk2dTextMesh>();
		reward = GameUtils.FindChild(gameObject, "trophy_reward").GetComponent<tk2dTextMesh>();
		
		gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
		spawnController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<SpawnController>();
	
	}

	/// <summary>
	/// Must run after Awake, which finds these children, and before the cup appears, since cup and
	/// trophyInfo are set only here. A level other than 1 to 3 leaves cup as it was, null on first
	/// use.
	/// </summary>
	public void SetupTrophyInfo(int id)
	{
		bronze.SetActive(false);
		silver.SetActive(false);
		gold.SetActive(false);
		
		trophyInfo = Trophy.GetTrophyInfoById(id);
		
		// Prepending an empty string turns the field into text whatever its type, and Commit
		// pushes that text to the mesh.
		title.text = "" + trophyInfo.title;
		title.Commit ();
		
		desc.text = "" + trophyInfo.desc;
		desc.Commit ();
		
		reward.text = "" + trophyInfo.reward;
		reward.Commit ();
		
		if (trophyInfo.trophyLevel == 1)
		{
			cup = bronze;
		} 
		else if (trophyInfo.trophyLevel == 2)
		{
			cup = silver;
		}
		else if (trophyInfo.trophyLevel == 3)
		{
			cup = gold;
		}
	}

	private void Start()
	{
		// Starts one and a half screen widths to the right; MoveTo then brings x to 0 over 0.7 s,
		// ignoring the time scale.
		transform.localPosition = new Vector3(GScreen.width * 3f / 2f, 0, SpawnParams.Z_INGAME_MENU);

		// flies in screen positioning
		iTween.MoveTo(gameObject, iTween.Hash("x", 0, "time", 0.7f, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "oncomplete", "TrophyOnScreen", "ignoretimescale", true, "space", Space.World));
	}

	public void TrophyOnScreen()
	{
		StartCoroutine(TrophyOnScreenTimer());
		
		MusicManager.GetInstance().PlaySound("trophy_unlocked");
	}

	private IEnumerator TrophyOnScreenTimer()
	{
		// Unlike the slide-in, WaitForSeconds counts scaled time.
		yield return new WaitForSeconds(0.4f);
		
		// show cup 
		cup.SetActive(true);
	
		// simple scale effect
		cup.transform.localScale = new Vector3(10, 10, 10);
		
		iTween.ScaleTo(cup, iTween.Hash("x", 1,
										"y", 1,
										"z", 1,
										"time", 0.5f, 
										"easetype", iTween.EaseType.linear, 
										"islocal", true, 
										"oncomplete", "CupShown", 
										"oncompletetarget", gameObject,
									    "space", Space.World));
	}
	
	public void CupShown()
	{
		SpawnStarParicles();

		StartCoroutine(AnimateCoinsFlowToCounter());
	}
	
	private void SpawnStarParicles()
	{
		Transform parent = GameObject.Find(GameParams.MAIN_CAMERA_NAME).transform;
		
		Vector3 point = new Vector3(cup.transform.position.x, cup.transform.position.y, cup.transform.position.z - 5);
		
		spawnController.SpawnIngameMenuParicles(point, parent, 30);
	}

	private IEnumerator AnimateCoinsFlowToCounter()
	{
		Vector3 startPos = GameUtils.FindChild(gameObject, "trophy_reward").transform.localPosition;
		
		startPos = new Vector3(startPos.x, startPos.y, SpawnParams.Z_INGAME_MENU - 2); 
		
		MusicManager.GetInstance().PlaySound("coins_scattering");
		
		GameObject coinCounter = GameObject.Find("gp_coin_meter");

		Vector2 destPoint = PortingHelper.GetFlyingCoinsPointUpperLeft(coinCounter);

		// Five coins leave 0.1 s apart, and each flies for 0.5 s; FanfareCoinDone is sent to the
		// coin itself.
		for (int i = 0; i < 5; i++)
		{		 
			GameObject coin = Instantiate(	coinPrefab) as GameObject;
			coin.transform.parent = gameController.GetAnchorMiddleCenter();
			coin.transform.localPosition = startPos;
			
			iTween.MoveTo(coin, iTween.Hash("x", destPoint.x, "y", destPoint.y, "islocal", true, "time", 0.5f, "oncomplete", "FanfareCoinDone", "oncompletetarget", coin, "space", Space.World));
			
			yield return new WaitForSeconds(0.1f);
		}
	
		yield return new WaitForSeconds(0.4f);

		// Credited 0.5 s after the last coin launched, just as its 0.5 s flight ends.
		gameController.CoinCollected(trophyInfo.reward);
			
		yield return new WaitForSeconds(0.6f);
		
		// Destroy takes effect at the end of the frame, so the TrophyShown call below still runs.
		Destroy(gameObject);
			
		gameController.TrophyShown();
	}
}
