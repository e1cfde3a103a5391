/// <summary>
/// How strongly an interactable draws the level camera.
/// </summary>
public enum CMInteractibleCategoryEnum
{
    BigInteractible,
    NormalInteractible
}
