/*
 * Holds one dialogue line: its text and display colour, both set at construction.
 */
using UnityEngine;

namespace Dialogue
{
	public class DialogueEntry{
		public Color dialogueColor;
		public string dialogueEntry;

		public DialogueEntry(string dialogueEntry, Color dialogueColor){
			this.dialogueColor = dialogueColor;
			this.dialogueEntry = dialogueEntry;
		}
	}
}
