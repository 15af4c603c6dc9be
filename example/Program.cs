using System;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads the one named by the first argument and runs the typed
/// commands until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : null);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
    }
}
