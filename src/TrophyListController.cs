using UnityEngine;
using System;
using URandom = UnityEngine.Random;
/// <summary>
/// Shows the best endless-run distance and removes the up arrow after the first scroll. The scroll
/// is saved, so the arrow stays gone on later launches.
/// </summary>
public class TrophyListController : MonoBehaviour
{
    private bool scrolledUpFlag;
    private bool scrolledUp;

    private GameObject endlessRaceTrophy;
    private tk2dTextMesh endlessBestDistanceText;
    void Awake()
    {
        endlessRaceTrophy = GameUtils.FindChild (gameObject, "endless_race_trophy");
        endlessBestDistanceText =
            GameUtils.FindChild(endlessRaceTrophy, "endless_race_best_distance").GetComponent<tk2dTextMesh>();
        // Commit is needed after changing a tk2d text for the new string to be shown.
        endlessBestDistanceText.text = "" + PersistManager.GetEndlessBestDistance();
        endlessBestDistanceText.Commit();
    }
    
    // Use this for initialization
    void Start () {

        // If endless race has not been unlocked, don't completely kill it
        // We want to unlock it without  an app restart
        if (PersistManager.EndlessUnlocked())
        {
            endlessRaceTrophy.SetActive(true);
        } else
        {
            endlessRaceTrophy.SetActive(false);
        }

        //check if we scrolled up before
        scrolledUp = PersistManager.IsScrolledUp ();
        if (scrolledUp) {
            scrolledUpFlag = true;
            Destroy (GameUtils.FindChild (gameObject, "arrow_up"));
        } else {
            scrolledUpFlag = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnScroll() {
        // The flag makes this run once, so later scrolls neither look up the destroyed arrow nor
        // save again.
        if (!scrolledUpFlag) {
            scrolledUpFlag = true;
            Destroy (GameUtils.FindChild (gameObject, "arrow_up"));
            PersistManager.ScrolledUpDone ();
            scrolledUp = true;
        }
    }
    public void OnDown() {
    }
    public void OnUp() {

    }


    public void OnClick() {
    }

    public void OnRelease() {
    }
}
