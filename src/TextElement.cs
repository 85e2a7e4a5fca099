/*
 * Prints text into a TextMesh one character at a time and then holds it until a timer runs out or
 * player input dismisses it. Update drives this each frame through UpdateTextElement. PrintText
 * resets the counters, wraps the string and enters Printing. Printing passes to Active through
 * CompletePrinting, and a timeout then moves Active to Completed or Hidden and fires the stored
 * callback. HandleInput skips printing or dismisses the text, and IsCompleted reports the result.
 */
using UnityEngine;

public class TextElement : MonoBehaviour {

	public TextMesh textMesh;
	public float timePerLetter;
	private float currentPrintTime;
	/// <summary>
	/// Count of characters shown on the next print tick.
	/// </summary>
	private int currentPrintIndex;
	private string printString;
	public float timeToLife;
	/// <summary>
	/// Seconds spent Active; compared against timeToLife.
	/// </summary>
	private float currentTime;
	public TextState textState;
	public bool hideOnCompletion;
	public bool requireInputToProgress;
	public bool completeOnInput;
	public bool completeOnTimeout;
	public Renderer dialogueRenderer;

	public float inputPromptRate = 0.5f;
	public string inputPromptStr = ".";
	private float lastInputPrompt;
	/// <summary>
	/// Number of prompt repeats shown, from 0 to maxInputPromptIndex.
	/// </summary>
	private int inputPromptIndex;
	public int maxInputPromptIndex;
	public TextMesh inputPromptMesh;
	public int charactersPerLine = 50;
	public bool playDialogueStartSound = true;
	public bool playDialogueCompleteSound = true;

	/// <summary>
	/// Invoked only when the Active timer elapses; dismissing the text by input does not call it.
	/// </summary>
	private OnEventCompleted _onTextCompleted;

	public enum TextState {
		Hidden,
		Inactive,
		Printing,
		Active,
		Completed
	}

	public string FormatPrintString(string printString, bool replaceNewline) {
		string formattedString = printString;

		// Replace newlines so that the buffer doesnt get filled with indent spaces
		if (replaceNewline) {
			formattedString = printString.Replace("\n", string.Empty);
		}

		// The string is wrapped at the first space at or after each multiple of charactersPerLine.
		// With a width of 10, "hello world foo bar" breaks at the space at index 11, giving "hello
		// world\nfoo bar". A run with no later space stays unbroken.
		int currentMax = charactersPerLine;

		while(currentMax < formattedString.Length) {

			for (int i = currentMax; i < formattedString.Length; i++) {
				
				// First space after current max breaks it up
				if (formattedString [i] == ' ') {
					// Inserting after the space and then removing it swaps the space for a
					// newline, so the length and later indices stay the same.
					formattedString = formattedString.Insert (i + 1, "\n");
					formattedString = formattedString.Remove(i, 1);
					break;
				}
			}

			currentMax += charactersPerLine;
		}

		return formattedString;
	}

	public void DisableInputPrompt() {
		if (inputPromptMesh != null) {
			inputPromptMesh.text = string.Empty;
		}
	}

	private void ToggleInputPrompt() {
		if(inputPromptMesh != null) {
			inputPromptIndex++;
			// With a max of 3, the prompt cycles ".", "..", "...", "".
			if(inputPromptIndex > maxInputPromptIndex) {
				// Loop back around to the beginning
				inputPromptIndex = 0;
			}

			string inputPromptString = string.Empty;
			for(int i=0; i<inputPromptIndex; i++) {
				inputPromptString += inputPromptStr;	
			}

			inputPromptMesh.text = inputPromptString;
		}
	}

	public void UpdateTextElement(float deltaTime)
	{
		if (textState == TextState.Completed || (textState == TextState.Active && requireInputToProgress)) {
			lastInputPrompt += Time.deltaTime;
			if (lastInputPrompt >= inputPromptRate) {
				lastInputPrompt = 0;
				ToggleInputPrompt ();
			}
		}

		// The timer also runs while input is required, if completeOnTimeout allows it.
		if (textState == TextState.Active && (!requireInputToProgress || completeOnTimeout)) {
			currentTime += deltaTime;

			if (currentTime >= timeToLife) {
				
				// Fire text complete event
				if (_onTextCompleted != null) {
					_onTextCompleted ();
				}

				if (hideOnCompletion) {
					HideElement ();
				} else {
					textState = TextState.Completed;
				}
			}
		}

		if (textState == TextState.Printing) {
			currentPrintTime += deltaTime;
			if (currentPrintTime >= timePerLetter) {
				currentPrintTime = 0;
				// The text is shown before the index grows, so "abc" shows "", "a" and "ab" over
				// three ticks. CompletePrinting then sets the full text, and an empty string
				// completes on its first tick.
				textMesh.text = printString.Substring (0, currentPrintIndex);
				currentPrintIndex++;

				if (currentPrintIndex >= printString.Length) {
					CompletePrinting();
				}
			} 
		}
	}

