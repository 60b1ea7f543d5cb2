// The start: loads Menu and plays from typed commands, one a line, until quit or the end of input.
// An argument sets the folder where the game saves (Application.persistentDataPath).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0) Application.persistentDataPath = args[0];
        Commands.Start();
        Console.WriteLine(Commands.Usage);
        Console.Write(Commands.Show());
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            if (line.Trim().Length > 0)
                Console.Write(Commands.Run(line, true));
    }
}
