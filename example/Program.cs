// The engine's part and no more: loads the Menu scene, runs the frames and turns typed commands
// into the input a player gives. Start: dotnet run --project example < commands.txt
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        // The quit check comes before each read, so once a command has asked to quit, no further
        // line is taken from input; reaching the end of input also ends the loop.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // The bool from Run is ignored, so a failing line prints its error and the next line
            // still runs.
            Game.Run(line);
        }
        // Reached on either way out of the loop, so PlayerPrefs are written even when input simply
        // runs out.
        Game.Stop();
    }
}

public static class Game
{
    private static Scenes scenes;
    /// <summary>
    /// Reads the Scenes made by Start, so before Start has run, scenes is null and reading Mixer
    /// throws.
    /// </summary>
    public static UnityEngine.Audio.AudioMixer Mixer => scenes.mixer;

    /// <summary>Starts the program afresh, keeping its data in dataPath (the working directory's userdata/ unless given).</summary>
    public static void Start(string dataPath = null)
    {
        Engine.Reset();
        if (dataPath != null) Application.persistentDataPath = dataPath;
        scenes = new Scenes();
        scenes.Register();
        // Menu is loaded by name only after Register has handed the scene builders over, and the
        // single Step that follows lets the load take effect before the first command looks at the
        // scene.
        SceneManager.LoadScene("Menu");
        Engine.Step();
    }

    /// <summary>What the program does on quitting: PlayerPrefs are written out.</summary>
    public static void Stop() { PlayerPrefs.Save(); }

    static void Frames(float seconds)
    {
        // Rounds to whole frames and always runs at least one. With a FrameTime of 0.02 s, 0.5 s
        // gives 25 frames, while 0, 0.001 or a negative number of seconds still gives 1.
        int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
        for (int i = 0; i < frames; i++) Engine.Step();
    }

    /// <summary>Runs one command line; a line it can't run gets a one-line error and returns false.</summary>
    public static bool Run(string line)
    {
        // Splits on spaces with empty entries dropped, so runs of spaces count as one. A blank or
        // whitespace-only line returns true without echoing anything.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        Console.WriteLine("> " + line.Trim());
        // Only the command word is lower-cased. The arguments keep their case because
        // GameObject.Find matches names exactly as typed, while key names are parsed ignoring
        // case.
        string error = Execute(words[0].ToLowerInvariant(), words.Skip(1).ToArray());
        if (error == null) return true;
        Console.WriteLine("error: " + error);
        return false;
    }

