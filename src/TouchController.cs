using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads touches and the back key every frame and passes them to its listeners. Touch positions
/// are converted from pixels to world units, so listeners can compare them with GScreen and lane
/// positions.
/// </summary>
public class TouchController : MonoBehaviour {

	/// <summary>
	/// One touch, with its position in world units.
	/// </summary>
	public class TouchObject {
		public Vector2 position;
	}

	private List<ITouchListener> listeners = new List<ITouchListener>();

	public void AddListener(ITouchListener listener) {
		listeners.Add(listener);
	}

	void Update() {
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);

			if (touch.phase == TouchPhase.Began) {
				TouchObject touchObject = CreateTouchObject(touch);
				foreach (ITouchListener listener in listeners) {
					listener.TouchStarted(touchObject);
				}
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				TouchObject touchObject = CreateTouchObject(touch);
				foreach (ITouchListener listener in listeners) {
					listener.TouchEnded(touchObject);
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			foreach (ITouchListener listener in listeners) {
				listener.BackPressed();
			}
		}
	}

	private TouchObject CreateTouchObject(Touch touch) {
		TouchObject touchObject = new TouchObject();
		touchObject.position = new Vector2(touch.position.x * GScreen.width / Screen.width, touch.position.y * GScreen.height / Screen.height);
		return touchObject;
	}
}
