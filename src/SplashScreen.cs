using UnityEngine;
using UnityEngine.SceneManagement;


public class SplashScreen : MonoBehaviour
{
    #region Variables
    // TECHNICAL
    public float splashTime;
    #endregion


    #region Unity methods
    /// <summary>
    /// Method that runs when the game starts.
    /// </summary>
    private void Start()
    {
        // Set the framerate.
        Application.targetFrameRate = 60;

        // Initialize the game settings.
        GameSettings.InitializeVariables();

        // Load the next scene.
        Invoke("LoadNextScene", splashTime);
    }
    #endregion


    #region Functions
    /// <summary>
    /// Method to load the next scene,
    /// </summary>
    private void LoadNextScene()
    {
        if (PlayerPrefsX.GetBool("mainStory", false))
        {
            SceneManager.LoadScene("MainMenu");
        }
        else
        {
            SceneManager.LoadScene("MainStory");
        }
    }
    #endregion
}
