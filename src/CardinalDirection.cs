/// <summary>
/// Eight compass directions in clockwise order, starting from North.
/// </summary>
public enum CardinalDirection
{
	North,
	NorthEast,
	East,
	SouthEast,
	South,
	SouthWest,
	West,
	NorthWest
}
