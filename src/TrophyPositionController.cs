/*
 * On Start, finds eighteen trophy children by name and lays them out in a vertical column from the
 * top down, with a fixed spacing between them.
 */
using UnityEngine;
public class TrophyPositionController : MonoBehaviour {

    GameObject [] trophies;
    float startPos = 160f;
    float shift = 105f;

    // Use this for initialization
    void Start()
    {
        startPos = 160f;
        shift = 105f;

        // Trophy.TROPHY_NUM must be exactly 18. With fewer, the fixed assignments below throw;
        // with more, the extra entries stay null and the layout loop dereferences them.
        trophies = new GameObject[Trophy.TROPHY_NUM];
        trophies [0] = GameUtils.FindChild (gameObject, "trophy_01");
        trophies [1] = GameUtils.FindChild (gameObject, "trophy_02");
        trophies [2] = GameUtils.FindChild (gameObject, "trophy_03");
        trophies [3] = GameUtils.FindChild (gameObject, "trophy_04");
        trophies [4] = GameUtils.FindChild (gameObject, "trophy_05");
        trophies [5] = GameUtils.FindChild (gameObject, "trophy_06");
        trophies [6] = GameUtils.FindChild (gameObject, "trophy_07");
        trophies [7] = GameUtils.FindChild (gameObject, "trophy_08");
        trophies [8] = GameUtils.FindChild (gameObject, "trophy_09");
        trophies [9] = GameUtils.FindChild (gameObject, "trophy_10");
        trophies [10] = GameUtils.FindChild (gameObject, "trophy_11");
        trophies [11] = GameUtils.FindChild (gameObject, "trophy_12");
        trophies [12] = GameUtils.FindChild (gameObject, "trophy_13");
        trophies [13] = GameUtils.FindChild (gameObject, "trophy_14");
        trophies [14] = GameUtils.FindChild (gameObject, "trophy_15");
        trophies [15] = GameUtils.FindChild (gameObject, "trophy_16");
        trophies [16] = GameUtils.FindChild (gameObject, "trophy_17");
        trophies [17] = GameUtils.FindChild (gameObject, "trophy_18");

        for (int i = 0; i < trophies.Length; i++) {
            // Each trophy sits shift below the one before. Index 0 is at y=160, index 1 at y=55,
            // and index 17 at 160 - 17*105 = -1625.
            trophies [i].transform.localPosition = new Vector3 (0, startPos - i * shift, 0);
        }
    }
}
