/// <summary>
/// Lazily created singleton clock that wraps currentTime modulo dayLength. The first half of each
/// cycle is Day, the rest Night, so with 300 a time below 150 is Day.
/// </summary>
public class TimeSystem
{
	private static TimeSystem instance = null;

	public float dayLength = 300f;
	public float currentTime = 0f;

	public static TimeSystem GetInstance()
	{
		if(instance == null)
		{
			instance = new TimeSystem();
		}
		return instance;
	}

	public void UpdateTime(float deltaTime)
	{
		currentTime = (currentTime + deltaTime) % dayLength;
	}

	public TimeOfDay GetTimeOfDay()
	{
		if(currentTime < dayLength * 0.5f)
		{
			return TimeOfDay.Day;
		}
		return TimeOfDay.Night;
	}
}
