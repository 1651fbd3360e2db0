/*
 * Drives a running game from text commands. Execute splits a line into words, and Run sends the
 * first word to an action: tapping a named button, swiping letters on the circle, dragging from a
 * grid cell, setting a slider, or invoking a public method by reflection. Show renders the visible
 * screen as text. Objects are looked up by name among the active objects under Engine.Roots, so
 * commands and Show use the same names. Errors inside a command are printed as one line instead of
 * escaping, and Engine.Settle runs after every command that does not end the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStub;

public class Host
{
    /// <summary>
    /// Used for swipe letters so that ToUpper follows Turkish casing, where 'i' becomes dotted 'İ'
    /// rather than 'I'; for example "swipe ik" looks for the tiles İ and K.
    /// </summary>
    static readonly CultureInfo Turkish = new CultureInfo("tr-TR");
    readonly TextWriter output;

    public Host(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>
    /// Returns false only when the session must end, either after the quit command or when the game
    /// has requested a quit; a blank line returns true without running a command or settling.
    /// </summary>
    public bool Execute(string line)
    {
        // Splits on the space character only and drops empty entries, so runs of spaces act as one
        // separator, while tabs stay inside words.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        // Stays true when Run throws, so after an error the engine still settles and the session
        // goes on.
        var go = true;
        try
        {
            go = Run(words[0].ToLowerInvariant(), words.Skip(1).ToArray());
        }
        catch (Exception e)
        {
            // An index past the end of args surfaces as IndexOutOfRangeException and is reported
            // as a missing argument. Reflection wraps exceptions from a Call target in
            // TargetInvocationException, so the inner message is shown instead of the wrapper's.
            output.WriteLine("error: " + (e is IndexOutOfRangeException ? "missing argument" : (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message));
        }
        if (go)
        {
            Engine.Settle();
        }
        // The quit request is checked after settling, and only when the command itself did not
        // already end the session.
        if (go && Application.QuitRequested)
        {
            output.WriteLine("the game quit");
            Engine.Quit();
            return false;
        }
        return go;
    }

    /// <summary>
    /// Returns false only for quit; every other case, including an unknown command, keeps the
    /// session going.
    /// </summary>
    bool Run(string command, string[] args)
    {
        switch (command)
        {
            case "show": output.Write(Show()); break;
            // "tap Name n" picks the n-th active button with that name, counting from 1 in the
            // order Active yields; n defaults to 1.
            case "tap": Tap(args[0], args.Length > 1 ? int.Parse(args[1]) : 1); break;
            // All remaining words are joined before upper-casing, so "swipe e v" and "swipe ev"
            // both swipe E then V.
            case "swipe": Swipe(string.Concat(args).ToUpper(Turkish)); break;
            // A third word of "h" drags horizontally; any other third word drags vertically, but
            // some third word must be given.
            case "grid": Grid(int.Parse(args[0]), int.Parse(args[1]), args[2] == "h"); break;
            case "back": Engine.PressKey(KeyCode.Escape); break;
            // Sets the value of the first active object with that name that has a Slider; the
            // number is parsed with the invariant culture, so the decimal separator is a dot.
            case "slide": Find(args[0], o => o.GetComponent<Slider>() != null).GetComponent<Slider>().value = float.Parse(args[1], CultureInfo.InvariantCulture); break;
            case "wait": Engine.RunFor(float.Parse(args[0], CultureInfo.InvariantCulture)); break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            case "gui": Engine.ClickGui(string.Join(" ", args)); break;
            case "call": Call(args[0], args.Skip(1).ToArray()); break;
            case "quit": Engine.Quit(); return false;
            default: output.WriteLine("unknown command: " + command); break;
        }
        return true;
    }

    /// <summary>
    /// Walks every root's hierarchy, including the roots themselves, in the order
    /// GetComponentsInChildren returns. That order decides what n means in Find and the order in
    /// which Show prints.
    /// </summary>
    static IEnumerable<GameObject> Active()
    {
        return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Where(o => o.activeInHierarchy);
    }

    static GameObject Find(string name, Func<GameObject, bool> match, int n = 1)
    {
        // Skip(n - 1) selects the n-th match; an n of 0 or less selects the first match, because
        // Skip with a non-positive count skips nothing.
        var found = Active().Where(o => o.name == name && match(o)).Skip(n - 1).FirstOrDefault();
        if (found == null)
        {
            // Thrown both when nothing matches and when fewer than n objects match.
            throw new Exception("nothing named " + name);
        }
        return found;
    }

    void Tap(string name, int n)
    {
        // Requiring a Button skips a Text or Image that shares the name. A false result from
        // Engine.Tap is printed instead of thrown.
        if (!Engine.Tap(Find(name, o => o.GetComponent<Button>() != null, n)))
        {
            output.WriteLine(name + " can't be tapped now");
        }
    }

    /// <summary>
    /// Sends one pointer event straight to the target, using fresh event data with only the
    /// position set; no raycast picks the receiver, and the event does not bubble to parents.
    /// </summary>
    static void Pointer<T>(GameObject target, Vector2 position, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
    {
        ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { position = position }, handler);
    }

    static Transform LetterContainer()
    {
        // Null when there is no LevelManager instance; otherwise the container is found by its
        // child name under ControlsPanel.
        return LevelManager.instance == null ? null : LevelManager.instance.ControlsPanel.transform.Find("LetterContainer");
    }

    void Swipe(string letters)
    {
        var container = LetterContainer();
        // Only direct children that are active count as tiles on the circle.
        var free = container.Cast<Transform>().Select(t => t.gameObject).Where(o => o.activeInHierarchy).ToList();
        var path = new List<GameObject>();
        foreach (var c in letters)
        {
            // Each character is matched against a tile's Text and the tile is then removed from
            // free, so a repeated letter needs that many tiles: with tiles K, İ, T, the word "KİK"
            // fails at its second K.
            var letter = free.FirstOrDefault(o => o.GetComponent<Text>().text == c.ToString());
            if (letter == null)
            {
                throw new Exception("no letter " + c + " left on the circle");
            }
            // Every tile is checked before any event is sent, so a refused swipe sends nothing at
            // all.
            if (!Engine.Raycastable(letter))
            {
                throw new Exception("the letters take no touch now");
            }
            free.Remove(letter);
            path.Add(letter);
        }
        // Presses on the first tile, enters each following tile in order, then releases on the
        // last one; a one-letter swipe presses and releases on the same tile.
        Pointer<IPointerDownHandler>(path[0], path[0].transform.position, ExecuteEvents.pointerDownHandler);
        foreach (var letter in path.Skip(1))
        {
            Pointer<IPointerEnterHandler>(letter, letter.transform.position, ExecuteEvents.pointerEnterHandler);
        }
        var last = path[path.Count - 1];
        Pointer<IPointerUpHandler>(last, last.transform.position, ExecuteEvents.pointerUpHandler);
    }

    void Grid(int row, int column, bool horizontal)
    {
        // Row and column are zero-based indexes into GridCellObjects.
        var cell = LevelManager.instance.GridCellObjects[row, column].gameObject;
        if (!Engine.Raycastable(cell))
        {
            throw new Exception("the cell takes no touch now");
        }
        Vector2 start = cell.transform.position;
        Pointer<IPointerDownHandler>(cell, start, ExecuteEvents.pointerDownHandler);
        // The release lands 200 units right of the cell's position, or 200 units below it for a
        // vertical drag, with no move events in between; a cell at (100, 500) releases at (300,
        // 500) or at (100, 300).
        Pointer<IPointerUpHandler>(cell, start + (horizontal ? new Vector2(200, 0) : new Vector2(0, -200)), ExecuteEvents.pointerUpHandler);
    }

    void Call(string target, string[] args)
    {
        // Accepted only in the scene named Tools; in other scenes the game is driven by taps.
        if (Engine.ActiveSceneName != "Tools")
        {
            throw new Exception("call reaches the tools only; in the game, tap");
        }
        // Splits at the last dot, so "A.B.Run" looks up type "A.B" in the assembly that holds
        // GameManager and a method named "Run". A target without a dot makes Substring throw, and
        // the error is printed.
        var dot = target.LastIndexOf('.');
        var type = typeof(GameManager).Assembly.GetType(target.Substring(0, dot)) ?? throw new Exception("no type " + target.Substring(0, dot));
        // The first object of that type found in the scene supplies the instance, and the lookup
        // must succeed even when the method is static.
        var component = UnityEngine.Object.FindObjectOfType(type) as MonoBehaviour ?? throw new Exception("no " + type.Name + " in the scene");
        // Overloads are told apart only by their parameter count; among overloads with the same
        // count, the first one GetMethods returns is used.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length)
            ?? throw new Exception("no public " + target + " with " + args.Length + " arguments");
        // Enum parameters take a member name, and other parameters go through Convert.ChangeType
        // with the invariant culture; for parameters (int, bool), the words "3 true" become 3 and
        // true.
        var values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        var result = method.Invoke(method.IsStatic ? null : component, values);
        // A returned IEnumerator is started as a coroutine on the found component instead of
        // printed; other non-void results are written out, and void methods print nothing.
        if (result is IEnumerator routine)
        {
            component.StartCoroutine(routine);
        }
        else if (method.ReturnType != typeof(void))
        {
            output.WriteLine(result);
        }
    }

    /// <summary>
    /// Treats an object as hidden when it or any ancestor has an x or y scale of zero, which is how
    /// several panels in the scene are collapsed; the active state is not checked here.
    /// </summary>
    static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if (t.localScale.x == 0 || t.localScale.y == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The top screen is the last active entry in Scenes.Screens, and everything under the screens
    /// listed before it counts as covered. If no screen is active, top is null and every screen
    /// counts as covered. Objects outside all screens are never covered.
    /// </summary>
    static Func<GameObject, bool> Shown()
    {
        var top = Scenes.Screens.LastOrDefault(o => o != null && o.activeInHierarchy);
        var covered = Scenes.Screens.TakeWhile(o => o != top).Where(o => o != null).Select(o => o.transform).ToList();
        return o => Visible(o.transform) && !covered.Any(c => o.transform.IsChildOf(c));
    }

    /// <summary>
    /// Prints a grid only when it is active, visible and directly holds at least one cell. Each
    /// cell prints its letter, a space when it is missing, or hidden when its Text is disabled; a
    /// row of A, a hidden cell and an empty cell prints "  A _" after trimming.
    /// </summary>
    static void AppendGrid(StringBuilder s, Transform grid, Component[,] cells, string hidden)
    {
        if (cells == null || !grid.gameObject.activeInHierarchy || !Visible(grid) || !cells.Cast<Component>().Any(c => c != null && c.transform.parent == grid))
        {
            return;
        }
        s.AppendLine("grid:");
        for (int row = 0; row < cells.GetLength(0); row++)
        {
            var line = new StringBuilder();
            for (int column = 0; column < cells.GetLength(1); column++)
            {
                var cell = cells[row, column];
                // A cell counts only while it sits directly under this grid and is visible, and
                // GetComponentInChildren also finds a Text on the cell itself.
                var text = cell == null || cell.transform.parent != grid || !Visible(cell.transform) ? null : cell.GetComponentInChildren<Text>();
                line.Append(text == null ? " " : text.enabled ? text.text : hidden).Append(' ');
            }
            s.AppendLine("  " + line.ToString().TrimEnd());
        }
    }

    /// <summary>
    /// Writes its sections in a fixed order. The panels and buttons lines always appear, even when
    /// empty, and most other sections appear only when they have something to show.
    /// </summary>
    public string Show()
    {
        var s = new StringBuilder();
        if (GameManager.instance != null)
        {
            s.AppendLine("screen: " + GameManager.instance.ActiveScreen);
        }
        var shown = Shown();
        var active = Active().Where(shown).ToList();
        s.AppendLine("panels: " + string.Join(", ", active.Where(o => o.name.EndsWith("Panel")).Select(o => o.name)));
        var game = LevelManager.instance;
        var creator = UnityEngine.Object.FindObjectOfType<LevelCreatorUI>();
        var letters = LetterContainer();
        // Texts under the play grid, the creator grid or the letter circle are left out of the
        // text list, because those parts get their own sections.
        var apart = new[] { game == null ? null : game.glg.transform, creator == null ? null : creator.glg.transform, letters }.Where(t => t != null).ToList();
        Text previous = null;
        foreach (var text in active.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled && t.text != string.Empty && !apart.Any(a => t.transform.IsChildOf(a))))
        {
            // Consecutive Texts with the same name and parent are merged onto one line: the
            // newline is removed and the next text follows after a space, so two Texts named Line
            // holding "A" and "B" print as "  Line: A B".
            if (previous != null && previous.name == text.name && previous.transform.parent == text.transform.parent)
            {
                s.Length -= Environment.NewLine.Length;
                s.AppendLine(" " + text.text);
            }
            else
            {
                // A Text named just "Text" is labelled with its parent's name, such as
                // "RateButton/Text: ..."; newlines inside the text become spaces.
                s.AppendLine("  " + (text.name == "Text" ? text.transform.parent.name + "/" : string.Empty) + text.name + ": " + text.text.Replace("\n", " "));
            }
            previous = text;
        }
        // Only the play grid goes through the screen filter; the creator grid relies on
        // AppendGrid's own checks.
        if (game != null && shown(game.glg.gameObject))
        {
            AppendGrid(s, game.glg.transform, game.GridCellObjects, "_");
        }
        if (creator != null)
        {
            // The creator stores GameObjects, so they are turned into Transforms to share
            // AppendGrid.
            AppendGrid(s, creator.glg.transform, creator.GridCellObjects == null ? null : ToComponents(creator.GridCellObjects), ".");
        }
        if (letters != null && shown(letters.gameObject) && letters.gameObject.activeInHierarchy)
        {
            s.AppendLine("letters: " + string.Join(" ", letters.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.GetComponent<Text>().text)));
        }
        // Buttons sharing a name collapse into one entry with a count, so three buttons named Cell
        // print as "Cell x3".
        var buttons = active.Where(o => o.GetComponent<Button>() != null).GroupBy(o => o.name).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
        s.AppendLine("buttons: " + string.Join(", ", buttons));
        if (Engine.GuiTexts.Count > 0)
        {
            s.AppendLine("gui: " + string.Join(" | ", Engine.GuiTexts));
        }
        foreach (var notification in NotificationManager.Scheduled)
        {
            // The delay is cut to whole hours, so a 36.9-hour delay prints as "in 36h".
            s.AppendLine("notification in " + (int)notification.Delay.TotalHours + "h: " + notification.Message);
        }
        if (Social.ShownLeaderboard != null)
        {
            s.AppendLine("leaderboard: " + Social.ShownLeaderboard.Replace("\n", " | "));
        }
        if (Application.OpenedUrls.Count > 0)
        {
            s.AppendLine("opened: " + string.Join(", ", Application.OpenedUrls));
        }
        return s.ToString();
    }

    /// <summary>
    /// Copies the array cell by cell, keeping the nulls and using each object's Transform as its
    /// Component.
    /// </summary>
    static Component[,] ToComponents(GameObject[,] objects)
    {
        var cells = new Component[objects.GetLength(0), objects.GetLength(1)];
        for (int row = 0; row < objects.GetLength(0); row++)
        {
            for (int column = 0; column < objects.GetLength(1); column++)
            {
                cells[row, column] = objects[row, column] == null ? null : objects[row, column].transform;
            }
        }
        return cells;
    }
}
