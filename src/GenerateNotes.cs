using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GenerateNotes : MonoBehaviour
{
  [Header("Score Settings")]

  [Tooltip("The score added for each note.")]
  public int noteScore;

  [Tooltip("The object that represents the beginning of the zone.")]
  public Transform zoneStart;

  [Tooltip("The object that represents the end of the zone.")]
  public Transform zoneEnd;

  [Header("Generation Settings")]

  [Tooltip("Distance between two consequtive strings.")]
  public float distanceBetweenStrings;

  [Tooltip("Number of existing strings.")]
  public byte numberStrings;

  [Tooltip("Prefab for the note.")]
  public GameObject notePrefab;

  [Tooltip("Distance between notes in the y axis.")]
  public float noteDistanceY;

  [Tooltip("Time it suspends between the generation of two notes.")]
  public float notesGenerationTime;

  [Tooltip("The objective number of notes available at any given time.")]
  public int objectiveNumberNotes;

  [Tooltip("The objects to detect in the touch as notes.")]
  public LayerMask notesMask;

  [Tooltip("The time it generates objects.")]
  public float generationTime;

  [Header("UI")]

  [Tooltip("The UI that shows after winning.")]
  public GameObject winUI;

  [Tooltip("The time it takes for it to increase the score to the completion score.")]
  public float timeShowScore;

  [Header("Sound")]

  [Tooltip("The list of sounds the notes make")]
  public List <AudioClip> sounds;

  public AudioSource music;

  [Header("Tutorial Settings")]

  [Tooltip("The time showing the tutorial.")]
  public float tutorialTime;
  
  private bool hasEnded;

  private float lastNoteY;

  private int touchedNotes;

  private UILanguage languageScript;

  private DetectOutsideFrustum detectOutsideFrustumScript;

  private IEnumerator detectOutsideFrustum;

  private MoveObject moveObjectScript;

  private AudioSource notesSounds;

  private bool canMove;


  //Time variables
  private float timeSinceStart;

  private float timeAtStart;

  private float timeStopped;

  //Script's texts
  private Text winText;
  private Text notesText;
  private Text scoreText;
  private Text continueButtonText;

  //Tutorial
  private bool tutorialOn;

  void Awake()
  {
    languageScript = GameSettings.GetLanguageScript();

    detectOutsideFrustumScript = GameObject.Find("Game Logic").GetComponent<DetectOutsideFrustum>();

    moveObjectScript = GameObject.Find("Strings").GetComponent<MoveObject>();

    notesSounds = GameObject.Find("Piano Notes").GetComponent<AudioSource>();

    //Instantiating and defining texts

    winText = winUI.transform.Find("WinText").GetComponent<Text>();

    Button continueButton = winUI.transform.Find("ContinueButton").GetComponent<Button>();

    continueButtonText = continueButton.transform.GetComponentInChildren<Text>(true);

    Transform scoreContent = winUI.transform.Find("ScoreContent");

    notesText = scoreContent.Find("NotesText").GetComponent<Text>();

    scoreText = scoreContent.Find("ScoreText").GetComponent<Text>();
  }

  void Start()
  {
    //If in normal gameplay mode, save current location
    if (GameSettings.selectedIsland != -1)
    {
      GameSettings.SaveCurrentStage(GameSettings.selectedIsland);
    }

    lastNoteY = 10f - noteDistanceY;

    timeAtStart = Time.time;

    ShowTutorial();
  }

  IEnumerator MoveNotes()
  {
    while (true)
    {

      if (hasEnded)
      {
        //If player won, end this method
        yield break;
      }

      //Choose a string randomly
      byte selectedString = (byte)UnityEngine.Random.Range(0, numberStrings);

      //Insert a note in the pooled objects list and move it to the string location
      //Prevents the number of notes from exceeding a certain limit
      if (!ObjectPooler.current.MovePooledObject(NoteRandomPosition(selectedString), Quaternion.identity, "Note" + selectedString))
      {
        //If an object was not moved or inserted in a list, do not increase it's y position so it's in the same position as the last one
        lastNoteY -= noteDistanceY;
      }

      //Wait before generating the next note
      yield return new WaitForSeconds(notesGenerationTime);
    }
  }

  void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      BackButton();
    }
  }

  IEnumerator TimeUpdate()
  {

     while (true)
     {
        if (hasEnded)
        {
          yield break;
        }

        //Calculation time since start
        timeSinceStart = (Time.time - timeAtStart) - timeStopped;

        //Calculate time left before game ends, by subtracting generation time to time after start
        //Remove the time tutorial was activated even when playing
        float timeLeft = generationTime - timeSinceStart;

        //If time has passed
        if (timeLeft <= 0)
        {
          //Stop object movement and note generation
          StopGeneration();

          //Game is over
          hasEnded = true;

          //Show win panel
          winUI.SetActive(true);

          //Set victory text
          if (languageScript != null)
          {
            winText.text = languageScript.GetString("victory");
            continueButtonText.text = languageScript.GetString("continue");
            notesText.text = languageScript.GetString("notes") + ": " + touchedNotes;
            StartCoroutine(GameSettings.GetGeneralFunctionsScript().IncreaseScore(scoreText , touchedNotes * noteScore , timeShowScore , "score"));
          }
        }

        //Wait for next frame
        yield return null;
     }
  }

