using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the scene of example/ and reads what it shows.
/// </summary>
static class Game
{
    public static StringWriter log;

    /// <summary>
    /// Ends the last game and starts a new one; fresh clears the saved preferences first,
    /// before runs on the preferences, edit on the scene before it is activated.
    /// </summary>
    public static void Start(bool fresh = true, Action before = null, string adGameId = "1486550", Action edit = null)
    {
        // Quit comes before the delete. Quitting saves the last game's preferences, and a fresh
        // start must then remove that file.
        Application.Quit();
        if (fresh)
        {
            File.Delete(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        }
        // isShowing is static and would carry an unfinished popup into the next game.
        PopupSystem.isShowing = false;
        log = new StringWriter();
        // Everything written to Console.Error lands in log, which the tests search for ads,
        // banners and errors.
        Console.SetError(log);
        // before runs after the file is cleared and before the build, so the preferences it sets
        // are the ones the game loads.
        before?.Invoke();
        GameObject root = Scene.Build(adGameId);
        // edit sees the finished scene while it is still inactive, so a removed module is missing
        // when the game launches.
        edit?.Invoke();
        Application.RunFrame(Player.FrameTime);
        root.SetActive(true);
        Player.Run();
    }

    /// <summary>
    /// Starts and opens the roulette.
    /// </summary>
    public static void Play(Action before = null)
    {
        Start(before: before);
        Click("Play");
    }

    public static void Click(string button)
    {
        // Click returns false when the button is not on screen, and this turns that into a failure
        // with the button's name.
        Assert.True(Player.Click(button), button + " is not on screen");
        Player.Run();
    }

    public static string Text(string name)
    {
        // First throws when no active Text has that name.
        return UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
    }

    public static string[] Texts(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.name == name).Select(t => t.text).ToArray();
    }

    public static MLighting_Program Program(string group)
    {
        return Scene.lighting.lightingGroup.First(g => g.groupName == group).currentProgram;
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// Calls a private method, as the editor's context menu or the engine does.
    /// </summary>
    public static void Call(object target, string method)
    {
        // Only non-public instance methods are searched, so a public method of that name is not
        // found.
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
    }
}
