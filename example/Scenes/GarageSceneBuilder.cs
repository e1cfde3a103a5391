// Builds in code what the scene file held, and registers the commands that tap its buttons.
public static class GarageSceneBuilder
{
    public static void Register(Host host)
    {
    }
}
