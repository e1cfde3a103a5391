// The start: plays the game on this machine, one command a line from standard input.
using System;

public static class Program
{
    public static void Main()
    {
        var host = new Host();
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
