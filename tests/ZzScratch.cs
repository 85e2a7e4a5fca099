using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzScratch
{
	readonly ITestOutputHelper log;
	public ZzScratch(ITestOutputHelper log) { this.log = log; }

	[Fact]
	public void Scratch()
	{
		using(Game game = new Game(File.ReadAllText("/work/main/data/world.txt")))
		{
			AchievementHub hub = CaS_UILayout.GetInstance().achievementHub;
			log.WriteLine(game.Run("back"));
			foreach(string c in new[]{"click Decryption","click Letter_E","click Letter_E","rclick Letter_E","rclick Letter_E","rclick Letter_E","rclick Letter_E"})
			{
				log.WriteLine("> " + c + "\n" + game.Run(c) + " strike=" + hub.strikethrough.activeSelf + " audio=" + AudioManager.GetInstance().IsEnabled());
			}
		}
	}
}
