/*
 * Panel of per-pickup score labels. Each label reads the score from WorldMap's mapping for its
 * pickup type, refreshing on show and every frame while visible.
 */
using UnityEngine;

public class ScoreHub : UIElement {
	[System.Serializable]
	public class ScoreEntry {
		public PickupType pickupType;
		public TextMesh scoreText;

		public void SetScore() {
			// Each pickupType listed here needs a matching entry in WorldMap.pickupScoreMappings.
			scoreText.text = WorldMap.GetInstance().GetMappingForType(pickupType).GetScore().ToString();
		}
	}

	public ScoreEntry[] scoreEntries;
	public GameObject special_Blue;
	public GameObject special_Red;
	public GameObject special_Yellow;
	public GameObject special_Fire;

	public void RefreshScores() {
		for(int i = 0; i < scoreEntries.Length; i++) {
			scoreEntries[i].SetScore();
		}
	}

	public override void OnShow(float lifeTime) {
		RefreshScores();
	}

	public override void OnUpdateElement(float deltaTime) {
		if(IsVisible()) {
			RefreshScores();
		}
	}
}
