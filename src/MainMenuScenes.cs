using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MainMenuScenes : MonoBehaviour
{
    #region Unity methods

    /// <summary>
    /// Method that runs when the game starts.
    /// </summary>
    private void Start()
    {
        AudioSource audio = GameSettings.GetBackgroundMusic();
        if (GameSettings.isSoundOn && !audio.isPlaying)
        {
            audio.Play();
        }
    }
    

    /// <summary>
    /// Method that runs every frame.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) // When clicked the back button.
        {
            BackButton();
        }
    }
    #endregion


    #region Functions
    
    /// <summary>
    /// Method triggered when the back button is clicked.
    /// </summary>
    public void BackButton()
    {
        SceneManager.LoadScene("MainMenu");
    }
    #endregion
}
