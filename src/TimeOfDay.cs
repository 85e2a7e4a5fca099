/// <summary>
/// Day/night phase plus All; TimeSystem returns only Day or Night.
/// </summary>
public enum TimeOfDay
{
	All,
	Day,
	Night
}
