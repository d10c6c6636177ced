/*
 * Fills one trophy card from the Trophy catalogue and saved progress. Awake finds the medal, text
 * and tick children. Start calls SetupTrophyInfo, which hides every medal and the tick, writes the
 * title, description and reward, and then shows the medal for the trophy's level and the tick if
 * it is achieved.
 */
using UnityEngine;

public class TrophyController : MonoBehaviour {

	public int trophyId;

	private GameObject bronze;
	private GameObject silver;
	private GameObject gold;

	private tk2dTextMesh title;
	private tk2dTextMesh desc;
	private tk2dTextMesh reward;

	private GameObject tick;

	void Awake() {
		bronze = GameUtils.FindChild(gameObject, "bronze");
		silver = GameUtils.FindChild(gameObject, "silver");
		gold = GameUtils.FindChild(gameObject, "gold");

		title = GameUtils.FindChild(gameObject, "title").GetComponent<tk2dTextMesh>();
		desc = GameUtils.FindChild(gameObject, "desc").GetComponent<tk2dTextMesh>();
		reward = GameUtils.FindChild(gameObject, "trophy_reward").GetComponent<tk2dTextMesh>();

		tick = GameUtils.FindChild(gameObject, "trophy_tick");
	}

	// Use this for initialization
	void Start () {
		SetupTrophyInfo();
	}

	/// <summary>
	/// Resets visibility first, so calling it again refreshes the card correctly.
	/// </summary>
	public void SetupTrophyInfo() {

		// SETUP DEFAULT VISIBILITY
		bronze.SetActive(false);
		silver.SetActive(false);
		gold.SetActive(false);
		tick.SetActive(false);

		TrophyInfo trophyInfo = Trophy.GetTrophyInfoById(trophyId);

		title.text = "" + trophyInfo.title;
		title.Commit();

		desc.text = "" + trophyInfo.desc;
		desc.Commit();

		reward.text = "" + trophyInfo.reward;
		reward.Commit();

		bool trophyAchieved = PersistManager.IsTrophyAchieved(trophyId);

		// Level 1 shows bronze, 2 silver and 3 gold. An unachieved trophy shows no medal, but its
		// text is still filled in.
		if (trophyInfo.trophyLevel == 1 && trophyAchieved) {
			bronze.SetActive(true);
		} else if (trophyInfo.trophyLevel == 2 && trophyAchieved) {
			silver.SetActive(true);
		} else if (trophyInfo.trophyLevel == 3 && trophyAchieved) {
			gold.SetActive(true);
		}

		if (trophyAchieved) {
			tick.SetActive(true);
		}

	}
}
