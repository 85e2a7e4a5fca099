/*
 * Builds a spoken line by putting a relic's name between two configured dialogue entries, fetched
 * by key from DialogueManager, and colours it with the prefix entry's colour.
 */
using UnityEngine;

public class ObjectNameGenerator : DialogueGenerator
{
    public string prefixKey;
    public string suffixKey;

    public override Dialogue.DialogueEntry GenerateDialogueFor(IDialogueRecipient dialogueRecipient)
    {
        TileBoundObject tbo = dialogueRecipient as TileBoundObject;

        string newText = string.Empty;
        string entryText = string.Empty;
        Color color;

        Dialogue.DialogueEntry prefix = DialogueManager.GetInstance().GetDialogue(prefixKey);
        Dialogue.DialogueEntry suffix = DialogueManager.GetInstance().GetDialogue(suffixKey);

        color = prefix.dialogueColor;

        if (tbo != null)
        {
            RelicPickup relic = tbo as RelicPickup;

            if (relic != null)
            {
                newText = relic.relicName;
            }
        }

        // For any recipient that is not a RelicPickup, newText stays empty, so the result is just
        // the prefix followed by the suffix.
        entryText = prefix.dialogueEntry + newText + suffix.dialogueEntry;

        Dialogue.DialogueEntry newEntry = new Dialogue.DialogueEntry(entryText, color);

        return newEntry;
    }
}
