/// <summary>
/// Enumerates four kinds of special spawn.
/// </summary>
public enum SpecialSpawnType
{
	Blue,
	Red,
	Yellow,
	Fire
}
