/// <summary>
/// Objects that save themselves, give a key, convert to and from a save string, and report whether
/// they can be saved.
/// </summary>
public interface ISaveable
{
	void Save();
	string GetKey();
	void FromSaveString(string saveString);
	string ToSaveString();
	bool IsSaveable();
}
