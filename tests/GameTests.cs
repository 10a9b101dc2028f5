using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game through the example's scenes, from a fresh prefs file.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Program.Start();
    }

    [Fact]
    public void PlayOpensTheFirstLevel()
    {
        string screen = Program.Command("PlayOnClick");

        string[] level = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "levels.txt"))[0].Split('-');
        Assert.StartsWith("[GameScene]", screen);
        Assert.Contains("textGameLevel: 1\n", screen);
        Assert.Contains("textFill: FIND THE OPPOSITE OF " + level[1].ToUpper() + "\n", screen);
        Assert.Contains("textSearch: " + level[0].ToUpper()[0], screen);
    }
}
