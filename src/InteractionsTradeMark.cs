/*
 * Handles the prompts for four objects in one island scene: 1 door, 2 elevator, 3 billboard and 4
 * platformer. InteractObject stores the touched object and fills the shared WalkUI menu with its
 * question. YesButton then acts on that stored object and clears it. The billboard and platformer
 * prompts, and the scene setup in Start, depend on whether the island's current stage is 4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InteractionsTradeMark : MonoBehaviour, Interactions {

	private int interactingObject;
	private WalkUI uiScript;
	private WalkToTouch[] walkScripts;
	private GameObject paintingDone;
	private GameObject pirate;

	void Awake(){
		// Get the UI Script
		uiScript = GameObject.Find ("Canvas").GetComponent<WalkUI>();
		// Get the WalkToTouch Scripts
		walkScripts = GameObject.Find ("Character").GetComponentsInChildren<WalkToTouch>();
		// The finished painting is taken as the second child of NonObstacle, so the child order
		// under that object matters.
		paintingDone = GameObject.Find ("NonObstacle").transform.GetChild (1).gameObject;
		pirate = GameObject.Find ("Pirate_Final");
	}

	void Start () {
		interactingObject = -1;
		// Move the character if he has already finished the mini-game
		if (GameSettings.selectedIsland != -1 && GameSettings.GetCurrentStage (GameSettings.selectedIsland) == 4) {
			// Stage 4 counts as the mini-game being finished. The -1 test skips the stage lookup
			// when no island is selected.
			uiScript.PlaceCharacter (0, new Vector3 (23.6f, -1.3865f, 0));
			paintingDone.SetActive (true);
			pirate.SetActive (false);
		}
	}

	public void InteractObject (int intObject) {
		// interactingObject is -1 while no prompt is open, so a second touch cannot replace an
		// open prompt until YesButton or NoButton clears it.
		if (interactingObject != -1) {
			return;
		}
		interactingObject = intObject;
		uiScript.SetMidText (string.Empty, false);
		uiScript.StopShowAndHideInstructions ();
		uiScript.ChangeMenuVisibility (true);
		uiScript.SetQuestionTextVisibility (true);
		// Set the questions
		switch (intObject) {
			// Door
			case 1:
				uiScript.SetQuestionText ("doorQuestion", true);
				uiScript.SetYesNoButtonsVisibility (true);
				uiScript.SetOkButtonVisibility (false);
				break;
			// Elevator
			case 2:
				uiScript.SetQuestionText ("elevatorQuestion", true);
				uiScript.SetYesNoButtonsVisibility (true);
				uiScript.SetOkButtonVisibility (false);
				break;
			// Billboard
			case 3:
				// Before stage 4 the billboard asks a yes/no question, and yes starts the next
				// scene; at stage 4 it only shows an OK statement.
				if (GameSettings.GetCurrentStage (GameSettings.selectedIsland) == 4) {
					uiScript.SetQuestionText ("billboardArt", true);
					uiScript.SetYesNoButtonsVisibility (false);
					uiScript.SetOkButtonVisibility (true);
					break;
				}
				uiScript.SetQuestionText ("billboardQuestion", true);
				uiScript.SetYesNoButtonsVisibility (true);
				uiScript.SetOkButtonVisibility (false);
				break;
			// Platformer
			case 4:
				// The platformer is the reverse: its yes/no question that leads on only appears at
				// stage 4.
				if (GameSettings.GetCurrentStage (GameSettings.selectedIsland) == 4) {
					uiScript.SetQuestionText ("platformerQuestion", true);
					uiScript.SetYesNoButtonsVisibility (true);
					uiScript.SetOkButtonVisibility (false);
					break;
				}
				uiScript.SetQuestionText ("interestingPlatform", true);
				uiScript.SetYesNoButtonsVisibility (false);
				uiScript.SetOkButtonVisibility (true);
				break;
		}
	}

	/* To be called by buttonsYN
	 */
	public void YesButton () {
		// Allow Movement
		for (int i = 0; i < walkScripts.Length; i++) {
			walkScripts [i].SetCanMove (true);
		}
		// Set UI Visibility off
		uiScript.SetYesNoButtonsVisibility (false);
		uiScript.SetQuestionTextVisibility (false);
		// Check if has to do something
		switch (interactingObject) {
			// Door
			case 1:
				uiScript.SetMidText ("guardDoor", true);
				uiScript.StartShowAndHideInstructions (3.0f);
				break;
			// Elevator
			case 2:
				uiScript.SetMidText ("elevatorKey", true);
				uiScript.StartShowAndHideInstructions (3.0f);
				break;
			// Billboard
			case 3:
				Continue ();
				break;
			// Platformer
			case 4:
				Continue ();
				break;
		}
		// Cleared after every answer so that InteractObject accepts the next object.
		interactingObject = -1;
	}

	/* To be called by buttonsYN
	 */
	public void NoButton () {
		interactingObject = -1;
		uiScript.ChangeMenuVisibility (false);
	}

	// Go to the next scene
	void Continue (){
		SceneManager.LoadScene (GameSettings.GetNextScene (GameSettings.selectedIsland));
	}
}
