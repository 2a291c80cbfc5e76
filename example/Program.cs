// The start: does the Unity player's part. It builds the app's scene, runs frames, and turns typed
// commands (click, gui, type, wait, show), one a line, into taps.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each simulated frame advances Time.time by this many seconds, and wait turns seconds into
    /// frames with it, so one second is 50 frames.
    /// </summary>
    public const float FrameTime = 0.02f;

    public static void Main(string[] args)
    {
        // With no argument, the saved state lives in a folder named save, relative to the working
        // directory.
        Start(args.Length > 0 ? args[0] : "save");
        string line;
        while ((line = Console.ReadLine()) != null) Execute(line);
    }

    /// <summary>Starts the app with its saved state in that folder: builds the scene, runs a frame.</summary>
    public static void Start(string dataPath)
    {
        Player.Reset();
        Directory.CreateDirectory(dataPath);
        // PlayerPrefs reads and writes playerprefs.json in this folder and reloads it whenever
        // this value changes, so setting it here chooses the saved state.
        Application.persistentDataPath = System.IO.Path.GetFullPath(dataPath);
        Scene.Build();
        // The first frame runs each active script's Start, in the order the scripts were added.
        Player.Frame(FrameTime);
    }

    public static void Execute(string line)
    {
        // Splitting into at most two parts keeps the spaces inside the argument, so click and show
        // can take paths whose names contain spaces.
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "click":
                var button = Scene.Find(rest)?.GetComponent<Button>();
                if (button == null || !Player.Tap(button)) Console.WriteLine("no button to tap at " + rest);
                break;
            case "gui":
                // The press is only recorded here; the frame that follows runs OnGUI, where the
                // GUI.Button with this label returns true.
                Player.PressGUI(rest);
                Player.Frame(FrameTime);
                break;
            case "type":
                var parts = rest.Split(' ', 2);
                var go = Scene.Find(parts[0]);
                var text = parts.Length > 1 ? parts[1] : string.Empty;
                // An InputField is preferred over a Text on the same object, and a plain label can
                // be typed into as well.
                if (go?.GetComponent<InputField>() is InputField input) input.text = text;
                else if (go?.GetComponent<Text>() is Text label) label.text = text;
                else Console.WriteLine("no input at " + parts[0]);
                break;
            case "wait":
                // Seconds become whole frames, so wait 1 gives 1 / 0.02 = 50 frames.
                var frames = Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime);
                for (var i = 0; i < frames; i++) Player.Frame(FrameTime);
                break;
            case "show":
                var root = Scene.Find(rest);
                // With no path, every root is printed; a path that matches nothing prints no tree.
                foreach (var r in rest.Length == 0 ? Player.roots.ToArray() : root != null ? new[] { root } : new GameObject[0]) Show(r.transform, 0);
                if (rest.Length == 0) foreach (var label in Player.guiButtons) Console.WriteLine("gui button: " + label);
                break;
            case "":
                break;
            default:
                Console.WriteLine("commands: click PATH, gui LABEL, type PATH TEXT, wait SECONDS, show [PATH]");
                break;
        }
    }

    static void Show(Transform t, int depth)
    {
        var line = new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)");
        foreach (var c in t.gameObject.GetComponents<Component>())
        {
            // The first matching arm wins. In these stubs, Text, Button, Image, Animator and
            // AudioSource derive from Behaviour rather than MonoBehaviour, so the MonoBehaviour
            // arm names only the app's scripts, and a Transform adds nothing.
            line += c switch
            {
                Text x => " \"" + x.text + "\"",
                InputField x => " [input \"" + x.text + "\"]",
                Image x => " [sprite " + x.sprite + "]",
                Animator x => " [animator " + x.state + "@" + x.normalizedTime.ToString("0.##", CultureInfo.InvariantCulture) + "]",
                AudioSource x => " [audio " + x.clip + (x.isPlaying ? " playing" : "") + (x.mute ? " muted" : "") + "]",
                Button x => x.interactable ? " [button]" : " [button, not interactable]",
                MonoBehaviour x => " <" + x.GetType().Name + ">",
                _ => "",
            };
        }
        Console.WriteLine(line);
        foreach (Transform child in t) Show(child, depth + 1);
    }
}
