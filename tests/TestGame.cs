using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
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

    /// <summary>
    /// Writes a saved round to a new prefs folder, as the game saves one, and returns the folder.
    /// Each pile is "name: card card ...", bottom to top; "##" before a card lays it face down
    /// ("t1: ##5D 7H"). Cards are named rank then suit (A, 2..10, J, Q, K; C, D, H, S).
    /// </summary>
    public static string SavedRound(string scene, int score, params string[] piles)
    {
        using var game = new TestGame(scene);
        var used = new HashSet<int>();
        var cards = new List<SavedCard>();
        foreach (string pile in piles)
        {
            string[] words = pile.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
            Card.PileType type = words[0] == "stock" ? Card.PileType.stock : words[0] == "waste" ? Card.PileType.draw : words[0][0] == 't' ? Card.PileType.tableau : Card.PileType.foundation;
            int index = type == Card.PileType.tableau || type == Card.PileType.foundation ? int.Parse(words[0].Substring(1)) - 1 : 0;
            for (int i = 1; i < words.Length; i++)
            {
                bool faceUp = !words[i].StartsWith("##");
                string name = words[i].TrimStart('#');
                int rank = Array.IndexOf(new[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" }, name.Substring(0, name.Length - 1));
                int suit = "CDHS".IndexOf(name[name.Length - 1]);
                int deckIndex = Enumerable.Range(0, 104).First(n => n % 52 / 4 == rank && n % 4 == suit && used.Add(n));
                cards.Add(new SavedCard { Index = deckIndex, CurrentPile = new PileProperties(type, index), PositionInPile = i - 1, IsFaceUp = faceUp, IsDraggable = faceUp, CardDropEnabled = true });
            }
        }
        PlayerPrefs.SetString("CardsInfo", JsonConvert.SerializeObject(cards));
        PlayerPrefs.SetInt("Score", score);
        PlayerPrefs.SetInt("DeckSeed", 1);
        PlayerPrefs.Save();
        return game.PrefsFolder;
    }

    /// <summary>Card indexes per pile, bottom to top: the deal, whichever way the cards face.</summary>
    public string Layout() => string.Join("|", Scene.Manager.maps[0].Piles.Select(p => string.Join(",", (p.GetAllCards() ?? new GameObject[0]).Select(c => c.GetComponent<Card>().index))));

    public string Names(string pile) => string.Join(" ", Cards(pile).Select(Host.Name));

    public void Dispose()
    {
        Engine.Unload();
    }
}
