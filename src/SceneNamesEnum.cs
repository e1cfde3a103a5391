/// <summary>
/// Scenes by their scene names: Main is the boot scene, the others load additively over it.
/// </summary>
public enum SceneNamesEnum
{
    Main,
    IntroScene,
    Garage,
    LevelScene
}
