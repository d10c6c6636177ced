/// <summary>
/// Publisher build the game is made for.
/// </summary>
public enum PubType {
	GARVIVIO_ANDROID
}
