using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MainMenuLogic : MonoBehaviour
{
    #region Variables

    // TECHNICAL
    UILanguage languageScript;
    GameObject quitMenu;
    #endregion


    #region Unity methods

    /// <summary>
    /// Method that runs when the game starts.
    /// </summary>
    private void Awake()
    {
        languageScript = GameSettings.GetLanguageScript();

        quitMenu = GameObject.Find("Canvas").transform.Find("QuitPanel").gameObject;
    }


    /// <summary>
    /// Method that runs when the game starts.
    /// </summary>
    private void Start()
    {
        GameObject.Find("VersionText").GetComponent<Text>().text = languageScript.GetString("version") +
            Application.version;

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
        quitMenu.SetActive(true);
    }
    #endregion


    #region External functions

    /// <summary>
    /// Method triggered to load the specified scene.
    /// </summary>
    /// <param name="sceneName">The name of the scene.</param>
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }


    /// <summary>
    /// Method to quit the game.
    /// </summary>
    public void Quit()
    {
        Application.Quit();
    }


    /// <summary>
    /// Method to not close the game.
    /// </summary>
    public void CancelQuit()
    {
        quitMenu.SetActive(false);
    }
    #endregion
}
