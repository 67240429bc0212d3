using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DesignWinVerification : MonoBehaviour
{
  [Header("UI")]

  [Tooltip("The text field for displaying the time.")]
  public Text timeText;

  [Tooltip("The button used to skip this mini game")]
  public GameObject skipButton;

  [Tooltip("The text for the skip button.")]
  public Text skipButtonText;

  [Tooltip("The UI that shows after winning.")]
  public GameObject winUI;

  [Tooltip("The text field where the message appears when win conditions are met.")]
  public Text winText;

  [Tooltip("The text field for displaying the time on the end.")]
  public Text timeSText;

  [Tooltip("The text field where the number of moves appears.")]
  public Text movesText;

  [Tooltip("The text field where the score appears.")]
  public Text scoreText;

  [Tooltip("The continue button text.")]
  public Text continueButtonText;

  [Tooltip("The time it takes for it to increase the score to the completion score.")]
  public float timeShowScore;


  [Header("Winning Settings")]

  [Tooltip("Time interval that the script checks for win conditions.")]
  public float verificationTime;

  [Tooltip("The score won from completing the mini game.")]
  public float completionScore;

  [Tooltip("The time the player needs to try before the skip buttons appears.")]
  public float timeToSkip;


  [Header("Tutorial Settings")]

  [Tooltip("The time showing the tutorial.")]
  public float tutorialTime;

  //Array of tiles
  TilePos[] tiles;

  UILanguage languageScript;

  //TileMovement script
  TileMovement tileMovementScript;

  //ImageSplit script
  ImageSplit imageSplitScript;

  //Check if the player has won
  bool win;

  //Time variables
  float timeSinceStart;
  float timeAtStart;
  float timeStopped;

  //Minimum time for completing the game
  float minTime;

  //Miminum number of moves for completing the game
  int minMoves;

  bool tutorialOn;

  AudioSource winSource;
  AudioSource backgroundMusic;

  GameObject menuPanel;

  Text midText;

  void Awake()
  {
    languageScript = GameSettings.GetLanguageScript();

    //Instantiate script classes
    tileMovementScript = GameObject.Find("Game Logic").GetComponent<TileMovement>();
    imageSplitScript = GameObject.Find("Game Logic").GetComponent<ImageSplit>();

    GameObject sounds = GameObject.Find("Sounds");

    //Sound components of the music
    backgroundMusic = sounds.transform.FindChild("Background Music").GetComponent<AudioSource>();

    //Sound components of winning music
    winSource = sounds.transform.FindChild("Win Sound").GetComponent<AudioSource>();

    menuPanel = GameObject.Find("MenuPanel");
    midText = GameObject.Find("MidScreenTextTutorial").GetComponent<Text>();

    //Instantiating start time
    timeAtStart = Time.time;
  }

  void Start()
  {
    //If in normal gameplay mode, save current location
    if (GameSettings.selectedIsland != -1)
    {
      GameSettings.SaveCurrentStage(GameSettings.selectedIsland);
    }

    //Reset instructions
    ResetTutorial();

    //Define the max and min number of moves for each puzzle size and win multipliers
    switch (imageSplitScript.nSize)
    {
      //Define times for size 3
      case 3:
        minTime = 45f;
        //Minimum number of moves for size 3 is 31
        minMoves = 31;
      break;

      //Define times for size 4
      case 4:
        minTime = 120f;
        //Minimum number of moves for size 4 is 80
        minMoves = 80;
      break;

      //Define times for size 5
      case 5:
        minTime = 310f;
        //Minimum number of moves for size 5 is 208
        minMoves = 208;
      break;

      //Debug message stating the size is wrong
      default:
        Debug.Log("The chosen size for the puzzle is not supported!");
      break;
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
      //If player has won, stop timer
      if (win)
      {
        yield break;
      }

      //Calculation of time since game start
      timeSinceStart = (Time.time - timeAtStart) - timeStopped;

      //Calculation of the minutes and seconds using time variable
      int minutes = (int)(timeSinceStart / 60);
      int seconds = (int)(timeSinceStart % 60);

      //Updating the text field to show time using a double print (2 digits for minutes, 2 digits for seconds)
      timeText.text = string.Format("{0:00}:{1:00}", minutes, seconds);

      //If time is past skip time
      if (timeSinceStart > timeToSkip && !skipButton.activeInHierarchy)
      {
        //Set text
        if (languageScript != null)
        {
          skipButtonText.text = languageScript.GetString("skip");
        }

        //Activate button
        skipButton.SetActive(true);
      }

      //Wait until next frame
      yield return null;
    }
  }

  //Coroutine to verify if all tiles are in the right place
  IEnumerator CheckTiles()
  {
    //While player hasn't won, check for the tiles' positions
    while (!this.win)
    {
      //Verify if win conditios are satisfied
      bool win = true;

      //Check if all tiles are in the correct position
      for (byte i = 0; i < transform.childCount; i++)
      {
        //If a tile is not in the correct position, player has not won yet
        if (!tiles[i].correctPos)
        {
          win = false;
          break;
        }
      }

      //If player has won
      if (win)
      {
        //Prevents tile movement
        tileMovementScript.CanMove(false);

        //Victory message
        if (languageScript != null)
        {
          winText.text = languageScript.GetString("victory");
        }

        //Multiplies completion score by 3 if the time it takes to finish is less than the minimum time
        //Multiplies completion score by 2 if the time it takes to finish is less than 1.5 of the minimum time
        //Multiplies completion score by 1.5 if the time it takes to finish is less than 3 of the minimum time
        float timeRatio = timeSinceStart / minTime;

        if (timeRatio < 1f)
        {
          completionScore *= 3f;
        }
        else if (timeRatio < 1.5)
        {
          completionScore *= 2f;
        }
        else if (timeRatio < 3f)
        {
          completionScore *= 1.5f;
        }

        //Multiplies completion score by 3 if the number of moves done to finish is less than the minimum number of moves
        //Multiplies completion score by 2 if the number of moves done to finish is less than 1.5 of the minimum number of moves
        //Multiplies completion score by 1.5 if the number of moves done to finish is less than 3 of the minimum number of moves
        int numberMoves = tileMovementScript.GetNumberMoves();

        float movesRatio = (float)numberMoves / minMoves;

        if (movesRatio < 1f)
        {
          completionScore *= 3f;
        }
        else if (movesRatio < 1.5)
        {
          completionScore *= 2f;
        }
        else if (movesRatio < 3f)
        {
          completionScore *= 1.5f;
        }

        //Prevent game from continuing forever if user keeps winning ocasionally
        this.win = true;

        //Show win panel
        if (languageScript != null)
        {
          winText.text = languageScript.GetString("victory");
          timeSText.text = languageScript.GetString("time") + ": " + timeText.text;
          continueButtonText.text = languageScript.GetString("continue");
          movesText.text = languageScript.GetString("moves") + ": " + numberMoves;
          StartCoroutine(GameSettings.GetGeneralFunctionsScript().IncreaseScore(scoreText , completionScore , timeShowScore , "score"));
        }
        winUI.SetActive(true);
        skipButton.SetActive(false);

        //Play win track
        winSource.Play();
        backgroundMusic.mute = true;
      }

      //Do the verification every x seconds
      yield return new WaitForSeconds(verificationTime);
    }
  }

  //Starts the clock
  public void StartClock()
  {
    StartCoroutine("TimeUpdate");
  }

  IEnumerator ShowAndHideInstructions(float timeToHide)
  {
    //Prevent movement for now
    tileMovementScript.CanMove(false);

    //Remove the time tutorial was activated
    timeStopped += tutorialTime;

    //Set the tutorial ongoing
    tutorialOn = true;

    //Set words on
    SetMidText("DesignInstructions" , true);

    //Show panel
    menuPanel.SetActive(true);

    //Wait for set time
    yield return new WaitForSeconds(timeToHide);

    //Set the tutorial ended
    tutorialOn = false;

    //Clear text
    SetMidText(string.Empty , false);

    //Hide panel
    menuPanel.SetActive(false);

    //Restart time
    StartCoroutine("TimeUpdate");

    //Allow movement
    tileMovementScript.CanMove(true);
  }

  //Function used in Button
  public void BackButton()
  {
    SceneManager.LoadScene("Map");
  }

  //Function that sets text and can optionally translate it from database
  public void SetMidText(string text , bool isKey)
  {
    //If text is null, do not run anything
    if (midText == null)
    {
      return;
    }

    if (isKey && languageScript != null)
    {
      midText.text = languageScript.GetString("Design" , text);
    }
    else
    {
      midText.text = text;
    }
  }
  
  //Shows instructions again
  public void ResetTutorial()
  {
    //If tutorial is currently active, do not activate it again
    if (tutorialOn)
    {
      return;
    }

    //If player has won, do not restart game
    if (win)
    {
      return;
    }

    //Stop game while playing the tutorial
    StopCoroutine("TimeUpdate");

    //Show instructions
    StartCoroutine("ShowAndHideInstructions" , tutorialTime);
  }

  public void SetTiles()
  {
    //Creates an array with all the existing tiles in the game
    tiles = new TilePos[transform.childCount];

    //Add each child to the array
    for (byte i = 0; i < transform.childCount; i++)
    {
      tiles[i] = transform.GetChild(i).GetComponent<TilePos>();
    }

    //Start tile check
    StartCoroutine(CheckTiles());
  }

  //Function used to give the score and go to the next scene, used by win screen button
  public void Continue()
  {
    //Give score
    Debug.Log("Design Game Score: " + completionScore);
    GameSettings.UpdateIslandScore(completionScore, GameSettings.selectedIsland);

    //Load next scene
    LoadNextScene();
  }
  
  public void LoadNextScene()
  {
    SceneManager.LoadScene("PIQuestion");
  }
}
