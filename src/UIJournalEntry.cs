/// <summary>
/// Journal line data; its entry type picks JournalEntry's TinyThing or standard font.
/// </summary>
public class UIJournalEntry {
	public enum EntryType { Cube, TinyThing }
	public string entry;
	public int index;
	public EntryType entryType;

	public UIJournalEntry(string entry, int index, EntryType entryType) {
		this.entry = entry;
		this.index = index;
		this.entryType = entryType;
	}
}
