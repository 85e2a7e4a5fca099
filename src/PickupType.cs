/// <summary>
/// Pickup kinds; ScoreHub and WorldMap key scores by these values.
/// </summary>
public enum PickupType
{
	Color_Orb,
	Star,
	Relic,
	Special,
	Diamond
}
