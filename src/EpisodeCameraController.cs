using UnityEngine;

/// <summary>
/// Holds no behaviour; both of its methods are empty.
/// </summary>
public class EpisodeCameraController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
