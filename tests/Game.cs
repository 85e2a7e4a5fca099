using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example host's scene on a world given as text, with its own save file, and runs typed commands.
public class Game : IDisposable
{
	public const string Symbols = "@cshtBTgoO*RbryfPQYFDACS";
	static readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();
	public string started;
	readonly string folder = Path.Combine(Path.GetTempPath(), "tileworld-" + Guid.NewGuid().ToString("N"));

	public Game(string world, int seed = 1)
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "world.txt"), world);
		PreviewLabs.PlayerPrefs.fileName = Path.Combine(folder, "game.prefs");
		Start(seed);
	}

	public void Start(int seed = 1)
	{
		Host.Reset();
		UnityEngine.Random.seed = seed;
		Console.SetOut(output);
		Program.Load(Path.Combine(folder, "world.txt"));
		started = output.ToString();
	}

	// Quits as the host does, then starts again on the same save file.
	public void Restart(int seed = 1)
	{
		Run("quit");
		PreviewLabs.PlayerPrefs.fileName = PreviewLabs.PlayerPrefs.fileName;
		Start(seed);
	}

	public string Run(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach(string command in commands)
		{
			Program.Run(command);
		}
		return output.ToString();
	}

	public GameMap Map { get { return GameMap.GetInstance(); } }
	public PlayerObject Player { get { return Map.GetPlayer(); } }
	public float Stat(string key) { return PlayerStatistics.GetInstance().GetValue(key); }

	// The object on the tile at this offset from the player.
	public TileBoundObject At(int dx, int dy)
	{
		return Map.GetTileAt(Player.parentTile.x + dx, Player.parentTile.y + dy).boundObject;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Host.Reset();
		Directory.Delete(folder, true);
	}
}
