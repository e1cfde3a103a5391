// The example's host: does Unity's part and no more. It builds the scenes in code (Scenes/),
// steps frames on simulated time, turns typed commands into the taps, held buttons and keys
// that the scenes wire to the game's handlers, and reports what the screen then shows.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
    /// <summary>One frame of simulated time.</summary>
    public const float Frame = 1f / 60f;

    readonly Dictionary<string, (string usage, Action<string[]> run)> commands = new Dictionary<string, (string, Action<string[]>)>();
    readonly List<string> logLines = new List<string>();
    readonly List<string> printed = new List<string>();
    readonly List<string> fades = new List<string>();
    bool black;
    Dictionary<string, string> labels = new Dictionary<string, string>();
    Dictionary<string, bool> panels = new Dictionary<string, bool>();
    Dictionary<string, int> gauges = new Dictionary<string, int>();
    readonly Dictionary<Animator, int> triggersSeen = new Dictionary<Animator, int>();
    string sceneList = "";
    static Action<string> logged;

    /// <summary>Starts the game: builds the assets and scenes, loads the boot scene (or the scene named, on its own) and lets it settle.</summary>
    public Host(string firstScene = BootSceneBuilder.Name)
    {
        EngineHost.Reset();
        // One game runs at a time: the last launch's log listener goes with it.
        Debug.Logged -= logged;
        logged = logLines.Add;
        Debug.Logged += logged;
        GameAssets.Build();
        BootSceneBuilder.Register(this);
        GarageSceneBuilder.Register(this);
        LevelSceneBuilder.Register(this);
        QuestAssets.Register(this);
        WorldParts.Register(this);
        Command("wait", "wait <seconds>", a => Run(Seconds(a)));
        Command("quit", "quit", a => Key(KeyCode.Escape));
        EngineHost.LoadFirstScene(firstScene);
        Settle();
    }

    /// <summary>True once the game has asked to quit.</summary>
    public bool Quit => EngineHost.QuitRequested;

    /// <summary>Adds a command; a scene's Register calls it.</summary>
    public void Command(string name, string usage, Action<string[]> run) => commands[name] = (usage, run);

    /// <summary>Runs one typed line and returns what the screen then shows.</summary>
    public List<string> Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var output = new List<string>();
        if (words.Length == 0)
        {
            return output;
        }
        if (!commands.TryGetValue(words[0], out var command))
        {
            output.Add($"unknown command '{words[0]}'; commands: {string.Join(", ", commands.Keys)}");
            return output;
        }
        try
        {
            command.run(words.Skip(1).ToArray());
        }
        catch (UsageException e)
        {
            output.Add($"{e.Message}; usage: {command.usage}");
            return output;
        }
        Settle();
        output.AddRange(Changes());
        output.AddRange(printed);
        printed.Clear();
        return output;
    }

    /// <summary>A line a command prints itself, e.g. what the camera shows of the world.</summary>
    public void Print(string line) => printed.Add(line);

    /// <summary>Runs frames for the given game time.</summary>
    public void Run(float seconds)
    {
        for (float t = 0; t < seconds && !EngineHost.QuitRequested; t += Frame)
        {
            Step();
        }
    }

    /// <summary>The boot scene's fader, or null when there is no SceneController (DevGrades).</summary>
    static CanvasGroup Fader => SceneController.Instance != null ? SceneController.Instance.FaderCanvasGroup : null;

    /// <summary>Steps one frame, noting when the fader's screen turns black and when it clears.</summary>
    void Step()
    {
        EngineHost.Step(Frame);
        var fader = Fader;
        if (fader != null && Mathf.Approximately(fader.alpha, black ? 0 : 1))
        {
            black = !black;
            fades.Add($"fade: {(black ? "black" : "clear")}");
        }
    }

    /// <summary>Runs a few frames, then on while a scene fade is running.</summary>
    public void Settle()
    {
        Run(0.25f);
        var fader = Fader;
        for (float t = 0; fader != null && fader.blocksRaycasts && t < 20 && !EngineHost.QuitRequested; t += Frame)
        {
            Step();
        }
    }

    /// <summary>Presses a key for one frame.</summary>
    public void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        Step();
        Input.SetKey(key, false);
    }

    /// <summary>Taps the button of that name on screen, as a player would; fails when none is there.</summary>
    public void Tap(string buttonName) => Tap(Shown(buttonName), $"no '{buttonName}' button to tap here");

    /// <summary>Taps a button, as a finger would; fails when it is not on screen or takes no taps.</summary>
    public static void Tap(Button button, string whenNot = "that button is not on screen")
    {
        if (button == null || !TakesTaps(button))
        {
            throw new UsageException(whenNot);
        }
        button.onClick.Invoke();
    }

    /// <summary>The button of that name that is on screen and takes taps, or null.</summary>
    public static Button Shown(string buttonName) => Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == buttonName && TakesTaps(b));

    /// <summary>Active, interactable, and under no canvas group that blocks taps.</summary>
    static bool TakesTaps(Button button) => button.gameObject.activeInHierarchy && button.interactable && Interactable(button.transform);

    static bool Interactable(Transform t) => t == null || (t.GetComponent<CanvasGroup>() == null || t.GetComponent<CanvasGroup>().interactable) && Interactable(t.parent);

    /// <summary>The active component of that type on a GameObject of that name, or null.</summary>
    public static T Find<T>(string objectName) where T : Component =>
        Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == objectName);

    /// <summary>The seconds a command names, e.g. "gas 3".</summary>
    public static float Seconds(string[] args)
    {
        if (args.Length != 1 || !float.TryParse(args[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s) || s < 0 || s > 600)
        {
            throw new UsageException("give a number of seconds");
        }
        return s;
    }

    /// <summary>The enum member a command names, e.g. "upgrade Engine".</summary>
    public static T Member<T>(string[] args) where T : struct, Enum
    {
        if (args.Length != 1 || !Enum.TryParse<T>(args[0], true, out var value) || !Enum.IsDefined(value))
        {
            throw new UsageException($"give one of {string.Join(", ", Enum.GetNames<T>())}");
        }
        return value;
    }

    /// <summary>The fades, the scenes loaded, the labels whose text changed, the gauges that moved, the panels opened or closed, and the log lines since last time.</summary>
    public List<string> Changes()
    {
        var output = new List<string>(fades);
        fades.Clear();
        var scenes = string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
        if (scenes != sceneList)
        {
            output.Add($"scenes: {scenes}");
            sceneList = scenes;
        }
        var nowPanels = new Dictionary<string, bool>();
        foreach (var t in Object.FindObjectsOfType<RectTransform>(true))
        {
            if (t.name.EndsWith("Panel") || t.name.EndsWith("Dialog"))
            {
                // A panel shown and hidden through its CanvasGroup (UIManager's) is closed while transparent.
                nowPanels[Path(t)] = t.gameObject.activeInHierarchy && (t.GetComponent<CanvasGroup>() == null || t.GetComponent<CanvasGroup>().alpha > 0);
            }
        }
        foreach (var p in nowPanels)
        {
            panels.TryGetValue(p.Key, out var was);
            if (p.Value != was)
            {
                output.Add($"{(p.Value ? "opened" : "closed")} {p.Key}");
            }
        }
        panels = nowPanels;
        var nowLabels = new Dictionary<string, string>();
        foreach (var text in Object.FindObjectsOfType<Text>())
        {
            nowLabels[Path(text.transform)] = text.text;
        }
        foreach (var text in Object.FindObjectsOfType<TextMeshProUGUI>())
        {
            nowLabels[Path(text.transform)] = text.text;
        }
        foreach (var l in nowLabels)
        {
            if (!labels.TryGetValue(l.Key, out var was) || was != l.Value)
            {
                output.Add($"{l.Key}: {l.Value}");
            }
        }
        labels = nowLabels;
        // A filled image (a gauge) whose fill crossed a tenth, in tenths rounded up.
        var nowGauges = new Dictionary<string, int>();
        foreach (var image in Object.FindObjectsOfType<Image>())
        {
            nowGauges[Path(image.transform)] = (int)Math.Ceiling(image.fillAmount * 10) * 10;
        }
        output.AddRange(nowGauges.Where(g => gauges.TryGetValue(g.Key, out var was) && was != g.Value).Select(g => $"{g.Key}: {g.Value}%"));
        gauges = nowGauges;
        // Animations started: an Animator's triggers fired since last time (a shake, a car driving in).
        foreach (var animator in Object.FindObjectsOfType<Animator>())
        {
            triggersSeen.TryGetValue(animator, out var seen);
            output.AddRange(animator.FiredTriggers.Skip(seen).Select(t => $"animation: {Path(animator.transform)} {t}"));
            triggersSeen[animator] = animator.FiredTriggers.Count;
        }
        output.AddRange(logLines.Select(l => $"log: {l}"));
        logLines.Clear();
        return output;
    }

    static string Path(Transform t) => t.parent == null ? t.name : $"{Path(t.parent)}/{t.name}";
}

/// <summary>A command typed wrongly: it changes nothing and says so.</summary>
public class UsageException : Exception
{
    public UsageException(string message) : base(message)
    {
    }
}
