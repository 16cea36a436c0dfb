using System;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A scene loaded through the host's own scene code, with its prefs in a temporary folder; commands
/// go through the host as a player types them, and what they print is returned.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly Host Host;
    public readonly string PrefsFolder;

    public TestGame(string scene, string prefsFolder = null)
    {
        Engine.RethrowErrors = true;
        Engine.SetScreen(1080, 1920, ScreenOrientation.Portrait);
        PrefsFolder = prefsFolder ?? Directory.CreateTempSubdirectory("prefs").FullName;
        Engine.PrefsFolder = PrefsFolder;
        Host = new Host(scene);
    }

    public SceneParts Scene => Host.Scene;

    /// <summary>Runs the commands in order and returns everything they printed.</summary>
    public string Do(params string[] commands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
                Host.Execute(command);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public Pile Pile(string name) => Host.PileNamed(name);

    public Card[] Cards(string pile) => (Pile(pile).GetAllCards() ?? new GameObject[0]).Reverse().Select(c => c.GetComponent<Card>()).ToArray();

    public void Dispose()
    {
        Engine.Unload();
    }
}
