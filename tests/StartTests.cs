/*
 * Drives a scripted Game built from a text map through start-up, walking, blocked moves, painting
 * and restart, then asserts on the player, the tile window, stats and saved cells. Each test wraps
 * its Game in a using block so it is disposed when the test ends. Painted turns the tracker's
 * coloured fraction back into a whole cell count, so tests can compare exact numbers.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// The player '@' sits in column 2 of the third map row, which matches the world_x of 2 the
	/// first test expects.
	/// </summary>
	const string Field = "start 2 1 2 1\nmap\n.........T...\n.............\n..@.........o\n.............\n";

	static int Painted()
	{
		WorldMap world = WorldMap.GetInstance();
		// The fraction is scaled by the world area and rounded. For example, 0.25 of a 4 by 5
		// world gives 5 cells.
		return (int)System.Math.Round(ColorTracker.Instance.GetTotalWorldColored() * world.width * world.height);
	}

	[Fact]
	public void StartShowsTheLoadingScreenAndBuildsTheWindowRoundThePlayer()
	{
		using(Game game = new Game(Field))
		{
			Assert.Contains("show InitializationHub", game.started);
			Assert.Contains("hide InitializationHub", game.started);
			string output = game.Run("map");
			Assert.Equal(new Vector2(5, 4), game.Player.parentTile.tileCoords);
			Assert.Equal(2, game.Player.world_x);
			Assert.Contains("..@.....", output);
			Assert.True(CaS_UILayout.GetInstance().scoreHub.IsVisible());
		}
	}

	[Fact]
	public void WalkingScrollsTheWindowBindsWhatComesInAndSavesWhatLeaves()
	{
		using(Game game = new Game(Field))
		{
			Assert.Null(game.At(5, 0));
			game.Run("right");
			Assert.Equal(3, game.Player.world_x);
			// After the step world_x becomes 3 but the tile stays (5, 4), so the window scrolls
			// around the player.
			Assert.Equal(new Vector2(5, 4), game.Player.parentTile.tileCoords);
			Assert.Equal(1f, game.Stat("LeaveHome"));
			game.Run("right");
			Riser riser = game.At(5, 2).GetComponentInChildren<Riser>();
			// The newly bound tile's riser starts below zero and reaches 0 after waiting one unit.
			Assert.True(riser.transform.localPosition.y < 0f);
			game.Run("wait 1");
			Assert.Equal(0f, riser.transform.localPosition.y);
			game.Run("right", "right", "right");
			Assert.IsType<ColorPickup>(game.At(5, 0));

			game.Run("left", "left", "left", "left", "left");
			// Walking five steps back left should leave a StorageMap entry for the cell at key
			// (12, 1).
			Assert.NotNull(StorageMap.GetEntry(StorageMap.CellKey(12, 1)));
		}
	}

	[Fact]
	public void ABlockedStepPlaysTheFailedMoveAndJostlesTheTree()
	{
		// Right runs past the two-column map and up hits the tree, so neither move changes the
		// position.
		using(Game game = new Game("map\n.T\n.@\n"))
		{
			game.Run("right");
			Assert.Equal(1, game.Player.world_x);
			Assert.True(game.Player.animationTarget.animation.IsPlaying("Bump"));
			game.Run("up");
			Assert.Equal(0, game.Player.world_y);
			Assert.True(game.At(0, 1).animationTarget.animation.IsPlaying("Jostle"));
			Assert.Equal(1f, game.Stat("TreesJostled"));
		}
	}

	[Fact]
	public void StepsPaintTheGroundInThePlayersFadingColour()
	{
		using(Game game = new Game(Field))
		{
			Color start = game.Player.GetObjectColor();
			game.Run("right");
			Assert.Equal(5, Painted());
			Assert.Equal(5, game.Player.brain.squaresColored);
			Color faded = game.Player.GetObjectColor();
			// Stepping fades the player's colour, and the tile it left is painted in that faded
			// colour.
			Assert.True(faded.g > start.g);
			Assert.Equal(faded, game.Map.GetGameColorAt(5, 4));
			Assert.Contains("#@#", game.Run("map"));

			game.Player.startColor = new Color(0.5f, 0.5f, 0.5f);
			game.Player.ColorObject(new Color[]{game.Player.startColor}, true, true);
			game.Run("right");
			Assert.Equal(5, Painted());
		}
	}

	[Fact]
	public void QuittingKeepsTheWorldAndRestartingClearsIt()
	{
		using(Game game = new Game(Field))
		{
			game.Run("right", "up");
			game.Map.hasRed = true;
			int painted = Painted();
			Color faded = game.Player.GetObjectColor();
			game.Restart();
			// Restart keeps position, colour, painted cells, hasRed and stats.
			Assert.Equal(3, game.Player.world_x);
			Assert.Equal(faded, game.Player.startColor);
			Assert.Equal(painted, Painted());
			Assert.True(game.Map.hasRed);
			Assert.Equal(1f, game.Stat("LeaveHome"));

			// The Restarting phase plus a short wait resets all of them to the start.
			GameController.GetInstance().SetState(GameController.GamePhase.Restarting);
			game.Run("wait 0.1");
			Assert.Equal(2, game.Player.world_x);
			Assert.Equal(0, game.Player.currentMovementCount);
			Assert.Equal(0, Painted());
			Assert.False(game.Map.hasRed);
			Assert.Equal(0f, game.Stat("LeaveHome"));
		}
	}
}
