using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's game on a fresh save folder, as a first launch on this machine.</summary>
public static class Play
{
    public static string NewDataDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Launches the game on that save folder (a new one when null).</summary>
    public static Host Launch(string dataDir = null)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir ?? NewDataDir());
        return new Host();
    }

    /// <summary>Launches twice on the folder: the first launch plays the intro, the second opens the garage.</summary>
    public static Host InGarage(string dataDir = null)
    {
        dataDir ??= NewDataDir();
        Launch(dataDir);
        return Launch(dataDir);
    }
}
