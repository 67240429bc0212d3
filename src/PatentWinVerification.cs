using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//This verifies the condition of winning for the mini game, by checking if all the pieces are in their respective spaces.
public class PatentWinVerification : MonoBehaviour
{
	[Header("UI")]
	[Tooltip("The text field where the winning message appears.")]
	public Text winText;
	[Tooltip("The text field for displaying the time on the end.")]
	public Text timeSText;
	[Tooltip("The text field where the score appears.")]
	public Text scoreText;
	[Tooltip("The text field for displaying the time.")]
	public Text timeText;
	[Tooltip("The UI that shows after winning.")]
	public GameObject winUI;
	[Tooltip("The continue button text.")]
	public Text continueButtonText;
	[Tooltip("The time it takes for it to increase the score to the completion score.")]
	public float timeShowScore;

	[Header("Game Settings")]
	[Tooltip("Time interval that the script verifies the winning condition.")]
	public float verificationTime;
	[Tooltip("The score won from completing the mini game.")]
	public float completionScore;

	[Header("Sounds")]
	[Tooltip("The sound that plays when you win the game.")]
	public AudioClip winSound;

	//Pieces that exist in each invention to be placed at the start.
	Placement[] pieces;

	bool win;
	float timeSinceStart,
		  timeAtStart,
		  timeStopped,
		  minTime;

	AudioSource source;
	UILanguage languageScript;
	DraggingPiece draggingScript;
	CreateInventionPieces inventionPiecesScript;

	GameObject soundsObject;

	void Awake()
	{
		soundsObject = GameObject.Find("Sounds");
		languageScript = GameSettings.GetLanguageScript();

		//Gets the logic gameobject scripts
		var gameLogic = GameObject.Find("Game Logic");

		if (gameLogic != null)
		{
			inventionPiecesScript = gameLogic.GetComponent<CreateInventionPieces>();
			draggingScript = gameLogic.GetComponent<DraggingPiece>();
		}

		source = GetComponent<AudioSource>();

		timeAtStart = Time.time;
	}

	void Start()
	{
		//Save the current stage
		if (GameSettings.selectedIsland != -1)
		{
			GameSettings.SaveCurrentStage(GameSettings.selectedIsland);
		}

		if (languageScript != null)
			continueButtonText.text = languageScript.GetString("continue");

		ResetTutorial();
	}

	void ShowTutorial()
	{
		if(GameSettings.tutorialScript != null)
		{
			//Sets the functions to be executed in the end of the tutorial
			GameSettings.tutorialScript.tutorialEndFunctions.AddListener(() => ShowSecondTutorial());

			//Texts and UI focused
			GameSettings.tutorialScript.SetText("piecesInstructions");
			GameSettings.tutorialScript.FocusPosition(new Vector2(0.5f, 0.5f), new Vector2(0, -591.3f), new Vector2(0, -50), new Vector2(1650, 1000), 2);
		}
	}

	void ShowSecondTutorial()
	{
		GameSettings.tutorialScript.tutorialEndFunctions.RemoveAllListeners();

		//Sets the functions to be executed in the end of the tutorial
		GameSettings.tutorialScript.tutorialEndFunctions.AddListener(() => StartClock());
		GameSettings.tutorialScript.tutorialEndFunctions.AddListener(() => draggingScript.EndTutorial());

		//Texts and UI focused
		GameSettings.tutorialScript.SetText("diagramInstructions");
		GameSettings.tutorialScript.FocusPosition(new Vector2(0.5f, 0.5f), new Vector2(0, 350), new Vector2(0, -50), new Vector2(825, 825), 2);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			BackButton();
		}
	}

	public void StartClock()
	{
		StartCoroutine("TimeUpdate");
	}

	IEnumerator ShowAndHideInstructions()
	{
		yield return new WaitForSeconds(3);
		winText.text = string.Empty;
	}

	IEnumerator TimeUpdate()
	{
		while (true)
		{
			if (win)
				yield break;

			timeSinceStart = Time.time - timeAtStart - timeStopped;
			var minutes = (int) (timeSinceStart / 60);
			var seconds = (int) (timeSinceStart % 60);
			timeText.text = string.Format("{0:00}:{1:00}", minutes, seconds);

			yield return null;
		}
	}

	//Check if the game was won! Looks if the object is in game in their respective places.
	IEnumerator CheckPieces()
	{
		while (this.win == false)
		{
			bool win = true;
			for (byte i = 0; i < transform.childCount; i++)
			{
				if (!pieces[i].wellPlaced)
				{
					win = false;
					break;
				}
			}

			if (win)
			{
				draggingScript.EndInventions();
				source.PlayOneShot(winSound, 1);

				//Assemble the invention
				var finalInvention = (GameObject) Instantiate(Resources.Load("Prefabs/Invention" + inventionPiecesScript.inventionNumber));
				finalInvention.transform.position = new Vector3(0, 1.7f, 0);

				//Time ratio score construction
				var timeRatio = timeSinceStart / minTime;

				if(timeRatio < 1)
				{
					completionScore *= 3f;
				}
				else if(timeRatio < 1.5f)
				{
					completionScore *= 2f;
				}
				else if(timeRatio < 3f)
				{
					completionScore *= 1.5f;
				}

				//Text and Sound
				if(languageScript != null)
				{
					winText.text = languageScript.GetString("victory");
					timeSText.text = languageScript.GetString("time") + ": " + timeText.text;

					StartCoroutine(GameSettings.GetGeneralFunctionsScript().IncreaseScore(scoreText, completionScore, timeShowScore, "score"));
				}

				this.win = true;

				//Stop sounds
				soundsObject.SetActive(false);
				winUI.SetActive(true);
			}

			yield return new WaitForSeconds(verificationTime);
		}
	}

	//Try to return to the main menu
	public void BackButton()
	{
		GameSettings.tutorialScript.StopTutorial();
		SceneManager.LoadScene("Map");
	}

	//Starts the tutorial again at the beginning
	public void ResetTutorial()
	{
		if (win)
			return;

		StopCoroutine("TimeUpdate");

		GameSettings.tutorialScript.tutorialEndFunctions.RemoveAllListeners();
		draggingScript.EndInventions();
		timeStopped += 4;

		ShowTutorial();
	}

	//Sets the parent's childs inside an array
	public void SetPieces()
	{
		pieces = new Placement[transform.childCount];

		for(byte i = 0; i < transform.childCount; i++)
		{
			pieces[i] = transform.GetChild(i).GetComponent<Placement>();
		}

		switch (pieces.Length)
		{
			case 3:
				minTime = 30;
				break;

			case 4:
				minTime = 60f;
				break;

			case 5:
				minTime = 120;
				break;

			//Error
			default:
				Debug.Log("The number of pieces for this invention is not supported!");
				break;
		}

		//Start checking pieces
		StartCoroutine(CheckPieces());
	}

	public void Continue()
	{
		if (!win)
			return;

		Debug.Log("Patent Game Score: " + completionScore);
		GameSettings.UpdateIslandScore(completionScore, GameSettings.selectedIsland);

		LoadNextScene();
	}

	public void LoadNextScene()
	{
		SceneManager.LoadScene("PIQuestion");
	}
}
