/*
 * Provides a component whose Awake, Start and Update are all empty, so it adds no per-frame
 * behaviour.
 */
using UnityEngine;

public class RoadPart : MonoBehaviour {

  void Awake() 
  {
  }

  void Start() 
  {
  }

  void Update() 
  {
  }
}
