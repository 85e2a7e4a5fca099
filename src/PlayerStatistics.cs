/*
 * Lazily created singleton that keeps named float statistics in PreviewLabs.PlayerPrefs under
 * "STAT_"-prefixed keys and checks the achievements on every write. SetValue is the single write
 * path, and IncrementValue goes through it. The other methods only query the achievements array,
 * which starts empty.
 */
using System.Collections.Generic;

public class PlayerStatistics {
	private static PlayerStatistics instance;
	public Achievement[] achievements = new Achievement[0];

	public static PlayerStatistics GetInstance() {
		if(instance == null) {
			instance = new PlayerStatistics();
		}
		return instance;
	}

	public float GetValue(string statName) {
		// A statistic that was never set reads as 0.
		return PreviewLabs.PlayerPrefs.GetFloat("STAT_" + statName, 0.0f);
	}

	public void SetValue(string statName, float value) {
		// The old value must be read before the store is overwritten, because the achievement
		// check below compares against it.
		float previous = GetValue(statName);
		PreviewLabs.PlayerPrefs.SetFloat("STAT_" + statName, value);
		for(int i = 0; i < achievements.Length; i++) {
			Achievement a = achievements[i];
			// Reports an achievement only when the old value was below achievementValue and
			// HasBeenAchieved now returns true, so a later write that starts at or above the
			// target does not report it again. Untracked achievements are never reported.
			if(a.trackAchievement && a.statKey == statName && previous < a.achievementValue && a.HasBeenAchieved()) {
				CaS_UILayout ui = CaS_UILayout.GetInstance();
				// Without a UI layout or achievement hub the value is still stored, but no
				// completion is shown.
				if(ui != null && ui.achievementHub != null) {
					ui.achievementHub.CompleteAchievement(a);
				}
			}
		}
	}

	public void IncrementValue(string statName, float amount) {
		SetValue(statName, GetValue(statName) + amount);
	}

	public Achievement[] GetAchievements() {
		return achievements;
	}

	public Achievement GetAchievement(string statKey, string achievementKey) {
		for(int i = 0; i < achievements.Length; i++) {
			if(achievements[i].statKey == statKey && achievements[i].achievementKey == achievementKey) {
				return achievements[i];
			}
		}
		return null;
	}

	public bool IsAchievementComplete(string statKey, string achievementKey) {
		return GetAchievement(statKey, achievementKey).HasBeenAchieved();
	}

	public Achievement[] GetTrackableAchievements() {
		List<Achievement> trackable = new List<Achievement>();
		for(int i = 0; i < achievements.Length; i++) {
			if(achievements[i].trackAchievement) {
				trackable.Add(achievements[i]);
			}
		}
		return trackable.ToArray();
	}

	public int GetTrackableAchievementCount() {
		return GetTrackableAchievements().Length;
	}

	/// <summary>
	/// Counts only tracked achievements, so it pairs with GetTrackableAchievementCount.
	/// </summary>
	public int GetAchievementsCompletedCount() {
		int count = 0;
		Achievement[] trackable = GetTrackableAchievements();
		for(int i = 0; i < trackable.Length; i++) {
			if(trackable[i].HasBeenAchieved()) {
				count++;
			}
		}
		return count;
	}
}
