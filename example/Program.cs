// The host program: boots the game on the stand-in engine and plays a script of inputs read from
// standard input or from the file given as the argument (the format is in README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Game seconds from Time.time with two decimals and a dot in any culture, e.g. 1.5 prints as
    /// "1.50"; it stamps every line the host prints.
    /// </summary>
    static string Now => Time.time.ToString("0.00", CultureInfo.InvariantCulture);

    public static int Main(string[] args)
    {
        // Invariant culture for the whole run, so the script's number parses and every printed
        // Vector3 or Color use a dot as the decimal sign.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        TextReader script = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        // The hooks go in through Boot's setup, which runs after the builders are registered and
        // before Global is loaded.
        Scenes.Boot(() =>
        {
            Engine.SceneChanged += (name, loaded) => Console.WriteLine($"{Now} scene {name} {(loaded ? "loaded" : "unloaded")}");
            Engine.TextChanged += text =>
            {
                // Text on an inactive object, or on one under an inactive parent, is not printed.
                if (text.gameObject.activeInHierarchy) { Console.WriteLine($"{Now} {text.name}: {text.text}"); }
            };
        });
        Play(script);
        // Exit code 1 when the engine has recorded any error during the run.
        return Engine.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>
    /// Runs the script's lines until its end or until the game quits.
    /// </summary>
    public static void Play(TextReader script)
    {
        // Once the game asks to quit, the rest of the script is left unread.
        for (string line; (line = script.ReadLine()) != null && !Engine.QuitRequested;)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) { continue; }
            switch (words[0])
            {
                case "mouse":
                    // World coordinates to screen pixels, the inverse of
                    // Camera.ScreenToWorldPoint: 100 pixels a unit around the camera, screen
                    // centre (800, 450); with the camera at (0, 0), "mouse 1 -2" gives (900, 250).
                    Vector3 camera = Camera.main.transform.position;
                    Input.mousePosition = new Vector3(
                        (float.Parse(words[1]) - camera.x) * 100 + 800, (float.Parse(words[2]) - camera.y) * 100 + 450, 0);
                    break;
                case "platform":
                    Application.platform = Enum.Parse<RuntimePlatform>(words[1]);
                    break;
                case "seed":
                    UnityEngine.Random.InitState(int.Parse(words[1]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    // Any other first word must be a frame count, or int.Parse throws; "30 D
                    // Horizontal=1" holds D and the Horizontal axis at 1 for 30 frames.
                    Run(int.Parse(words[0]), words.Skip(1).ToArray());
                    break;
            }
        }
    }

    /// <summary>
    /// Holds the inputs (KeyCode names, or Name=value pad axes) for the frames, then lets them go.
    /// </summary>
    public static void Run(int frames, params string[] inputs)
    {
        var keys = new List<KeyCode>();
        var axes = new List<string>();
        foreach (string input in inputs)
        {
            // Exactly one = makes a pad axis; anything else is a KeyCode name, matched ignoring
            // case.
            string[] axis = input.Split('=');
            if (axis.Length == 2)
            {
                Input.SetAxis(axis[0], float.Parse(axis[1]));
                axes.Add(axis[0]);
            }
            else { keys.Add(Enum.Parse<KeyCode>(input, true)); }
        }
        // Keys go down before the first step and stay held for every frame of the line.
        keys.ForEach(k => Input.SetKey(k, true));
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.Step();
            if (Engine.QuitRequested) { Console.WriteLine($"{Now} quit"); }
        }
        // Keys and axes are let go afterwards, so inputs last only for their own script line.
        keys.ForEach(k => Input.SetKey(k, false));
        axes.ForEach(a => Input.SetAxis(a, 0));
    }

    /// <summary>
    /// Every active object of the loaded scenes that has an enabled SpriteRenderer or a TextMesh.
    /// </summary>
    static void Show()
    {
        Console.WriteLine($"{Now} screen:");
        // Scenes are walked by the names registered in Engine.Builders, and each scene's roots in
        // turn.
        foreach (string scene in Engine.Builders.Keys)
        {
            foreach (GameObject root in SceneManager.GetSceneByName(scene).GetRootGameObjects())
            {
                Show(root.transform, root.name);
            }
        }
    }

    /// <summary>
    /// Prints one line for t if it shows something, then recurses into its children with slash
    /// paths such as Player/PlayerSprite; an object switched off hides its whole subtree.
    /// </summary>
    static void Show(Transform t, string path)
    {
        if (!t.gameObject.activeSelf) { return; }
        var sprite = t.GetComponent<SpriteRenderer>();
        var text = t.GetComponent<TextMesh>();
        if ((sprite && sprite.enabled) || text)
        {
            string line = $"  {path} ({t.position.x:0.00}, {t.position.y:0.00})";
            if (text) { line += $" \"{text.text}\"" + (text.color != Color.white ? " " + text.color : ""); }
            if (sprite && sprite.enabled)
            {
                line += $" [{(sprite.sprite ? sprite.sprite.name : "")}]";
                if (sprite.color != Color.white) { line += " " + sprite.color; }
                // GetColor reads white when _Color was never set, so only a real tint is printed;
                // reading material also creates the renderer's material if it had none.
                if (sprite.material.GetColor("_Color") != Color.white) { line += " tint " + sprite.material.GetColor("_Color"); }
            }
            Console.WriteLine(line);
        }
        for (int i = 0; i < t.childCount; i++) { Show(t.GetChild(i), path + "/" + t.GetChild(i).name); }
    }
}
