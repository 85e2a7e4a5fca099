/*
 * Holds the scene's single UI layout, found lazily, with its hubs, fonts and map controls. Screen
 * input and back or start presses go only to the front hub, picked in fixed priority among the
 * prompt, game over, achievement and dialogue hubs; with none visible they are dropped. The
 * remaining methods show, hide or refresh single hubs, and some chain, since showing game over
 * first hides the achievement hub and the map display.
 */
using UnityEngine;

public class CaS_UILayout : MonoBehaviour {
	public enum SpecialInput { BackButton, StartButton }

	private static CaS_UILayout instance;

	public InitializationHub initializationHub;
	public DialogueHub dialogueHub;
	public AchievementHub achievementHub;
	public GameOverHub gameOverHub;
	public PromptHub promptHub;
	public AnnouncementHub announcementHub;
	public BrainHub brainHub;
	public ScoreHub scoreHub;
	public UIElement mapDisplay;
	public UIButton mapIndicator;

	public Font standardFont;
	public Material standardFontMaterial;
	public float standardFontSize;
	public int standardFontChars;
	public Font otherFont;
	public float otherFontSize;
	public int otherFontChars;

	public float announcementTime = 3.0f;

	public static CaS_UILayout GetInstance() {
		if(instance == null) {
			instance = FindObjectOfType(typeof(CaS_UILayout)) as CaS_UILayout;
		}
		return instance;
	}

	public UIElement GetFrontElement() {
		// Priority order: a visible prompt wins over game over, which wins over achievements, then
		// dialogue.
		UIElement[] elements = new UIElement[] { promptHub, gameOverHub, achievementHub, dialogueHub };
		for(int i = 0; i < elements.Length; i++) {
			if(elements[i].IsVisible()) {
				return elements[i];
			}
		}
		return null;
	}

	public void HandleInput(Vector2 screenPosition) {
		UIElement front = GetFrontElement();
		if(front != null) {
			front.HandleInput(screenPosition);
		}
	}

	public void HandleSpecialInput(SpecialInput input) {
		UIElement front = GetFrontElement();
		if(front != null) {
			front.OnHandleSpecialInput(input);
		}
	}

	public void ShowAchievementHub() {
		achievementHub.Show();
	}

	public void HideAchievementHub() {
		// Closing the achievement hub also closes the map display.
		mapDisplay.Hide();
		achievementHub.Hide();
	}

	public void ShowGameOverHub() {
		HideAchievementHub();
		gameOverHub.Show();
	}

	public void ShowPrompt(string text, PromptHub.PromptType promptType) {
		promptHub.ShowPrompt(text, promptType);
	}

	public void ShowAnnouncementHub(string text) {
		announcementHub.SetDisplay(text);
		// The text is set before the hub is shown with announcementTime, which is 3 by default.
		announcementHub.Show(announcementTime);
	}

	public void ShowMapDisplay() {
		mapDisplay.Show();
	}

	public void ShowHUD() {
		scoreHub.Show();
	}

	public void ShowSpecials() {
		GameMap map = GameMap.GetInstance();
		// Each power indicator mirrors the matching flag on the map.
		scoreHub.special_Blue.SetActive(map.hasBlue);
		scoreHub.special_Red.SetActive(map.hasRed);
		scoreHub.special_Yellow.SetActive(map.hasYellow);
		scoreHub.special_Fire.SetActive(map.hasFire);
	}

	public void HandlePickup(PickupType pickupType) {
		// The pickup type is not used; all scores are refreshed.
		scoreHub.RefreshScores();
	}

	public void BindBrainHubTo(GameTile tile, bool interaction) {
		// A missing tile, or one with no active object, hides the brain hub instead.
		if(tile != null && tile.HasActiveObject()) {
			brainHub.InitializeHub(tile, tile.GetActiveObject(), interaction);
		} else {
			HideBrainHub();
		}
	}

	public void HideBrainHub() {
		brainHub.Hide();
	}
}
