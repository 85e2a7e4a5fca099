/*
 * Runs xUnit checks on critters, tiny things and the world colour tables. Each test builds a small
 * world from text through Game and drives it with typed commands: a direction, "tap", or "wait"
 * plus seconds. In the map text '@' is the player. Game.At takes offsets from the player, where
 * positive x is to the right and positive y is the row above. So in "TsT\nT@c", At(1, 0) is the
 * 'c' and the 's' is at (0, 1). Most asserts read the text the host printed during one Run call,
 * since Run clears earlier output, and some read object fields or PlayerStatistics.
 */
using UnityEngine;
using Xunit;

public class CreatureTests
{
	[Fact]
	public void BumpingACritterStopsItAndItsLineTypesCompletesAndEnds()
	{
		// The player is hemmed in: trees to the left and above-left and above-right, 's' above and
		// the critter to the right. That makes "left" a tree bump, which is why TreesJostled reads
		// 1 later.
		using(Game game = new Game("map\nTsT\nT@c\n"))
		{
			Critter blob = (Critter)game.At(1, 0);
			// Bumping the critter shows the hub and stops the critter, but the line itself only
			// appears after the following tap.
			string output = game.Run("right");
			Assert.Contains("show DialogueHub", output);
			Assert.DoesNotContain("Hello, painter.", output);
			Assert.True(blob.isStopped);
			Assert.Contains("Dialogue: Hello, painter.", game.Run("tap"));
			Assert.Contains("hide DialogueHub", game.Run("tap", "wait 1", "left"));
			Assert.False(blob.isStopped);
			Assert.Equal(UnwrappableObject.UnwrapState.Closed, blob._unwrappableObject.currentState);
			Assert.Equal(1, game.Stat("CrittersMet"));
			Assert.Equal(1, game.Stat("TreesJostled"));
			// Setting this statistic by hand switches the critter's next line to the "walk with
			// you" one without playing through the star sequence.
			PlayerStatistics.GetInstance().SetValue("StarReunited", 1);
			Assert.Contains("Dialogue: We walk with you now.", game.Run("right", "tap", "tap"));
			string sage = "";
			// Each round bumps the 's' above the player and taps twice, at most 20 times, until
			// its line mentions the star. Every round also checks that the critter's line never
			// leaks into what 's' says.
			for(int i = 0; i < 20 && !sage.Contains("The star shines again"); i++)
			{
				sage = game.Run("up", "tap", "tap");
				Assert.DoesNotContain("We walk with you now.", sage);
			}
			Assert.Contains(" and everywhere.", sage);
		}
	}

	[Fact]
	public void TheLabelOnACreatureShowsItsMoodAndTheSquaresItHasPaintedSince()
	{
		// The critter stands right of the player with five empty tiles beyond, room for it to roam
		// and paint.
		using(Game game = new Game("map\n@c.....\n"))
		{
			Critter blob = (Critter)game.At(1, 0);
			string before = game.Run("right");
			Assert.Contains("TargetName: Blob", before);
			Assert.Contains("Emotion: " + WorldColorMapping.GetInstance().GetMoodStringForColor(blob.GetObjectColor()), before);
			Assert.Contains("Squares: 0", before);
			// Two taps end the dialogue and release the critter; four seconds let it wander and
			// colour squares before the player follows it.
			game.Run("tap", "tap", "wait 4");
			string after = game.Run("right", "right", "right", "right", "right", "right");
			Assert.True(blob.brain.squaresColored > 0);
			// The label must show the live count from the critter's brain, which must be above
			// zero, not the 0 it showed before.
			Assert.Contains("Squares: " + blob.brain.squaresColored, after);
		}
	}

	[Fact]
	public void AfterAStepTheLabelNamesWhatStandsAheadAndHidesWithNothingThere()
	{
		// The tree is two rows up with an empty row between. One "up" moves the player onto that
		// row so the tree stands directly ahead. "down" then faces the empty row below, so the
		// label hides.
		using(Game game = new Game("map\nT\n.\n@\n.\n"))
		{
			string toward = game.Run("up");
			Assert.Contains("show BrainHub", toward);
			Assert.Contains("TargetName: Tree", toward);
			Assert.Contains("hide BrainHub", game.Run("down"));
		}
	}

