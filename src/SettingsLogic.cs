using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class SettingsLogic : MonoBehaviour
{
    #region Variables
    // GENERAL
    private GameObject confirmationPanel;
    #endregion


    #region unity methods

    /// <summary>
    /// Method that runs when the game starts.
    /// </summary>
    private void Awake()
    {
        // Audio Option
        GameObject.Find("AudioToggle").GetComponent<Toggle>().isOn = GameSettings.isSoundOn;

        confirmationPanel = GameObject.Find("Canvas").transform.Find("ConfirmationPanel").gameObject;
    }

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
    /// Method when the back button is clicked.
    /// </summary>
    public void BackButton()
    {
        if (confirmationPanel.activeInHierarchy) // If the confirmation panel is on.
        {
            HidePanel();
        }
        else // If not.
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
    #endregion


    #region External functions
    
    /// <summary>
    /// Method to activate or deactivate audio.
    /// </summary>
    /// <param name="isSoundOn">True if the audio is activated.</param>
    public void ChangeAudioSetting(bool isSoundOn)
    {
        GameSettings.isSoundOn = isSoundOn;
        PlayerPrefsX.SetBool("isSoundOn", isSoundOn);
        
        AudioSource audioSource = GameSettings.GetBackgroundMusic();
        audioSource.mute = !isSoundOn;
        if (isSoundOn)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Stop();
        }
    }


    /// <summary>
    /// Method that shows the delete data confirmation panel.
    /// </summary>
    public void ConfirmationPanel()
    {
        confirmationPanel.SetActive(true);
    }


    /// <summary>
    /// Method that hides the delete data confirmation panel.
    /// </summary>
    public void HidePanel()
    {
        confirmationPanel.SetActive(false);
    }


    /// <summary>
    /// Method that deletes the data of the game.
    /// </summary>
    public void DeleteData()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        AudioSource audioSource = GameSettings.GetBackgroundMusic();
        audioSource.Stop();
        
        SceneManager.LoadScene("SplashScreen"); // Reinitiate the scenes.
    }
    #endregion
}
