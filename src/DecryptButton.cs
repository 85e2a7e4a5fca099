/*
 * A button whose letter steps through '?' and A–Z on each click, forwards or backwards, wrapping
 * at either end. It shows the chosen letter on a TextMesh and compares it with a hidden target
 * letter. IsMatched lets a puzzle check each button.
 */
using UnityEngine;

public class DecryptButton : UIButton {
	private const string letters = "?ABCDEFGHIJKLMNOPQRSTUVWXYZ";
	public TextMesh letterText;
	private char chosenLetter = '?';
	private char decryptLetter;

	public override bool ProcessClick(GameObject clickObject) {
		return ProcessClick(clickObject, false);
	}

	public bool ProcessClick(GameObject clickObject, bool back) {
		// When the base button rejects the click, the letter stays as it is.
		if(!base.ProcessClick(clickObject)) { return false; }
		// Adding Length-1 steps back one, modulo 27: back from '?' (index 0) gives 26, 'Z';
		// forward from 'Z' gives 27 % 27 = 0, '?'.
		int index = (letters.IndexOf(chosenLetter) + (back ? letters.Length - 1 : 1)) % letters.Length;
		SetChosenLetter(letters[index]);
		return true;
	}

	public void SetChosenLetter(char letter) {
		chosenLetter = letter;
		letterText.text = letter.ToString();
	}

	public char GetChosenLetter() {
		return chosenLetter;
	}

	public void SetDecryptLetter(char letter) {
		decryptLetter = letter;
		gameObject.name = "Letter_" + letter;
	}

	public bool IsMatched() {
		return chosenLetter == decryptLetter;
	}
}
