/*
 * Shows one journal text on a TextMesh and can redraw it through a letter-substitution table.
 * Initialize stores the entry, picks font and material by entry type and shows the raw text;
 * Decode and Reset read that stored entry, so Initialize must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class JournalEntry : MonoBehaviour, IUINode {
	public TextMesh entryText;
	private UIJournalEntry journalEntry;

	public static List<char> GetStandardAlphabet() {
		List<char> alphabet = new List<char>();
		for(char c = 'A'; c <= 'Z'; c++) {
			alphabet.Add(c);
		}
		return alphabet;
	}

	public void Initialize(int index, object data, bool visible) {
		journalEntry = data as UIJournalEntry;
		CaS_UILayout ui = CaS_UILayout.GetInstance();
		if(journalEntry.entryType == UIJournalEntry.EntryType.TinyThing) {
			entryText.font = ui.otherFont;
			entryText.renderer.material = ui.otherFont.material;
		} else {
			entryText.font = ui.standardFont;
			entryText.renderer.material = ui.standardFontMaterial;
		}
		Reset();
		gameObject.SetActive(visible);
	}

	public void Decode(char[] chosenLetters) {
		List<char> alphabet = GetStandardAlphabet();
		char[] text = journalEntry.entry.ToCharArray();
		for(int i = 0; i < text.Length; i++) {
			// Letters match by A–Z position, ignoring case, so chosenLetters needs 26 entries; '?'
			// keeps the letter and other choices show in lower case, so with only A set to 'X',
			// "Cab" becomes "Cxb".
			int letter = alphabet.IndexOf(char.ToUpper(text[i]));
			if(letter >= 0 && chosenLetters[letter] != '?') {
				text[i] = char.ToLower(chosenLetters[letter]);
			}
		}
		entryText.text = new string(text);
	}

	public void Reset() {
		entryText.text = journalEntry.entry;
	}
}
