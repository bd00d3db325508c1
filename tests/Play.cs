using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

// The engine stand-in is one static player, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads one of the example's scenes afresh and plays the example's commands on it.</summary>
internal static class Play
{
    public static void Load(string scene)
    {
        Scenes.Register();
        Time.timeScale = 1;
        Engine.Quit = false;
        for (var i = 0; i < 4; i++)
        {
            GamePad.SetState((PlayerIndex)i, default);
            GamePad.Vibration[i] = (0, 0);
        }
        Engine.LoadScene(scene);
    }

    /// <summary>Runs the commands; returns what the last one printed.</summary>
    public static string Run(params string[] lines) => lines.Select(Host.Run).ToList().LastOrDefault();

    /// <summary>One value of a status line.</summary>
    public static string Value(string status, string name) => Regex.Match(status, $@"(?<=\b{name}=)\S+").Value;

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    public static T Private<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
}
