/*
 * Removes a flying coin when its tween calls FanfareCoinDone.
 */
using UnityEngine;

public class FanfareCoinController : MonoBehaviour
{
	public void FanfareCoinDone() {
		Destroy(gameObject);
	}
}
