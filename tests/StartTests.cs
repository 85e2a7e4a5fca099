using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheLoadingScreenAndBuildsTheWindowRoundThePlayer()
	{
		using(Game game = new Game("map\n...\n.@o\n...\n"))
		{
			string output = game.Run("map");
			Assert.Equal(5, game.Player.parentTile.x);
			Assert.Equal(4, game.Player.parentTile.y);
			Assert.Contains("@O", output);
		}
	}
}
