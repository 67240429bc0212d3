using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;


public class MapLogic : MonoBehaviour
{
    #region Variables

    // GENERAL UI
    [Header("General UI")]
    [Tooltip("The menu panel.")]
    public GameObject menuPanel;
    [Tooltip("The title for the island.")]
    public Text titleText;

    // ISLAND SELECTION UI
    [Tooltip("The text label for the button that starts the island.")]
    [Header("Island Selection UI")]
    public Text startIslandButtonText;
    [Tooltip("The text that displays the status of the island.")]
    public Text statusText;
    [Tooltip("The text label that displays the current score vs the maximum score.")]
    public Text scoreText;
    [Tooltip("The key of the island.")]
    public GameObject key;

    // TECHNICAL
    private UILanguage languageScript;
    private ZeppelinController zeppelinScript;
    #endregion


    #region Unity methods

    /// <summary>
    /// Method that runs when the game starts.
    /// </summary>
    private void Awake()
    {
        languageScript = GameSettings.GetLanguageScript();
        zeppelinScript = GetComponent<ZeppelinController>();
    }


    /// <summary>
    /// Method that runs when the game starts.
    /// </summary>
    private void Start()
    {
        zeppelinScript.CanMove(true);
        MapTutorial();
        GameSettings.manualScript.ManualVisibility(true);


        // Authenticate on gamecenter
        Social.localUser.Authenticate(delegate (bool success) {
            if (success)
            {
                Debug.Log("Success with " + Social.localUser.userName);
            }
            return;
        });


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
            if (GameSettings.manualScript.Visible)
            {
                GameSettings.manualScript.ChangeManualVisibility();
            }
            else if (menuPanel.activeInHierarchy)
            {
                HideMenuPanel();
            }
            else
            {
                BackButton();
            }
        }
    }
    #endregion


    #region Functions
    #endregion


    #region External functions
    /// <summary>
    /// Method triggered when the back button is clicked.
    /// </summary>
    public void BackButton()
    {
        GameSettings.tutorialScript.StopTutorial();
        GameSettings.manualScript.ManualVisibility(false);
        SceneManager.LoadScene("MainMenu");
    }


    /// <summary>
    /// Method triggered when an island is clicked.
    /// </summary>
    /// <param name="island">Represents the index of the island in the array.</param>
    public void ShowIslandMenu(int island)
    {
        if (menuPanel.activeInHierarchy) // Menu panel is already active.
        {
            return;
        }

        if (GameSettings.manualScript.Visible)
        {
            return;
        }

        if (languageScript != null)
        {
            titleText.text = languageScript.GetString(GameSettings.GetIslandName(island));
            
            if (GameSettings.GetCurrentStage(island) == 0)
            {
                startIslandButtonText.text = languageScript.GetString("startIsland");
            }
            else
            {
                startIslandButtonText.text = languageScript.GetString("continueIsland");
            }
        }

        if (GameSettings.GetIslandComplete(island))
        {
            if (languageScript != null)
            {
                statusText.text = languageScript.GetString("complete");
            }

            if (island != 4)
            {
                key.SetActive(true);
            }
        }
        else if (languageScript != null)
        {
            statusText.text = languageScript.GetString("notComplete");
        }

        if (languageScript != null)
        {
            scoreText.text = languageScript.GetString("score") + ": " +
                PlayerPrefs.GetFloat(GameSettings.GetIslandName(island) + "Score", 0).ToString() + "/" +
                GameSettings.GetIslandMaxScore(island);
        }

        GameSettings.selectedIsland = island;

        menuPanel.SetActive(true);
    }


    /// <summary>
    /// Method to hide the menu panel.
    /// </summary>
    public void HideMenuPanel()
    {
        menuPanel.SetActive(false);
        key.SetActive(false);
    }


    /// <summary>
    /// Method to start the selected island.
    /// </summary>
    public void StartIsland()
    {
        AudioSource audio = GameSettings.GetBackgroundMusic();
        audio.Stop();

        GameSettings.manualScript.ManualVisibility(false);

        SceneManager.LoadScene(GameSettings.GetCurrentScene(GameSettings.selectedIsland));
    }


    /// <summary>
    /// Method to show the tutorial again.
    /// </summary>
    public void ResetTutorial()
    {
        if (GameSettings.manualScript.Visible)
        {
            return;
        }

        if (menuPanel.activeInHierarchy)
        {
            return;
        }

        GameSettings.mapTutorial = false;
        MapTutorial();
    }


    /// <summary>
    /// Method to focus and show the tutorial, if it's necessary.
    /// </summary>
    public void MapTutorial()
    {
        if (GameSettings.tutorialScript != null) // The script was found.
        {
            if (!GameSettings.mapTutorial) // It wasn't done yet.
            {
                zeppelinScript.CanMove(false);
                GameSettings.MapTutorialComplete();

                GameSettings.tutorialScript.SetText("mapInstructions");
                GameSettings.tutorialScript.tutorialEndFunctions.AddListener(delegate
                {
                    zeppelinScript.CanMove(true);
                });

                GameSettings.tutorialScript.FocusPosition(new Vector2(0.5f, 0.5f), new Vector2(256.8f, 476.2f),
                    new Vector2(0, 0), new Vector2(550, 550), 2f);
            }
        }
    }
    #endregion


    #region Collider functions

    /// <summary>
    /// Method triggered when the user clicks outside a UI object.
    /// </summary>
    public void TouchedOutsideUI()
    {
        if (menuPanel.activeInHierarchy)
        {
            HideMenuPanel();
        }
    }
    #endregion
}
