// The host's part: the console example that loads a scene through the engine stand-in, reads
// commands from standard input and prints what the scripts did.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        var scene = args.Length > 0 ? args[0] : "_menu";
        if (!Engine.Scenes.ContainsKey(scene))
        {
            Console.Error.WriteLine($"no scene {scene}; the scenes are {string.Join(", ", Engine.Scenes.Keys)}");
            return 1;
        }
        Engine.LoadScene(scene);
        Console.WriteLine(Host.Status());
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            var output = Host.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        return 0;
    }
}