    /// <summary>
    /// Returns null on success or a one-line error message. The checks run in a fixed order (word
    /// count, key name, seconds, target object), so the first check that fails decides the message.
    /// </summary>
    static string Execute(string command, string[] args)
    {
        float seconds = 0f;
        KeyCode key = KeyCode.None;
        bool needsObject = command == "click" || command == "hover" || command == "leave" || command == "set";
        // The minimum word counts are two for hold (key, seconds) and set (name, value), one for
        // click, hover, leave and key, and none for the rest. A wait with no words passes here but
        // then fails the seconds parse, because its seconds text is null.
        if (args.Length < (command == "hold" || command == "set" ? 2 : needsObject || command == "key" ? 1 : 0))
            return $"'{command}' needs more words";
        if ((command == "key" || command == "hold") && !Enum.TryParse(args[0], true, out key))
            return $"no key '{args[0]}'";
        // Every command gets a seconds text: wait uses its first word, hold its second, and all
        // others the literal "0", which always parses. Parsing uses the invariant culture, so
        // "2.5" is read but "2,5" is rejected.
        string secondsText = command == "wait" ? args.FirstOrDefault() : command == "hold" ? args[1] : "0";
        if (secondsText == null || !float.TryParse(secondsText, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            return $"'{secondsText}' is not a number of seconds";
        GameObject target = null;
        if (needsObject)
        {
            // Only what is shown can be clicked or changed, as for a player.
            target = GameObject.Find(string.Join(" ", command == "set" ? args.Take(args.Length - 1) : args));
            if (target == null) return "no object shown by that name";
        }
        switch (command)
        {
            case "click":
                Button button = target.GetComponent<Button>();
                if (button == null) return $"'{target.name}' is not a button";
                // The click goes to the Button component directly with a fresh event; an object
                // without a Button is rejected instead.
                button.OnPointerClick(new PointerEventData());
                break;
            case "hover":
                // Every pointer-enter handler on the object is called, not only the first. An
                // object with none is still accepted, and the shared Step below still runs.
                foreach (IPointerEnterHandler h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
                break;
            case "leave":
                foreach (IPointerExitHandler h in target.GetComponents<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData());
                break;
            case "set":
                string error = Set(target, args[args.Length - 1]);
                if (error != null) return error;
                break;
            case "key":
                // The key is down across exactly one Step and is released before returning.
                // Returning here skips the shared Step at the end, so a key command advances
                // exactly one frame.
                Input.Press(key);
                Engine.Step();
                Input.Release(key);
                return null;
            case "hold":
                // The key stays down for as many frames as Frames works out from the seconds,
                // which is at least one.
                Input.Press(key);
                Frames(seconds);
                Input.Release(key);
                return null;
            case "wait":
                Frames(seconds);
                return null;
            case "show":
                Show();
                break;
            default:
                // Reached only after the earlier checks pass, so an unknown word gets this
                // message, not a word-count or seconds error.
                return $"unknown command '{command}' (click, hover, leave, key, hold, set, wait, show)";
        }
        // click, hover, leave, set and show end with one Step so that the effects of the action
        // have run before the next command. key, hold and wait step on their own and return early.
        Engine.Step();
        return null;
    }

    static string Set(GameObject target, string value)
    {
        // Tries slider, then toggle, then dropdown. A branch is taken only if the object has that
        // component and the value parses for it, so "on" given to an object with both a Slider and
        // a Toggle skips the slider and sets the toggle.
        if (target.GetComponent<Slider>() is Slider slider && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
            slider.value = f;
        else if (target.GetComponent<Toggle>() is Toggle toggle && (value == "on" || value == "off"))
            toggle.isOn = value == "on";
        else if (target.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown && int.TryParse(value, out int index))
            dropdown.value = index;
        else
            return $"'{target.name}' takes no value '{value}' (slider: a number, toggle: on/off, dropdown: an index)";
        return null;
    }

    /// <summary>Prints each shown object with what it shows.</summary>
    public static void Show()
    {
        // Time.time is printed with two decimals, followed by the current timeScale.
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, time {Time.time:0.00} s, timeScale {Time.timeScale}");
        // Only objects that are active in the hierarchy are listed, so the children of an inactive
        // panel are left out.
        var shown = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
        // Clones that share a name are folded into one count line once there are more than three.
        // Five "Coin(Clone)" objects print "Coin(Clone) x5"; three or fewer are listed one by one.
        foreach (var clones in shown.Where(g => g.name.EndsWith("(Clone)")).GroupBy(g => g.name).Where(c => c.Count() > 3))
        {
            Console.WriteLine($"  {clones.Key} x{clones.Count()}");
            // The folded clones are removed from the list so that the loop below does not describe
            // them again.
            shown.RemoveAll(g => g.name == clones.Key);
        }
        foreach (GameObject g in shown)
        {
            string parts = Describe(g);
            // Objects for which Describe finds nothing to show, such as bare containers, are
            // skipped.
            if (parts.Length > 0) Console.WriteLine($"  {g.name}:{parts}");
        }
        foreach (string parameter in new[] { "MasterVolume", "MusicVolume", "SoundsVolume", "GeneralVolume" })
        {
            // Only those of the four parameters for which GetFloat reports a value are printed.
            if (Mixer.GetFloat(parameter, out float db)) Console.WriteLine($"  mixer {parameter} = {db:0.0} dB");
        }
    }

    /// <summary>
    /// Builds one line of fragments, each beginning with a space, in a fixed order: TMP text,
    /// legacy Text, button or image, slider, toggle, dropdown, sprite and camera. It returns ""
    /// when the object has none of these components.
    /// </summary>
    static string Describe(GameObject g)
    {
        string s = "";
        // Newlines are turned into " | " so that each object stays on one output line.
        if (g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI tmp) s += $" \"{tmp.text.Replace("\n", " | ")}\"";
        if (g.GetComponent<Text>() is Text text) s += $" \"{text.text}\" alpha {text.color.a:0.00} at {((RectTransform)g.transform).anchoredPosition}";
        // Because this is an else-if, a button's own Image is not described as well. A button that
        // is not interactable prints as locked.
        if (g.GetComponent<Button>() is Button button) s += button.interactable ? " [button]" : " [button, locked]";
        else if (g.GetComponent<Image>() is Image image)
            s += $" image {image.sprite?.name ?? (image.sprite != null ? $"{image.sprite.texture.width}x{image.sprite.texture.height} picture" : "none")}, fill {image.fillAmount:0.00}"
                + (g.transform is RectTransform rt && g.transform.parent != null ? $" at {rt.anchoredPosition}" : "");
        if (g.GetComponent<Slider>() is Slider slider) s += $" slider {slider.value:0.00}";
        if (g.GetComponent<Toggle>() is Toggle toggle) s += toggle.isOn ? " toggle on" : " toggle off";
        if (g.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown) s += $" dropdown {dropdown.value}";
        if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sr)
            s += $" sprite {sr.sprite?.name} at {g.transform.position}" + (sr.color.a < 1f ? $" alpha {sr.color.a:0.00}" : "");
        if (g.GetComponent<Camera>() is Camera camera) s += $" background {camera.backgroundColor}";
        return s;
    }
}
