using UnityEngine;
using UnityEngine.SceneManagement;

public class InteractionsDesign : MonoBehaviour, Interactions {

	private int interactingObject;
	private WalkUI uiScript;
	private WalkToTouch[] walkScripts;

	void Awake(){
		// Get the UI Script
		uiScript = GameObject.Find ("Canvas").GetComponent<WalkUI>();
		// Get all the WalkToTouch Scripts
		walkScripts = GameObject.Find ("Character").GetComponentsInChildren<WalkToTouch>();
	}

	// Use this for initialization
	void Start () {
		interactingObject = -1;
	}

	/* To be called by InteractWithObject
	 * Shows questions for each object
	 */
	public void InteractObject (int intObject) {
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
			case 1:
				uiScript.SetQuestionText ("treeAffirmation", true);
				uiScript.SetYesNoButtonsVisibility (false);
				uiScript.SetOkButtonVisibility (true);
				break;
			case 2:
				uiScript.SetQuestionText ("houseAffirmation", true);
				uiScript.SetYesNoButtonsVisibility (false);
				uiScript.SetOkButtonVisibility (true);
				break;
			case 3:
				uiScript.SetQuestionText ("gateQuestion", true);
				uiScript.SetYesNoButtonsVisibility (true);
				uiScript.SetOkButtonVisibility (false);
				break;
			case 4:
				uiScript.SetQuestionText ("rockQuestions", true);
				uiScript.SetYesNoButtonsVisibility (true);
				uiScript.SetOkButtonVisibility (false);
				break;
			case 5:
				uiScript.SetQuestionText ("piratesAffirmation", true);
				uiScript.SetYesNoButtonsVisibility (false);
				uiScript.SetOkButtonVisibility (true);
				break;
		}
	}

	/* To be called by "buttonsYN"
	 * Checks what to do
	 */
	public void YesButton () {
		// Allow Movement
		for (int i = 0; i < walkScripts.Length; i++) {
			walkScripts [i].SetCanMove (true);
		}
		// Set UI Visibility to false
		uiScript.SetYesNoButtonsVisibility (false);
		uiScript.SetQuestionTextVisibility (false);
		// Perform the Actions or displays the message
		switch (interactingObject) {
			case 3:
				uiScript.SetMidText ("gateGuards", true);
				uiScript.StartShowAndHideInstructions (3.0f);
				break;
			case 4:
				Continue ();
				break;
		}
		interactingObject = -1;
	}

	public void NoButton () {
		interactingObject = -1;
		uiScript.ChangeMenuVisibility (false);
	}

	void Continue (){
		SceneManager.LoadScene (GameSettings.GetNextScene (GameSettings.selectedIsland));
	}
}
