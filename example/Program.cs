using System;
using UnityStandIn;

/// <summary>
/// Does Unity's part for the game: starts with the MainMenu scene and reads one command a line from
/// standard input until the input ends or the game quits. The commands are listed in README.md.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Commands.Run("load MainMenu");
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                Console.WriteLine("> " + line.Trim());
            Commands.Run(line);
        }
    }
}
