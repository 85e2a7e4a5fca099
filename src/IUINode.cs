/// <summary>
/// UI nodes are set up through one call taking an index, untyped data and a visibility flag.
/// </summary>
public interface IUINode {
	void Initialize(int index, object data, bool visible);
}
