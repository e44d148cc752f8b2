// The start: plays the host's part for the game's scripts. It reads commands, one a line, and
// prints the scene number when it changes and each text on the screen that appears, changes or
// goes away; the stand-in prints each clip as it plays and Debug.Log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Program
{
    /// <summary>
    /// Each Step advances time by one thirtieth of a second, so "wait 1" runs 30 frames.
    /// </summary>
    const float Frame = 1 / 30f;
    /// <summary>
    /// Starts below any build index, so the first Report always prints the scene that Main loaded.
    /// </summary>
    static int shownScene = -1;
    /// <summary>
    /// The texts printed by the last Report, keyed by component. Report compares against it so that
    /// only changes are printed.
    /// </summary>
    static Dictionary<Component, string> shown = new Dictionary<Component, string>();

    public static void Main(string[] args)
    {
        // An integer seed in the first argument makes every Random draw repeatable. A non-integer
        // throws here, before any scene is loaded.
        if (args.Length > 0) Random.InitState(int.Parse(args[0]));
        Scenes.Register();
        Engine.Load(0);
        // One frame runs before the first report, so Awake and Start have already run and set
        // their texts.
        Engine.Step(Frame);
        Report();
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    public static void Run(string line)
    {
        // Everything after # is ignored, and the rest is split on spaces. For example, "wait 0.5 #
        // pause" gives the words wait and 0.5.
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Numbers are parsed with the invariant culture, so a dot is always the decimal mark.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "wait":
                    // The frame count is rounded. "wait 0.5" gives 15 frames, while "wait 0.01"
                    // gives 0.3, which rounds to no frames at all.
                    for (int i = 0; i < Math.Round(Number(1) / Frame); i++) Engine.Step(Frame);
                    break;
                case "touch":
                    // The touch lasts exactly one frame and is then cleared. An unknown phase name
                    // throws ArgumentException, which is caught below.
                    Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(words[1]), position = new Vector2(Number(2), Number(3)) } };
                    Engine.Step(Frame);
                    Input.touches = new Touch[0];
                    break;
                case "press":
                    Press(words[1]);
                    break;
                // Move and gyro take no frame of their own, so scripts see the change on the next
                // Step.
                case "move":
                    Camera.main.transform.position = new Vector3(Number(1), Number(2), Number(3));
                    break;
                case "gyro":
                    Input.gyro.attitude = Quaternion.Euler(Number(1), Number(2), Number(3));
                    break;
                case "look":
                    Look();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Bad numbers, missing words and unknown phases print this instead of ending the run.
            // Other exceptions still end it.
            Console.WriteLine("cannot read: " + line);
        }
        // Runs after every command, even an unknown or unreadable one.
        Report();
    }

    // A UI button: the public method on the active component of that type, then one frame.
    static void Press(string button)
    {
        string[] parts = button.Split('.');
        // FindObjectsOfType yields only objects active in the hierarchy, so a button on a hidden
        // panel is not found. The class name must match exactly.
        MonoBehaviour target = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.enabled && b.GetType().Name == parts[0]);
        // parts[1] is read only once a target is found. A name with no dot then throws
        // IndexOutOfRangeException, which Run catches.
        var method = target?.GetType().GetMethod(parts[1]);
        if (method == null)
        {
            Console.WriteLine("no button: " + button);
            return;
        }
        // The method is invoked with no arguments, so it must take none.
        method.Invoke(target, null);
        Engine.Step(Frame);
    }

    // Each visible object with a Renderer, where it is on the screen and what it shows.
    static void Look()
    {
        foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
        {
            Vector3 p = Camera.main.WorldToScreenPoint(r.transform.position);
            // Skips renderers behind the camera (z at or below 0) and those outside the 1080 by
            // 1920 screen.
            if (p.z <= 0 || p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height) continue;
            Animator animator = r.GetComponentInParent<Animator>();
            ParticleSystem particles = r.GetComponentInParent<ParticleSystem>();
            // Appends " Talking" and " Open" for each of those bools set on the nearest Animator
            // up the hierarchy. For example, a head under a leader whose Animator has Talking set
            // gets " Talking".
            string shows = string.Concat(new[] { "Talking", "Open" }.Where(s => animator && animator.GetBool(s)).Select(s => " " + s));
            if (particles && particles.particleCount > 0) shows += " particles";
            Console.WriteLine($"{r.gameObject.name} at {p.x:0} {p.y:0}{(r.material ? " " + r.material.name : "")}{shows}");
        }
    }

    static void Report()
    {
        if (Engine.scene != shownScene) Console.WriteLine("scene " + (shownScene = Engine.scene));
        var now = new Dictionary<Component, string>();
        // An empty text counts as not shown, so clearing a label prints "(gone)".
        foreach (Text t in Object.FindObjectsOfType<Text>().Where(t => t.text != "")) now[t] = t.text;
        foreach (TextMeshProUGUI t in Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.text != "")) now[t] = t.text;
        foreach (var pair in now.Where(p => !shown.TryGetValue(p.Key, out string was) || was != p.Value))
            Console.WriteLine($"[{pair.Key.gameObject.name}] {pair.Value}");
        // A key is gone when its text was emptied or its object was destroyed or made inactive.
        foreach (Component gone in shown.Keys.Where(k => !now.ContainsKey(k)))
            Console.WriteLine($"[{gone.gameObject.name}] (gone)");
        shown = now;
    }
}
