/*
 * Checks the pause menu, the decryption page, prompts, game over, announcements and scrolling by
 * typing clicks and keys through Game. It then reads the printed HUD lines and the hub's fields
 * through CaS_UILayout. One test builds a PerlinTest by hand between Host.BeginLoad and
 * Host.EndLoad and steps the host directly. Several tests rely on each letter button starting at
 * "?", with a click stepping forward and a right-click stepping back through a cycle of "?" and A
 * to Z.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	static AchievementHub Hub { get { return CaS_UILayout.GetInstance().achievementHub; } }

	/// <summary>
	/// Takes the first live object of type T with that exact name, or null if none matches.
	/// </summary>
	static T Find<T>(string name) where T : Component
	{
		foreach(T c in UnityEngine.Object.FindObjectsOfType(typeof(T)))
		{
			if(c.name == name)
			{
				return c;
			}
		}
		return null;
	}

	static string[] MatchEveryLetter()
	{
		List<string> clicks = new List<string>();
		for(int i = 0; i < 26; i++)
		{
			// Each button is set to its own letter by the shorter way round the cycle. Left clicks
			// are used for A to M, i + 1 of them, so A gets 1 and M gets 13. Right clicks are used
			// for N to Z, 26 - i of them, so N gets 13 and Z gets 1.
			for(int k = 0; k < Math.Min(i + 1, 26 - i); k++)
			{
				clicks.Add((i < 13 ? "click Letter_" : "rclick Letter_") + (char)('A' + i));
			}
		}
		return clicks.ToArray();
	}

	[Fact]
	public void PauseMenuPagesEntriesDecryptsTheTinyWritingAndTogglesAudio()
	{
		using(Game game = new Game("map\n@*R\n"))
		{
			// Taking the star and the relic gives one decryption entry and one journal entry,
			// shown as 1/3 each in the menu.
			game.Run("right", "right", "tap", "tap");
			string menu = game.Run("back");
			Assert.Contains("show AchievementHub", menu);
			Assert.Contains("JournalCount: 1/3", menu);
			Assert.Contains("DecryptionCount: 1/3", menu);
			Assert.Contains("AchievementText: Find every tiny writing 1/3", menu);
			string pages = game.Run("click Journal", "click Decryption", "click Map");
			Assert.Contains("JournalText: The ground was grey.", pages);
			Assert.Contains("DecryptText: WE PAINT THE ROADS", pages);
			Assert.Contains("show MapDisplay", pages);

			// Before the writing is decrypted, the title uses the other font.
			Assert.Same(CaS_UILayout.GetInstance().otherFont, Hub.decryptionTitle.GetComponent<TextMesh>().font);
			// Once every letter matches, decrypting announces success, shows the text in lower
			// case, hides the page and switches both labels to the standard font.
			game.Run(MatchEveryLetter());
			string done = game.Run("click Decrypt(Clone)");
			Assert.Contains("Announcement: The tiny writing is clear.", done);
			Assert.Contains("DecryptText: we paint the roads", done);
			Assert.Contains("hide DecryptionHub", done);
			Assert.Equal(1, game.Stat("Decryption_Complete"));
			Assert.Same(CaS_UILayout.GetInstance().standardFont, Hub.decryptionTitle.GetComponent<TextMesh>().font);
			Assert.Same(CaS_UILayout.GetInstance().standardFont, Hub.button_decryptEntries.GetComponentInChildren<TextMesh>().font);

			// The audio button toggles sound and shows the strikethrough only while sound is off.
			game.Run("click Audio");
			Assert.False(AudioManager.GetInstance().IsEnabled());
			Assert.True(Hub.strikethrough.activeSelf);
			game.Run("click Audio");
			Assert.True(AudioManager.GetInstance().IsEnabled());
			Assert.False(Hub.strikethrough.activeSelf);
			Assert.Contains("hide AchievementHub", game.Run("click Close"));
		}
	}

	[Fact]
	public void GameOverShowsTheSummaryAndScoresThenRestartsOrQuits()
	{
		using(Game game = new Game("map\n@*\n"))
		{
			// Exit and Yes lead to the game over screen after two seconds, showing the star
			// collected earlier.
			string over = game.Run("right", "back", "click Exit", "click Yes", "wait 2");
			Assert.Contains("show GameOverHub", over);
			Assert.Contains("Summary: The world keeps your colours.", over);
			Assert.Contains("Salutation: Until next time.", over);
			Assert.Contains("FinalScore_Star: 1", over);
			// The summary is tinted with the dominant world colour.
			Assert.Equal(ColorTracker.Instance.GetDominantColor(), CaS_UILayout.GetInstance().gameOverHub.summaryText.textMesh.color);

			// Restart hides game over and clears the scores and statistics.
			string again = game.Run("click Restart", "wait 0.1");
			Assert.Contains("hide GameOverHub", again);
			Assert.Contains("Score_Star: 0", again);
			Assert.Equal(0, game.Stat("DecryptionCount"));

			// From the game over screen, Exit quits the host outright.
			game.Run("back", "click Exit", "click Yes", "click Exit");
			Assert.True(Host.hasQuit);
		}
	}

	[Fact]
	public void AnnouncementShowsItsTextForAWhileThenHides()
	{
		using(Game game = new Game("map\n@\n"))
		{
			// Decrypting with no entries shows an announcement that is still up after 2.5 seconds.
			// One more second hides it.
			string shown = game.Run("back", "click Decryption", "click Decrypt(Clone)", "wait 2.5");
			Assert.Contains("show AnnouncementHub", shown);
			Assert.Contains("Announcement: Nothing to decrypt yet.", shown);
			Assert.DoesNotContain("hide AnnouncementHub", shown);
			Assert.Contains("hide AnnouncementHub", game.Run("wait 1"));
		}
	}

	[Fact]
	public void PerlinTestFillsItsTextureAtStartAndMakesANewPatternOnClick()
	{
		// Built by hand with an 8 by 8 texture so the host can be stepped directly without a Game.
		Host.Reset();
		Host.BeginLoad();
		MeshRenderer quad = new GameObject("Quad").AddComponent<MeshRenderer>();
		PerlinTest perlin = quad.gameObject.AddComponent<PerlinTest>();
		perlin.textureSize = 8;
		perlin.targetRenderer = quad;
		Host.EndLoad();
		// The first step fills the texture with greys, red equal to blue, each within 0 to 1 and
		// not all equal.
		Host.Step(0.1f);
		Texture2D texture = (Texture2D)quad.material.mainTexture;
		Color[] first = Pixels(texture);
		Assert.Contains(first, c => c.r != first[0].r);
		Assert.All(first, c => Assert.True(c.r == c.b && c.r >= 0 && c.r <= 1));

		// Holding the left mouse button makes a new pattern drawn into the same texture object.
		Host.SetMouseButton(0, true);
		Host.Step(0.1f);
		Assert.Same(texture, quad.material.mainTexture);
		Assert.NotEqual(first, Pixels(texture));
		Host.Reset();
	}

	static Color[] Pixels(Texture2D texture)
	{
		Color[] pixels = new Color[texture.width * texture.height];
		for(int i = 0; i < pixels.Length; i++)
		{
			// Pixels are read row by row: with width 8, index 9 is (1, 1).
			pixels[i] = texture.GetPixel(i % texture.width, i / texture.width);
		}
		return pixels;
	}

	[Fact]
	public void LettersCycleBothWaysAndMatchOnlyTheirOwnLetter()
	{
		using(Game game = new Game("map\n@\n"))
		{
			game.Run("back", "click Decryption");
			// From "?", a right-click gives Z. Clicking from Z gives "?" again and one more click
			// gives A, so the cycle wraps both ways.
			Assert.Contains("Letter_A: Z", game.Run("rclick Letter_A"));
			Assert.Contains("Letter_A: ?", game.Run("click Letter_A"));
			Assert.Contains("Letter_A: A", game.Run("click Letter_A"));
			Assert.Contains("Letter_B: A", game.Run("click Letter_B"));
			// Both buttons show A, but only Letter_A counts as matched.
			Assert.True(Find<DecryptButton>("Letter_A").IsMatched());
			Assert.False(Find<DecryptButton>("Letter_B").IsMatched());
		}
	}

	[Fact]
	public void DecodingShowsOnlyTheChosenLettersAndResetRestoresTheEntry()
	{
		using(Game game = new Game("map\n@*\n"))
		{
			// One click sets E to A and one right-click sets S to Z.
			game.Run("right", "back", "click Decryption", "click Letter_E", "rclick Letter_S");
			string decoded = game.Run("click Decrypt(Clone)");
			// The chosen letters appear in lower case in place of E and S, and every other letter
			// is left as it was. No announcement is shown because the writing is not yet fully
			// decoded.
			Assert.Contains("DecryptText: Wa PAINT THa ROADz", decoded);
			Assert.DoesNotContain("Announcement", decoded);
			Assert.Contains("DecryptText: WE PAINT THE ROADS", game.Run("click Reset(Clone)"));
		}
	}

	[Fact]
	public void ScrollingStopsAtTheTopAndAtTheBottom()
	{
		using(Game game = new Game("map\n@\n"))
		{
			// Scrolling up from the top leaves the position at 0.
			game.Run("back", "click ScrollUp");
			Assert.Equal(0, Hub.nodeBind.localPosition.y);
			for(int i = 0; i < 20; i++)
			{
				game.Run("click ScrollDown");
			}
// Twenty scrolls down stop within one step of the lower bound. At that point the title is hidden
// and no achievement nodes exist.
Assert.InRange(Hub.nodeBind.localPosition.y, Hub.upper_bound_y - 1.01f, Hub.upper_bound_y);
			Assert.False(Hub.achievementTitle.activeSelf);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(AchievementNode)));
			for(int i = 0; i < 20; i++)
			{
				game.Run("click ScrollUp");
			}
			Assert.InRange(Hub.nodeBind.localPosition.y, 0, 1.01f);
			Assert.True(Hub.achievementTitle.activeSelf);
		}
	}

	[Fact]
	public void SwitchingPagesDropsTheLeftJournalAndGivesEachPageItsOwnScrollRange()
	{
		using(Game game = new Game("map\n@R\n"))
		{
			// A wider interval between entries gives the achievements page a longer range, which
			// must end between 17 and 18 after the journal page was shown.
			Hub.achievementInterval = 3f;
			game.Run("right", "tap", "tap", "back", "click Journal", "click Achievements", "click Journal", "click Achievements");
			// After switching back, no journal entries, inactive ones included, remain under the
			// scroll root.
			Assert.Empty(Hub.nodeBind.gameObject.GetComponentsInChildren<JournalEntry>(true));
			for(int i = 0; i < 30; i++)
			{
				game.Run("click ScrollDown");
			}
			Assert.InRange(Hub.nodeBind.localPosition.y, 17f, 18f);
		}
	}

	[Fact]
	public void CompletedCountFollowsTheStatisticsAndClearsOnRestart()
	{
		using(Game game = new Game("map\n@\n"))
		{
			PlayerStatistics stats = PlayerStatistics.GetInstance();
			stats.SetValue("LeaveHome", 1);
			stats.SetValue("TreesJostled", 2);
			stats.SetValue("ColorPickup", 4);
			string menu = game.Run("back");
			// Two of six are complete: the leave-home value reaches its target, and four colour
			// pickups cap at 1/1, while two of three trees do not.
			Assert.Contains("AchievementCount: 2/6", menu);
			Assert.Contains("AchievementText: Jostle three trees 2/3", menu);
			Assert.Contains("AchievementText: Pick up a colour 1/1", menu);
			Assert.Contains("Completed: Complete", menu);

			// Restart must clear the counts and every completed mark.
			string restarted = game.Run("click Restart", "click Yes", "back");
			Assert.Contains("AchievementCount: 0/6", restarted);
			foreach(AchievementNode node in UnityEngine.Object.FindObjectsOfType(typeof(AchievementNode)))
			{
				Assert.False(node.completedMark.activeSelf, node.achievementText.text);
			}
		}
	}

	[Fact]
	public void PromptNoOrEscapeKeepsTheGameAndYesRestartsIt()
	{
		using(Game game = new Game("map\n@*\n"))
		{
			game.Run("right", "back");
			// "No" and the back key both close the prompt and keep the menu open, with the star's
			// decryption entry intact.
			string no = game.Run("click Restart", "click No");
			Assert.Contains("Prompt: Start the world over?", no);
			Assert.Contains("hide PromptHub", no);
			string escape = game.Run("click Exit", "back");
			Assert.Contains("Prompt: Leave the world?", escape);
			Assert.Contains("hide PromptHub", escape);
			Assert.DoesNotContain("GameOverHub", escape);
			Assert.True(Hub.IsVisible());
			Assert.Equal(1, game.Stat("DecryptionCount"));

			// Letter A shows A after one click before the restart.
			Assert.Contains("Letter_A: A", game.Run("click Decryption", "click Letter_A"));
			// Yes restarts into play with statistics cleared. The letter buttons start over at
			// "?", so one click again shows A.
			Assert.Contains("hide AchievementHub", game.Run("click Restart", "click Yes"));
			Assert.Equal(0, game.Stat("DecryptionCount"));
			Assert.Equal(GameController.GamePhase.Playing, GameController.GetInstance().currentPhase);
			Assert.Contains("Letter_A: A", game.Run("back", "click Decryption", "click Letter_A"));
		}
	}
}
