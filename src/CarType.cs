/// <summary>
/// Kind of traffic car. NORMAL_CAR comes first, as a car's type defaults to the first value.
/// </summary>
public enum CarType {
	NORMAL_CAR,
	MAFIA_CAR,
	BANK_CAR,
	POLICE_CAR
}
