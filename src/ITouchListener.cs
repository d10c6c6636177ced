/// <summary>
/// Receives the touches and the back key that TouchController reads each frame.
/// </summary>
public interface ITouchListener {

	void TouchStarted(TouchController.TouchObject touch);

	void TouchEnded(TouchController.TouchObject touch);

	void BackPressed();
}
