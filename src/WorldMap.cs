/*
 * Scene singleton holding the world grid read from a text file, plus persistent pickup scores and
 * painted ground colours. LoadWorld parses settings and map rows, fills the per-cell object,
 * scenery and node arrays, then overlays saved node and world state; it must run before the grid
 * accessors. In GetObjectAt a saved per-cell object entry wins over the file. Scores and painted
 * cells are saved together under the key "WorldMap".
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class WorldMap : MonoBehaviour, ISaveable
{
	private static WorldMap instance = null;

	[System.Serializable]
	public class PickupScoreMappings
	{
		public PickupType pickupType;
		public int score;

		public int GetScore()
		{
			return score;
		}

		public void IncrementScore(int amount)
		{
			score += amount;
			// Every score change re-saves the whole world map, with scores and all painted cells,
			// without a flush.
			StorageMap.SaveEntryFor(WorldMap.GetInstance());
		}
	}

	public PickupScoreMappings[] pickupScoreMappings;
	public string worldFile = "data/world.txt";
	public string objectSymbols;
	public int playerID;
	public int cubeAndStarID;

	public Vector2 playerStart;
	public Vector2 bluePoint;
	public Vector2 redPoint;
	public Vector2 yellowPoint;
	public Vector2 firePoint;
	public Vector2 endPoint;
	public Vector2 cubePoint;
	public Vector2 starPoint;

	public int width;
	public int height;
	private int[] startZone = new int[4];
	private int[] endZone = new int[4];
	private int[,] objects;
	private int[,] scenery;
	private WorldNode[,] nodes;
	private Color[,] ground;
	private bool[,] painted;

	public static WorldMap GetInstance()
	{
		if(instance == null)
		{
			// Found once in the scene and cached; if none exists it stays null and the search
			// repeats on the next call.
			instance = FindObjectOfType(typeof(WorldMap)) as WorldMap;
		}
		return instance;
	}

	public void LoadWorld()
	{
		string[] lines = File.ReadAllLines(worldFile);
		List<string> rows = new List<string>();
		List<string[]> settings = new List<string[]>();
		bool inMap = false;
		// Lines before a line reading "map" are settings, with blank and '#' lines skipped and
		// fields split on spaces or tabs. Every line after it, even a blank one, is a map row.
		foreach(string line in lines)
		{
			if(inMap)
			{
				rows.Add(line);
			}
			else if(line.Trim() == "map")
			{
				inMap = true;
			}
			else if(line.Trim().Length > 0 && !line.StartsWith("#"))
			{
				settings.Add(line.Split(new char[]{' ', '\t'}, System.StringSplitOptions.RemoveEmptyEntries));
			}
		}

		height = rows.Count;
		width = 0;
		foreach(string row in rows)
		{
			// The widest row sets the width; shorter rows are padded with empty cells (id -1).
			width = Mathf.Max(width, row.Length);
		}

		objects = new int[width, height];
		scenery = new int[width, height];
		nodes = new WorldNode[width, height];
		ground = new Color[width, height];
		painted = new bool[width, height];
		GameObject[] prefabs = GameMap.GetInstance().objectPrefabs;
		for(int x = 0; x < width; x++)
		{
			for(int y = 0; y < height; y++)
			{
				// Rows are flipped so y grows upward: with 3 rows, y=0 reads rows[2] and y=2 reads
				// rows[0].
				string row = rows[height - 1 - y];
				// The id is the character's position in objectSymbols, or -1 for characters not in
				// it; ids index objectPrefabs, so each symbol position needs a prefab.
				int id = x < row.Length ? objectSymbols.IndexOf(row[x]) : -1;
				objects[x, y] = -1;
				scenery[x, y] = -1;
				ground[x, y] = Color.white;
				nodes[x, y] = new WorldNode(x, y);
				// The player cell only records the start and leaves both grids at -1. Ids whose
				// prefab has a Plant component go to scenery; all others, including -1, go to
				// objects.
				if(id == playerID)
				{
					playerStart = new Vector2(x, y);
				}
				else if(id >= 0 && prefabs[id].GetComponent<Plant>() != null)
				{
					scenery[x, y] = id;
				}
				else
				{
					objects[x, y] = id;
				}
			}
		}

		foreach(string[] s in settings)
		{
			// Unknown keywords are ignored. Zones take four integers, minX minY maxX maxY, and are
			// inclusive in IsPointInZone; points take two. "buried x y id" and "critter x y" write
			// into nodes, so their cells must lie inside the grid.
			switch(s[0])
			{
			case "start": ReadZone(s, startZone); break;
			case "end": ReadZone(s, endZone); break;
			case "blue": bluePoint = ReadPoint(s); break;
			case "red": redPoint = ReadPoint(s); break;
			case "yellow": yellowPoint = ReadPoint(s); break;
			case "fire": firePoint = ReadPoint(s); break;
			case "endpoint": endPoint = ReadPoint(s); break;
			case "cube": cubePoint = ReadPoint(s); break;
			case "star": starPoint = ReadPoint(s); break;
			case "buried": nodes[int.Parse(s[1]), int.Parse(s[2])].buriedObject = int.Parse(s[3]); break;
			case "critter": nodes[int.Parse(s[1]), int.Parse(s[2])].canSpawnCritter = true; break;
			}
		}

		for(int x = 0; x < width; x++)
		{
			for(int y = 0; y < height; y++)
			{
				// A saved node entry overrides the file's buried and critter settings for that
				// cell.
				StorageMap.LoadEntryFor(nodes[x, y]);
			}
		}
		for(int i = 0; i < pickupScoreMappings.Length; i++)
		{
			// Scores are zeroed first, so without a saved entry they start at 0 instead of keeping
			// inspector values.
			pickupScoreMappings[i].score = 0;
		}
		StorageMap.LoadEntryFor(this);
	}

	private void ReadZone(string[] s, int[] zone)
	{
		for(int i = 0; i < 4; i++)
		{
			zone[i] = int.Parse(s[i + 1]);
		}
	}

	private Vector2 ReadPoint(string[] s)
	{
		return new Vector2(int.Parse(s[1]), int.Parse(s[2]));
	}

	public bool IsInWorld(int x, int y)
	{
		return x >= 0 && y >= 0 && x < width && y < height;
	}

	private bool IsPointInZone(int[] zone, int x, int y)
	{
		return x >= zone[0] && y >= zone[1] && x <= zone[2] && y <= zone[3];
	}

	public bool IsPointInStartZone(int x, int y)
	{
		return IsPointInZone(startZone, x, y);
	}

	public bool IsPointInEndZone(int x, int y)
	{
		return IsPointInZone(endZone, x, y);
	}

	public int GetObjectAt(int x, int y)
	{
		string entry = StorageMap.GetEntry(StorageMap.CellKey(x, y));
		if(entry != null)
		{
			// A saved object string begins with its id before the first '~', as
			// TileBoundObject.ToSaveString writes it.
			return int.Parse(entry.Split('~', '^')[0]);
		}
		return objects[x, y];
	}

	public int GetSceneryAt(int x, int y)
	{
		return scenery[x, y];
	}

	public WorldNode GetNode(int x, int y)
	{
		return IsInWorld(x, y) ? nodes[x, y] : null;
	}

	public Color GetGroundColor(int x, int y)
	{
		return IsInWorld(x, y) ? ground[x, y] : Color.white;
	}

	public bool IsPainted(int x, int y)
	{
		return IsInWorld(x, y) && painted[x, y];
	}

	public void SetGroundColor(int x, int y, Color c)
	{
		// Unlike the getters, there is no bounds check here; the painted flag makes the cell part
		// of the next save.
		ground[x, y] = c;
		painted[x, y] = true;
	}

	public PickupScoreMappings GetMappingForType(PickupType pickupType)
	{
		for(int i = 0; i < pickupScoreMappings.Length; i++)
		{
			if(pickupScoreMappings[i].pickupType == pickupType)
			{
				return pickupScoreMappings[i];
			}
		}
		// null when no mapping has this type.
		return null;
	}

	public void RemoveAncientCube()
	{
		// -1 is the empty id, as in the objects grid.
		GameMap.GetInstance().SetWorldObject((int)cubePoint.x, (int)cubePoint.y, -1);
	}

	public void PlaceCubeAndStar()
	{
		GameMap.GetInstance().SetWorldObject((int)starPoint.x, (int)starPoint.y, cubeAndStarID);
	}

	public void Save()
	{
		StorageMap.SaveEntryFor(this);
	}

	public string GetKey()
	{
		return "WorldMap";
	}

	public bool IsSaveable()
	{
		return true;
	}

	public string ToSaveString()
	{
		List<string> parts = new List<string>();
		for(int i = 0; i < pickupScoreMappings.Length; i++)
		{
			parts.Add(pickupScoreMappings[i].score.ToString());
		}

		List<string> cells = new List<string>();
		for(int x = 0; x < width; x++)
		{
			for(int y = 0; y < height; y++)
			{
				if(painted[x, y])
				{
					cells.Add(x + "," + y + "," + ColorUtilities.ColorToString(ground[x, y]));
				}
			}
		}

		// Example: scores 3 and 0 with one painted cell (2, 5) give "3,0|2,5,c", where c is the
		// colour text; with no painted cells the string ends right after the '|'.
		return string.Join(",", parts.ToArray()) + "|" + string.Join(";", cells.ToArray());
	}

	public void FromSaveString(string saveString)
	{
		string[] vars = saveString.Split('|');
		string[] scores = vars[0].Split(',');
		// Scores are matched by position, so reordering pickupScoreMappings shifts saved scores.
		// Extra saved values are ignored, and missing ones leave a score at 0. TryParse writes 0
		// for a value that does not parse.
		for(int i = 0; i < pickupScoreMappings.Length && i < scores.Length; i++)
		{
			int.TryParse(scores[i], out pickupScoreMappings[i].score);
		}

		if(vars[1].Length == 0)
		{
			return;
		}

		foreach(string cell in vars[1].Split(';'))
		{
			// Splits at the second comma only, so the colour text may contain commas: "2,5,a,b"
			// gives cell (2, 5) and colour text "a,b".
			int comma = cell.IndexOf(',', cell.IndexOf(',') + 1);
			string[] coords = cell.Substring(0, comma).Split(',');
			SetGroundColor(int.Parse(coords[0]), int.Parse(coords[1]), ColorUtilities.StringToColor(cell.Substring(comma + 1)));
		}
	}
}
