/// <summary>
/// Adds nothing to IntelligentPathingEntity beyond being its own type.
/// </summary>
public class Critter : IntelligentPathingEntity
{
}
