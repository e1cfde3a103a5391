// Builds in code what the scene file held, and registers the commands that tap its buttons.
public static class BootSceneBuilder
{
    public const string Name = "Main";

    public static void Register(Host host)
    {
    }
}
