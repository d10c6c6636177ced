/// <summary>
/// Episode shown on the episodes screen; COMMING_SOON stands for an episode not out yet.
/// </summary>
public enum Episode {
	EPISODE_1,
	EPISODE_2,
	EPISODE_3,
	COMMING_SOON
}
