// The start: plays the game on this machine, one command a line from standard input.
using System;

public static class Program
{
    /// <summary>With a scene's name (DevGrades) that scene is opened on its own, as the editor plays it.</summary>
    public static void Main(string[] args)
    {
        var host = new Host(args.Length > 0 ? args[0] : BootSceneBuilder.Name);
        if (args.Length > 0)
        {
            // A developer's scene sets its car up over the first second: grades, then their labels.
            host.Run(1);
        }
        foreach (var line in host.Changes())
        {
            Console.WriteLine(line);
        }
        string command;
        while (!host.Quit && (command = Console.ReadLine()) != null)
        {
            foreach (var line in host.Execute(command))
            {
                Console.WriteLine(line);
            }
        }
    }
}
