using System;
using UnityEngine;

/// <summary>
/// Starts the game at the menu and plays it from commands on standard input, one a line, until the
/// end of input, "quit", or the game's Quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Console.Write(Host.Execute(line));
    }
}
