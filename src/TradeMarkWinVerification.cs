/*
 * Runs a coloring mini game that treats each child of this object as a piece with a ColorRight
 * component and declares a win once every piece reports the right color. Awake caches scene
 * objects by name and records the start time. Start then shows the instructions for three seconds
 * before enabling painting and the on-screen clock. CheckParts polls the pieces every
 * verificationTime seconds until the win, then scales completionScore by how fast the player was,
 * shows the win UI and mutes the music for the win sound. Continue saves the score to the selected
 * island and loads the next scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TradeMarkWinVerification : MonoBehaviour {
    [Tooltip("The text field for displaying the time.")]
    [Header("UI")]
    public Text timeText;
    [Tooltip("The UI that shows after winning.")]
    public GameObject winUI;
    [Tooltip("The time it takes for it to increase the score to the completion score.")]
    public float timeShowScore;
    [Header("Game Settings")]
    [Tooltip("The time interval between verifications of the winning conditions.")]
    public float verificationTime;
    [Tooltip("The maximum time it should take the player in order for it to receive the best score.")]
    public float minTime;
    [Tooltip("The score won from completing the mini game.")]
    public float completionScore;

    private ColorRight[] parts;
    private ColorChange colorChangeScript;
    private bool win;
    private float timeSinceStart, timeAtStart, timeStopped;
    private bool tutorialOn;
    private UILanguage languageScript;

    private AudioSource winSource, backgroundMusic;
    private GameObject menuPanel;
    private Text midText, winText, scoreText, timeSText, continueButtonText;

    void Awake() {
        languageScript = GameSettings.GetLanguageScript();
        menuPanel = GameObject.Find("MenuPanel");
        midText = GameObject.Find("MidScreenTextTutorial").GetComponent<Text>();
        colorChangeScript = GameObject.Find("Game Logic").GetComponent<ColorChange>();
        // The array is sized from the child count and filled in child order, so every child is
        // expected to carry a ColorRight component.
        parts = new ColorRight[transform.childCount];
        for (byte i = 0; i < transform.childCount; i++) {
            parts[i] = transform.GetChild(i).GetComponent<ColorRight>();
        }
        GameObject sounds = GameObject.Find("Sounds");
        backgroundMusic = sounds.transform.FindChild("Background Music").GetComponent<AudioSource>();
        winSource = sounds.transform.FindChild("Win Sound").GetComponent<AudioSource>();
        winText = winUI.transform.Find("WinText").GetComponent<Text>();
        Button continueButton = winUI.transform.Find("ContinueButton").GetComponent<Button>();
        continueButtonText = continueButton.transform.GetComponentInChildren<Text>(true);
        Transform scoreContent = winUI.transform.Find("ScoreContent");
        timeSText = scoreContent.Find("TimeSText").GetComponent<Text>();
        scoreText = scoreContent.Find("ScoreText").GetComponent<Text>();
        // This is the clock origin, and time spent on instructions is taken off later through
        // timeStopped.
        timeAtStart = Time.time;
    }

    void Start() {
        // A selectedIsland of -1 skips saving the current stage.
        if(GameSettings.selectedIsland != -1) {
            GameSettings.SaveCurrentStage(GameSettings.selectedIsland);
        }
        winText.text = string.Empty;
        if(languageScript != null) {
            continueButtonText.text = languageScript.GetString("continue");
        }
        //Show and hide instructions
        StartCoroutine(ShowAndHideInstructions());
        StartCoroutine(CheckParts());
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            BackButton();
        }
    }

    private IEnumerator ShowAndHideInstructions() {
        tutorialOn = true;
        menuPanel.SetActive(true);
        midText.text = languageScript.GetString("tradeMarkInstructions");
        // Each showing of the instructions adds three seconds to the paused time, matching the
        // wait below, so replays through ResetTutorial are not counted on the clock.
        timeStopped += 3;
        yield return new WaitForSeconds(3f);
        tutorialOn = false;
        //Start
        menuPanel.SetActive(false);
        midText.text = string.Empty;
        colorChangeScript.CanPaint(true);
        // It is started by name so that ResetTutorial can stop it with
        // StopCoroutine("TimeUpdate").
        StartCoroutine("TimeUpdate");
    }

    private IEnumerator TimeUpdate() {
        //Start Counting Time
        while(!win) {
            // Example: 125.7 seconds elapsed net of pauses gives minutes 2 and seconds 5, shown as
            // 02:05.
            timeSinceStart = Time.time - timeAtStart - timeStopped;
            int minutes = (int)(timeSinceStart / 60);
            int seconds = (int)(timeSinceStart % 60);
            timeText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
            yield return null;
        }
    }

    private IEnumerator CheckParts() {
        while(!win) {
            // This local shadows the win field, and only the assignment to this.win below ends
            // this loop and the TimeUpdate loop.
            bool win = true; //Turns false if any pieces don't have the right color
            for(byte i = 0; i < transform.childCount; i++) {
                if(parts[i].rightChosen == false) {
                    win = false;
                    break;
                }
            }
            if(win) {
                colorChangeScript.CanPaint(false);
                if(languageScript != null) {
                    winText.text = languageScript.GetString("victory");
                }
                //Give Score
                float timeRatio = timeSinceStart / minTime;
                if(timeRatio < 1) {
                    completionScore *= 3;
                } else if(timeRatio < 1.5) {
                    completionScore *= 2;
                } else if(timeRatio < 3) {
                    completionScore *= 1.5f;
                }
                if(languageScript != null) {
                    winText.text = languageScript.GetString("victory");
                    timeSText.text = languageScript.GetString("time") + ": " + timeText.text;
                    StartCoroutine(GameSettings.GetGeneralFunctionsScript().IncreaseScore(scoreText, completionScore, timeShowScore,"score"));
                }
                winUI.SetActive(true);
                this.win = true;
                winSource.Play();
                backgroundMusic.mute = true;
            }
            // Because of this polling interval, a win is noticed up to verificationTime seconds
            // after the last piece gets its color.
            yield return new WaitForSeconds(verificationTime);
        }
    }

    public void BackButton() {
        SceneManager.LoadScene("Map");
    }

    public void ResetTutorial() {
        // The instructions cannot be replayed after the win, while they are already showing, or
        // without a language script, since ShowAndHideInstructions reads its text from it.
        if(win) {
            return;
        }
        if(tutorialOn) {
            return;
        }
        if(languageScript == null) {
            return;
        }
        StopCoroutine("TimeUpdate");
        colorChangeScript.CanPaint(false);
        StartCoroutine(ShowAndHideInstructions());
    }

    public void Continue() {
        // This runs only after a win, so the saved completionScore is the already multiplied one.
        if(win == false) {
            return;
        }
        Debug.Log("Trade Mark Game Score: " + completionScore);
        GameSettings.UpdateIslandScore(completionScore, GameSettings.selectedIsland);
        LoadNextScene();
    }

    public void LoadNextScene() {
        SceneManager.LoadScene("PIQuestion");
    }
}
