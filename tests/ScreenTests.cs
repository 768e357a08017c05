/*
 * Drives the End scene and the course's finish: scene changes through LevelManager, the run-time
 * text, and the leaderboard read from and written to leaderboard.csv in the test's own folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : Game
{
    [Fact]
    public void PlayAgainLoadsAFreshCourseAndExitQuits()
    {
        GameObject timer = GameObject.Find("Timer");
        SceneManager.LoadScene("End");
        Run(1);
        Of<LevelManager>("LevelManager").Exit();
        Assert.True(Engine.quit);
        Of<LevelManager>("LevelManager").Play();
        Run(1);
        Press(Scenes.Jump);
        Press(Scenes.Respawn);
        Assert.Equal("Main", Engine.activeScene);
        // The Timer from the first load is gone after Play reloads Main, and a new one stands in
        // its place.
        Assert.False(timer);
        Assert.True(GameObject.Find("Timer"));
    }

    [Fact]
    public void ReachingTheFinishPlaysTheEffectThenLoadsTheEndScene()
    {
        Place(new Vector3(0f, 3f, 95f));
        // The finish effect still runs at 45 frames; by 55 the End scene is loaded.
        Run(45);
        Assert.Equal("Main", Engine.activeScene);
        Run(10);
        Assert.Equal("End", Engine.activeScene);
    }

    [Fact]
    public void TheRunTimeShowsAsMinutesSecondsAndMillisecondsWithTheCursorFree()
    {
        Time.time = 75.5f;
        SceneManager.LoadScene("End");
        Run(1);
        // 75.5 seconds shows as 01:15.5, and the milliseconds may run to 529 because a frame
        // passes before the text is read.
        Assert.Matches(@"^01:15\.5[12]\d$", Of<Text>("TimeValue").text);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void SavingAddsTheRunAndWritesTheLeaderboardFastestFirst()
    {
        File.WriteAllText("leaderboard.csv", "Bo,00:09.000,9\nAl,00:05.000,5\n");
        SceneManager.LoadScene("End");
        Run(2);
        // Al's 5 comes before Bo's 9 whatever the file order.
        Assert.Equal(new[] { "1 Al", "2 Bo |" }, Rows());
        Of<InputField>("NameInput").text = "Cy, Jr";
        Of<LoadScores>("Leaderboard").AppendScore();
        Run(1);
        Assert.Equal(new[] { "1 Cy, Jr", "2 Al |", "3 Bo" }, Rows());
        // Split on commas, the file's first fields read Cy, Al, Bo, yet reloading the scene below
        // still shows the name as Cy, Jr.
        Assert.Equal(new[] { "Cy", "Al", "Bo" }, File.ReadAllLines("leaderboard.csv").Select(l => l.Split(',')[0]));
        Assert.False(GameObject.Find("NameInput") || GameObject.Find("SaveButton"));
        SceneManager.LoadScene("End");
        Run(2);
        Assert.Equal(new[] { "1 Cy, Jr", "2 Al |", "3 Bo" }, Rows());
    }

    [Fact]
    public void ANameOf64CharactersIsNotAdded()
    {
        SceneManager.LoadScene("End");
        Run(2);
        Of<InputField>("NameInput").text = new string('x', 64);
        Of<LoadScores>("Leaderboard").AppendScore();
        Run(1);
        Assert.Empty(Rows());
        // The rejected name leaves no rows, yet the file exists and is empty.
        Assert.Equal("", File.ReadAllText("leaderboard.csv"));
    }

    /// <summary>Each row's rank and name, and a bar where it is bordered.</summary>
    static string[] Rows()
    {
        return GameObject.Find("Leaderboard").transform.Cast<Transform>().Select(r => r.Find("Rank").GetComponent<Text>().text + " "
            + r.Find("Name").GetComponent<Text>().text + (r.Find("Border").gameObject.activeSelf ? " |" : "")).ToArray();
    }
}