	[Fact]
	public void WalkingOntoATinyThingKillsItWithASplashOfItsDeathColour()
	{
		using(Game game = new Game("map\n...\n@t.\n...\n"))
		{
			TinyThing tiny = (TinyThing)game.At(1, 0);
			int count = TinyThingManager.GetInstance().tinyThingCount;
			// Index 1 of the complementary colours, with both extra arguments at zero, is taken as
			// the colour the tiny thing leaves when it dies.
			Color death = ColorUtilities.GetComplementaryColors(tiny.GetObjectColor(), 0f, 0f)[1];
			// The player is whitened first so the tiles it paints cannot be mistaken for the
			// splash colour.
			game.Player.startColor = Color.white;
			game.Player.ColorObject(new Color[]{Color.white}, true, true);
			game.Run("right");
			Assert.Equal(count - 1, TinyThingManager.GetInstance().tinyThingCount);
			Assert.DoesNotContain(tiny, TinyThingManager.GetInstance().tinyThings);
			Assert.Equal(death, game.Map.GetGameColorAt(game.Player.parentTile.x, game.Player.parentTile.y));
			// Both the tile the player now stands on and the one above it must hold the splash
			// colour.
			Assert.Equal(death, game.Map.GetGameColorAt(game.Player.parentTile.x, game.Player.parentTile.y + 1));
		}
	}

	[Fact]
	public void ATinyThingMakesForTheNearerOfAHouseAndAnotherTinyThing()
	{
		// Worked offsets: the player is at column 5 of the lower row. At(-5, 1) is the 't' in
		// column 0, one tile from 'B' in column 1 and seven from the 't' in column 7. At(4, 1) is
		// the 't' in column 9, eight from the house but two from column 7. Each should head for
		// the nearer one.
		using(Game game = new Game("map\ntB.....t.t\n.....@....\n"))
		{
			TinyThing byHouse = (TinyThing)game.At(-5, 1);
			TinyThing byTiny = (TinyThing)game.At(4, 1);
			GameTile house = game.At(-4, 1).parentTile, other = game.At(2, 1).parentTile;
			bool wentToTiny = false;
			// Targets are drawn repeatedly because they may vary between calls. The house-side
			// thing must stay within one tile of the house on every draw. The other only has to
			// land beside the other tiny thing once in twelve draws.
			for(int i = 0; i < 12; i++)
			{
				int x, y;
				byHouse.GetTargetTile(out x, out y);
				Assert.True(Mathf.Abs(x - house.x) <= 1 && Mathf.Abs(y - house.y) <= 1);
				byTiny.GetTargetTile(out x, out y);
				wentToTiny |= Mathf.Abs(x - other.x) <= 1 && Mathf.Abs(y - other.y) <= 1;
			}
			Assert.True(wentToTiny);
		}
	}

	[Fact]
	public void ATinyThingTakesTheLongerWayOverGroundOfItsPaintColour()
	{
		// World coordinates count from the bottom-left, so the player is at (2, 0) and the tiny
		// thing at (0, 2). A tree at (2, 2) sits between it and the house 'B' at (4, 2).
		using(Game game = new Game("map\n.....\nt.T.B\n.....\nTT@TT\n"))
		{
			TinyThing tiny = (TinyThing)game.At(-2, 2);
			Color paint = tiny.GetTinyThingPaintColor();
			int px = game.Player.parentTile.x, py = game.Player.parentTile.y;
			// This paints the top row from world x 0 to 3, plus (3, 2) beside the house. The
			// result is a detour over the tree in the tiny thing's paint colour.
			for(int x = -2; x <= 1; x++)
			{
				game.Map.SetColorAt(paint, px + x, py + 3, 0, false);
			}
			game.Map.SetColorAt(paint, px + 1, py + 2, 0, false);
			// Waits in 0.1-second steps, at most 40, until the tiny thing leaves its starting row.
			for(int i = 0; i < 40 && tiny.world_y == 2; i++)
			{
				game.Run("wait 0.1");
			}
			// Reaching (0, 3) means it stepped up onto the painted detour rather than straight
			// right toward the tree.
			Assert.Equal(new Vector2(0, 3), new Vector2(tiny.world_x, tiny.world_y));
			// The tile it left behind at (0, 2) now carries its paint colour.
			Assert.Equal(paint, game.Map.GetGameColorAt(px - 2, py + 2));
		}
	}

