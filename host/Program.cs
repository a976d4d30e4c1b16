// Plays Unity's part in a terminal, with the engine stand-in in stubs/: loads "Menu", then shows what the
// active objects show, reads the player's command and runs it, frame by frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static System.FormattableString;

public static class Program
{
    /// <summary>The seconds of one frame while time passes.</summary>
    const float Step = 0.1f;

    public static void Main() => Run(Console.In, Console.Out);

    /// <summary>Runs the player's commands until Application.Quit or the end of the input. Time passes only
    /// with wait, so a game can be typed or piped in.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        bool running = true;
        Action quit = () => running = false;
        Application.quitting += quit;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.RunFrame(0);
        GameDescription hovered = null;
        while (running)
        {
            List<Component> targets = Show(output);
            output.Write("> ");
            string[] words = input.ReadLine()?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words == null) break;
            output.WriteLine();
            if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                int frames = (int)Math.Round(seconds / Step);
                for (int i = 0; i < frames; i++) Engine.RunFrame(Step);
            }
            else if (words.Length == 2 && words[0] == "hover" && Target(targets, words[1]) is GameDescription description)
            {
                if (hovered) hovered.OnPointerExit(new PointerEventData());
                hovered = description;
                description.OnPointerEnter(new PointerEventData());
                Engine.RunFrame(0);
            }
            else if (words.Length == 1 && Target(targets, words[0]) is Button button)
            {
                button.onClick.Invoke();
                Engine.RunFrame(0);
            }
            else output.WriteLine("Commands: a button's number, wait S (S seconds pass), hover N (points at N).");
        }
        Application.quitting -= quit;
    }

    static Component Target(List<Component> targets, string number) =>
        int.TryParse(number, out int n) && n >= 1 && n <= targets.Count ? targets[n - 1] : null;

    /// <summary>Prints what the active objects show, in hierarchy order, and returns what each number points at:
    /// interactable buttons, and objects whose GameDescription can be hovered.</summary>
    static List<Component> Show(TextWriter output)
    {
        var targets = new List<Component>();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) Show(root.transform, "", targets, output);
        return targets;
    }

    static void Show(Transform transform, string indent, List<Component> targets, TextWriter output)
    {
        GameObject gameObject = transform.gameObject;
        if (!gameObject.activeSelf) return;
        Button button = gameObject.GetComponent<Button>();
        if (button && button.enabled && button.interactable)
        {
            targets.Add(button);
            output.WriteLine(Invariant($"{indent}[{targets.Count}] {Label(transform)}"));
            return;
        }

        var parts = new List<string>();
        GameDescription description = gameObject.GetComponent<GameDescription>();
        if (description && description.enabled)
        {
            targets.Add(description);
            parts.Add(Invariant($"[{targets.Count}]"));
        }
        Image image = gameObject.GetComponent<Image>();
        if (image && image.enabled && image.sprite) parts.Add(image.sprite.name);
        string text = Shown(gameObject.GetComponent<Text>());
        if (text != null) parts.Add(text.Replace("\n", "\n" + indent));
        Slider slider = gameObject.GetComponent<Slider>();
        if (slider) parts.Add(Invariant($"{gameObject.name} {slider.value:0.#}/{slider.maxValue:0.#}"));
        UILineRenderer line = gameObject.GetComponent<UILineRenderer>();
        if (line && line.enabled) parts.Add("links: " + string.Join("  ", Links(line.Points)));
        if (parts.Count > 0) output.WriteLine(indent + string.Join("  ", parts));
        foreach (Transform child in transform) Show(child, indent + "  ", targets, output);
    }

    /// <summary>A button is named by its texts, or else by its sprite.</summary>
    static string Label(Transform transform)
    {
        List<string> texts = Texts(transform).ToList();
        Image image = transform.GetComponent<Image>();
        return texts.Count > 0 ? string.Join(" | ", texts) : image && image.sprite ? image.sprite.name : transform.gameObject.name;
    }

    static IEnumerable<string> Texts(Transform transform)
    {
        if (!transform.gameObject.activeSelf) yield break;
        string text = Shown(transform.GetComponent<Text>());
        if (text != null) yield return text;
        foreach (Transform child in transform)
            foreach (string childText in Texts(child)) yield return childText;
    }

    /// <summary>What a Text reads on screen, rich text without its tags; null when it shows nothing.</summary>
    static string Shown(Text text) => text && text.enabled && text.text != "" ? Regex.Replace(text.text, "<[^>]*>", "") : null;

    /// <summary>Two points a link; unused slots stay at (0,0).</summary>
    static IEnumerable<string> Links(Vector2[] points)
    {
        for (int i = 0; i + 1 < points.Length; i += 2)
        {
            if (points[i + 1].x > 0)
                yield return Invariant($"({points[i].x:0.##},{points[i].y:0.##})-({points[i + 1].x:0.##},{points[i + 1].y:0.##})");
        }
    }
}
