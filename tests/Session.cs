using System;
using System.IO;
using Snake;
using SnakeUI;
using UnityEngine;

/// <summary>
/// A run of the start: a scene loaded by the example's host and typed commands, with what the game
/// printed. Random numbers are seeded, and static game state from an earlier test is cleared first, as a new run of the program
/// would have it, and PlayerPrefs go to a file of the test's own.
/// </summary>
class Session
{
    public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "snake-test-playerprefs.txt");

    /// <summary>Title, intro, main menu, grid chooser, grid 5, the countdown: play has begun.</summary>
    public static readonly string[] PlayGrid5 =
    {
        "tap", "found", "wait 0.2", "look Button_Play", "wait 1.2", "look Grid_5", "wait 1.2",
        "look 0.8 0 -1.2", "wait 4.4"
    };

    readonly StringWriter output = new StringWriter();

    public Session(string scene, bool keepScores = false, int seed = 0)
    {
        UnityEngine.Random.InitState(seed);
        Environment.SetEnvironmentVariable("PLAYERPREFS", PrefsFile);
        if (!keepScores) File.Delete(PrefsFile);
        SnakeMechanics.gamePlaying = false;
        SnakeMechanics.gameLevel = null;
        UIElement_Countdown.countingDown = false;
        FoodPool.foodEaten = 0;
        FoodPool.foodBlock = null;
        Time.timeScale = 1;
        Capture(() => Host.Start(scene));
    }

    public string Output => output.ToString();

    public Session Run(params string[] lines)
    {
        Capture(() =>
        {
            foreach (string line in lines) Host.Run(line);
        });
        return this;
    }

    void Capture(Action action)
    {
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    public static GameObject Find(string name) => GameObject.Find(name);
}