	[Fact]
	public void ATinyThingComingIntoTheWindowPaintsInATintOfItsOwnColour()
	{
		using(Game game = new Game("map\nt....@...........t\n"))
		{
			// Seven steps right move the window until the 't' at world x 17 comes into view.
			game.Run("wait 1.2", "right", "right", "right", "right", "right", "right", "right");
			TinyThing tiny = (TinyThing)game.Map.GetRandomGameTile(typeof(TinyThing)).boundObject;
			// This check confirms that the tile picked at random is the newly arrived right-hand
			// tiny thing.
			Assert.Equal(17, tiny.world_x);
			// Its paint colour is index 1 of the analogous colours of its own colour, with both
			// extra arguments at zero.
			Assert.Equal(ColorUtilities.GetAnalogousColors(tiny.GetObjectColor(), 0f, 0f)[1], tiny.GetTinyThingPaintColor());
		}
	}

	[Fact]
	public void ACreatureLeftBehindMidStepLeavesNoTileHeld()
	{
		using(Game game = new Game("map\nc....@....\n"))
		{
			Critter blob = (Critter)game.At(-5, 0);
			// Waits in 0.04-second steps, at most 100, until the critter five tiles to the left is
			// mid-step.
			for(int i = 0; i < 100 && !blob.IsMoving(); i++)
			{
				game.Run("wait 0.04");
			}
			Assert.True(blob.IsMoving());
			game.Run("right");
			// Stepping right while the critter moves must not leave its world column 0 marked as
			// occupied.
			Assert.False(game.Map.GetTileAt(0, game.Player.parentTile.y).IsOccupied());
		}
	}

	[Fact]
	public void WorldColoursGiveMoodEntityCritterForTheTimeReplacementAndPalette()
	{
		using(Game game = new Game("map\n@\n"))
		{
			WorldColorMapping world = WorldColorMapping.GetInstance();
			Color green = new Color(0.3f, 0.8f, 0.3f);
			Assert.Equal("Fierce", world.GetMoodStringForColor(new Color(1f, 0.1f, 0.3f)));
			Assert.Equal("Wave", world.GetEntityStringForColor(new Color(0.1f, 0.2f, 0.8f)));
			Assert.Equal(new Color(0.2f, 0.85f, 0.3f), world.GetColorForMood("Calm"));
			// The current time is saved so it can be put back at 359 after being forced. Critter
			// ids for the same colour differ between times 0 and 200, so later code must not see a
			// forced time.
			float time = TimeSystem.GetInstance().currentTime;
			TimeSystem.GetInstance().currentTime = 0f;
			Assert.Equal(3, world.GetCritterIDFor(green, 9));
			TimeSystem.GetInstance().currentTime = 200f;
			Assert.Equal(2, world.GetCritterIDFor(green, 9));
			TimeSystem.GetInstance().currentTime = time;
			Assert.Equal(7, world.GetReplaceObjectIDForObjectID(green, 7));
			// A triad from a red gives green and blue as its second and third colours, checked
			// with a tolerance of 0.01.
			Color[] triad = world.GetColorsFor(new Color(0.9f, 0.2f, 0.2f), WorldColorMapping.ColorStrategy.Triad, 0f, 0f);
			Assert.True(ColorUtilities.DifferenceBetween(new Color(0.2f, 0.9f, 0.2f), triad[1]) < 0.01f);
			Assert.True(ColorUtilities.DifferenceBetween(new Color(0.2f, 0.2f, 0.9f), triad[2]) < 0.01f);
		}
	}
}
