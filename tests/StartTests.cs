/*
 * The splash scene is run under the test host and checked for where it leads from the saved
 * preferences. With nothing saved, it ends in MainStory after copying both language databases and
 * storing version 1. With the story flag and version 1 saved, it ends in MainMenu and copies
 * nothing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    static void Splash()
    {
        Stage.OnLoad(scene => { });
        FirstScene.Build();
        new GameObject("SplashScreen").AddComponent<SplashScreen>().splashTime = 1;
        // The 1.5 seconds outlast the one-second splash time set above, so its scene change is
        // done before the asserts.
        Host.Run(1.5f);
    }

    [Fact]
    public void FirstRunCopiesTheDatabasesAndLoadsTheMainStory()
    {
        Stage.Reset("SplashScreen");
        Splash();
        Assert.Equal("MainStory", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "questionDB_English.db")));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "questionDB_Portuguese.db")));
        Assert.Equal(1, PlayerPrefs.GetInt("DatabaseVersion"));
        Assert.Equal(5, GameSettings.sceneOrder.Count);
        Assert.Equal("Generic", GameSettings.ds.GetSubject("Generic").First().subject);
        Assert.Contains("Sign in failed.", Host.Log);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SeenStoryLoadsTheMainMenuAndASavedVersionIsNotCopiedAgain()
    {
        Stage.Reset("SplashScreen");
        PlayerPrefsX.SetBool("mainStory", true);
        PlayerPrefs.SetInt("DatabaseVersion", 1);
        Splash();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Contains("Database is up to date.", Host.Log);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "questionDB_English.db")));
    }
}
