/*
 * Runs a quiz duel. The Combat coroutine alternates player and pirate turns, shows a
 * DisplayQuestion each turn, polls until it is answered and turns the result into damage. After
 * each turn the two HP update methods refresh the labels, ease the bars through ReduceHPBar and
 * set hasEnded and won on defeat or victory. Those flags end the loop and gate ReplayOrContinue.
 * Tutorial steps are layered over the questions until the combat tutorial is marked complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TurnBasedCombat : MonoBehaviour {
	[Header("Game Settings")]
	[Tooltip("The score given to the player by completing this mini game.")]
	public float completionScore;
	[Tooltip("The bonus score multiplied by the hp to add to the score.")]
	public float hpBonus;
	[Tooltip("The starting HP for the main character.")]
	public float mainCharacterHP;
	[Tooltip("The starting HP for the vilain.")]
	public float vilainCharacterHP;
	[Tooltip("The question it shows the correct answer.")]
	public float timeShowingCorrect;
	[Header("UI")]
	[Tooltip("The textfield where the main character's hp will be displayed.")]
	public Text mainCharacterHPText;
	[Tooltip("The textfield where the vilain's hp will be displayed.")]
	public Text vilainCharacterHPText;
	[Tooltip("The image from the main character's HP bar.")]
	public RectTransform mainCharacterHPBar;
	[Tooltip("The image from the vilain character's HP bar.")]
	public RectTransform vilainCharacterHPBar;
	[Tooltip("The mid screen textfield.")]
	public Text midScreenText;
	[Tooltip("The button used to continue or to replay the game.")]
	public GameObject replayOrContinueButton;
	[Tooltip("The text of the button used to continue or to replay the game.")]
	public Text replayOrContinueButtonText;
	[Tooltip("The UI that shows after winning.")]
	public GameObject winUI;
	[Tooltip("The time it takes for it to increase the score to the completion score.")]
	public float timeShowScore;
	[Tooltip("The key at the end.")]
	public GameObject key;
	[Header("Sounds")]
	[Tooltip("The sound that plays when you win the game.")]
	public AudioClip winSound;
	[Tooltip("The sound that plays when you lose the game.")]
	public AudioClip defeatSound;

	/// <summary>
	/// Index of the answer button the second tutorial step points at. It is -1 until
	/// ShowSecondTutorial picks one, and ShowAnswerTutorial compares it with the chosen answer.
	/// </summary>
	private int tutorialChoice = -1;

	private AudioSource source;
	private bool playersTurn;
	private bool hasEnded;
	private UILanguage languageScript;
	private DisplayQuestion questionScript;
	private int numberCorrectAnswers, numberIncorrectAnswers;
	private bool won;
	private float mainCharacterInitialHP;
	private float vilainCharacterInitialHP;
	private GameObject soundsObject;
	private GameObject menuPanel;
	private Text winText, scoreText, hpText, finalScoreText, continueButtonText;

	void Awake(){
		soundsObject = GameObject.Find ("Sounds");
		languageScript = GameSettings.GetLanguageScript ();
		questionScript = GetComponent<DisplayQuestion> ();
		menuPanel = GameObject.Find ("MenuPanel");
		// The starting values are kept because the live HP fields drop during play; the clamp and
		// the HP bar ratio both use them.
		mainCharacterInitialHP = mainCharacterHP;
		vilainCharacterInitialHP = vilainCharacterHP;
		source = gameObject.AddComponent<AudioSource> ();
		winText = winUI.transform.Find ("WinText").GetComponent<Text> ();
		continueButtonText = winUI.transform.Find ("ContinueButton").GetComponent<Button> ().transform.GetComponentInChildren<Text> (true);
		Transform scoreContent = winUI.transform.Find ("ScoreContent");
		hpText = scoreContent.Find ("HPText").GetComponent<Text> ();
		finalScoreText = scoreContent.Find ("FinalScoreText").GetComponent<Text> ();
		scoreText = scoreContent.Find ("ScoreText").GetComponent<Text> ();
    }

	void Start () {
		// Save current stage
		if (GameSettings.selectedIsland != -1) {
			// -1 means no island is selected, so nothing is saved. The same check guards the
			// island score lookup on victory.
			GameSettings.SaveCurrentStage (GameSettings.selectedIsland);
		}
		menuPanel.SetActive (false);
		// Starts the question loop
		StartCoroutine (Combat ());
		// Hide the Manual
		if (GameSettings.manualScript) {			
			GameSettings.manualScript.ManualVisibility (true);
		}
		// StartCoroutine already ran Combat up to its first wait, and its first toggle flipped the
		// default false to true. This keeps it true, so the player takes the first turn.
		playersTurn = true;
		hasEnded = false;
		numberCorrectAnswers = 0;
		numberIncorrectAnswers = 0;
		UpdateMainCharacterHP ();
		UpdateVilainCharacterHP ();
	}

	void Update () {
		// Escape closes the manual if it is visible; otherwise it leaves for the Map scene.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (GameSettings.manualScript && GameSettings.manualScript.Visible) {
				GameSettings.manualScript.ChangeManualVisibility ();
			} else {
				BackButton();
			}
		}
	}

	IEnumerator Combat () {
		// Player Always starts
		bool startsWithPlayerTurn = true;
		int bonusDamage = 20;
		string attackText = string.Empty;
		while (!hasEnded){
			// XOR with true flips the turn on every pass: player, pirate, player, and so on.
			playersTurn ^= startsWithPlayerTurn;
			if (playersTurn) {
				midScreenText.text = languageScript.GetString ("TurnBasedCombat", "playerAttacks");
			} else {
					midScreenText.text = languageScript.GetString ("TurnBasedCombat", "pirateAttacks");
			}
			yield return new WaitForSeconds(2.0f);
			midScreenText.text = string.Empty;
			// Base damage per round is 20. The player adds bonusDamage on a correct answer, for 40
			// in total.
			int damage = 20;
			// Show question
			questionScript.AnswersToBlue();
			questionScript.ShowQuestion ();
			if (!GameSettings.combatTutorial) {
				ShowTutorial ();
			}
			// Wait for question to be answered
			while (!questionScript.GetQuestionAnswered()) {
				yield return new WaitForSeconds (0.1f);
			}
			// Show correct answer
			questionScript.ShowCorrectAnswer();
			if (!GameSettings.combatTutorial) {
				ShowAnswerTutorial ();
				// While the combat tutorial is unfinished, the answer stays up 2 extra seconds so
				// its tutorial message can be read.
				yield return new WaitForSeconds (timeShowingCorrect + 2.0f);
			} else {
				yield return new WaitForSeconds (timeShowingCorrect);
			}
			// On the player's turn, a correct answer deals 40 to the pirate and a wrong one deals
			// nothing. On the pirate's turn, a correct answer blocks the attack and a wrong one
			// costs the player 20. The clamp keeps HP between 0 and the start value, so 30 minus
			// 40 gives 0.
			if (playersTurn) {
				if (questionScript.GetAnsweredCorrectly()) {
					damage += bonusDamage;
					if (languageScript != null)	{
						attackText = languageScript.GetString ("TurnBasedCombat", "correctAnswer") + "\n" + languageScript.GetString ("TurnBasedCombat", "attackBonus");
					}
					numberCorrectAnswers++;
					vilainCharacterHP = Mathf.Clamp (vilainCharacterHP - damage, 0.0f, vilainCharacterInitialHP);
				} else {
					if (languageScript != null)	{
						attackText = languageScript.GetString ("TurnBasedCombat", "wrongAnswer");
						numberIncorrectAnswers++;
					}
				}
			} else {
				if (questionScript.GetAnsweredCorrectly()) {
					if (languageScript != null)	{
						attackText = languageScript.GetString ("TurnBasedCombat", "correctAnswer") + "\n" + languageScript.GetString ("TurnBasedCombat", "defenceBonus");
					}
					numberCorrectAnswers++;
				} else {
					if (languageScript != null)	{
						attackText = languageScript.GetString ("TurnBasedCombat", "wrongAnswer");
						numberIncorrectAnswers++;
						mainCharacterHP = Mathf.Clamp (mainCharacterHP - damage, 0.0f, mainCharacterInitialHP);
					}
				}
			}
			midScreenText.text = attackText;
			// Only one side can take damage in a round, so at most one of these calls ends the
			// game. When HP is unchanged, the bar easing finishes at once.
			UpdateMainCharacterHP ();
			UpdateVilainCharacterHP ();
			// Hide question
			questionScript.HideQuestion();
			// Once the game has ended, the loop exits without the 2 second pause; on a win the
			// attack text is cleared.
			if (hasEnded) {
				if (won) {
					midScreenText.text = string.Empty;
				}
			} else {
				// Wait 2 seconds
				yield return new WaitForSeconds (2.0f);
			}
		}
	}

	// Ease the hp reduction
	IEnumerator ReduceHPBar (RectTransform target, Vector2 objective){
		// Per-frame step that brings the bar to its goal in about timeShowingCorrect seconds at 60
		// frames per second. For example, a move of 0.6 with timeShowingCorrect 2 gives 0.005 per
		// frame.
		Vector2 increase = (objective - target.anchorMax) / (60.0f * timeShowingCorrect);
		// Stops within 0.01 of the goal, then snaps exactly onto it.
		while (Vector2.Distance (target.anchorMax, objective) > 0.01f) {
			target.anchorMax += increase;
			yield return null;
		}
		// Avoiding little mistakes
		target.anchorMax = objective;
	}

	void UpdateMainCharacterHP (){
		if (languageScript != null) {
			if (mainCharacterHPText != null) {
				mainCharacterHPText.text = mainCharacterHP.ToString ();
			}
			// Maps the HP ratio onto anchorMax.x from -2 to 1: full HP gives 1, half gives -0.5
			// and zero gives -2.
			StartCoroutine (ReduceHPBar (mainCharacterHPBar, new Vector2(Mathf.Lerp(-2.0f, 1.0f, mainCharacterHP / mainCharacterInitialHP), mainCharacterHPBar.anchorMax.y)));
			// On defeat, hasEnded stops the round loop, the Sounds object is turned off and the
			// shared button becomes a retry.
			if (mainCharacterHP <= 0.0f) {
				source.PlayOneShot (defeatSound, 1.0f);
				midScreenText.text = languageScript.GetString ("TurnBasedCombat", "gameOver");
				hasEnded = true;
				won = false;
				menuPanel.SetActive (true);
				soundsObject.SetActive (false);
				replayOrContinueButtonText.text = languageScript.GetString ("TurnBasedCombat", "retry");
				replayOrContinueButton.SetActive (true);
			}
		}
	}

	void UpdateVilainCharacterHP (){
		if (languageScript != null) {
			if (vilainCharacterHPText != null) {
				vilainCharacterHPText.text = vilainCharacterHP.ToString ();
			}
			StartCoroutine (ReduceHPBar (vilainCharacterHPBar, new Vector2(Mathf.Lerp(-2.0f, 1.0f, vilainCharacterHP / vilainCharacterInitialHP), vilainCharacterHPBar.anchorMax.y)));
			if (vilainCharacterHP <= 0.0f) {
				source.PlayOneShot(winSound, 1.0f);
				string victoryText = languageScript.GetString ("TurnBasedCombat", "victory");
				winText.text = victoryText;
				hasEnded = true;
				won = true;
				// Score Update
				completionScore += mainCharacterHP * hpBonus;
				// completionScore now includes the HP bonus; for example, 100 + 60 HP × 2 = 220.
				// This is the value ReplayOrContinue adds to the island.
				Debug.Log ("Turn Based Combat Game Score: " + completionScore);
				soundsObject.SetActive (false);
				continueButtonText.text = languageScript.GetString ("TurnBasedCombat", "continue");
				hpText.text = languageScript.GetString ("TurnBasedCombat","playerHP") + ": " + mainCharacterHP;
				StartCoroutine (GameSettings.GetGeneralFunctionsScript().IncreaseScore(scoreText, completionScore, timeShowScore, "score"));
				// The final score targets the island's stored score plus this game's score, or
				// only this game's score when no island is selected.
				StartCoroutine (GameSettings.GetGeneralFunctionsScript().IncreaseScore(finalScoreText, (GameSettings.selectedIsland != -1 ? GameSettings.islandScore[GameSettings.selectedIsland] : 0) + completionScore, timeShowScore, "islandScore"));
				key.SetActive (true);
				winUI.SetActive (true);
			}
		}
	}

	void ShowTutorial() {
		if (GameSettings.tutorialScript != null) {
			if (GameSettings.combatTutorial) {
				return;
			}
			// When the first tutorial message ends, this listener moves on to the answer-pointing
			// step, which then removes all listeners.
			GameSettings.tutorialScript.tutorialEndFunctions.AddListener (delegate {
				ShowSecondTutorial ();
			});
			GameSettings.tutorialScript.SetText ("TurnBasedCombat", "tutorial_1");
			GameSettings.tutorialScript.FocusPosition (new Vector2 (0.5f, 0.5f), new Vector2 (0.0f, 290.0f), new Vector2 (0.0f, 550.0f), new Vector2 (1650.0f, 350.0f), 2.0f);
		}
	}

	void ShowSecondTutorial () {
		GameSettings.tutorialScript.tutorialEndFunctions.RemoveAllListeners ();
		// Picks a random answer button from 0 to the answer count minus 1, because the int
		// overload of Random.Range excludes its maximum. The focus sits 110 units below that
		// button.
		tutorialChoice = Random.Range (0, questionScript.GetNumberAnswers ());
		Vector3 position = questionScript.GetAnswerButtonPosition (tutorialChoice);
		position.y -= 110.0f;
		GameSettings.tutorialScript.SetText ("TurnBasedCombat", "tutorial_2");
		GameSettings.tutorialScript.FocusPosition (new Vector2 (0.5f, 0.5f), new Vector2 (position.x, position.y), new Vector2 (0.0f, -300.0f), new Vector2 (600.0f, 200.0f), 2.0f);
	}

	void ShowAnswerTutorial () {
		if (GameSettings.tutorialScript == null || GameSettings.combatTutorial) {
			return;
		}
		int chosenAnswer = questionScript.GetChosenAnswer ();
		bool hasAnsweredCorrectly = questionScript.GetAnsweredCorrectly ();
		string key;
		// Four messages cover the outcomes: correct on the pointed answer, correct elsewhere,
		// wrong on the pointed answer and wrong elsewhere.
		if (hasAnsweredCorrectly) {
			if (chosenAnswer == tutorialChoice) {
				key = "tutorial_2_2";
			} else {
				key = "tutorial_2_1";
			}
		} else {
			if (chosenAnswer == tutorialChoice) {
				key = "tutorial_2_0";
			} else {
				key = "tutorial_2_3";
			}
		}
		GameSettings.tutorialScript.SetText ("TurnBasedCombat", key);
		GameSettings.tutorialScript.FocusPosition (new Vector2 (0.5f, 0.5f), new Vector2 (-2000.0f, -50.0f), new Vector2 (0.0f, -300.0f), new Vector2(1000.0f, 1000.0f), 2.0f);
		GameSettings.CombatTutorialComplete ();
	}

	public void ResetTutorial () {
		// Acts only once the combat tutorial is done. It clears the flag and, if a question is
		// showing and still unanswered, restarts the tutorial at once; otherwise the Combat loop
		// shows it with the next question.
		if (!GameSettings.combatTutorial) {
			return;
		}
		GameSettings.combatTutorial = false;
		if (questionScript.IsQuestionDisplayed () && !questionScript.GetQuestionAnswered ()) {
			ShowTutorial ();
		}
	}

	// To be called by key action 
	public void BackButton () {
		if (GameSettings.tutorialScript != null) {
			GameSettings.tutorialScript.StopTutorial ();
		}
		// Any running tutorial is stopped before the Map scene loads.
		SceneManager.LoadScene("Map");
	}

	public void ReplayOrContinue () {
		// Ignored until the game has ended. A win stores the score and loads the next scene; a
		// loss reloads this scene, which restarts HP and turns from the inspector values.
		if (!hasEnded) {
			return;
		}
		if (GameSettings.manualScript) {
			GameSettings.manualScript.ManualVisibility (false);
		}
		if (won) {
			GameSettings.UpdateIslandScore (completionScore, GameSettings.selectedIsland);
			SceneManager.LoadScene (GameSettings.GetNextScene (GameSettings.selectedIsland));
		} else {
			SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
		}
	}
}
