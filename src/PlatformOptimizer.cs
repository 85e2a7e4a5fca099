/// <summary>
/// Global low/high quality setting, High by default, read through a getter.
/// </summary>
public static class PlatformOptimizer
{
	public enum QualityLevel
	{
		Low,
		High
	}

	public static QualityLevel currentQualityLevel = QualityLevel.High;

	public static QualityLevel GetCurrentQualityLevel()
	{
		return currentQualityLevel;
	}
}
