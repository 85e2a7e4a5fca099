/*
 * Keeps a mapWidth×mapHeight window of GameTile objects over the larger WorldMap; offset_x and
 * offset_y translate window coordinates into world coordinates. The player is bound to the centre
 * tile. A move shifts the offset and the tiles, saves and clears the tiles that fall off one edge,
 * and reuses them on the opposite edge, filled from the world map and StorageMap. Objects come
 * from AssetPool and are bound either as a tile's single boundObject or, for Plants, in its
 * scenery list. Cell changes go to StorageMap under cell keys, and the window saves itself as a
 * comma-separated string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameMap : MonoBehaviour, ISaveable
{
	private static GameMap instance = null;

	/// <summary>
	/// Window size in tiles; the centre is (mapWidth/2, mapHeight/2), which is (5,4) for the
	/// default 11×9.
	/// </summary>
	public int mapWidth = 11;
	public int mapHeight = 9;
	public float tileSize = 1f;
	public Camera gameCamera;
	public GameObject[] objectPrefabs;
	public int defaultCritterID;
	public string covenantStatKey = "StarReunited";

	public bool hasBlue;
	public bool hasRed;
	public bool hasYellow;
	public bool hasFire;

	/// <summary>
	/// World coordinates of window tile (0,0); world = offset + window coordinate.
	/// </summary>
	private int offset_x;
	private int offset_y;
	private GameTile[,] tiles;
	private PlayerObject player;
	private WorldMap worldMap;
	/// <summary>
	/// Camera position relative to the centre tile, taken once in BuildMap and reapplied after each
	/// move.
	/// </summary>
	private Vector3 cameraOffset;

	public static GameMap GetInstance()
	{
		if(instance == null)
		{
			instance = FindObjectOfType(typeof(GameMap)) as GameMap;
		}
		return instance;
	}

	#region Building the window
	public void BuildMap()
	{
		worldMap = WorldMap.GetInstance();
		// Flags are cleared before loading, so a missing save leaves them false; a found save
		// overwrites them together with the offsets.
		hasBlue = hasRed = hasYellow = hasFire = false;
		if(!StorageMap.LoadEntryFor(this))
		{
			// Centres the window on the player start: a start of (20,10) with an 11×9 window gives
			// offset (15,6).
			offset_x = (int)worldMap.playerStart.x - mapWidth / 2;
			offset_y = (int)worldMap.playerStart.y - mapHeight / 2;
		}

		tiles = new GameTile[mapWidth, mapHeight];
		for(int x = 0; x < mapWidth; x++)
		{
			for(int y = 0; y < mapHeight; y++)
			{
				// Each tile gets a child GameObject, which GameTile keeps positioned above the
				// tile.
				GameObject bind = new GameObject("Tile_" + x + "_" + y);
				bind.transform.parent = transform;
				tiles[x, y] = new GameTile(bind.transform);
				tiles[x, y].SetCoordinates(x, y, tileSize);
			}
		}

		GameTile centre = GetCentreTile();
		cameraOffset = gameCamera.transform.position - centre.position;
		// The player spawns before the cells, so SpawnCell finds the centre tile taken and skips
		// the world object stored there.
		player = Spawn(worldMap.playerID, centre, StorageMap.GetEntry("Player")) as PlayerObject;
		for(int x = 0; x < mapWidth; x++)
		{
			for(int y = 0; y < mapHeight; y++)
			{
				SpawnCell(tiles[x, y]);
			}
		}
	}

	private GameTile GetCentreTile()
	{
		return tiles[mapWidth / 2, mapHeight / 2];
	}

	private void SpawnCell(GameTile tile)
	{
		int wx, wy;
		MapToWorldCoordinates(tile.x, tile.y, out wx, out wy);
		if(!worldMap.IsInWorld(wx, wy))
		{
			return;
		}

		int sceneryID = worldMap.GetSceneryAt(wx, wy);
		// A negative id means there is nothing to spawn.
		if(sceneryID >= 0)
		{
			Spawn(sceneryID, tile, null);
		}

		int id = worldMap.GetObjectAt(wx, wy);
		// A tile holds one bound object, while scenery can sit alongside it; the cell's saved
		// entry, if any, goes to the new object.
		if(id >= 0 && tile.boundObject == null)
		{
			Spawn(id, tile, StorageMap.GetEntry(StorageMap.CellKey(wx, wy)));
		}
	}

	private TileBoundObject Spawn(int id, GameTile tile, string saveString)
	{
		TileBoundObject tbo = AssetPool.Instantiate(objectPrefabs[id]).GetComponent<TileBoundObject>();
		// The prefab's color array is cloned, so changing one instance's colors leaves the prefab
		// and other instances alone.
		Color[] colors = objectPrefabs[id].GetComponent<TileBoundObject>().objectColor;
		tbo.objectColor = colors == null ? null : (Color[])colors.Clone();
		// Each pathing entity gets its own new Brain.
		if(tbo is PathingEntity)
		{
			((PathingEntity)tbo).brain = new Brain();
		}
		tbo.objectID = id;
		tbo.gameMap = this;
		tbo.worldMap = worldMap;
		MapToWorldCoordinates(tile.x, tile.y, out tbo.world_x, out tbo.world_y);
		// Only save strings containing '~' restore state; null or any other string falls back to
		// Initialize.
		if(saveString != null && saveString.Contains("~"))
		{
			tbo.FromSaveString(saveString);
		}
		else
		{
			tbo.Initialize();
		}

		// Bound before AddToWorld, so the object already has its tile at that point.
		Bind(tbo, tile);
		tbo.AddToWorld();
		return tbo;
	}

	private void Bind(TileBoundObject tbo, GameTile tile)
	{
		// Plants join the scenery list; any other type overwrites boundObject without unbinding
		// what was there.
		if(tbo is Plant)
		{
			tile.scenery.Add(tbo);
		}
		else
		{
			tile.boundObject = tbo;
		}
		tbo.BindToTile(tile);
	}

	private void Unbind(TileBoundObject tbo)
	{
		// An object with no tile is left as it is.
		GameTile tile = tbo.parentTile;
		if(tile == null)
		{
			return;
		}

		if(tile.boundObject == tbo)
		{
			tile.boundObject = null;
		}
		// Removing from both places covers either kind of binding.
		tile.scenery.Remove(tbo);
		tbo.UnbindFromTile();
	}

	private void Recycle(TileBoundObject tbo)
	{
		Unbind(tbo);
		tbo.CleanObject();
		AssetPool.Destroy(tbo.gameObject);
	}

	private void ClearTile(GameTile tile)
	{
		// Copied first because Recycle removes entries from tile.scenery during the loop.
		List<TileBoundObject> objects = new List<TileBoundObject>(tile.scenery);
		if(tile.boundObject != null)
		{
			objects.Add(tile.boundObject);
		}

		foreach(TileBoundObject tbo in objects)
		{
			if(tbo != player)
			{
				// The player is skipped here; SaveAll stores it under its own key.
				StorageMap.SaveEntryFor(tbo);
			}
			Recycle(tbo);
		}
		// The emptied tile is reused elsewhere, so its reservation is dropped too.
		tile.isReserved = false;
	}
	#endregion

	#region Objects in the world
	public void RemoveObject(TileBoundObject tbo)
	{
		// An object still on a tile has its cell marked "-1" in StorageMap before it is recycled.
		tbo.OnRemoveFromWorld();
		if(tbo.parentTile != null)
		{
			StorageMap.SetEntry(StorageMap.CellKey(tbo.world_x, tbo.world_y), "-1");
		}
		Recycle(tbo);
	}

	public void SetBoundObjectAt(int g_x, int g_y, TileBoundObject tbo, bool save)
	{
		// The coordinates must lie inside the window, because GetTileAt returns null otherwise and
		// the next line reads from the result.
		GameTile tile = GetTileAt(g_x, g_y);
		if(tile.boundObject != null && tile.boundObject != tbo)
		{
			Unbind(tile.boundObject);
		}

		if(tbo != null)
		{
			Bind(tbo, tile);
		}

		if(save)
		{
			int wx, wy;
			MapToWorldCoordinates(g_x, g_y, out wx, out wy);
			// With save set, the cell stores the object's save string, or "-1" when tbo is null.
			StorageMap.SetEntry(StorageMap.CellKey(wx, wy), tbo == null ? "-1" : tbo.ToSaveString());
		}
	}

	public void SetWorldObject(int world_x, int world_y, int id)
	{
		// Stored first, so the change persists even when the cell is outside the window and the
		// method returns below.
		StorageMap.SetEntry(StorageMap.CellKey(world_x, world_y), id.ToString());
		int x, y;
		WorldToMapCoordinates(world_x, world_y, out x, out y);
		GameTile tile = GetTileAt(x, y);
		if(tile == null)
		{
			return;
		}

		// The player is never recycled here, and while it occupies the tile nothing new spawns on
		// it.
		if(tile.boundObject != null && tile.boundObject != player)
		{
			Recycle(tile.boundObject);
		}
		if(id >= 0 && tile.boundObject == null)
		{
			Spawn(id, tile, null);
		}
	}

	public TileBoundObject SpawnObject(int id, int g_x, int g_y, bool nearestFree)
	{
		// With nearestFree, the search goes outward for an unoccupied tile; otherwise the exact
		// tile is used, and only its boundObject is checked, not its reservation.
		GameTile tile = nearestFree ? GetFreeTileNear(g_x, g_y, Vector2.zero) : GetTileAt(g_x, g_y);
		if(tile == null || tile.boundObject != null)
		{
			return null;
		}
		return Spawn(id, tile, null);
	}

	public void SpawnPickupObject(int id, int g_x, int g_y, bool nearestFree = true, bool spawnFromSource = true)
	{
		GameTile source = GetTileAt(g_x, g_y);
		PickupObject pickup = SpawnObject(id, g_x, g_y, nearestFree) as PickupObject;
		// The active object on the source tile becomes the pickup's spawn origin, even when the
		// pickup landed on another free tile.
		if(pickup != null && spawnFromSource && source != null && source.HasActiveObject())
		{
			pickup.SpawnFrom(source.GetActiveObject());
		}
	}

	public void SpawnCritterAt(int g_x, int g_y)
	{
		// The critter type is chosen from the ground color at that cell, with defaultCritterID
		// passed as the fallback.
		int id = WorldColorMapping.GetInstance().GetCritterIDFor(GetGameColorAt(g_x, g_y), defaultCritterID);
		SpawnObject(id, g_x, g_y, true);
	}

	public void MoveBoundObject(TileBoundObject tbo, int g_x, int g_y)
	{
		GameTile tile = GetTileAt(g_x, g_y);
		StorageMap.SetEntry(StorageMap.CellKey(tbo.world_x, tbo.world_y), "-1");
		Unbind(tbo);
		// Clears the destination's reservation, then handles its occupant; ReplaceObjectAt must
		// run before Bind, because Bind overwrites boundObject.
		tile.FreeTile();
		ReplaceObjectAt(tile, tbo);
		Bind(tbo, tile);
	}

	private void ReplaceObjectAt(GameTile tile, TileBoundObject walker)
	{
		TileBoundObject target = tile.boundObject;
		if(target == null)
		{
			return;
		}

		// The target is notified of the walker before the walker handles the target.
		target.OnReplaceWith(walker);
		walker.ReplacedObject(target);
		walker.OnDidReplaceObject(target);
		// A target that is destroyed on replace is removed and recycled; any other target is only
		// unbound, staying alive but off the map, and its cell is marked "-1" in both cases.
		if(target.DestroyOnReplace())
		{
			RemoveObject(target);
		}
		else
		{
			StorageMap.SetEntry(StorageMap.CellKey(target.world_x, target.world_y), "-1");
			Unbind(target);
		}
	}

	public void SaveNode(GameTile tile)
	{
		StorageMap.SaveEntryFor(GetNodeForGameCoord(tile.x, tile.y));
	}

	public void SaveAll()
	{
		// Only bound objects are saved here, not scenery; the player is stored under the "Player"
		// key.
		foreach(GameTile tile in tiles)
		{
			if(tile.boundObject != null && tile.boundObject != player)
			{
				StorageMap.SaveEntryFor(tile.boundObject);
			}
		}
		StorageMap.SetEntry("Player", player.ToSaveString());
		StorageMap.SaveEntryFor(worldMap);
		StorageMap.SaveEntryFor(this, true);
	}

	public void UpdateMap(float deltaTime)
	{
		// The player moves first; as the centre tile's boundObject it also gets UpdateObject
		// below.
		if(player.IsMoving())
		{
			player.UpdateMovement(deltaTime);
		}

		// A snapshot of every object, so updates can move or remove objects without disturbing the
		// loop.
		List<TileBoundObject> objects = new List<TileBoundObject>();
		foreach(GameTile tile in tiles)
		{
			objects.AddRange(tile.scenery);
			if(tile.boundObject != null)
			{
				objects.Add(tile.boundObject);
			}
		}

		foreach(TileBoundObject tbo in objects)
		{
			// Objects unbound earlier in this pass are skipped.
			if(tbo.parentTile != null)
			{
				tbo.UpdateObject(deltaTime);
			}
		}
	}
	#endregion

	#region Player movement
	public void BeginMovement(Vector2 direction, float walkSpeed)
	{
		// The player's world position changes at the start of the move; the window offset follows
		// only in CompleteMovement.
		GetCentreTile().inTransit = true;
		player.world_x += (int)direction.x;
		player.world_y += (int)direction.y;
	}

	public void UpdateMovement(Vector2 direction, float n)
	{
		// n is the fraction of the step done: direction (1,0), n 0.5 and tileSize 1 put the player
		// and the camera half a tile towards +x, with map y on world z.
		Vector3 step = new Vector3(direction.x, 0, direction.y) * (n * tileSize);
		player.boundTransform.position = GetCentreTile().position + step;
		gameCamera.transform.position = GetCentreTile().position + cameraOffset + step;
	}

	public void CompleteMovement(Vector2 direction)
	{
		int dx = (int)direction.x;
		int dy = (int)direction.y;
		offset_x += dx;
		offset_y += dy;

		// Tiles shift by minus the direction: moving right, column x=0 falls off, x=1..10 become
		// 0..9, and the freed column x=10 is refilled from the leaving tiles.
		GameTile[,] moved = new GameTile[mapWidth, mapHeight];
		List<GameTile> leaving = new List<GameTile>();
		foreach(GameTile tile in tiles)
		{
			int x = tile.x - dx;
			int y = tile.y - dy;
			if(x >= 0 && y >= 0 && x < mapWidth && y < mapHeight)
			{
				moved[x, y] = tile;
				tile.SetCoordinates(x, y, tileSize);
				MoveBoundObjects(tile);
			}
			else
			{
				// Leaving tiles are saved and emptied, then reused below; their count equals the
				// number of empty slots.
				ClearTile(tile);
				leaving.Add(tile);
			}
		}

		tiles = moved;
		for(int x = 0; x < mapWidth; x++)
		{
			for(int y = 0; y < mapHeight; y++)
			{
				if(tiles[x, y] == null)
				{
					GameTile tile = leaving[leaving.Count - 1];
					leaving.RemoveAt(leaving.Count - 1);
					tiles[x, y] = tile;
					tile.SetCoordinates(x, y, tileSize);
					// New cells are filled from the world using the offset already updated above.
					SpawnCell(tile);
				}
			}
		}

		GameTile centre = GetCentreTile();
		// The player's old tile now sits at centre minus the direction; its transit flag clears
		// before the player is rebound to the centre tile, after the centre's occupant is dealt
		// with.
		player.parentTile.inTransit = false;
		Unbind(player);
		ReplaceObjectAt(centre, player);
		Bind(player, centre);
		player.SetPosition(centre.position, centre.normal);
		// The camera snaps back to its fixed offset from the centre, undoing the step added in
		// UpdateMovement.
		gameCamera.transform.position = centre.position + cameraOffset;
		player.SetBrainBind(direction, false, false);
	}

	private void MoveBoundObjects(GameTile tile)
	{
		// The player is left out because CompleteMovement rebinds it to the centre tile.
		List<TileBoundObject> objects = new List<TileBoundObject>(tile.scenery);
		if(tile.boundObject != null && tile.boundObject != player)
		{
			objects.Add(tile.boundObject);
		}

		foreach(TileBoundObject tbo in objects)
		{
			tbo.game_x = tile.x;
			tbo.game_y = tile.y;
			tbo.SetPosition(tile.position, tile.normal);
		}
	}

	public PlayerObject GetPlayer()
	{
		return player;
	}

	public bool CovenantHasBeenMade()
	{
		// A statistic value of 1 or more counts as made.
		return PlayerStatistics.GetInstance().GetValue(covenantStatKey) >= 1f;
	}
	#endregion

	#region Coordinates and tiles
	public void MapToWorldCoordinates(int g_x, int g_y, out int world_x, out int world_y)
	{
		// With offset (15,6), window tile (5,4) maps to world (20,10); WorldToMapCoordinates is
		// the inverse.
		world_x = offset_x + g_x;
		world_y = offset_y + g_y;
	}

	public void WorldToMapCoordinates(int world_x, int world_y, out int g_x, out int g_y)
	{
		g_x = world_x - offset_x;
		g_y = world_y - offset_y;
	}

	public void DirectionToGameCoordinates(Vector2 direction, int g_x, int g_y, out int new_x, out int new_y)
	{
		new_x = g_x + (int)direction.x;
		new_y = g_y + (int)direction.y;
	}

	public bool GameCoordinatesAreValid(int g_x, int g_y)
	{
		int wx, wy;
		MapToWorldCoordinates(g_x, g_y, out wx, out wy);
		// A valid cell is inside both the window and the world.
		return g_x >= 0 && g_y >= 0 && g_x < mapWidth && g_y < mapHeight && worldMap.IsInWorld(wx, wy);
	}

	public GameTile GetTileAt(int g_x, int g_y)
	{
		// Coordinates outside the window give null instead of throwing.
		if(g_x < 0 || g_y < 0 || g_x >= mapWidth || g_y >= mapHeight)
		{
			return null;
		}
		return tiles[g_x, g_y];
	}

	public bool IsTileOccupied(int g_x, int g_y)
	{
		// No range check here, so the coordinates must be inside the window.
		return tiles[g_x, g_y].IsOccupied();
	}

	public bool CanMoveTo(int g_x, int g_y, TileBoundObject mover)
	{
		if(!GameCoordinatesAreValid(g_x, g_y))
		{
			return false;
		}

		GameTile tile = tiles[g_x, g_y];
		// A reserved tile blocks movement; an occupied tile can be entered only if the occupant
		// allows walking onto it and the mover accepts it.
		if(tile.isReserved)
		{
			return false;
		}

		TileBoundObject occupant = tile.boundObject;
		return occupant == null || (occupant.CanWalkOnto() && mover.CanMoveOnto(occupant));
	}

	public GameTile GetRandomGameTile(Type objectType)
	{
		List<GameTile> found = new List<GameTile>();
		foreach(GameTile tile in tiles)
		{
			// Only bound objects are matched, not scenery; each match is equally likely, and null
			// means there is none.
			if(tile.boundObject != null && objectType.IsInstanceOfType(tile.boundObject))
			{
				found.Add(tile);
			}
		}

		if(found.Count == 0)
		{
			return null;
		}
		return found[UnityEngine.Random.Range(0, found.Count)];
	}

	public GameTile GetFreeTileNear(int g_x, int g_y, Vector2 direction)
	{
		g_x += (int)direction.x;
		g_y += (int)direction.y;
		// Searches rings of growing Chebyshev radius r around the start shifted by direction and
		// returns the first free tile: r 0 tests the start itself, and at r 1 the first tile
		// tested is (x-1, y-1).
		int size = Mathf.Max(mapWidth, mapHeight);
		for(int r = 0; r < size; r++)
		{
			for(int x = g_x - r; x <= g_x + r; x++)
			{
				for(int y = g_y - r; y <= g_y + r; y++)
				{
					// Only cells exactly on ring r are tested, because inner cells were tested at
					// smaller r.
					if(Mathf.Max(Mathf.Abs(x - g_x), Mathf.Abs(y - g_y)) == r && GameCoordinatesAreValid(x, y) && !tiles[x, y].IsOccupied())
					{
						return tiles[x, y];
					}
				}
			}
		}
		return null;
	}

	public WorldNode GetNodeForGameCoord(int g_x, int g_y)
	{
		int wx, wy;
		MapToWorldCoordinates(g_x, g_y, out wx, out wy);
		return worldMap.GetNode(wx, wy);
	}

	public Color GetGameColorAt(int g_x, int g_y)
	{
		int wx, wy;
		MapToWorldCoordinates(g_x, g_y, out wx, out wy);
		return GetWorldColorAt(wx, wy);
	}

	public Color GetWorldColorAt(int world_x, int world_y)
	{
		return worldMap.GetGroundColor(world_x, world_y);
	}

	public int SetColorAt(Color color, int g_x, int g_y, int radius, bool round, bool overwrite = true, bool blend = false, bool colorScenery = false, bool save = false)
	{
		int captured = 0;
		for(int x = g_x - radius; x <= g_x + radius; x++)
		{
			for(int y = g_y - radius; y <= g_y + radius; y++)
			{
				int wx, wy;
				MapToWorldCoordinates(x, y, out wx, out wy);
				bool isPainted = worldMap.IsPainted(wx, wy);
				// Skips cells outside the world, cells beyond the radius when round, and painted
				// cells unless overwrite is set: radius 1 covers 5 cells round and 9 square.
				if(!worldMap.IsInWorld(wx, wy) || (round && (x - g_x) * (x - g_x) + (y - g_y) * (y - g_y) > radius * radius) || (isPainted && !overwrite))
				{
					continue;
				}

				if(!isPainted)
				{
					// Only cells that were unpainted count towards the returned total.
					captured++;
				}
				// With blend, an already painted cell takes the midpoint of its old color and the
				// new one.
				worldMap.SetGroundColor(wx, wy, blend && isPainted ? Color.Lerp(worldMap.GetGroundColor(wx, wy), color, 0.5f) : color);

				// Cells outside the window are still painted but have no tile, so their scenery is
				// not recolored.
				GameTile tile = GetTileAt(x, y);
				if(colorScenery && tile != null)
				{
					for(int s = 0; s < tile.scenery.Count; s++)
					{
						// Scenery gets the requested color, not the blended one.
						tile.scenery[s].ColorObject(new Color[]{color}, false, false);
					}
				}
			}
		}

		if(save)
		{
			StorageMap.SaveEntryFor(worldMap);
		}
		return captured;
	}
	#endregion

	#region Saving
	public void Save()
	{
		StorageMap.SaveEntryFor(this);
	}

	public string GetKey()
	{
		return "GameMap";
	}

	public bool IsSaveable()
	{
		return true;
	}

	public string ToSaveString()
	{
		// Written as offset_x, offset_y, then the four flags as True or False, for example
		// "15,6,True,False,False,False".
		return offset_x + "," + offset_y + "," + hasBlue + "," + hasRed + "," + hasYellow + "," + hasFire;
	}

	public void FromSaveString(string saveString)
	{
		string[] vars = saveString.Split(',');
		// Fields are read in the order ToSaveString writes them; a string with fewer than six
		// parts throws.
		offset_x = int.Parse(vars[0]);
		offset_y = int.Parse(vars[1]);
		hasBlue = bool.Parse(vars[2]);
		hasRed = bool.Parse(vars[3]);
		hasYellow = bool.Parse(vars[4]);
		hasFire = bool.Parse(vars[5]);
	}
	#endregion
}
