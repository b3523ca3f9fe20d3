/// <summary>
/// The rewards by level: reward levels 1 to 4 (scores 100, 500, 1000, 5000) cast straight to these.
/// </summary>
public enum RewardEnum {
	BRONZE = 1,
	SILVER,
	GOLD,
	SPECIAL
}
