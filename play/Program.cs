using System;
using Play;

/// <summary>Plays a scene in the console: dotnet run --project play -- Solitaire (or Spider).</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string sceneName = args.Length > 0 ? args[0] : Scenes.Solitaire;
        Host host;
        try
        {
            host = new Host(sceneName);
        }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            return 2;
        }
        Console.WriteLine(sceneName + ": type help for the commands.");
        Console.WriteLine(host.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!host.Execute(line))
                return 0;
        }
        UnityEngine.Engine.SendApplicationMessage("OnApplicationQuit");
        return 0;
    }
}
