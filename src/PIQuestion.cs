/*
 * Runs one question round in a scene: Awake caches the DisplayQuestion on the same object, the
 * language script and a new AudioSource, then Start shows the manual and launches the
 * TreatQuestion coroutine. The coroutine shows a question, polls until the player answers, plays a
 * sound, adds the bonus to the island score only on a correct answer, colours the answers, waits,
 * and loads the next scene. Awake must run before Start, because the coroutine uses the cached
 * components straight away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// script for the Passion Island question scene.
public class PIQuestion : MonoBehaviour {

    [Tooltip("The bonus score given to the player by correctly answering the question.")]
    public float questionBonusScore;
    [Tooltip("The textfield where it shows whether the answer was correct or not.")]
    public Text answerText;
    [Tooltip("The UI that shows after winning.")]
    public GameObject winUI;
    /// <summary>
    /// TreatQuestion waits this many seconds after colouring the answers and before it loads the
    /// next scene.
    /// </summary>
    [Tooltip("The question it shows the correct answer.")]
    public float timeShowingCorrect;

    //========================================================================================
    // Audio management
    //========================================================================================
    [Tooltip("The sound that plays when you win the game.")]
    [Header("Sounds")]
    public AudioClip winSound;
    [Tooltip("The sound that plays when you lose the game.")]
    public AudioClip defeatSound;

    // The displayQuestion script
    private DisplayQuestion questionScript;
    // The UIlanguage
    private UILanguage languageScript;

    private AudioSource source;

    private void Awake()
    {
        // The AudioSource is added at runtime, so the scene needs none of its own; both clips play
        // through it with PlayOneShot.
        source = gameObject.AddComponent<AudioSource>();
        languageScript = GameSettings.GetLanguageScript();
        // DisplayQuestion must be on the same GameObject; if it is missing, questionScript is null
        // and TreatQuestion throws on its first call.
        questionScript = GetComponent<DisplayQuestion>();

    }

    private void Start()
    {
        GameSettings.manualScript.ManualVisibility(true);
        StartCoroutine(TreatQuestion());

        
        // The tutorial focus step runs only while GameSettings.manualTutorial is false.
        if(!GameSettings.manualTutorial)
        {
            GameSettings.ManualTutorialComplete();
            GameSettings.tutorialScript.SetText("manualInstructions");
            GameSettings.tutorialScript.FocusPosition(new Vector2(0, 0), new Vector2(160, 85), new Vector2(0, -800), new Vector2(550, 550), 2);
        }
    }

    private void Update()
    {
        // Escape only closes the manual when it is visible; otherwise the key does nothing here.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameSettings.manualScript.Visible)
            {
                GameSettings.manualScript.ChangeManualVisibility();
            }
        }
    }

    /// <summary>
    /// Coroutine that manages how the question is functioning.
    /// </summary>
    IEnumerator TreatQuestion()
    {
        questionScript.ShowQuestion();
        // The answered flag is polled every 0.1 seconds instead of every frame; ChooseAnswer on
        // DisplayQuestion sets it when a button is picked.
        while(!questionScript.GetQuestionAnswered())
        {
            yield return new WaitForSeconds(0.1f);
        }
        winUI.SetActive(true);
        if (questionScript.GetAnsweredCorrectly())
        {
            source.PlayOneShot(winSound, 1f);
            GameSettings.UpdateIslandScore(questionBonusScore, GameSettings.selectedIsland);
            Debug.Log("Question Answered Correctly Bonus Added " + questionBonusScore);
            answerText.text = languageScript.GetString("correctAnswer") + "\n" + languageScript.GetString("win") + " " + questionBonusScore + " " + languageScript.GetString("points") + "!";
        } else
        {
            source.PlayOneShot(defeatSound, 1f);
            answerText.text = languageScript.GetString("wrongAnswer");
        }
        questionScript.ShowCorrectAnswer();
        yield return new WaitForSeconds(timeShowingCorrect);
        // Unity's bool conversion is false for a null or destroyed object, so hiding the manual is
        // skipped in that case.
        if(GameSettings.manualScript)
        {
            GameSettings.manualScript.ManualVisibility(false);
        }
        SceneManager.LoadScene(GameSettings.GetNextScene(GameSettings.selectedIsland));
    }
}
