// The start: plays Unity's part for the game. It sets the two locales, registers the scenes that
// Scenes.cs builds, loads "mypro0" and runs the player loop on typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Game.Start builds and loads the first scene before any input is read; the loop then stops at end
/// of input or when Do returns false for quit, and only then does Player.Quit run.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        while ((line = Console.ReadLine()) != null && Game.Do(line, Console.Out)) { }
        Player.Quit();
    }
}

public static class Game
{
    public static void Start()
    {
        // Japanese is added before English, and SelectedLocale falls back to the first available
        // locale, so the game starts in Japanese until a locale is selected.
        LocalizationSettings.AvailableLocales.Locales.Add(Locale.CreateLocale("ja"));
        LocalizationSettings.AvailableLocales.Locales.Add(Locale.CreateLocale("en"));
        Player.RegisterScene("mypro0", Scenes.BuildMain);
        Player.RegisterScene("Gallery", Scenes.BuildGallery);
        // LoadScene only requests the load, which takes effect after the current frame's callbacks
        // have run, so frames are stepped here before the first command looks up objects of
        // mypro0.
        SceneManager.LoadScene("mypro0");
        Player.Step();
        Player.Step();
    }

    /// <summary>Runs one command: click, hold, drag, set, wait, focus, show or quit (false).</summary>
    public static bool Do(string line, TextWriter output)
    {
        // Runs of spaces are dropped, so "drag  Character 0 -300" gives four words; an object name
        // with a space in it cannot be given.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                // A blank line does nothing and keeps the loop running.
                case "": break;
                case "click": Player.Click(Named(words[1])); break;
                case "hold": Player.Hold(Named(words[1]), Number(words[2])); break;
                case "drag": Player.Drag(Named(words[1]), new Vector2(Number(words[2]), Number(words[3]))); break;
                case "set": Set(Named(words[1]), words[2]); break;
                case "wait": Player.Run(Number(words[1])); break;
                // Any word other than on, such as off, counts as off.
                case "focus": Player.Focus(words[1] == "on"); break;
                case "show": Show(output); break;
                case "quit": return false;
                default: throw new ArgumentException("unknown command: " + line);
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            // A missing word gives IndexOutOfRangeException, a bad number FormatException, and an
            // unknown command or object ArgumentException; these are printed and the loop goes on,
            // while any other exception leaves Main.
            output.WriteLine("error: " + e.Message);
        }
        return true;
    }

    /// <summary>
    /// Invariant culture, so "0.5" reads as one half whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// GameObject.Find only sees active objects, so buttons on a hidden panel cannot be named until
    /// the panel is shown.
    /// </summary>
    static GameObject Named(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    static void Set(GameObject target, string value)
    {
        // A slider is tried before a toggle; a toggle goes on only for "on" or "true", and any
        // other word turns it off.
        if (target.GetComponent<Slider>() is Slider slider) slider.value = Number(value);
        else if (target.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = value == "on" || value == "true";
        else throw new ArgumentException(target.name + " is neither a slider nor a toggle");
        Player.Step();
    }

    /// <summary>One line for each active object that shows something.</summary>
    public static void Show(TextWriter output)
    {
        // An object gets a line only if at least one part applies, so plain containers such as
        // Managers print nothing.
        foreach (var go in Player.ActiveObjects())
        {
            var parts = new List<string>();
            // Legacy Text is read first; TextMeshProUGUI is read only when there is no Text
            // component or its text is null.
            var text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMeshProUGUI>()?.text;
            if (!string.IsNullOrEmpty(text)) parts.Add("\"" + text + "\"");
            // A Button hides the sprite of its own Image, so only images without a button show as
            // [sprite name], or [image] when no sprite is set.
            if (go.GetComponent<Button>() != null) parts.Add("button");
            else if (go.GetComponent<Image>() is Image image) parts.Add("[" + (image.sprite?.name ?? "image") + "]");
            var graphic = go.GetComponent<Graphic>();
            // Colour is compared exactly channel by channel, so only pure opaque white is left
            // out.
            if (graphic != null && (graphic.color.r, graphic.color.g, graphic.color.b, graphic.color.a) != (1f, 1f, 1f, 1f)) parts.Add("color " + graphic.color);
            if (go.GetComponent<CanvasGroup>() is CanvasGroup group) parts.Add("alpha " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
            // Vector3 inequality is approximate, so a scale within a tiny distance of one is not
            // listed.
            if (go.transform.localScale != Vector3.one) parts.Add("scale " + go.transform.localScale);
            if (go.GetComponent<Slider>() is Slider slider) parts.Add("value " + slider.value.ToString(CultureInfo.InvariantCulture));
            if (go.GetComponent<Toggle>() is Toggle toggle) parts.Add(toggle.isOn ? "on" : "off");
            if (go.GetComponent<Selectable>() is Selectable selectable && !selectable.interactable) parts.Add("disabled");
            if (parts.Count > 0) output.WriteLine(go.name + " " + string.Join(" ", parts));
        }
    }
}
