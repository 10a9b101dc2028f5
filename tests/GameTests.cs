using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game through the example's scenes, from a fresh prefs file, with the lines
/// that the stand-ins print in output.
/// </summary>
public class GameTests : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly string prefs = Path.GetTempFileName();

    public GameTests()
    {
        // Redirected before Program.Start, so lines printed while the start scene loads also land
        // in output.
        Console.SetOut(output);
        // Setting the path also drops any values cached from an earlier test, so each test starts
        // with no saved keys.
        PlayerPrefs.path = prefs;
        Program.Start();
    }

    public void Dispose()
    {
        // showResult is static, so a test that sets Skipped would otherwise leak it into later
        // tests.
        Advertisement.showResult = ShowResult.Finished;
    }

    private static readonly string[] Levels = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "levels.txt"));

    private static string[] Level(int index)
    {
        // Index 0 is the answer to trace and index 1 is the model word whose opposite it is, as
        // the assertions below use them.
        return Levels[index].Split('-');
    }

    /// <summary>
    /// The trace command that spells word along adjacent cells of the screen's grid, or null.
    /// </summary>
    private static string TraceOf(string screen, string word)
    {
        // Show prints the grid last, as four rows of letters each followed by a space or newline,
        // so a row's column c is at character 2*c.
        string[] rows = screen.TrimEnd().Split('\n')[^4..];
        List<string> path = new List<string>();
        bool Find(int r, int c)
        {
            // Fails off the 4x4 grid, on a cell already in the path, or where the cell's letter is
            // not the next letter of word; the path holds 1-based "R,C" strings, the form
            // Program.Trace takes.
            if (r < 0 || r > 3 || c < 0 || c > 3 || path.Contains(r + 1 + "," + (c + 1)) || rows[r][2 * c] != word[path.Count])
            {
                return false;
            }
            path.Add(r + 1 + "," + (c + 1));
            // n runs over the 3x3 block around the cell: n=0 gives (r-1, c-1) and n=8 gives (r+1,
            // c+1); n=4 is the cell itself, which path.Contains rejects.
            for (int n = 0; n < 9 && path.Count < word.Length; n++)
            {
                if (Find(r + n / 3 - 1, c + n % 3 - 1))
                {
                    return true;
                }
            }
            // Reached when the path already spells the whole word, so no further step is tried.
            if (path.Count == word.Length)
            {
                return true;
            }
            // Backtracks so that a sibling branch or another start cell can reuse this cell.
            path.RemoveAt(path.Count - 1);
            return false;
        }
        // Start cells are tried row by row, so the first complete path found is the one returned.
        for (int cell = 0; cell < 16; cell++)
        {
            if (Find(cell / 4, cell % 4))
            {
                return "trace " + string.Join(" ", path);
            }
        }
        return null;
    }

    [Fact]
    public void PlayOpensTheFirstLevel()
    {
        string screen = Program.Command("PlayOnClick");

        Assert.StartsWith("[GameScene]", screen);
        Assert.Contains("textGameLevel: 1\n", screen);
        Assert.Contains("textFill: FIND THE OPPOSITE OF " + Level(0)[1].ToUpper() + "\n", screen);
        Assert.Contains("sound: click", output.ToString());
    }

    [Fact]
    public void ALevelShowsItsWordsAndHidesTheAnswerInTheGrid()
    {
        string screen = Program.Command("PlayOnClick");

        string answer = Level(0)[0].ToUpper(), model = Level(0)[1].ToUpper();
        Assert.Contains("textModel: " + model + "\n", screen);
        Assert.Contains("textSearch: " + answer[0] + string.Concat(Enumerable.Repeat(" _ ", answer.Length - 1)) + "\n", screen);
        Assert.Contains("textAnswerAvail: KEY (5)\n", screen);
        Assert.Contains("textGuide:", screen);
        Assert.NotNull(TraceOf(screen, answer));
    }

    [Fact]
    public void EachLevelIsAnAnswerThatFitsTheGridAndItsModel()
    {
        // Answers are 3 to 8 lowercase letters, which fits the 16 letters of the grid.
        Assert.All(Levels.Take(Common.MAX_LEVEL), l => Assert.Matches("^[a-z]{3,8}-[a-z]+$", l));
        Assert.Equal(Common.MAX_LEVEL, Levels.Distinct().Count());
    }

    [Fact]
    public void TracingTheAnswerWinsTheLevelAndAWrongTraceDoesNot()
    {
        string screen = Program.Command("PlayOnClick");
        // A two-cell trace can never be the answer, since every answer has at least three letters.
        string wrong = Program.Command("trace 1,1 1,2");

        Assert.Contains("textFill: FIND THE OPPOSITE OF " + Level(0)[1].ToUpper() + "\n", wrong);
        Assert.DoesNotContain("textLevel", wrong);
        Assert.False(PlayerPrefs.HasKey(Common.CURR_LEVEL));
        Assert.Contains("sound: touch", output.ToString());

        string won = Program.Command(TraceOf(screen, Level(0)[0].ToUpper()));

        Assert.Contains("textWords: " + Level(0)[1] + " vs. " + Level(0)[0] + "\n", won);
        Assert.Contains("textLevel: LEVEL 1\n", won);
        Assert.Equal(1, PlayerPrefs.GetInt(Common.CURR_LEVEL));
    }

    [Fact]
    public void KeySpendsAHintToSolveTheLevelAndDoesNothingWithoutHints()
    {
        Program.Command("PlayOnClick");
        string solved = Program.Command("AnswerOnClick");

        Assert.Contains("textLevel: LEVEL 1\n", solved);
        // A second press on the solved level changes nothing: the hints stay at 4, down from 5.
        Assert.Contains("textLevel: LEVEL 1\n", Program.Command("AnswerOnClick"));
        Assert.Equal(4, PlayerPrefs.GetInt(Common.CURR_HINTS));
        Assert.Equal(1, PlayerPrefs.GetInt(Common.CURR_LEVEL));

        Common.SetIntVal(Common.CURR_HINTS, 0);
        Program.Command("NextOnClick");
        string unsolved = Program.Command("AnswerOnClick");

        Assert.DoesNotContain("textLevel", unsolved);
        Assert.Equal(1, PlayerPrefs.GetInt(Common.CURR_LEVEL));
    }

    [Fact]
    public void AFinishedVideoGivesFiveHintsAndASkippedOneNone()
    {
        Program.Command("PlayOnClick");

        Assert.Contains("textAnswerAvail: KEY (10)\n", Program.Command("MoreHintsOnClick"));

        Advertisement.showResult = ShowResult.Skipped;

        // A skipped video keeps the hint count at 10.
        Assert.Contains("textAnswerAvail: KEY (10)\n", Program.Command("MoreHintsInGame"));
        Assert.Equal(10, PlayerPrefs.GetInt(Common.CURR_HINTS));
    }

    [Fact]
    public void NextOpensTheNextLevel()
    {
        Program.Command("PlayOnClick");
        Program.Command("AnswerOnClick");
        string screen = Program.Command("NextOnClick");

        Assert.Contains("textGameLevel: 2\n", screen);
        Assert.Contains("textModel: " + Level(1)[1].ToUpper() + "\n", screen);
        Assert.DoesNotContain("textLevel", screen);
    }

    [Fact]
    public void HomeGoesBackToTheStartAndKeepsTheSingletons()
    {
        Ads ads = Ads.instance;
        RewardAds rewardAds = RewardAds.instance;
        AudioPlay audioPlay = AudioPlay.instance;
        Program.Command("PlayOnClick");

        Assert.StartsWith("[StartScene]", Program.Command("HomeOnClick"));
        Assert.Same(ads, Ads.instance);
        Assert.Same(rewardAds, RewardAds.instance);
        Assert.Same(audioPlay, AudioPlay.instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Ads>());
        Assert.Contains("textGameLevel: 1\n", Program.Command("PlayOnClick"));
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Program.Command("PlayOnClick");
        Program.Command("RateOnClick");

        Assert.Contains("open URL: " + Common.androidUrl, output.ToString());
    }

    [Fact]
    public void TheGuideShowsOnTheFirstRunOnly()
    {
        Program.Command("PlayOnClick");

        // GuideOnClick leaves canvasGuide inactive, so its text is no longer listed.
        Assert.DoesNotContain("textGuide", Program.Command("GuideOnClick"));

        Program.Command("AnswerOnClick");
        string next = Program.Command("NextOnClick");

        Assert.DoesNotContain("textGuide", next);
        Assert.Contains("textAnswerAvail: KEY (4)\n", next);
    }

    /// <summary>
    /// Each seed makes the random draw pick one outcome: the interstitial, the Unity video, or no
    /// ad.
    /// </summary>
    [Theory]
    [InlineData(1, "ad: interstitial YOUR_ADMOB_INTERSTITIAL_ID")]
    [InlineData(26, "ad: Unity video video")]
    [InlineData(0, null)]
    public void AWinShowsTheAdThatChanceChose(int seed, string ad)
    {
        Program.Command("PlayOnClick");
        UnityEngine.Random.InitState(seed);
        Program.Command("AnswerOnClick");

        Assert.Equal(ad, output.ToString().Split('\n').FirstOrDefault(l => l.StartsWith("ad:")));
    }

    [Fact]
    public void ARestartOpensTheSavedLevelAndWrapsAtMaxLevel()
    {
        Program.Command("PlayOnClick");
        Program.Command("AnswerOnClick");
        // Setting the path again discards the cached values, so the restart reads only what was
        // saved to the file.
        PlayerPrefs.path = prefs;
        Program.Start();

        Assert.Contains("textGameLevel: 2\n", Program.Command("PlayOnClick"));

        // Saving MAX_LEVEL as the current level makes the next Play wrap back to level 1 and store
        // 0.
        Common.SetIntVal(Common.CURR_LEVEL, Common.MAX_LEVEL);
        PlayerPrefs.path = prefs;
        Program.Start();

        Assert.Contains("textGameLevel: 1\n", Program.Command("PlayOnClick"));
        Assert.Equal(0, PlayerPrefs.GetInt(Common.CURR_LEVEL));
    }
}
