/// <summary>
/// Data of one trophy, filled by Trophy.CreateTrophyInfo. trophyLevel 1/2/3 is bronze/silver/gold.
/// </summary>
public class TrophyInfo {

	public int id;
	public string title;
	public string desc;
	public int reward;
	public int trophyLevel;
}
