/*
 * Host stands in for Unity's player loop around the game's scripts. Start sets
 * Application.identifier, registers the scene builders, loads scene 0 and runs its first frame.
 * After that, Command takes one text command at a time. It hands each non-blank, non-quit line to
 * Run inside a catch that prints the error, then always advances one frame, so a failed command
 * still lets scripts update. Run picks a command by its first word, and any first word it does not
 * know is taken as the name of an active object to send a message to.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: starts scene 0 and carries out typed commands, one frame after each.
/// </summary>
public static class Host
{
    public static void Start(string identifier)
    {
        Application.identifier = identifier;
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Frame();
    }

    // False once the command is quit.
    public static bool Command(string line)
    {
        // Repeated spaces give no empty words, so a blank or all-space line has length 0 and
        // returns below without running a frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        if (words[0] == "quit")
        {
            Engine.Quit();
            return false;
        }
        try
        {
            Run(words);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
        Engine.Frame();
        return true;
    }

    static void Run(string[] words)
    {
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "key":
                Engine.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "wait":
                // "wait 1" runs Math.Round(1 / 0.02) = 50 frames, and Command then adds one more.
                Engine.Run(Number(1));
                break;
            case "move":
                Find(words[1]).transform.position = new Vector3(Number(2), Number(3), Number(4));
                break;
            case "trigger":
                Engine.Send(Find(words[1]), "OnTriggerEnter", Find(words[2]).GetComponent<Collider>());
                break;
            case "show":
                var shown = words.Length > 1 ? new[] { Find(words[1]) } : Engine.objects.Where(g => g.transform.parent is null);
                foreach (var root in shown.ToList()) Show(root.transform, "");
                break;
            default:
                // "Name Method a b" calls Method with "a" and "b", which Engine.Send converts to
                // the parameter types; a line with no method word throws IndexOutOfRangeException,
                // caught in Command, and a void or null result prints nothing.
                var result = Engine.Send(Find(words[0]), words[1], words.Skip(2).ToArray<object>());
                if (result != null) Console.WriteLine(result);
                break;
        }
    }

    static void Show(Transform shown, string indent)
    {
        // An inactive object is skipped with its whole subtree, as its children are inactive in
        // the hierarchy too.
        if (!shown.gameObject.activeInHierarchy)
        {
            return;
        }
        var text = shown.GetComponent<Text>();
        var image = shown.GetComponent<Image>();
        Console.WriteLine(indent + shown.gameObject.name + " " + shown.position
            + (text ? " \"" + text.text + "\"" : "") + (image ? " fill " + image.fillAmount : ""));
        for (var i = 0; i < shown.childCount; i++) Show(shown.GetChild(i), indent + "  ");
    }

    static GameObject Find(string name)
    {
        // Engine.Find matches only active objects, so an object made inactive cannot be named in a
        // command until something activates it.
        return Engine.Find(name) ?? throw new ArgumentException("No active object " + name);
    }
}
