/// <summary>
/// Per-cell world data: a buried object id, -1 for none, and a critter spawn flag, saved under
/// "N_x_y" as "buried,1" or "buried,0". Removing the buried object or using up the critter spawn
/// saves at once. On load, a buried id that does not parse becomes 0.
/// </summary>
public class WorldNode : ISaveable
{
	public int x;
	public int y;
	public int buriedObject = -1;
	public bool canSpawnCritter;

	public WorldNode(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public bool HasBuriedObject()
	{
		return buriedObject >= 0;
	}

	public void RemoveBuriedObject()
	{
		buriedObject = -1;
		Save();
	}

	public void HasSpawnedCritter()
	{
		canSpawnCritter = false;
		Save();
	}

	public void Save()
	{
		StorageMap.SaveEntryFor(this);
	}

	public string GetKey()
	{
		return "N_" + x + "_" + y;
	}

	public void FromSaveString(string saveString)
	{
		string[] vars = saveString.Split(',');
		int.TryParse(vars[0], out buriedObject);
		canSpawnCritter = vars[1] == "1";
	}

	public string ToSaveString()
	{
		return buriedObject + "," + (canSpawnCritter ? "1" : "0");
	}

	public bool IsSaveable()
	{
		return true;
	}
}
