/// <summary>
/// Car spawn timer of one lane. A class, not a struct: SpawnController mutates it through a local
/// copy of the reference.
/// </summary>
public class SpawnLaneConfig {

	public float currentTime;
	public float nextSpawnInterval;
	public bool oposite;

	/// <summary>
	/// firstInterval is the wait before the lane's first car. laneNum is one-based and is not kept,
	/// as nothing reads it back.
	/// </summary>
	public SpawnLaneConfig(int laneNum, float firstInterval, bool oposite) {
		this.currentTime = 0;
		this.nextSpawnInterval = firstInterval;
		this.oposite = oposite;
	}
}
