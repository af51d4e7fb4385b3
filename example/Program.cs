using System;
using UnityEngine;

/// <summary>
/// The start: dotnet run --project example [SCENE]. Loads scene 0 (or the build index given) and reads one
/// command a line from standard input, running frames between them.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Host.Run(line);
            if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
        }
        if (!Engine.QuitRequested) Application.Quit();
    }
}
