/*
 * An empty component with no fields, methods or callbacks.
 */
using UnityEngine;

public class PPPurchaseManager : MonoBehaviour {

    
}
