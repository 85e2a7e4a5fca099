/*
 * Checks the dialogue manager's lookups and ordering, line wrapping, generated lines and the
 * temperament generator. Three tests start a scene through Game. Two build objects by hand between
 * Host.BeginLoad and Host.EndLoad, calling Host.Reset at their start and end. WrapText is checked
 * on its own as a static method. One test uses Restart, which reuses the save file, to show that
 * dialogue progress persists between runs.
 */
using UnityEngine;
using Xunit;

public class DialogueTests
{
	[Fact]
	public void TheManagersPublicCallsAnswerFromItsLines()
	{
		using(Game game = new Game("map\n@\n"))
		{
			DialogueManager manager = DialogueManager.GetInstance();
			Assert.Contains("Back again? The grass grows where you walk.", manager.GetAllDialogue());
			// Blob has at least three lines, in a fixed order; index 2 is the closing line.
			Assert.Equal("I have said all I know.", manager.GetAllDialogue("Blob")[2]);
			// A name with no entries still gets a single fallback line.
			Assert.Equal("I have no comment at this time.", manager.GetAllDialogue("Nobody")[0]);
			int index;
			string line = manager.GetDialogueEntry("Blob", out index);
			// The out index reports which of Blob's lines was returned, so the two calls must
			// agree.
			Assert.Equal(manager.GetAllDialogue("Blob")[index], line);
			Assert.Equal("Back again? The grass grows where you walk.", manager.GetDialogueEntry("Blob", 4));
			// Asking for an index of an unknown name gives the literal text "Null", not a null
			// reference.
			Assert.Equal("Null", manager.GetDialogueEntry("Nobody", 0));
			Assert.Contains("Blob, ", manager.AllEntries());
			// For an unknown name, GetDialogue echoes the name as the text and colours it red.
			Dialogue.DialogueEntry unknown = manager.GetDialogue("Nobody");
			Assert.Equal("Nobody", unknown.dialogueEntry);
			Assert.Equal(Color.red, unknown.dialogueColor);
			// Taking a line advances Blob's position; ResetDialogue must put it back to the first
			// line and clear completion.
			manager.GetDialogue("Blob");
			manager.ResetDialogue("Blob");
			Assert.False(manager.IsDialogueCompleted("Blob"));
			Assert.Equal("Hello, painter.", manager.GetDialogue("Blob").dialogueEntry);
		}
	}

	[Fact]
	public void BlobsLinesGoOnInOrderAcrossARestartAndStartOverOnceAllAreSaid()
	{
		using(Game game = new Game("map\n@c\n"))
		{
			Assert.Contains("Dialogue: Hello, painter.", game.Run("right", "tap", "tap"));
			// Restart quits and starts again on the same save file, so Blob continues with the
			// second line.
			game.Restart();
			Assert.Contains("Dialogue: Back again? The grass grows where you walk.", game.Run("right", "tap", "tap"));
			Assert.False(DialogueManager.GetInstance().IsDialogueCompleted("Blob"));
			// The third line is the last, so Blob counts as completed only after it is said.
			Assert.Contains("Dialogue: I have said all I know.", game.Run("right", "tap", "tap"));
			Assert.True(DialogueManager.GetInstance().IsDialogueCompleted("Blob"));
			// Once every line has been said, the next bump starts over at the first line.
			Assert.Contains("Dialogue: Hello, painter.", game.Run("right", "tap", "tap"));
		}
	}

	[Fact]
	public void AGeneratorMappedToTheRecipientsNameComesBeforeItsLines()
	{
		Host.Reset();
		Host.BeginLoad();
		GameObject go = new GameObject("Dialogue");
		DialogueManager manager = go.AddComponent<DialogueManager>();
		ColorGenerator colors = go.AddComponent<ColorGenerator>();
		// The prefix and suffix keys name dialogue units, "PRE" and "SUF" below, whose text wraps
		// the colour word.
		colors.prefixKey = "PRE";
		colors.suffixKey = "SUF";
		colors.colorMappings = new ColorGenerator.ColorMapping[]{
			new ColorGenerator.ColorMapping{color = Color.red, colorString = "red"},
			new ColorGenerator.ColorMapping{color = Color.blue, colorString = "blue"}};
		manager.dialogue = new DialogueManager.DialogueUnit[]{
			new DialogueManager.DialogueUnit{entityName = "Chroma", dialogueEntries = new string[]{"Plain."}},
			new DialogueManager.DialogueUnit{entityName = "PRE", dialogueEntries = new string[]{"You are "}},
			new DialogueManager.DialogueUnit{entityName = "SUF", dialogueEntries = new string[]{"."}}};
		manager.generatorMappings = new DialogueManager.GeneratorMapping[]{
			new DialogueManager.GeneratorMapping{entityNames = new string[]{"Chroma"}, generator = colors}};
		// Its colour (0.1, 0.2, 0.8) lies nearer the blue mapping than the red, so the generator
		// yields "blue".
		TileBoundObject chroma = new GameObject("Chroma").AddComponent<TileBoundObject>();
		chroma.objectName = "Chroma";
		chroma.objectColor = new Color[]{new Color(0.1f, 0.2f, 0.8f)};
		Host.EndLoad();
		DialogueManager.ClearInstance();
		// With the object given, the generator mapped to "Chroma" builds prefix + colour word +
		// suffix, ahead of Chroma's own "Plain." line.
		Assert.Equal("You are blue.", manager.GetDialogue(chroma).dialogueEntry);
		Assert.Equal("You are blue.", manager.GetDialogue("Chroma", chroma).dialogueEntry);
		// Without an object the generator is not used and Chroma's plain line comes back.
		Assert.Equal("Plain.", manager.GetDialogue("Chroma").dialogueEntry);
		Host.Reset();
	}

	[Fact]
	public void WrapTextBreaksAtASpaceOrAfterPunctuationBeforeEachMultipleOfTheLength()
	{
		// Worked example with length 8: the last space before position 8 follows "hello", so the
		// break goes there. The remaining "world foo" ends before 16, so it stays whole.
		Assert.Equal("hello\nworld foo", DialogueManager.WrapText("hello world foo", 8));
		// With length 5, the comma at position 4 allows a break right after it. The space before
		// "three" gives the next break before position 10.
		Assert.Equal("one,\ntwo\nthree", DialogueManager.WrapText("one,two three", 5));
	}

	[Fact]
	public void TemperamentMovesOneCountToTheNewColourAndSavesUnderTG()
	{
		using(Game game = new Game("map\n@\n"))
		{
			Host.BeginLoad();
			TemperamentGenerator temperament = new GameObject("Temperament").AddComponent<TemperamentGenerator>();
			Host.EndLoad();
			// Red starts with two counts and blue with none. Switching from a reddish to a bluish
			// colour moves one count over, leaving 1 and 1.
			TemperamentGenerator.ColorMapping red = new TemperamentGenerator.ColorMapping{color = Color.red, colorCount = 2};
			TemperamentGenerator.ColorMapping blue = new TemperamentGenerator.ColorMapping{color = Color.blue};
			temperament.colorMappings = new TemperamentGenerator.ColorMapping[]{red, blue};
			temperament.SwitchColors(new Color(0.8f, 0.2f, 0.1f), new Color(0.2f, 0.1f, 0.7f));
			Assert.Equal(1, red.colorCount);
			Assert.Equal(1, blue.colorCount);
			temperament.Save();
			Assert.True(PreviewLabs.PlayerPrefs.HasKey("T_G"));
		}
	}
}