	/// <summary>
	/// Resetting currentTime makes timeToLife count from the moment the full text appears.
	/// </summary>
	public void CompletePrinting() {
		textState = TextState.Active;
		textMesh.text = printString;
		currentPrintTime = 0;
		currentTime = 0;
		currentPrintIndex = 0;

		// Fire sound effect
		if(playDialogueCompleteSound) {
			AudioManager.GetInstance ().PlaySoundEffect ("DIALOGUE_END");
		}
	}

	public void ShowElement() {
		textState = TextState.Inactive;
		gameObject.SetActive(true);
	}

	public void HideElement() {
		textState = TextElement.TextState.Hidden;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Because sharedMaterial is changed, the color applies to every renderer using that material.
	/// </summary>
	public void PrintText(string text, bool hideOnCompletion, bool requireInputToProgress, bool completeOnInput, bool completeOnTimeout, Color dialogueColor, bool replaceNewLine, OnEventCompleted onTextCompleted) {

		_onTextCompleted = onTextCompleted;

		// Fire sound effect
		if(playDialogueStartSound) {
			AudioManager.GetInstance ().PlaySoundEffect ("DIALOGUE_START");
		}

		this.hideOnCompletion = hideOnCompletion;
		this.requireInputToProgress = requireInputToProgress;
		this.completeOnInput = completeOnInput;
		this.completeOnTimeout = completeOnTimeout;
		dialogueRenderer.sharedMaterial.color = dialogueColor;

		// Activating the GameObject lets Update run again. The Inactive state that ShowElement
		// sets is overwritten straight away.
		if (textState == TextState.Hidden) {
			ShowElement ();
		}

		textState = TextState.Printing;
		textMesh.text = string.Empty;
		currentPrintTime = 0;
		currentTime = 0;
		currentPrintIndex = 0;
		printString = FormatPrintString (text, replaceNewLine);
		DisableInputPrompt ();
	}

	/// <summary>
	/// Same as the overload above, but it always strips newlines and skips the color when there is
	/// no renderer.
	/// </summary>
	public void PrintText(string text, bool hideOnCompletion, bool requireInputToProgress, bool completeOnInput, bool completeOnTimeout, Color dialogueColor, OnEventCompleted onTextCompleted) {
		_onTextCompleted = onTextCompleted;

		// Fire sound effect
		if(playDialogueStartSound) {
			AudioManager.GetInstance ().PlaySoundEffect ("DIALOGUE_START");
		}

		this.hideOnCompletion = hideOnCompletion;
		this.requireInputToProgress = requireInputToProgress;
		this.completeOnInput = completeOnInput;
		this.completeOnTimeout = completeOnTimeout;
		if (dialogueRenderer != null) {
			dialogueRenderer.sharedMaterial.color = dialogueColor;
		}

		if (textState == TextState.Hidden) {
			ShowElement ();
		}

		textState = TextState.Printing;
		textMesh.text = string.Empty;
		currentPrintTime = 0;
		currentTime = 0;
		currentPrintIndex = 0;
		printString = FormatPrintString (text, true);
		DisableInputPrompt ();
	}

	// Update is called once per frame
	void Update () 
	{
		UpdateTextElement (Time.deltaTime);
	}

	public void HandleInput() {
		HandleInput (false);
	}

	/// <summary>
	/// During Printing, input only acts if completeOnInput is set, and HardComplete ends the Active
	/// time on the next timer update. In Active or Completed, the text is dismissed only when
	/// requireInputToProgress is set.
	/// </summary>
	public void HandleInput(bool hardComplete) {
		if (textState == TextState.Printing) {
			if (completeOnInput) {
				CompletePrinting ();

				if (hardComplete) {
					HardComplete ();
				}
			}
		} else if (textState == TextState.Completed || textState == TextState.Active) {
			if (hardComplete) {
				HardComplete ();
			}

			if (requireInputToProgress) {
				if (hideOnCompletion) {
					HideElement ();
				} else {
					textState = TextElement.TextState.Inactive;
				}
			}
		}
	}

	/// <summary>
	/// The next UpdateTextElement that runs the Active timer then finishes the text.
	/// </summary>
	public void HardComplete() {
		currentTime = timeToLife;
	}

	public bool IsCompleted() {
		// Inactive and Hidden also count as done, so text dismissed by input, or never shown,
		// reports true.
		return textState == TextElement.TextState.Completed || textState == TextState.Inactive || textState == TextState.Hidden;
	}
}
