/*
 * Pathing entity that heads for a free tile near the player; a TinyThing subclass also registers
 * with TinyThingManager on entering the world and gets black paint when cleaned.
 */
using UnityEngine;

public class PlayerStalker : IntelligentPathingEntity
{
	public override void GetTargetTile(out int x, out int y)
	{
		// (-1, -1) is the result when no free tile is found.
		x = -1;
		y = -1;
		PlayerObject player = gameMap.GetPlayer();

		GameTile tile = gameMap.GetFreeTileNear(player.parentTile.x, player.parentTile.y, Vector2.zero);
		if(tile != null)
		{
			x = tile.x;
			y = tile.y;
		}
	}

	public override void OnAddToWorld()
	{
		base.OnAddToWorld();

		if(this is TinyThing)
		{
			TinyThingManager.GetInstance().RegisterTinyThing(this as TinyThing);
		}
	}

	public override void OnCleanObject()
	{
		base.OnCleanObject();

		if(this is TinyThing)
		{
			(this as TinyThing)._tinyThingPaintColor = Color.black;
		}
	}
}
