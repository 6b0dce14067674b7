/*
 * Gives each test its own temporary data folder and captures everything written to the console,
 * then drives the program through Game by text commands and reads back what is shown by object
 * name. The constructor redirects Console.Out and sets the persistent data path before any Start,
 * and Dispose restores the console and deletes the folder. Console, PlayerPrefs and the data path
 * are shared by the whole process, which is why the assembly turns off parallel test runs.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example program in a fresh data folder and plays it through its commands.</summary>
public abstract class GameTest : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("tank-test").FullName;
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(log);
        Application.persistentDataPath = dir;
    }

    /// <summary>What earlier runs left in PlayerPrefs, written before the program starts.</summary>
    protected void Saved(string key, int value) { PlayerPrefs.SetInt(key, value); PlayerPrefs.Save(); }

    protected void Start() { Game.Start(dir); }

    protected void Restart() { Game.Stop(); Game.Start(dir); }

    protected void Play(params string[] lines)
    {
        // Each command must make Game.Run return true; otherwise the assertion fails with the
        // command and the whole log as its message.
        foreach (string line in lines) Assert.True(Game.Run(line), line + "\n" + log);
    }

    protected string Log => log.ToString();
    protected static GameObject Shown(string name) { return GameObject.Find(name); }
    protected static string Text(string name) { return Shown(name).GetComponent<TextMeshProUGUI>().text; }
    protected static bool Clickable(string name) { return Shown(name).GetComponent<Button>().interactable; }
    protected static Vector3 At(string name) { return Shown(name).transform.position; }
    protected static string Sprite(string name) { return Shown(name).GetComponent<SpriteRenderer>().sprite.name; }
    protected static int Count(string name) { return System.Linq.Enumerable.Count(Engine.Objects, o => o.name == name); }
    protected static string Scene() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }

    protected static float Db(string parameter)
    {
        Assert.True(Game.Mixer.GetFloat(parameter, out float value));
        return value;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(dir, true);
    }
}
