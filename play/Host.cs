// The device's part: turns each typed command into the input a player gives (a drag, a tap, a
// button press, the back key, a rotation, the application going to the background), runs the
// frames, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    public sealed class Host
    {
        const float FrameTime = 1f / 30f;
        const int MaxSettleFrames = 3000;

        public readonly SceneParts Scene;
        readonly Stopwatch clock = Stopwatch.StartNew();
        double lastFrame;
        readonly List<string> highlights = new List<string>();

        public Host(string sceneName)
        {
            Scene = Scenes.Load(sceneName);
            Engine.RunFrame(FrameTime);
            Settle();
            lastFrame = clock.Elapsed.TotalSeconds;
        }

        public static string Help(SceneParts scene)
        {
            var help = new StringBuilder();
            help.AppendLine("drag <pile>[:n] <pile>   drag the top card (or the n-th from the top, with the cards on it) onto a pile");
            help.AppendLine("tap <pile>[:n]           tap a card (tapping the stock deals)");
            help.AppendLine("                         (drag and tap refuse a card under a menu, and any but the top one on the stock and foundations)");
            help.AppendLine("press <button>           press a button while it is showing (its menu on top; the game's while no menu covers the board):");
            foreach (KeyValuePair<string, string> button in scene.ButtonHelp)
                help.AppendLine("    " + button.Key.PadRight(22) + button.Value);
            help.AppendLine("back                     the back key");
            help.AppendLine("rotate <orientation>     portrait, landscape (left), right, upsidedown");
            help.AppendLine("pause | resume           the app goes to the background and comes back");
            help.AppendLine("help                     this list");
            help.AppendLine("quit                     leave (the game saves)");
            help.Append("piles: " + string.Join(" ", Piles));
            return help.ToString();
        }

        /// <summary>Runs one command as the player types it; false once the player quits.</summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            double now = clock.Elapsed.TotalSeconds;
            Engine.RunFrame((float)Math.Max(now - lastFrame, 0.0));
            highlights.Clear();
            try
            {
                switch (words[0])
                {
                    case "quit":
                        Engine.SendApplicationMessage("OnApplicationQuit");
                        return false;
                    case "help":
                        Console.WriteLine(Help(Scene));
                        return true;
                    case "drag" when words.Length == 3:
                        Drag(words[1], words[2]);
                        break;
                    case "tap" when words.Length == 2:
                        Tap(words[1]);
                        break;
                    case "press" when words.Length > 1:
                        Press(string.Join(" ", words.Skip(1)));
                        break;
                    case "back":
                        Engine.PressKey(KeyCode.Escape);
                        Engine.RunFrame(FrameTime);
                        break;
                    case "rotate" when words.Length == 2:
                        Rotate(words[1]);
                        break;
                    case "pause":
                        Engine.SendApplicationMessage("OnApplicationPause", true);
                        Engine.SendApplicationMessage("OnApplicationFocus", false);
                        break;
                    case "resume":
                        Engine.SendApplicationMessage("OnApplicationFocus", true);
                        Engine.SendApplicationMessage("OnApplicationPause", false);
                        break;
                    default:
                        Console.WriteLine("Unknown command; type help for the list.");
                        return true;
                }
            }
            catch (Exception e) when (!Engine.RethrowErrors)
            {
                Console.WriteLine("Exception: " + e);
            }
            Settle();
            lastFrame = clock.Elapsed.TotalSeconds;
            Console.WriteLine(Show());
            return true;
        }

        /// <summary>Frames of 1/30 s until no tween or coroutine is left (bounded).</summary>
        public void Settle()
        {
            for (int i = 0; i < MaxSettleFrames && (i == 0 || Engine.IsBusy); i++)
            {
                NoteHighlights();
                Engine.RunFrame(FrameTime);
            }
        }

        /// <summary>Notes the cards and piles a hint lights up, in the order they light up (they fade before the board is printed).</summary>
        void NoteHighlights()
        {
            if (!GameManagerHasRound)
                return;
            foreach ((string name, Card.PileType type, int index) in PileNames())
            {
                Pile pile = CurrentMap.GetPile(new PileProperties(type, index));
                Card[] lit = (pile.GetAllCards() ?? new GameObject[0]).Select(c => c.GetComponent<Card>()).Where(c => c.hintOverlay.enabled).ToArray();
                string from = "from " + name + (lit.Length > 1 ? ":" + lit.Length : string.Empty), to = "to " + name;
                if (lit.Any(c => c.hintOverlay.color.r < 0.5f) && !highlights.Contains(from))
                    highlights.Add(from);
                if ((lit.Any(c => c.hintOverlay.color.r >= 0.5f) || pile.GetComponent<Image>().enabled) && !highlights.Contains(to))
                    highlights.Add(to);
            }
        }

        #region Input
        void Press(string name)
        {
            if (!Scene.Buttons.TryGetValue(name, out Action press))
                throw new ArgumentException("No button " + name + "; type help for the list.");
            if (Scene.ButtonMenu[name] == TopMenu)
                press();
            else
                Console.WriteLine("The " + name + " button is not showing.");
        }

        /// <summary>The menu a finger reaches: the last one showing in the canvas's drawing (sibling) order.</summary>
        AnimatedMenu TopMenu
        {
            get { return Scene.Menus.Where(Showing).OrderBy(m => m.transform.GetSiblingIndex()).LastOrDefault(); }
        }

        void Rotate(string name)
        {
            var orientations = new Dictionary<string, ScreenOrientation>
            {
                { "portrait", ScreenOrientation.Portrait }, { "upsidedown", ScreenOrientation.PortraitUpsideDown },
                { "landscape", ScreenOrientation.LandscapeLeft }, { "left", ScreenOrientation.LandscapeLeft }, { "right", ScreenOrientation.LandscapeRight }
            };
            if (!orientations.TryGetValue(name, out ScreenOrientation orientation))
                throw new ArgumentException("Orientations: portrait, landscape, right, upsidedown.");
            int shortSide = Math.Min(Screen.width, Screen.height), longSide = Math.Max(Screen.width, Screen.height);
            bool portrait = orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown;
            Engine.SetScreen(portrait ? shortSide : longSide, portrait ? longSide : shortSide, orientation);
        }

        public Map CurrentMap
        {
            get { return Scene.Manager.maps.First(m => m.gameObject.activeSelf); }
        }

        public static readonly string[] Ranks = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

        /// <summary>The piles of the scene being played, in board order, by the names the commands use.</summary>
        public static string[] Piles
        {
            get { return PileNames().Select(p => p.Item1).ToArray(); }
        }

        static IEnumerable<(string, Card.PileType, int)> PileNames()
        {
            bool spider = SceneNameIsSpider;
            yield return ("stock", Card.PileType.stock, 0);
            if (!spider)
                yield return ("waste", Card.PileType.draw, 0);
            for (int i = 0; i < (spider ? 10 : 7); i++)
                yield return ("t" + (i + 1), Card.PileType.tableau, i);
            for (int i = 0; i < (spider ? 8 : 4); i++)
                yield return ("f" + (i + 1), Card.PileType.foundation, i);
        }

        static bool SceneNameIsSpider
        {
            get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.Spider; }
        }

        public Pile PileNamed(string name)
        {
            foreach ((string pileName, Card.PileType type, int index) in PileNames())
            {
                if (pileName == name)
                    return CurrentMap.GetPile(new PileProperties(type, index));
            }
            throw new ArgumentException("No pile " + name + "; the piles are " + string.Join(" ", Piles));
        }

        /// <summary>"t3" is the top card of tableau 3, "t3:2" the second from the top.</summary>
        Card CardAt(string reference, out Pile pile)
        {
            string[] parts = reference.Split(':');
            pile = PileNamed(parts[0]);
            int fromTop = parts.Length > 1 ? int.Parse(parts[1]) : 1;
            Card card = pile.GetCardAtPosition(pile.GetCurrentNumberOfCards() - fromTop);
            if (card == null)
                throw new ArgumentException("No card there.");
            return card;
        }

        bool InputBlocked
        {
            get
            {
                bool blocking = Scene.BlockingPanel.activeInHierarchy && Scene.BlockingPanel.GetComponent<Canvas>().enabled;
                return blocking || Scene.LoadingPanel.activeInHierarchy;
            }
        }

        /// <summary>The board is under the game screen alone: no menu over it, no blocking or loading panel.</summary>
        bool BoardCovered
        {
            get { return InputBlocked || TopMenu != Scene.GameUI; }
        }

        /// <summary>A finger reaches a card on an uncovered board where the card on it doesn't lie squared on it (as on the stock and the foundations).</summary>
        bool Reaches(Pile pile, Card card)
        {
            Card above = pile.GetCardAtPosition(card.transform.GetSiblingIndex() + 1);
            return !BoardCovered && (above == null || (Vector2)above.transform.localPosition != (Vector2)card.transform.localPosition);
        }

        /// <summary>A drag on a card that blocks no raycasts goes on to what lies under it, the pile's collider, as the event system passes it on.</summary>
        void Drag(string from, string to)
        {
            Card card = CardAt(from, out Pile pile);
            Pile target = PileNamed(to);
            if (!Reaches(pile, card))
            {
                Console.WriteLine("That card takes no touch.");
                return;
            }
            PileCollider under = pile.transform.parent.GetComponentInChildren<PileCollider>();
            bool onCard = card.GetComponent<CanvasGroup>().blocksRaycasts;
            var pointer = new PointerEventData { position = card.transform.position, pressPosition = card.transform.position, pointerDrag = onCard ? card.gameObject : under.gameObject };
            if (onCard)
                card.OnBeginDrag(pointer);
            else
                under.OnBeginDrag(pointer);
            Card dragged = pointer.pointerDrag.GetComponent<Card>();
            pointer.position = target.transform.position;
            if (dragged != null)
                dragged.OnDrag(pointer);
            GameObject top = target.GetTopCard();
            CardDrop drop = top != null ? top.GetComponentInChildren<CardDrop>() : null;
            if (drop != null && top.GetComponent<CanvasGroup>().blocksRaycasts && drop.DropActive)
                drop.OnDrop(pointer);
            else
                target.transform.parent.GetComponentInChildren<PileCollider>().OnDrop(pointer);
            if (dragged != null)
                dragged.OnEndDrag(pointer);
        }

        void Tap(string reference)
        {
            if (reference == "stock")
            {
                if (!BoardCovered)
                    Scene.Manager.DrawCards();
                else
                    Console.WriteLine("That card takes no touch.");
                return;
            }
            Card card = CardAt(reference, out Pile pile);
            if (Reaches(pile, card) && card.GetComponent<CanvasGroup>().blocksRaycasts)
                card.OnTap();
            else
                Console.WriteLine("That card takes no touch.");
        }
        #endregion

        #region Screen
        public static string Name(Card card)
        {
            if (!card.isFaceUp)
                return "##";
            return Ranks[(int)card.rank] + "CDHS"[(int)card.suit];
        }

        /// <summary>What the screen shows: the piles, score, stock, moves, clock and the menus that are up.</summary>
        public string Show()
        {
            var screen = new StringBuilder();
            if (GameManagerHasRound)
            {
                foreach ((string name, Card.PileType type, int index) in PileNames())
                {
                    Pile pile = CurrentMap.GetPile(new PileProperties(type, index));
                    GameObject[] cards = pile.GetAllCards() ?? new GameObject[0];
                    string shown = type == Card.PileType.stock
                        ? (cards.Length > 0 ? "## x" + cards.Length : "empty")
                        : string.Join(" ", cards.Reverse().Select(c => Name(c.GetComponent<Card>())));
                    screen.AppendLine(name.PadRight(6) + shown);
                }
            }
            Text score = Scene.Scores.FirstOrDefault(t => t.enabled);
            string side = Scene.Scores.Length > 1 ? (score == Scene.Scores[0] ? " (left)" : " (right)") : string.Empty;
            screen.Append(score != null ? score.text + side : "Score: " + GameRound.CurrentScore + " (not shown: scoring off)");
            if (Scene.StockCounter != null)
                screen.Append(" | stock counter " + Scene.StockCounter.text);
            TimeSpan time = TimeSpan.FromSeconds(Scene.Manager.gameTime);
            screen.AppendFormat(" | moves {0} | time {1}:{2:00}", Scene.Manager.moves, (int)time.TotalMinutes, time.Seconds);
            screen.AppendFormat(" | cards {0:0.#}x{1:0.#} on the {2}", Scene.Manager.currentCardSize.x, Scene.Manager.currentCardSize.y, CurrentMap.name);
            screen.AppendLine();
            if (Showing(Scene.Settings))
            {
                foreach (SettingUI row in Scene.Settings.GetComponentsInChildren<SettingUI>().Where(r => r.Name.text.Length > 0))
                    screen.AppendLine("  " + row.Name.text.Trim() + ": " + row.Option.text.Trim());
            }
            var up = Scene.Menus.Where(Showing).Select(m => m.name).ToList();
            if (InputBlocked)
                up.Add(Scene.LoadingPanel.activeInHierarchy ? "AdLoadingPanel" : "CardBlockingPanel");
            screen.Append("showing: " + (up.Count > 0 ? string.Join(", ", up) : "the board"));
            if (highlights.Count > 0)
                screen.AppendLine().Append("hint: " + string.Join(" ", highlights));
            if (Showing(Scene.Shop))
                screen.AppendLine().Append("shop: " + string.Join(" | ", Scene.Shop.GetComponentsInChildren<Text>().Select(t => t.name + " " + t.text.TrimEnd('\t'))));
            return screen.ToString();
        }

        bool GameManagerHasRound
        {
            get { return CurrentMap.Piles.Any(p => p.GetCurrentNumberOfCards() > 0); }
        }

        /// <summary>A menu is up while its canvas is on; an animated one once its animator was told to show it.</summary>
        public static bool Showing(AnimatedMenu menu)
        {
            Animator animator = menu.GetComponent<Animator>();
            return menu.GetComponent<Canvas>().enabled && (animator == null || animator.GetBool("ShouldShow"));
        }
        #endregion
    }
}