//Function to return a random position for a note to spawn in a random string
  Vector3 NoteRandomPosition()
  {
    //Choose a string randomly
    byte selectedString = (byte)UnityEngine.Random.Range(0, numberStrings);

    //Return a position calling the other random function
    return NoteRandomPosition(selectedString);
  }

  //Function to return a random position for a note to spawn in a given string
  Vector3 NoteRandomPosition(byte selectedString)
  {
    //Increase the lastNoteY to have a new unique position
    lastNoteY += noteDistanceY;

    //Calculate lateral position of the given string
    float x = ((selectedString - (numberStrings / 2f - .5f)) * distanceBetweenStrings);

    return new Vector3(x, lastNoteY, 0);
  }

  void StopGeneration()
  {
    //Stop detecting notes in frustum
    StopCoroutine(detectOutsideFrustum);

    //Stop specific method from running
    StopCoroutine("MoveNotes");

    //End game
    moveObjectScript.StopMovement();

    //Pause music
    music.Pause();

    hasEnded = true;
  }

  void ShowTutorial()
  {
    //Set that tutorial is on, so that there is no interaction with the game
    tutorialOn = true;

    //Only activate tutorial if it exists
    if (GameSettings.tutorialScript != null)
    {
      //Time it stays stopped
      timeStopped += tutorialTime;

      //When tutorial finishes, set code to continue work
      GameSettings.tutorialScript.tutorialEndFunctions.AddListener(() =>
      {
        StartCopyrightGame();
      });

      //Set text and focus on UI element
      GameSettings.tutorialScript.SetText("copyrightInstructions");
      GameSettings.tutorialScript.FocusPosition(new Vector2 (.5f , .5f) , new Vector2 (0f , -380f) , new Vector2 (0f , 100f) , new Vector2 (2000f , 1000f) , tutorialTime);
    }
    else
    {
      StartCopyrightGame();
    }
  }

  void StartCopyrightGame()
  {
    //Set tutorial off
    tutorialOn = false;

    //Resume detecting outside of frustum
    detectOutsideFrustum = detectOutsideFrustumScript.DetectObjectsOutsideFrustum();
    StartCoroutine(detectOutsideFrustum);

    //Note generation
    StartCoroutine("MoveNotes");

    //Update time
    StartCoroutine("TimeUpdate");

    //Continue string movement
    moveObjectScript.StartMovement();
  }

  //Go back to the level map
  public void BackButton()
  {
    SceneManager.LoadScene("Map");
  }

//Always shows copyright instructions again
  public void ResetTutorial()
  {
    //If tutorial is activated, do not do anything
    if (tutorialOn)
    {
      return;
    }

    //If game ended, return
    if (hasEnded)
    {
      return;
    }

    //Stop time from counting
    StopCoroutine("TimeUpdate");

    //Stop move so that player looks at tutorial
    StopCoroutine("MoveNotes");

    //Stop detecting notes in frustum
    StopCoroutine(detectOutsideFrustum);

    //Stop string movement
    moveObjectScript.StopMovement();

    ShowTutorial();
  }

  //Function that is called to check if a touch ocurred in a note zone
  public void TouchCollision(Vector2 touchPosition)
  {
    //Do not run anything while the tutorial is active
    if (tutorialOn)
    {
      return;
    }

    //If game ended, end function
    if (hasEnded)
    {
      return;
    }

    //Get the world position of the touch position
    Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, 0));

    //Check if it was in the correct y zone
    if (touchPos.y < zoneStart.position.y || touchPos.y > zoneEnd.position.y)
    {
      return;
    }

    //Detect if a colider was in the touch position
    Collider2D coll = Physics2D.OverlapPoint(new Vector2(touchPos.x, touchPos.y), notesMask);

    //If something was detected
    if (coll)
    {
      //Get what string was touched
      byte selectedString = (byte)Mathf.RoundToInt((coll.transform.localPosition.x / distanceBetweenStrings) + (numberStrings / 2f - .5f));

      //Note sound
      notesSounds.PlayOneShot(sounds[selectedString], 0.5f);

      //Increase the number of touched notes
      touchedNotes++;

      //Deactivate the note so it can be reused
      coll.gameObject.SetActive(false);
    }
  }

  public void Continue()
  {
    if (!hasEnded)
    {
      return;
    }

    //Calculate score
    int finalScore = touchedNotes * noteScore;

    Debug.Log("Copyright Game Score: " + finalScore);

    //Update island score
    GameSettings.UpdateIslandScore(finalScore, GameSettings.selectedIsland);

    LoadNextScene();
  }

  public void LoadNextScene()
  {
    //Go to the question scene
    SceneManager.LoadScene("PIQuestion");
  }
}
