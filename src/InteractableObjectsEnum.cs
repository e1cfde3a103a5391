/// <summary>
/// Kinds of breakable props; quests and props compare them (no kinds named yet).
/// </summary>
public enum InteractableObjectsEnum
{
}
