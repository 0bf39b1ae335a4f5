// The host's part of the example: what Unity would do with scene files, prefabs and the device.
// Builds each scene in code (the *Scene.cs files), runs frames and feeds input read from a script.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Writer for every line the run prints. Step, Loaded and State all write here.
    /// </summary>
    static TextWriter output;
    /// <summary>
    /// Last printed value per Text component. Step compares against it so that only changes are
    /// printed.
    /// </summary>
    static readonly Dictionary<Text, string> texts = new Dictionary<Text, string>();

    public static int Main(string[] args)
    {
        // Invariant culture makes float parsing and printing use '.' on every machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The FOX_DATA environment variable overrides the default ./data folder.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("FOX_DATA") ?? Path.GetFullPath("data");
        Application.streamingAssetsPath = Path.GetFullPath(Path.Combine("src", "StreamingAssets"));
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: level FILE | room | menu [SERVER] | editor SLOT | grid [mapa]");
            // Exit code 2 on missing arguments; a finished run returns 0.
            return 2;
        }
        Run(args, Console.In, Console.Out);
        return 0;
    }

    /// <summary>
    /// Starts the scene the arguments name, runs the script and prints what changes.
    /// </summary>
    public static void Run(string[] args, TextReader script, TextWriter writer)
    {
        output = writer;
        // Run clears the printed texts and host errors, so repeated calls in one process start
        // from the same state.
        texts.Clear();
        Host.errors.Clear();
        Host.RegisterScene(1, MenuScene.Build);
        Host.RegisterScene(2, RoomScene.Build);
        Host.RegisterScene(3, LevelScene.Build);
        Host.RegisterScene(4, EditorScene.Build);
        Host.RegisterScene(5, GridScene.Build);
        // Removing before adding keeps Loaded subscribed exactly once over repeated runs.
        Host.SceneLoaded -= Loaded;
        Host.SceneLoaded += Loaded;
        switch (args[0])
        {
            case "level":
                // Overwrites any earlier level.txt in the data folder.
                File.Copy(args[1], Path.Combine(Application.persistentDataPath, "level.txt"), true);
                Info.sciezkaGra = Path.Combine(Application.persistentDataPath, "level.txt");
                Info.kampania = Info.edytor = false;
                Info.achievement = new bool[6];
                Info.scena = 1;
                Silnik.ScenaLadowanie(3);
                break;
            case "room":
                // Entered from the main menu, as a player does.
                Silnik.ScenaLadowanie(1);
                // One frame first, so the menu scene exists before Find looks up its MenuGlowne.
                Step();
                Find("MenuGlowne").SendMessage("Kampania");
                break;
            case "menu":
                MenuScene.server = args.Length > 1 ? args[1] : null;
                Silnik.ScenaLadowanie(1);
                break;
            case "editor":
                // Entered from the main menu, as a player does.
                Silnik.ScenaLadowanie(1);
                Step();
                Find("MenuGlowne").SendMessage("Edytor", int.Parse(args[1]));
                break;
            case "grid":
                GridScene.mapa = args.Length > 1 && args[1] == "mapa";
                Silnik.ScenaLadowanie(5);
                break;
        }
        Step();
        string line;
        while ((line = script.ReadLine()) != null)
        {
            int comment = line.IndexOf('#');
            // '#' starts a comment. A null separator splits on any whitespace, and empty lines are
            // skipped.
            string[] word = (comment >= 0 ? line.Remove(comment) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (word.Length > 0) Command(word);
        }
        // Touches are cleared before the final state line is printed.
        Input.SetTouches();
        State();
    }

    static void Command(string[] word)
    {
        switch (word[0])
        {
            case "wait":
                Steps(int.Parse(word[1]));
                break;
            case "hold":
                // The words between the command and the frame count are key names, e.g. "hold
                // LeftArrow Space 30" holds both keys for 30 frames and then releases them.
                KeyCode[] keys = word.Skip(1).Take(word.Length - 2).Select(k => Enum.Parse<KeyCode>(k)).ToArray();
                foreach (KeyCode key in keys) Input.SetKey(key, true);
                Steps(int.Parse(word[word.Length - 1]));
                foreach (KeyCode key in keys) Input.SetKey(key, false);
                break;
            case "tap":
                Tap(new Vector2(Number(word[1]), Number(word[2])));
                break;
            case "touch":
                Vector2 from = new Vector2(Number(word[1]), Number(word[2]));
                // Format is "touch x y frames [x2 y2]": word[3] is always the frame count. The
                // target is read only when six or more words are given; otherwise the touch stays
                // in place.
                Vector2 to = word.Length > 5 ? new Vector2(Number(word[4]), Number(word[5])) : from;
                Drag(from, to, int.Parse(word[3]));
                break;
            case "tapworld":
                Tap(Camera.main.WorldToScreenPoint(new Vector3(Number(word[1]), Number(word[2]))));
                break;
            case "tapui":
                Tap(ScreenPoint(GameObject.Find(word[1])));
                break;
            case "call":
                string[] name = word[1].Split('.');
                // The first live MonoBehaviour whose type name matches. The method gets at most
                // one argument, converted from word[2].
                Component target = Find(name[0]);
                MethodInfo method = target.GetType().GetMethod(name[1]);
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = parameters.Length == 0 ? null : new[] { Convert.ChangeType(word[2], parameters[0].ParameterType, CultureInfo.InvariantCulture) };
                method.Invoke(target, values);
                break;
            case "type":
                string[] field = word[1].Split('.');
                Component owner = Find(field[0]);
                Text text = (Text)owner.GetType().GetField(field[1]).GetValue(owner);
                // The remaining words are rejoined with single spaces.
                text.text = string.Join(" ", word.Skip(2));
                break;
            case "until":
                // Frames until the field reads the value, such as a server's answer (MenuGlowne.blokada False); the object may go with its scene.
                string[] watched = word[1].Split('.');
                Component source = Find(watched[0]);
                FieldInfo flag = source.GetType().GetField(watched[1]);
                // Values compare as invariant strings, so a bool is written False or True. The
                // loop gives up after 36000 frames.
                for (int frame = 0; frame < 36000 && Convert.ToString(flag.GetValue(source), CultureInfo.InvariantCulture) != word[2]; frame++) Step();
                break;
            case "print":
                State();
                break;
            default:
                throw new ArgumentException("unknown step: " + word[0]);
        }
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    static Component Find(string type)
    {
        // First throws when no live object of that type exists.
        return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(c => c.GetType().Name == type);
    }

    /// <summary>
    /// A UI object is seen by the camera that is not the main one, anything else by the main camera.
    /// </summary>
    static Vector2 ScreenPoint(GameObject target)
    {
        // A camera other than the main one is chosen only for layer 5 (UI) objects; anything else
        // falls back to the main camera.
        Camera camera = Camera.allCameras.FirstOrDefault(c => c != Camera.main && target.layer == 5) ?? Camera.main;
        Collider collider = target.GetComponent<Collider>();
        // A 3D collider's bounds centre is preferred over the pivot.
        return camera.WorldToScreenPoint(collider ? collider.bounds.center : target.transform.position);
    }

    static void Tap(Vector2 point)
    {
        // A tap is two frames, Began and then Ended at the same point. The touches are then
        // cleared.
        Input.SetTouches(new Touch { position = point, phase = TouchPhase.Began, deltaTime = 1f / 60 });
        Step();
        Input.SetTouches(new Touch { position = point, phase = TouchPhase.Ended, deltaTime = 1f / 60 });
        Step();
        Input.SetTouches();
    }

    static void Drag(Vector2 from, Vector2 to, int frames)
    {
        Vector2 last = from;
        for (int i = 0; i < frames; i++)
        {
            // Worked example with 3 frames from (0,0) to (10,0): points at 0, 5 and 10, with
            // phases Began, Moved, Ended. With 1 frame only Began is sent before the touches are
            // cleared.
            Vector2 point = frames > 1 ? Vector2.Lerp(from, to, (float)i / (frames - 1)) : from;
            // Stationary only when the interpolated point has not moved, e.g. when from equals to.
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : point == last ? TouchPhase.Stationary : TouchPhase.Moved;
            Input.SetTouches(new Touch { position = point, deltaPosition = point - last, phase = phase, deltaTime = 1f / 60 });
            last = point;
            Step();
        }
        Input.SetTouches();
    }

    static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++) Step();
    }

    static void Step()
    {
        Host.Frame();
        // Only the base exception's message is printed.
        foreach (Exception error in Host.errors) output.WriteLine("error " + error.GetBaseException().Message);
        Host.errors.Clear();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Inactive texts are skipped and their stored value is kept. A text changed while
            // hidden prints once it is active again. Null counts as empty.
            if (!text.gameObject.activeInHierarchy || (texts.TryGetValue(text, out string old) ? old : "") == (text.text ?? "")) continue;
            texts[text] = text.text;
            output.WriteLine("text " + text.name + ": " + text.text);
        }
    }

    static void Loaded(int scene)
    {
        output.WriteLine("scene " + scene);
    }

    static void State()
    {
        Player player = UnityEngine.Object.FindObjectOfType<Player>();
        // "-" when no player exists. Crates read 0 when there is no map.
        string position = player ? ((Vector2)player.GetPosition()).ToString() : "-";
        int crates = Info.map ? Info.map.CratesAmount() : 0;
        AudioSource music = UnityEngine.Object.FindObjectsOfType<AudioSource>().FirstOrDefault(source => source.name == "Muzyka");
        Light light = UnityEngine.Object.FindObjectOfType<Light>();
        // Music shows "-" unless an AudioSource named Muzyka is playing. Muted and paused are
        // appended.
        output.WriteLine("state scene " + Info.scena + " player " + position + " lives " + Info.state[0] + " coins " + Info.state[1]
            + " mice " + Mouse.number + " crates " + crates + " lost " + Info.Lost + " pause " + Info.Pause
            + " music " + (music && music.isPlaying ? music.clip.name + (music.mute ? " muted" : "") + (AudioListener.pause ? " paused" : "") : "-") + " shadows " + (light ? light.shadows.ToString() : "-"));
    }
}
