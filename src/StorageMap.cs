/// <summary>
/// Stores each saveable object as one string in PreviewLabs.PlayerPrefs under the object's own key.
/// Objects whose IsSaveable is false are skipped, and Flush runs only when flush is true, even for
/// skipped objects. LoadEntryFor returns false and leaves the object untouched when no entry
/// exists. CellKey builds per-cell keys, so (3, 7) gives "O_3_7".
/// </summary>
public static class StorageMap
{
	public static void SaveEntryFor(ISaveable saveable)
	{
		SaveEntryFor(saveable, false);
	}

	public static void SaveEntryFor(ISaveable saveable, bool flush)
	{
		if(saveable.IsSaveable())
		{
			SetEntry(saveable.GetKey(), saveable.ToSaveString());
		}

		if(flush)
		{
			PreviewLabs.PlayerPrefs.Flush();
		}
	}

	public static bool LoadEntryFor(ISaveable saveable)
	{
		string entry = GetEntry(saveable.GetKey());
		if(entry == null)
		{
			return false;
		}

		saveable.FromSaveString(entry);
		return true;
	}

	public static void SetEntry(string key, string entry)
	{
		PreviewLabs.PlayerPrefs.SetString(key, entry);
	}

	public static string GetEntry(string key)
	{
		if(!PreviewLabs.PlayerPrefs.HasKey(key))
		{
			return null;
		}

		return PreviewLabs.PlayerPrefs.GetString(key);
	}

	public static string CellKey(int world_x, int world_y)
	{
		return "O_" + world_x + "_" + world_y;
	}
}
