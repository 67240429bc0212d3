using UnityEngine;
using UnityEngine.SceneManagement;

public class InteractionsFinal : MonoBehaviour, Interactions {
	
	private int interactingObject;
	private WalkUI uiScript;
	private WalkToTouch[] walkScripts;

	void Awake(){
		// Get the UI Script
		uiScript = GameObject.Find ("Canvas").GetComponent<WalkUI>();
		// Get the WalkToTouch Scripts
		walkScripts = GameObject.Find ("Character").GetComponentsInChildren<WalkToTouch>();
	}

	void Start () {
		interactingObject = -1;
	}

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
			// Door
			case 1:
				uiScript.SetQuestionText ("doorQuestion", true);
				uiScript.SetYesNoButtonsVisibility (true);
				uiScript.SetOkButtonVisibility (false);
				break;
			// Skull with lamp
			case 2:
				uiScript.SetQuestionText ("skullStatement", true);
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
		// Set UI Visibility to false
		uiScript.SetYesNoButtonsVisibility (false);
		uiScript.SetQuestionTextVisibility (false);
		// Check if has to do something
		switch (interactingObject) {
			// Door
			case 1:
				Continue ();
				break;
		}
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
