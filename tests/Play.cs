using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the host does: its scenes, buttons, frames, touches and contacts.</summary>
public abstract class Play : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Play()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "archery-tests", Guid.NewGuid() + ".json");
        Console.SetOut(log);
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        Host.Start(1);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Log();
        File.Delete(PlayerPrefs.path);
    }

    /// <summary>What was logged since the last call; no script may have thrown.</summary>
    protected string Log()
    {
        var text = log.ToString();
        Assert.DoesNotContain("Exception:", text);
        log.GetStringBuilder().Clear();
        return text;
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Host.Do(command);
    }

    /// <summary>Opens a level from the menu and waits out the countdown.</summary>
    protected static void Level(string menu = "Single player", string mode = "Bow")
    {
        Do("wait 0.1", "press " + menu, "wait 0.5", "press " + mode, "wait 3.1");
    }

    /// <summary>Waits for the reload, pulls fully (aim up for positive y) and lets go.</summary>
    protected static void Shoot(float aim = 0)
    {
        Do("wait 1.6", "touch", "drag -1 " + aim, "release");
    }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected static StickMan Figure(string tag, int n = 0)
    {
        return UnityEngine.Object.FindObjectsOfType<StickMan>().Where(f => f.CompareTag(tag)).ElementAt(n);
    }

    protected static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    protected static string Text(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }
}
