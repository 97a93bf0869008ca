// The start: runs the game from its first scene and reads typed commands, one a line, until quit.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null;
        int seed = 0;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data")
            {
                data = args[i + 1];
            }
            else if (args[i] == "--seed")
            {
                seed = int.Parse(args[i + 1]);
            }
        }

        Host.Start(data, seed);
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            string output = Host.Execute(line);
            if (!string.IsNullOrEmpty(output))
            {
                Console.Write(output);
            }
        }
        return 0;
    }
}
