/// <summary>
/// Goal of a level: reach a distance, or collect coins or diamonds, or kill mafia cars, or rob bank
/// cars.
/// </summary>
public enum LevelType {
	DISTANCE,
	COINS,
	DIAMONDS,
	MAFIA_CAR,
	BANK_CAR
}
