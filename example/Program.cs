/*
 * Plays the game from a console: it registers the scene builders and loads the start menu. It then
 * reads one command a line and advances the engine by fixed 1/60-second frames after each command.
 * Run parses a command and runs its frames. Find, Tree and Path locate active objects by name or
 * path, Call invokes component methods by reflection, and Show prints what is on screen. All game
 * state lives in the engine's static Host, SceneManager and Time, so each command sees the results
 * of the ones before it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game on the engine stand-in and plays it from commands on standard input, one a line,
/// at 60 frames per second of real time. One frame runs after each command.
/// </summary>
public static class Program
{
    public const float FrameStep = 1f / 60f;

    public static void Main()
    {
        Scenes.Register();
        // LoadScene only records the request. The frame run next loads StartMenu before any Start
        // or Update, so the menu exists before the first command is read.
        SceneManager.LoadScene("StartMenu");
        Host.RunFrame(FrameStep);
        Console.WriteLine("Commands: click NAME, key NAME, mouse X Y, wait SECONDS, call OBJECT COMPONENT.METHOD [ARGS], scene NAME, show, quit");
        string line;
        // The loop ends at the end of input, on a quit command, or once game code has called
        // Application.Quit.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Run(line)) return;
            }
            catch (Exception e)
            {
                // Reflection calls arrive wrapped, so the inner exception's message is shown. A
                // failing command, such as one missing its argument, runs no frames, and the loop
                // goes on.
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
        }
        if (Host.QuitRequested) Console.WriteLine("The game has quit.");
    }

    /// <summary>
    /// Runs one command and the frames after it; false for quit.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        int frames = 1;
        switch (words[0])
        {
            case "click":
                Button button = Find(words[1]).GetComponent<Button>() ?? throw new ArgumentException(words[1] + " is not a button");
                if (button.interactable) button.onClick.Invoke();
                else Console.WriteLine(words[1] + " is not interactable");
                break;
            case "key":
                // The key is queued and counts as pressed only during the single frame that
                // follows. Key names match case-insensitively.
                Host.PressKey(Enum.Parse<Key>(words[1], true));
                break;
            case "mouse":
                Host.SetMouse(Number(words[1]), Number(words[2]));
                break;
            case "wait":
                // Seconds become whole frames: wait 0.5 gives 0.5 / (1/60) = 30 frames, and wait
                // 0.001 rounds to 0, which is raised to 1.
                frames = Math.Max(1, (int)Math.Round(Number(words[1]) / FrameStep));
                break;
            case "call":
                Call(Find(words[1]), words[2], words.Skip(3).ToArray());
                break;
            case "scene":
                SceneManager.LoadScene(words[1]);
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        for (int i = 0; i < frames; i++) Host.RunFrame(FrameStep);
        return true;
    }

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(
        Enumerable.Range(0, go.transform.childCount).SelectMany(i => Tree(go.transform.GetChild(i).gameObject)));

    /// <summary>
    /// Joins names from the root down, for example Canvas/MainPanel/StartButton. Find accepts
    /// either a bare name, taking the first match in root and depth-first order, or a full path to
    /// single out one of several objects with the same name.
    /// </summary>
    private static string Path(GameObject go) =>
        go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

    /// <summary>
    /// The first active object with the name or path.
    /// </summary>
    private static GameObject Find(string name) =>
        Host.Roots.SelectMany(Tree).FirstOrDefault(g => g.activeInHierarchy && (g.name == name || Path(g) == name))
        ?? throw new ArgumentException("no active object " + name);

    /// <summary>
    /// Calls a public method of a component, as a Unity event does, with int, float, bool, string or
    /// enum arguments; optional parameters may be left out.
    /// </summary>
    private static void Call(GameObject target, string member, string[] args)
    {
        string[] parts = member.Split('.');
        Component component = target.GetComponent(parts[0]) ?? throw new ArgumentException(target.name + " has no " + parts[0]);
        // Takes the first public method with that name whose required-parameter count is at most
        // the number of arguments given and whose total count is at least that number, so
        // overloads are told apart by argument count alone.
        MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] &&
            m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length)
            ?? throw new ArgumentException($"{parts[0]} has no {parts[1]} taking {args.Length} arguments");
        // Left-out trailing parameters take their declared defaults. Enum values parse
        // case-insensitively and the rest go through Convert with the invariant culture, so 0.5
        // becomes a float and true a bool.
        object[] values = method.GetParameters().Select((p, i) => i >= args.Length ? p.DefaultValue
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i], true)
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        method.Invoke(component, values);
    }

    /// <summary>
    /// Prints every active object that holds an image, a text, a button or a camera, then the time
    /// scale.
    /// </summary>
    private static void Show()
    {
        foreach (GameObject go in Host.Roots.SelectMany(Tree).Where(g => g.activeInHierarchy))
        {
            Image image = go.GetComponent<Image>();
            TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
            Button button = go.GetComponent<Button>();
            Camera camera = go.GetComponent<Camera>();
            if (image == null && text == null && button == null && camera == null) continue;

            var line = new StringBuilder(Path(go));
            if (button != null) line.Append(button.interactable ? " [button]" : " [button, not interactable]");
            if (image != null) line.Append(" sprite=" + image.sprite);
            if (text != null) line.Append($" text=\"{text.text}\"");
            Graphic graphic = image != null ? image : text;
            // Alpha is printed only when it is below 1. An object with both an image and a text
            // reports the image's colour.
            if (graphic != null && graphic.color.a < 1f) line.Append($" alpha={graphic.color.a:0.##}");
            if (camera != null) line.Append($" fieldOfView={camera.fieldOfView:0.##}");
            if (go.transform is RectTransform rect)
            {
                // Position and size are printed only when they differ from zero and from the 100
                // by 100 size that Scenes.Img defaults to.
                if (rect.anchoredPosition != Vector2.zero) line.Append(" pos=" + rect.anchoredPosition);
                if (rect.sizeDelta != new Vector2(100f, 100f)) line.Append(" size=" + rect.sizeDelta);
            }
            if (go.transform.localScale != Vector3.one) line.Append(" scale=" + go.transform.localScale);
            Console.WriteLine(line);
        }
        Console.WriteLine($"timeScale={Time.timeScale:0.##}");
    }
}
