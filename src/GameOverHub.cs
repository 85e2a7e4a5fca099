/*
 * Shows the game-over screen. On show it fades out all audio, enables its camera, prints a summary
 * and a salutation from dialogue keys, and sets each score entry. Clicks on its restart or exit
 * objects restart the game or quit the application.
 */
using UnityEngine;

public class GameOverHub : UIElement {
	public Camera gameOverCamera;
	public GameObject button_restart;
	public GameObject button_exit;
	public TextElement summaryText;
	public TextElement salutationText;
	
	public ScoreHub.ScoreEntry[] scoreEntries;
	
	public string dialogue_SummaryKey;
	public string dialogue_SalutationKey;
	
	public override void OnShow(float lifeTime) {
		AudioManager.GetInstance().FadeOutAll();
		gameOverCamera.enabled = true;
		summaryText.PrintText(GetSummaryText(), false, false, false, false, Color.white, null);
		salutationText.PrintText(GetSalutationText(), false, false, false, false, Color.white, null);
		// The salutation is completed at once; the summary is not.
		salutationText.CompletePrinting();
		for(int i = 0; i < scoreEntries.Length; i++)
		{
			scoreEntries[i].SetScore();
		}
		base.OnShow(lifeTime);
	}
	
	public override void OnHide(bool immediately)
	{
		base.OnHide(immediately);
	}
	
	public string GetSalutationText() {
		return DialogueManager.GetInstance().GetDialogue(dialogue_SalutationKey).dialogueEntry;
	}
	
	public string GetSummaryText() {
		// Side effect: the summary text takes ColorTracker's dominant color before its dialogue is
		// fetched.
		summaryText.textMesh.color = ColorTracker.Instance.GetDominantColor();
		return DialogueManager.GetInstance().GetDialogue(dialogue_SummaryKey).dialogueEntry;
	}
	
	/// <summary>
	/// Returns false when the click hit neither button.
	/// </summary>
	public override bool OnProcessInput(Vector2 inputPosition, GameObject clickObject) {
		
		clickObject = GetClickObject(gameOverCamera, inputPosition);
		
		if(clickObject == button_restart) 
		{
			GameController.GetInstance().SetState(GameController.GamePhase.Restarting);
			return true;
		}
		
		if(clickObject == button_exit) 
		{
			Application.Quit();
			return true;
		}
		return false;
	}
	
	public override void OnHandleSpecialInput(CaS_UILayout.SpecialInput input) {
		switch(input) {
		// Back quits the application here, while the achievement hub ignores it.
		case CaS_UILayout.SpecialInput.BackButton:
			Application.Quit();
			break;
		case CaS_UILayout.SpecialInput.StartButton:
			GameController.GetInstance().SetState(GameController.GamePhase.Restarting);
			break;
		}
	}
}
