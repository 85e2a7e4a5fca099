/// <summary>
/// An achievement is met once the statistic named by statKey reaches achievementValue, which
/// defaults to 1.
/// </summary>
[System.Serializable]
public class Achievement {
	public string statKey;
	public string achievementKey;
	public int achievementValue = 1;
	public bool trackAchievement = true;
	public string title;

	public bool HasBeenAchieved() {
		return PlayerStatistics.GetInstance().GetValue(statKey) >= achievementValue;
	}
}
