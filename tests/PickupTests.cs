using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PickupTests
{
	static void Log(string s) { File.AppendAllText("/tmp/try/log.txt", s + "\n"); }
	static void Pos(Game g, string tag) { var p = g.Player; Log(tag + " player game " + p.parentTile.x + "," + p.parentTile.y + " world " + p.world_x + "," + p.world_y + " colored " + ColorTracker.Instance.GetTotalWorldColored()); }

	[Fact]
	public void Scratch()
	{
		string world = File.ReadAllText("/tmp/try/star.txt");
		using(Game game = new Game(world))
		{
			Log(game.Run("right", "tap", "tap", "map")); Pos(game, "a");
			Log(game.Run("down", "map")); Pos(game, "b");
			Log(game.Run("up", "map")); Pos(game, "c");
			Log(game.Run("right", "map")); Pos(game, "d");
		}
	}
}
