/// <summary>
/// Screen size in world units, set by the splash from the camera's native resolution. World space
/// is screen space: the origin is bottom-left and the top-right corner is (width, height).
/// </summary>
public class GScreen {

	public static float width;
	public static float height;
}
