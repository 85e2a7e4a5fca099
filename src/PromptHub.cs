/*
 * Yes/no confirmation panel. ShowPrompt stores which action is pending and shows the text; yes
 * hides the panel and sets GameController to Restarting for Restart or GameOver for Exit. No, or
 * the back button, only hides it.
 */
using UnityEngine;

public class PromptHub : UIElement {
	public enum PromptType { Restart, Exit }
	public TextMesh promptText;
	public UIButton button_yes;
	public UIButton button_no;
	private PromptType promptType;

	public void ShowPrompt(string text, PromptType promptType) {
		this.promptType = promptType;
		promptText.text = text;
		Show();
	}

	public override bool OnProcessInput(Vector2 inputPosition, GameObject clickObject) {
		// Returns true when the click hit either button, false otherwise.
		if(button_yes.ProcessClick(clickObject)) {
			Hide();
			if(promptType == PromptType.Restart) {
				GameController.GetInstance().SetState(GameController.GamePhase.Restarting);
			} else {
				GameController.GetInstance().SetState(GameController.GamePhase.GameOver);
			}
			return true;
		}
		if(button_no.ProcessClick(clickObject)) {
			Hide();
			return true;
		}
		return false;
	}

	public override void OnHandleSpecialInput(CaS_UILayout.SpecialInput input) {
		if(input == CaS_UILayout.SpecialInput.BackButton) {
			Hide();
		}
	}
}
