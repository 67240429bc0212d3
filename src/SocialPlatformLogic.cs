using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;


public class SocialPlatformLogic : MonoBehaviour
{
    private SocialPlatform socialPlatformScript;


    private void Awake()
    {
        socialPlatformScript = GameSettings.GetSocialPlatformScript();
    }


    /// <summary>
    /// Method to perform a certain action when the dropdown option changes.
    /// </summary>
    /// <param name="selectedOption">Represents the index of the option.</param>
    public void SocialPlatformAction(int selectedOption)
    {
        switch (selectedOption)
        {
            case 1: // Leaderboard submenu.
                socialPlatformScript.ShowLeaderboardUI();
                break;

            case 2: // Achievements submenu.
                socialPlatformScript.ShowAchievementsUI();
                break;
        }
    }


    /// <summary>
    /// Method to open the game's facebook page.
    /// </summary>
    public void OpenFacebookLink()
    {
        Application.OpenURL("https://pt-pt.facebook.com/ExampleIslandGame/");
    }


    /// <summary>
    /// Method to open the game's twitter page.
    /// </summary>
    public void OpenTwitterLink()
    {
        Application.OpenURL("https://twitter.com/exampleislandgame");
    }
}
