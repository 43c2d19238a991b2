// The start: does the Unity host's part. It builds the scene, runs its frames and hands in the
// commands read from standard input, one a line, until quit or the end of input.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TalroDor.ColorBallZ;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scene.Start();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line.Trim());
        }
        PlayerPrefs.Save();
    }

    /// <summary>tap, wait SECONDS, press NAME, type NAME TEXT, show.</summary>
    public static void Run(string command)
    {
        string[] words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "":
                break;
            case "tap":
                Host.Tap();
                Host.Frame();
                break;
            case "wait":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "press":
                Press(words[1]);
                break;
            case "type":
                Type(words[1], words.Length > 2 ? words[2] : "");
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("Unknown command: " + command + " (tap, wait SECONDS, press NAME, type NAME TEXT, show, quit)");
                break;
        }
    }

    /// <summary>Clicks the active button whose object is named NAME.</summary>
    public static bool Press(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled);
        if (!button)
        {
            Console.WriteLine("No active button " + name);
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    public static bool Type(string name, string text)
    {
        var field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == name && f.enabled);
        if (!field)
        {
            Console.WriteLine("No active input field " + name);
            return false;
        }
        field.text = text;
        return true;
    }

    /// <summary>
    /// What the screen shows: the active panels, the visible texts (rich-text tags left out, world
    /// texts with their position), the images that show a sprite, and the player while it can be
    /// seen and every world object with its position.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("panel")))
            screen.AppendLine("panel " + t.name);
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled))
            screen.AppendLine("text " + text.name + ": " + Plain(text.text));
        foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMeshPro>().Where(t => t.enabled))
            screen.AppendLine("tmp " + text.name + ": " + Plain(text.text) + " " + text.transform.position);
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite))
            screen.AppendLine("image " + image.name + " " + image.sprite.rect.width + "x" + image.sprite.rect.height);
        var world = UnityEngine.Object.FindObjectsOfType<Obstacle>().Select(o => o.transform)
            .Concat(UnityEngine.Object.FindObjectsOfType<PlayerTrailOrb>().Where(o => o.sr.enabled).Select(o => o.transform)).ToList();
        if (Player._instance && Player._instance.gameObject.activeInHierarchy && Player._instance.sr.enabled)
            world.Insert(0, Player._instance.transform);
        foreach (var t in world)
            screen.AppendLine("object " + t.name + " " + t.position);
        return screen.ToString();
    }

    static string Plain(string text)
    {
        return Regex.Replace(text ?? "", "<[^>]*>", "").Replace("\n", "\\n");
    }
}
