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

    /// <summary>A prefs folder holding a saved round (and the given ints), written the way the game writes one.</summary>
    public static string SavedRound(string scene, IEnumerable<SavedCard> cards, params (string key, int value)[] ints)
    {
        using var game = new TestGame(scene);
        PlayerPrefs.SetString("CardsInfo", JsonConvert.SerializeObject(cards));
        PlayerPrefs.SetInt("DeckSeed", 1);
        foreach ((string key, int value) in ints)
            PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        return game.PrefsFolder;
    }

    /// <summary>
    /// The saved cards of a layout. Each pile is "name card card ...", bottom to top; "##" or "*"
    /// before a card lays it face down ("t1 ##5D 7H"). Cards are named rank then suit (A, 2..10, J,
    /// Q, K; C, D, H, S) and found in a deck of that many suits; the cards left over lie face down
    /// under the pile named rest, if one is.
    /// </summary>
    public static List<SavedCard> Deal(string scene, int suits, string rest, params string[] piles)
    {
        bool spider = scene == Scenes.Spider;
        var free = Enumerable.Range(0, spider ? 104 : 52).ToList();
        var cards = new List<SavedCard>();
        void Put(string pile, int index, bool faceUp, int position)
        {
            free.Remove(index);
            Card.PileType type = pile == "stock" ? Card.PileType.stock : pile == "waste" ? Card.PileType.draw : pile[0] == 't' ? Card.PileType.tableau : Card.PileType.foundation;
            int number = type == Card.PileType.tableau || type == Card.PileType.foundation ? int.Parse(pile.Substring(1)) - 1 : 0;
            bool draggable = faceUp && (!spider || type == Card.PileType.tableau);
            cards.Add(new SavedCard { Index = index, CurrentPile = new PileProperties(type, number), PositionInPile = position, IsFaceUp = faceUp, IsDraggable = draggable, CardDropEnabled = !spider || type != Card.PileType.foundation });
        }
        foreach (string[] words in piles.Select(p => p.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries)))
        {
            for (int i = 1; i < words.Length; i++)
            {
                string name = words[i].TrimStart('#', '*');
                int rank = Array.IndexOf(Host.Ranks, name.Substring(0, name.Length - 1));
                int suit = "CDHS".IndexOf(name[name.Length - 1]);
                Put(words[0], free.First(n => n % 52 / 4 == rank && (suits == 1 ? 3 : suits == 2 ? (n < 52 ? 3 : 2) : n % 4) == suit), name == words[i], i - 1);
            }
        }
        if (rest != null)
        {
            foreach (int index in free.ToList())
                Put(rest, index, false, index - 200);
        }
        return cards;
    }

    /// <summary>Card indexes per pile, bottom to top: the deal, whichever way the cards face.</summary>
    public string Layout() => string.Join("|", Scene.Manager.maps[0].Piles.Select(p => string.Join(",", (p.GetAllCards() ?? new GameObject[0]).Select(c => c.GetComponent<Card>().index))));

    public string Names(string pile) => string.Join(" ", Cards(pile).Select(Host.Name));

    public void Dispose()
    {
        Engine.Unload();
    }
}
