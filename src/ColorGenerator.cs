/*
 * Builds a dialogue line naming the colour of the object being spoken to. The recipient's colour
 * is matched to the nearest entry in colorMappings, and that entry's name is placed between the
 * prefix and suffix texts looked up by key.
 */
using UnityEngine;
using Dialogue;

public class ColorGenerator : DialogueGenerator {

	public string prefixKey;
	public string suffixKey;

	public ColorMapping[] colorMappings;

	[System.Serializable]
	public class ColorMapping {
		public Color color;
		public string colorString;

		/// <summary>
		/// Sums the absolute red, green and blue differences and ignores alpha; (1,0,0) against
		/// (0.8,0.1,0) gives 0.2+0.1+0 = 0.3.
		/// </summary>
		public float CompareTo(Color c){
			float r = Mathf.Abs(c.r - color.r);
			float g = Mathf.Abs(c.g - color.g);
			float b = Mathf.Abs(c.b - color.b);
			return r + g + b;
		}
	}

	/// <summary>
	/// Returns white when colorMappings is empty.
	/// </summary>
	public Color GetClosestColor(Color c){
		Color closest = Color.white;

		float minDif = float.MaxValue;

		for (int i = 0; i < colorMappings.Length; i++) {
			float distance = ColorUtilities.DifferenceBetween(c, colorMappings[i].color);

			if(distance < minDif){
				minDif = distance;
				closest = colorMappings[i].color;
			}
		}		
		return closest;
	}

	public override DialogueEntry GenerateDialogueFor (IDialogueRecipient dialogueRecipient)
	{
		TileBoundObject obj = dialogueRecipient as TileBoundObject;

		DialogueEntry prefix = DialogueManager.GetInstance().GetDialogue(prefixKey);
		DialogueEntry suffix = DialogueManager.GetInstance().GetDialogue (suffixKey);
		
		string colorString = string.Empty;
		// A recipient that is not a TileBoundObject gets the prefix and suffix with nothing
		// between them.
		if (obj != null) {
			Color c = obj.GetObjectColor();
			colorString = GetStringForColor(c);
		}
		
		// The new entry takes the prefix entry's colour.
		return new DialogueEntry (prefix.dialogueEntry + colorString + suffix.dialogueEntry, prefix.dialogueColor);
	}

	public string GetStringForColor(Color c){
		float min = float.MaxValue;
		string closestColor = "None";

		for (int i = 0; i < colorMappings.Length; i++) {
			float distance = colorMappings[i].CompareTo(c);

			// Strict comparison keeps the earliest mapping on ties, and an empty array returns
			// "None".
			if(distance < min){
				min = distance;
				closestColor = colorMappings[i].colorString;
			}
		}
		return closestColor;
	}
}
