// The start: builds a scene and runs the frame loop on commands typed on standard input.
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Commands.Start(args.Length > 0 ? string.Join(" ", args) : "Menu");
        string line;
        while (!Engine.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            try
            {
                string output = Commands.Run(line);
                if (output.Length > 0) System.Console.WriteLine(output);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        return 0;
    }
}
