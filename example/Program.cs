/*
 * Drives the game from the console: Main builds and activates the scene, then runs frames and
 * prints a text picture of what is visible. Each input line is either "wait N", which advances N
 * seconds of frames, or a button name to click; "quit" or the end of input stops and calls
 * Application.Quit. After every command, Run keeps stepping frames until loading, popups, pulse
 * effects and the roulette spin have settled, and only then is Screen printed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: starts the scene, runs frames and delivers the button clicks typed on
/// standard input; after each line it prints the screen.
/// </summary>
public static class Player
{
    public const float FrameTime = 1f / 60;

    public static void Main()
    {
        Scene.Build().SetActive(true);
        Run();
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The seconds are parsed with the invariant culture, so "wait 0.5" works whatever the
            // machine's locale; a line such as "wait x" fails the parse and is tried as a button
            // name.
            if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                Wait(seconds);
            }
            else if (words.Length > 0 && !Click(line.Trim()))
            {
                Console.WriteLine(line.Trim() + " is not on screen");
            }
            // Blank lines skip both branches but still run frames and reprint the screen.
            Run();
            Console.WriteLine(Screen());
        }
        Application.Quit();
    }

    /// <summary>
    /// Clicks the button of that name if it is active on screen.
    /// </summary>
    public static bool Click(string name)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        if (button == null)
        {
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    public static void Wait(float seconds)
    {
        // Steps of 1/60 s until the summed time reaches the request, so "wait 0.5" gives about 30
        // frames; zero or negative seconds run none.
        for (float t = 0; t < seconds; t += FrameTime)
        {
            Application.RunFrame(FrameTime);
        }
    }

    /// <summary>
    /// Runs frames until nothing loads, spins or shows a popup.
    /// </summary>
    public static void Run()
    {
        do
        {
            Application.RunFrame(FrameTime);
        }
        // The do-while runs at least one frame even when nothing is pending, so a click's effects
        // are processed before the screen is printed.
        while (Scene.switcher.currentScreen == Scene.game.screenLoad || PopupSystem.isShowing || UnityEngine.Object.FindObjectsOfType<PulsShow>().Length > 0
            || (Scene.switcher.currentScreen == Scene.game.screenRoulete && Scene.roulette.isSpin));
    }

    public static string Screen()
    {
        var s = new StringBuilder();
        GameObject screen = Scene.switcher.currentScreen;
        // Unity's Object truth test makes a null or destroyed screen print as "no screen".
        s.AppendLine("== " + (screen ? screen.name : "no screen") + " ==");
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            s.AppendLine(t.name + ": " + t.text);
        }
        s.AppendLine("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name)));
        foreach (ScrollRect r in UnityEngine.Object.FindObjectsOfType<ScrollRect>())
        {
            s.AppendLine(r.name + " position: " + r.verticalNormalizedPosition.ToString("0.00", CultureInfo.InvariantCulture));
        }
        AudioSource music = SoundManager.inst.asMusic;
        s.AppendLine("music: " + (music.isPlaying ? music.clip.name : "none"));
        foreach (MLighting_Flashlight_Moving lamp in UnityEngine.Object.FindObjectsOfType<MLighting_Flashlight_Moving>())
        {
            s.AppendLine(lamp.name + " at " + (Vector2)lamp.GetComponentsInChildren<Image>()[0].transform.localPosition);
        }
        if (screen == Scene.game.screenRoulete)
        {
            s.AppendLine("lamps: " + string.Concat(UnityEngine.Object.FindObjectsOfType<MLighting_Flashlight_Image>().Select(l => l.GetComponent<Image>().color.r > 0.5f ? '*' : '.')));
            // Rows go from the highest visible index down, so with countActiveCells 3 and
            // firstActiveIndex 2 the lines show badges 4, 3, then 2; each column is one wheel.
            for (int row = Scene.roulette.countActiveCells - 1; row >= 0; row--)
            {
                s.AppendLine(string.Join(" ", Scene.roulette.wheels.Select(w => w.lstBadges[Scene.roulette.firstActiveIndex + row].img.sprite.name.PadRight(9))).TrimEnd());
            }
        }
        // TrimEnd drops the last line break, so Console.WriteLine adds no blank line.
        return s.ToString().TrimEnd();
    }
}
