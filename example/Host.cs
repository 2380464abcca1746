// The host in Unity's place: loads "Menu", reads a command a line from standard input and prints the screen after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public static class Host
{
    public static void Main()
    {
        // The screen's "0.00" and "0.0" formats use the current culture, so this keeps their
        // decimal point a dot whatever the machine's settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Application.Quit saves PlayerPrefs and then raises quitting, so a Quit button ends the
        // process here even while lines are still being read.
        Application.quitting += () => Environment.Exit(0);
        Start();
        Console.WriteLine(Screen());
        // ReadLine gives null at end of input, which ends the loop; each reply, either a screen or
        // a refusal, is printed.
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Do(line));
        Application.Quit();
    }

    public static void Start()
    {
        Scenes.Register();
        // LoadScene only records the name: the first frame builds the scene at its end and runs
        // Awake and Start, and the second frame runs its first Update.
        SceneManager.LoadScene("Menu");
        Engine.Frames(2);
    }

    public static string Do(string line)
    {
        switch (line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            case ["space"]: Press(KeyCode.Space); break;
            case ["escape"]: Press(KeyCode.Escape); break;
            // A name that matches no shown button fails the guard and falls through to the refusal
            // in default.
            case ["click", var name] when On<Button>(name) is Button button: button.onClick(); break;
            // Number rejects negatives and text that is not a number, so only levels from 0 to 1
            // pass; onDrag is called after the value is set, so its handler sees the new level.
            case ["slide", var name, var value] when Number(value) is float level && level <= 1 && On<Scrollbar>(name) is Scrollbar bar:
                bar.value = level;
                bar.onDrag();
                break;
            // At 60 frames a second, "wait 0.5" runs 30 frames, "wait 0.02" rounds 1.2 to 1 frame,
            // and "wait 0.005" rounds to 0 frames.
            case ["wait", var value] when Number(value) is float seconds: Engine.Frames((int)Math.Round(seconds * 60)); break;
            default: return "can't do \"" + line + "\" here: try space, escape, click NAME, slide NAME 0-1 or wait SECONDS";
        }
        return Screen();
    }

    static void Press(KeyCode key)
    {
        // The next Frame moves pressed into down, so GetKeyDown sees the key for that one frame,
        // and the frame after clears it.
        Input.Press(key);
        Engine.Frame();
    }

    static float? Number(string text) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) && n >= 0 ? n : null;
    /// <summary>
    /// The last match wins: in the menu, with both panels open, "click Back" reaches the sound
    /// panel's Back, which is created after the options panel's Back.
    /// </summary>
    static T On<T>(string name) => Engine.objects.Where(g => g.name == name && Shown(g)).Select(g => g.GetComponent<T>()).LastOrDefault(c => c != null);

    // A panel at scale 0 is on screen once its animator has opened it.
    public static bool Shown(GameObject g) => g.activeSelf && (g.transform.localScale.x != 0 || g.GetComponent<Animator>()?.GetBool("open") == true)
        && (g.transform.parent == null || Shown(g.transform.parent.gameObject));

    static string Screen()
    {
        var screen = "== " + SceneManager.current;
        foreach (var g in Engine.objects.Where(Shown))
        {
            var line = "";
            if (g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text) line += " \"" + text.text + "\"";
            if (g.GetComponent<Button>() != null) line += " [button]";
            if (g.GetComponent<Scrollbar>() is Scrollbar bar) line += $" bar {bar.value:0.00}";
            foreach (var source in g.GetComponents<AudioSource>()) line += $" volume {source.volume:0.00}";
            if (g.GetComponent<Animator>() is Animator animator) line += string.Concat(animator.flags.Where(f => f.Value).Select(f => " " + f.Key));
            if (g.GetComponent<Rigidbody2D>() != null || g.GetComponent<PipeScript>() != null || g.GetComponent<CloudScript>() != null)
                line += $" at ({g.transform.position.x:0.0}, {g.transform.position.y:0.0})";
            // Objects with nothing to report, such as the spawners, are left off the screen.
            if (line != "") screen += "\n" + g.name + line;
        }
        return screen;
    }
}
