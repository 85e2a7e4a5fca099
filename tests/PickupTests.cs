/*
 * Checks pickups, scenery and special nodes by building worlds as text through Game, then
 * stepping, tapping and waiting. Lines above "map" place extras by world coordinates counted from
 * the bottom-left row: buried objects, critter spawn points, start and end zones, the cube and the
 * star. Assertions read the HUD text, PlayerStatistics, the last sound played, pickup scores and
 * the per-cell save strings in StorageMap. The last test restarts on the same save file to show
 * what those strings restore.
 */
using UnityEngine;
using Xunit;

public class PickupTests
{
	/// <summary>
	/// Score for one pickup type, Sound for the name of the last sound played, and Cell for the
	/// save string stored for a world cell.
	/// </summary>
	static int Score(PickupType type) { return WorldMap.GetInstance().GetMappingForType(type).GetScore(); }
	static string Sound() { return AudioManager.GetInstance().lastSound; }
	static string Cell(int x, int y) { return StorageMap.GetEntry(StorageMap.CellKey(x, y)); }

	static void Near(Color expected, Color actual)
	{
		// Sums the absolute differences of red, green and blue and ignores alpha. For example,
		// (0.2, 0.3, 0.95) against (0.2, 0.3, 0.94) gives 0.01, which fails.
		Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.01f, expected + " != " + actual);
	}

	static bool Grown(Plant plant)
	{
		// TrueForAll gives true on an empty list, so a plant with no tips counts as grown.
		return plant.plantTips.TrueForAll(t => t.IsComplete());
	}

	[Fact]
	public void J4_ColourOrbRecoloursThePlayer()
	{
		using(Game game = new Game("map\n@Oo.\n"))
		{
			// 'O' recolours the player green, with the same value the mood table gives for "Calm".
			game.Run("right");
			Near(new Color(0.2f, 0.85f, 0.3f), game.Player.GetObjectColor());
			Assert.Equal("Orb_Pickup", Sound());
			game.Run("right");
			Near(new Color(0.2f, 0.3f, 0.95f), game.Player.GetObjectColor());
			Assert.Equal(2f, game.Stat("ColorPickup"));
			game.Run("right");
			// A plain step after a pickup moves the colour one twelfth of the way toward white.
			Near(Color.Lerp(new Color(0.2f, 0.3f, 0.95f), Color.white, 1f / 12f), game.Player.GetObjectColor());
		}
	}

	[Fact]
	public void J5_StarIsScoredOnTheHudAndGivenToACreature()
	{
		using(Game game = new Game("map\n@*c\n"))
		{
			Assert.Contains("Score_Star: 1", game.Run("right"));
			// Bumping the critter hands over the carried star, so the HUD count drops back to 0.
			Assert.Contains("Score_Star: 0", game.Run("right"));
			Assert.Equal(1, ((Critter)game.At(1, 0)).brain.starsCollected);
		}
	}

	[Fact]
	public void J9_RelicsAreNamedInTurnAndAPowerIsGranted()
	{
		using(Game game = new Game("map\n@RRb\n"))
		{
			// The first relic is named when the player steps on it, but the journal count rises
			// only on the second tap.
			Assert.Contains("Dialogue: You found the Lyre!", game.Run("right", "tap"));
			Assert.Equal(0f, game.Stat("JournalCount"));
			Assert.Contains("Score_Relic: 1", game.Run("tap"));
			Assert.Equal(1f, game.Stat("JournalCount"));
			Assert.Contains("Dialogue: You found the Mask!", game.Run("right", "tap", "tap"));
			string output = game.Run("right", "tap", "tap");
			Assert.Contains("Dialogue: A new power flows into you.", output);
			// The 'b' after two relics grants the blue power, announced on the HUD and recorded on
			// the map.
			Assert.Contains("Special_Blue: Blue", output);
			Assert.True(game.Map.hasBlue);
		}
	}

	[Fact]
	public void J10_OnlyAColouredPlayerDigsUpABuriedObject()
	{
		// Buried objects lie at world x 1 and x 13, with the player starting at x 0.
		using(Game game = new Game("buried 1 0 11\nburied 13 0 11\nmap\n@..............\n"))
		{
			game.Run("right");
			// The first step unearths the object at x 1 as a relic, left on the tile the player
			// just passed.
			Assert.IsType<RelicPickup>(game.At(-1, 0));
			// Twelve more steps reach x 13, and by then the player's colour has faded to
			// greyscale.
			for(int i = 0; i < 12; i++)
			{
				game.Run("right");
			}
			Assert.True(ColorUtilities.IsApproximatelyGreyscale(game.Player.GetObjectColor()));
			Assert.Null(game.At(-1, 0));
			// A greyscale player leaves the object at x 13 buried.
			Assert.Equal(11, WorldMap.GetInstance().GetNode(13, 0).buriedObject);
		}
	}

	[Fact]
	public void J11_GrassGrowsIsCutAndRegrowsAndMayWakeACritter()
	{
		using(Game game = new Game("map\n@g.\n"))
		{
			Plant grass = (Plant)game.Map.GetTileAt(6, 4).scenery[0];
			Assert.False(Grown(grass));
			// Four seconds is enough for every tip to finish growing; walking over the grass cuts
			// it, and seven seconds regrows it.
			game.Run("wait 4");
			Assert.True(Grown(grass));
			game.Run("right");
			Assert.Equal("Grass_Cut", Sound());
			Assert.False(Grown(grass));
			game.Run("right", "wait 7");
			Assert.True(Grown(grass));
		}
		// The spawn point on the grass tile at world (1, 0) wakes a critter when the player walks
		// through, and then cannot spawn again.
		using(Game game = new Game("critter 1 0\nmap\n@g\n"))
		{
			game.Run("right");
			Assert.IsType<Critter>(game.At(-1, 0));
			Assert.False(WorldMap.GetInstance().GetNode(1, 0).canSpawnCritter);
		}
	}

	[Fact]
	public void J12_DiamondNodeGrowsWithEachFinishedTouchAcrossTheWindow()
	{
		using(Game game = new Game("map\n........@D\n..........\n"))
		{
			DiamondNode node = (DiamondNode)game.At(1, 0);
			Color color = node.diamondColor;
			// Two touches with waits between them complete one phase.
			game.Run("right", "wait 0.4", "right", "wait 0.4");
			Assert.Equal(1, node.currentPhase);
			// Seven steps left push the node out of the window, which unbinds it from its tile.
			// Seven steps right bring a fresh node back with its phase kept.
			for(int i = 0; i < 7; i++)
			{
				game.Run("left");
			}
			Assert.Null(node.parentTile);
			for(int i = 0; i < 7; i++)
			{
				game.Run("right");
			}
			node = (DiamondNode)game.At(1, 0);
			Assert.Equal(1, node.currentPhase);
			// One more touch, after the return, reaches phase 2.
			game.Run("right");
			Assert.Equal(2, node.currentPhase);
			// The colour must survive the trip out of the window and match the phase mesh and the
			// tile below.
			Near(color, node.diamondColor);
			Near(color, node.animationTarget.GetComponentInChildren<DiamondNodePhase>().GetComponentInChildren<MeshRenderer>().material.color);
			Near(color, game.At(0, -1).GetObjectColor());
		}
	}

	[Fact]
	public void J13_PedestalSinksAndLeavesItsPower()
	{
		using(Game game = new Game("map\n@Y\n"))
		{
			PedestalNode pedestal = (PedestalNode)game.At(1, 0);
			game.Run("right");
			Assert.True(pedestal.pedestalParticles.isPlaying);
			Assert.True(pedestal.isRemoving);
			// Half a second lets the pedestal finish sinking and leave its yellow special pickup,
			// whose save string is stored for cell (1, 0).
			game.Run("wait 0.5");
			Assert.Equal(SpecialSpawnType.Yellow, ((SpecialPickup)game.At(1, 0)).spawnType);
			Assert.Equal("14~~", Cell(1, 0));
		}
	}

	[Fact]
	public void J14_AncientStarWakesOnceTheWorldIsColoured()
	{
		// Worked layout from the bottom-left: the player is at (1, 1), the star 'A' at (2, 1), and
		// the cube 'C' at (6, 2).
		using(Game game = new Game("start 0 0 0 0\nend 4 0 6 2\ncube 6 2\nstar 5 0\nmap\n......C\n.@A....\n.......\n"))
		{
			// The first bump finds the world too little coloured, so the star sleeps. A step down
			// and back up colours more before the next bump wakes it.
			Assert.Contains("The star sleeps.", game.Run("right", "tap", "tap", "wait 0.5"));
			Assert.Contains("The star wakes", game.Run("down", "up", "right", "tap", "tap"));
			Assert.Equal(2f, game.Stat("FindStar"));
			// The star's sequence holds the player, so this "left" leaves it at x 1. After the
			// sequence ends, the next "left" reaches x 0.
			game.Run("left");
			Assert.Equal(1, game.Player.world_x);
			game.Run("wait 1");
			Assert.Equal(1f, game.Stat("StarReunited"));
			// When the star is reunited, its old cell and the cube's cell are cleared to "-1" and
			// the other two cells get new save strings.
			Assert.Equal("-1", Cell(2, 1));
			Assert.Equal("-1", Cell(6, 2));
			Assert.Equal("23", Cell(5, 0));
			Assert.Equal("10~~", Cell(4, 2));
			game.Run("left");
			Assert.Equal(0, game.Player.world_x);
		}
	}

	[Fact]
	public void StarsSpreadOverAWindowThatIsAllEndZone()
	{
		string rows = "...........\n...........\n...........\n...........\n";
		using(Game game = new Game("end 0 0 10 8\nmap\n" + rows + ".....@A....\n" + rows))
		{
			Assert.Contains("The star wakes", game.Run("down", "down", "up", "up", "up", "down", "right", "tap"));
			// The seed is reset just before the taps so the star's spread over the end zone
			// follows a fixed random sequence.
			UnityEngine.Random.seed = 26768;
			game.Run("tap", "wait 2");
			Assert.Equal(1f, game.Stat("StarReunited"));
		}
	}

	[Fact]
	public void ColouredShareBetweenThresholdsGetsTheEarlierCinematic()
	{
		using(Game game = new Game("map\n..........\n..........\n..@.......\n...A......\n..........\n"))
		{
			game.Run("down");
			// One step colours a tenth of the world, to three places, which is not enough for the
			// star's completing cinematic.
			Assert.Equal(0.1f, ColorTracker.Instance.GetTotalWorldColored(), 3);
			Assert.Contains("The star sleeps.", game.Run("right", "tap"));
			Assert.False(((AncientStar)game.At(1, 0)).isComplete);
		}
	}

	[Fact]
	public void PickupWithALifetimeLeavesWhenItEnds()
	{
		using(Game game = new Game("map\n@o\n"))
		{
			PickupObject orb = (PickupObject)game.At(1, 0);
			// With a one-second lifetime the orb is still there at 0.8 seconds and gone by 1.2,
			// its cell cleared to "-1".
			orb.timeToLife = 1f;
			game.Run("wait 0.8");
			Assert.Same(orb, game.At(1, 0));
			game.Run("wait 0.4");
			Assert.Null(game.At(1, 0));
			Assert.Equal("-1", Cell(1, 0));
		}
	}

	[Fact]
	public void PickupIsReplacedAndLeavesUnlessItWaitsForItsCinematic()
	{
		using(Game game = new Game("map\n@*R\n"))
		{
			GenericPickup star = (GenericPickup)game.At(1, 0);
			GenericPickup relic = (GenericPickup)game.At(2, 0);
			// The star leaves at once: unbound, deactivated and its cell cleared.
			game.Run("right");
			Assert.Null(star.parentTile);
			Assert.False(star.gameObject.activeSelf);
			Assert.Equal("-1", Cell(1, 0));
			// The relic is unbound and its cell cleared at once. Its object stays active and
			// unscored until the two taps end its cinematic.
			game.Run("right");
			Assert.Null(relic.parentTile);
			Assert.Equal("-1", Cell(2, 0));
			Assert.True(relic.gameObject.activeSelf);
			Assert.Equal(0, Score(PickupType.Relic));
			game.Run("tap", "tap");
			Assert.False(relic.gameObject.activeSelf);
			Assert.Equal(1, Score(PickupType.Relic));
		}
	}

	[Fact]
	public void ObjectsComingIntoTheWindowStartFresh()
	{
		// Thirteen steps bring the orb at world x 14 into the window; it must arrive with the
		// normal blue orb colour.
		using(Game game = new Game("buried 1 0 8\nmap\n@.............o\n"))
		{
			for(int i = 0; i < 13; i++)
			{
				game.Run("right");
			}
			Near(new Color(0.2f, 0.3f, 0.95f), game.At(1, 0).GetObjectColor());
		}
		using(Game game = new Game("critter 9 0\nmap\nc*@o.....g\n"))
		{
			// The first "left" takes the star at x 1, and the second bumps the critter, which the
			// taps give it to. Eight steps right then reach the spawn point at x 9.
			game.Run("left", "left", "tap", "tap", "wait 1");
			for(int i = 0; i < 8; i++)
			{
				game.Run("right");
			}
			// The critter beside the spawn point must be fresh enough to accept a star again.
			Assert.True(((Critter)game.At(-1, 0)).CanReceiveStar());
		}
	}

	[Fact]
	public void QuitAndStartAgainKeepsWhatTheSaveStringsHold()
	{
		using(Game game = new Game("map\n.D.R\n@*Q.\n"))
		{
			Color color = ((DiamondNode)game.At(1, 1)).diamondColor;
			// This collects the star, advances the diamond node, takes the red power and the
			// relic, and moves away before quitting.
			game.Run("right", "right", "wait 0.5", "right", "tap", "tap", "up", "left", "wait 1.2", "left");
			// Only what the save strings hold comes back: the star score, the red power, the
			// relic's name and the node's phase and colour.
			game.Restart();
			Assert.Contains("Score_Star: 1", game.started);
			Assert.Equal(1, Score(PickupType.Star));
			Assert.True(game.Map.hasRed);
			Assert.Equal("Lyre", ((RelicPickup)game.At(1, 0)).relicName);
			DiamondNode node = (DiamondNode)game.At(-1, 0);
			Assert.Equal(2, node.currentPhase);
			Near(color, node.diamondColor);
			Near(color, game.At(-2, -1).GetObjectColor());
		}
	}
}
