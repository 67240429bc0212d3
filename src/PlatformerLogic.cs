/*
 * Runs one platformer round: records the player's start height, shows a two-step touch tutorial
 * the first time, and checks each frame whether the player has climbed objectiveDistance. Winning
 * and GameOver both go through StopGame, which halts the generator's coroutines and the player,
 * plays a sound and shows either the win panel with an animated score or a retry button. hasEnded
 * is shared state that blocks a tutorial reset, a second ending and an early replay.
 * ReplayOrContinue then saves the score and moves on, or reloads the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlatformerLogic : MonoBehaviour
{
    [Header("Game Settings")]
    [Tooltip("The objective distance the player needs to survive.")]
    public float objectiveDistance;

    [Tooltip("The score given to the player by completing this mini game.")]
    public float completionScore;

    [Header("UI")]
    [Tooltip("Mid screen text.")]
    public Text midText;

    [Tooltip("The button used to continue or to replay the game.")]
    public GameObject replayOrContinueButton;

    [Tooltip("The text of the button used to continue or to replay the game.")]
    public Text replayOrContinueButtonText;

    [Tooltip("The rect transform for the mini player.")]
    public RectTransform tutorialBoundary;

    [Tooltip("The rect transform for the mini player.")]
    public Text leftText;

    [Tooltip("The rect transform for the mini player.")]
    public Text rightText;

    [Tooltip("The UI that shows after winning.")]
    public GameObject winUI;

    [Tooltip("The text of the button used to continue the game.")]
    public Text continueButtonText;

    [Tooltip("The text field where the score appears.")]
    public Text scoreText;

    [Tooltip("The text with the win message.")]
    public Text winText;

    [Tooltip("The time it takes for it to increase the score to the completion score.")]
    public float timeShowScore;

    [Header("Sounds")]
    [Tooltip("The sound that plays when you win the game.")]
    public AudioClip winSound;

    [Tooltip("The sound that plays when you lose the game.")]
    public AudioClip defeatSound;

    // Player
    UnityStandardAssets._2D.Platformer2DUserControl platformerUserControlScript;
    GameObject player;
    /// <summary>
    /// Height recorded in Start; climb progress is measured from it.
    /// </summary>
    float playerInitialY;

    // Platformer Logic
    GeneratePlatformer generatePlatformerScript;
    /// <summary>
    /// Set once the round is decided; from then on ResetTutorial, GameOver and DistanceUpdate stop
    /// acting and ReplayOrContinue starts acting.
    /// </summary>
    bool hasEnded;
    /// <summary>
    /// True only after Win's delay; picks the win branch in StopGame and ReplayOrContinue.
    /// </summary>
    bool won;

    // UI
    PickupUI pickupUIScript;

    // Language
    UILanguage languageScript;

    // Scroller
    BackgroundScroller backgroundScrollerScript;

    // Sounds
    AudioSource source;
    GameObject soundsObject;

    private void Awake()
    {
        soundsObject = GameObject.Find("Sounds");

        // Player
        player = GameObject.FindGameObjectWithTag("Player");
        platformerUserControlScript = player.GetComponent<UnityStandardAssets._2D.Platformer2DUserControl>();

        // Generate Platforms
        generatePlatformerScript = GameObject.Find("Game Logic").GetComponent<GeneratePlatformer>();

        // UI
        pickupUIScript = GameObject.Find("Canvas").GetComponent<PickupUI>();

        // Language
        languageScript = GameSettings.GetLanguageScript();

        // Scrollers
        GameObject scroller = GameObject.Find("Clouds");

        // Clouds is optional; the scroller is checked for null wherever it is used.
        if (scroller != null)
        {
            backgroundScrollerScript = scroller.GetComponent<BackgroundScroller>();
        }

        // A separate AudioSource on this object plays the end sounds, apart from the Sounds object
        // that StopGame deactivates.
        source = gameObject.AddComponent<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {
        midText.text = string.Empty;
        leftText.text = string.Empty;
        rightText.text = string.Empty;

        // Dividing by the canvas scale factor turns screen pixels into canvas units; 1080 pixels
        // at scale 2 gives 540, so each text is offset by 135 units, a quarter of the width.
        float width = Screen.width * ((1 / leftText.canvas.scaleFactor));
        leftText.rectTransform.anchoredPosition = new Vector2(width / 4, 0);
        rightText.rectTransform.anchoredPosition = new Vector2(-width / 4, 0);

        // -1 means no island is selected, so no stage is saved.
        if (GameSettings.selectedIsland != -1)
        {
            GameSettings.SaveCurrentStage(GameSettings.selectedIsland);
        }

        playerInitialY = player.transform.position.y;

        StartCoroutine(ShowInstructions());

        StartCoroutine(DistanceUpdate());
    }

    /// <summary>
    /// Resets the tutorial.
    /// </summary>
    public void ResetTutorial()
    {
        if (hasEnded)
        {
            return;
        }

        // Clearing the flag lets ShowInstructions pass its guard again.
        GameSettings.platformerTutorial = false;
        StartCoroutine(ShowInstructions());
    }

    /// <summary>
    /// Shows the instructions on how to play.
    /// </summary>
    /// <returns>Waits for 2 seconds before showing the next control.</returns>
    IEnumerator ShowInstructions()
    {
        if (languageScript == null)
        {
            yield break;
        }

        if (GameSettings.platformerTutorial)
        {
            yield break;
        }

        // The player is frozen and the tutorial marked complete at once, so it is shown once
        // unless reset.
        platformerUserControlScript.StopPlayer();
        GameSettings.PlatformerTutorialComplete();

        tutorialBoundary.gameObject.SetActive(true);

        leftText.text = languageScript.GetString("Platformer", "leftSide");

        yield return new WaitForSeconds(2f);

        // Mirroring x moves the boundary over to the right half for the second step.
        tutorialBoundary.localScale = new Vector3(-1, 1, 1);
        rightText.text = languageScript.GetString("Platformer", "rightSide");
        leftText.text = string.Empty;

        yield return new WaitForSeconds(2f);

        tutorialBoundary.gameObject.SetActive(false);

        leftText.text = string.Empty;
        rightText.text = string.Empty;

        platformerUserControlScript.ContinuePlayer();
    }

    /// <summary>
    /// Updates the distance travelled so far.
    /// </summary>
    /// <returns>Delta time in between checks.</returns>
    IEnumerator DistanceUpdate()
    {
        while (true)
        {
            if (hasEnded)
            {
                yield break;
            }
            float playerY = player.transform.position.y;

            // With a start height of 0 and an objective of 100, the win starts once the player is
            // above 100.
            if (playerY - playerInitialY > objectiveDistance)
            {
                // StartCoroutine runs Win up to its first yield right away, while hasEnded is
                // still false, so Win's guard passes; setting hasEnded next blocks GameOver during
                // the slow motion.
                StartCoroutine(Win());
                hasEnded = true;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Shows effects before winning the game.
    /// </summary>
    /// <returns>Waits two seconds until displaying the win.</returns>
    IEnumerator Win()
    {
        if (hasEnded)
        {
            yield break;
        }

        // WaitForSeconds counts scaled time, so at half speed the 2 second wait lasts about 4 real
        // seconds.
        Time.timeScale = 0.5f;

        yield return new WaitForSeconds(2f);

        won = true;
        StopGame();

        Time.timeScale = 1;

        Debug.Log("Win");
    }

    /// <summary>
    /// Stops the game for when the game should end.
    /// </summary>
    void StopGame()
    {
        // Halts the platform, wall and frustum coroutines, all started on the generator.
        generatePlatformerScript.StopAllCoroutines();

        player.GetComponent<UnityStandardAssets._2D.Platformer2DUserControl>().StopPlayer();
        hasEnded = true;

        soundsObject.SetActive(false);

        if (won)
        {
            source.PlayOneShot(winSound);

            winUI.SetActive(true);

            if (languageScript != null)
            {
                continueButtonText.text = languageScript.GetString("continue");
                winText.text = languageScript.GetString("Platformer", "win");

                if (pickupUIScript != null)
                {
                    // The pickup bonus is added into completionScore, so both the animated score
                    // and the value saved by ReplayOrContinue include it; this runs only with a
                    // language script.
                    completionScore += pickupUIScript.GetPickupBonusScore();
                }

                StartCoroutine(GameSettings.GetGeneralFunctionsScript().IncreaseScore(scoreText, completionScore, timeShowScore, "score"));
            }
        }

        else
        {
            source.PlayOneShot(defeatSound);

            if (languageScript != null)
            {
                replayOrContinueButtonText.text = languageScript.GetString("retry");
            }

            replayOrContinueButton.SetActive(true);
        }

        if (backgroundScrollerScript != null)
        {
            backgroundScrollerScript.StopMoving();
        }
    }

    /// <summary>
    /// Sets the middle text in the game.
    /// </summary>
    /// <param name="text">the text.</param>
    /// <param name="isKey">True if the text is a language key.</param>
    public void SetMidText(string text, bool isKey)
    {
        if (midText == null)
        {
            return;
        }

        // Without a language script a key is shown as written, for example "gameOver".
        if (isKey && languageScript != null)
        {
            midText.text = languageScript.GetString(text);
        }
        else
        {
            midText.text = text;
        }
    }

    /// <summary>
    /// Treats the touching given its screenPosition.
    /// </summary>
    /// <param name="touchPosition">The position of the touch on screen.</param>
    public void TreatTouch(Vector2 touchPosition)
    {
        // Screen.width / 2 is integer division; a touch on the left half turns the player around,
        // on the right half it jumps.
        if (touchPosition.x < Screen.width / 2)
        {
            platformerUserControlScript.SwitchDirection();
        }

        else
        {
            platformerUserControlScript.Jump();
        }
    }

    /// <summary>
    /// Ends the game when the player dies.
    /// </summary>
    public void GameOver()
    {
        if (hasEnded)
        {
            return;
        }

        StopGame();

        Debug.Log("Game Over");
        SetMidText("gameOver", true);
    }

    /// <summary>
    /// Replay or continue to the next part of the game.
    /// </summary>
    public void ReplayOrContinue()
    {
        if (!hasEnded)
        {
            return;
        }

        if (won)
        {
            Debug.Log("Platformer Game Score: " + completionScore);
            // Saves the score to the selected island before loading the question scene.
            GameSettings.UpdateIslandScore(completionScore, GameSettings.selectedIsland);
            SceneManager.LoadScene("PIQuestion");
        }

        else
        {
            // A loss reloads the same scene by its build index.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
