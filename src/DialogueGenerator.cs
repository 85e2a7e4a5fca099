/*
 * Base component whose subclasses build a dialogue entry for a recipient.
 */
using UnityEngine;

using Dialogue;

public abstract class DialogueGenerator : MonoBehaviour {

	public abstract DialogueEntry GenerateDialogueFor (IDialogueRecipient dialogueRecipient);

}
