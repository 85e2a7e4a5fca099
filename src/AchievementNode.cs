/*
 * Displays one achievement as its title and progress capped at the target, for example Jostle
 * three trees 2/3. The completed mark appears only after CompleteAchievement, and Initialize
 * clears it.
 */
using UnityEngine;

public class AchievementNode : MonoBehaviour, IUINode {
	public TextMesh achievementText;
	public GameObject completedMark;
	public Achievement achievement;
	private bool completed;

	public void Initialize(int index, object data, bool visible) {
		achievement = data as Achievement;
		completed = false;
		RefreshAchievementText();
		gameObject.SetActive(visible);
	}

	public void RefreshAchievementText() {
		// Completion is set only through CompleteAchievement and is lost if the statistic drops
		// below the target.
		completed = completed && achievement.HasBeenAchieved();
		int value = (int)Mathf.Min(PlayerStatistics.GetInstance().GetValue(achievement.statKey), achievement.achievementValue);
		achievementText.text = achievement.title + " " + value + "/" + achievement.achievementValue;
		completedMark.SetActive(completed);
	}

	public void CompleteAchievement() {
		completed = true;
		RefreshAchievementText();
	}

	public bool Represents(Achievement a) {
		return achievement == a;
	}
}
