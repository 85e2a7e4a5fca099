/*
 * Prints dialogue through a TextElement using one of two font setups read from CaS_UILayout,
 * reopening the hub if it is hidden or hiding. Input ends the current cinematic once printing is
 * finished or inactive; otherwise it is passed on to the text element.
 */
using UnityEngine;

public class DialogueHub : UIElement {
	

	public enum FontType { Standard, Other }
	public TextElement dialogueElement;
	
	public Font standardFont { get { return CaS_UILayout.GetInstance ().standardFont; } }
	public Font otherFont { get { return CaS_UILayout.GetInstance().otherFont; } }
	public float otherFontSize { get { return CaS_UILayout.GetInstance().otherFontSize; } }
	public float standardFontSize { get { return CaS_UILayout.GetInstance().standardFontSize; } }
	public int otherFontChars { get { return CaS_UILayout.GetInstance().otherFontChars; } }
	public int standardFontChars { get { return CaS_UILayout.GetInstance().standardFontChars; } }
	
	/// <summary>
	/// The Other font gets upper-cased text and its own material, size and line width; the font
	/// settings are applied before printing starts.
	/// </summary>
	public void PrintDialogue(string dialogue, Color dialogueColor, OnEventCompleted onTextCompleted, FontType fontType) {
		
		if(fontType == FontType.Other)
		{
			dialogue = dialogue.ToUpper();
			dialogueElement.textMesh.font = this.otherFont;
			dialogueElement.textMesh.renderer.material = otherFont.material;
			dialogueElement.textMesh.characterSize = this.otherFontSize;
			dialogueElement.charactersPerLine = this.otherFontChars;
		} else {
			
			
			dialogueElement.textMesh.font = this.standardFont;
			dialogueElement.textMesh.renderer.material = standardFont.material;
			dialogueElement.textMesh.characterSize = this.standardFontSize;
			dialogueElement.charactersPerLine = this.standardFontChars;
		}
		
		
		if(this.currentState == LayoutState.Disappearing || this.currentState == LayoutState.Inactive) 
		{
			Show(-1.0f);
		}
		
		// Without a callback the empty DialogueCompleted is used, so PrintText always receives a
		// handler.
		if(onTextCompleted == null) {
			dialogueElement.PrintText(dialogue, false, false, true, true, dialogueColor, true, DialogueCompleted);
		} else {
			dialogueElement.PrintText(dialogue, false, false, true, true, dialogueColor, true, onTextCompleted);
		}
	}
	
	public void PrintDialogue(string dialogue, Color dialogueColor, OnEventCompleted onTextCompleted) {
		PrintDialogue (dialogue,dialogueColor,onTextCompleted, FontType.Standard);
	}
	
	/// <summary>
	/// While the text is Active the element is passed true; in any other unfinished state it is
	/// passed false.
	/// </summary>
	public override void HandleInput(Vector2 inputPosition) {
		if(!IsVisible()) { return; }
		if(dialogueElement.textState == TextElement.TextState.Completed 
		   || dialogueElement.textState == TextElement.TextState.Inactive) {
			GameController.GetInstance().EndCurrentCinematic();
		} else if(dialogueElement.textState == TextElement.TextState.Active) {
			dialogueElement.HandleInput(true);
		} else {
			this.dialogueElement.HandleInput(false);
		}
	}
	
	public void DialogueCompleted() {

	}
}
