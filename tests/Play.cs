using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example program's commands on a fresh engine, recording what is
/// logged.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly List<string> Log = new List<string>();

    static Play() => Scenes.Register();

    protected Play()
    {
        Host.Reset();
        Application.logMessageReceived += Record;
    }

    public void Dispose() => Application.logMessageReceived -= Record;

    private void Record(string text, string stackTrace, LogType type) => Log.Add(type == LogType.Log ? text : type + ": " + text);

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Assert.True(Program.Run(command), command);
    }

    /// <summary>
    /// Waits in steps of a tenth of a second, at most 20 seconds, until the condition holds.
    /// </summary>
    protected static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 200 && !condition(); i++) Run("wait 0.1");
        Assert.True(condition());
    }

    /// <summary>
    /// From the start menu to the first level, with the once-a-run tutorial already seen or not.
    /// </summary>
    protected static void EnterLevel(bool tutorialSeen = true)
    {
        typeof(TutorialManager).GetField("s_playedThisRun", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, tutorialSeen);
        Run("scene StartMenu", "click LevelsButton", "wait 0.1", "click Level1Button");
        Assert.Equal("Level1", Scene);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    protected static string SpriteOf(string name) => Get<Image>(name).sprite.name;

    protected static float Alpha(string name) => Get<Image>(name).color.a;

    protected static RectTransform Rect(string name) => (RectTransform)Find(name).transform;

    protected static FaceMood Target() => Enum.Parse<FaceMood>(Text("TargetMood").Replace("Target: ", ""));

    /// <summary>
    /// Sets eyebrows, eyes and mouth with their keys: Q A Z angry, W S X happy, E D C sad.
    /// </summary>
    protected static void Face(FaceMood mood)
    {
        foreach (string keys in new[] { "QWE", "ASD", "ZXC" }) Run("key " + keys[(int)mood]);
    }

    protected static FaceMood Other(FaceMood mood) => (FaceMood)(((int)mood + 1) % 3);

    /// <summary>
    /// Shows the face asked for, waits for the judgment and for the next round.
    /// </summary>
    protected static void MatchRound()
    {
        string before = Text("Score");
        Face(Target());
        Until(() => Find("Score") == null || Text("Score") != before);
        Run("wait 1.1");
    }

    /// <summary>
    /// How many NPCs show the named part: HeadFront, Notice, Warning or Danger.
    /// </summary>
    protected static int Count(string part)
    {
        Transform npcs = Find("Npcs").transform;
        return Enumerable.Range(0, npcs.childCount).Count(i => npcs.GetChild(i).Find(part).gameObject.activeSelf);
    }
}
