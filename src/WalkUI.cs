/*
 * Drives the walk scene's panel, texts and buttons, and holds every WalkToTouch under the object
 * named Character, so showing the menu also stops the characters walking. Texts flagged as keys go
 * through the language script when one was found, and are shown as given otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WalkUI : MonoBehaviour {

	[Header("UI")]
	[Tooltip("The menu panel.")]
	public GameObject menuPanel;
	[Tooltip("The mid screen text field.")]
	public Text midText;
	[Tooltip("The text field of the questions.")]
	public Text questionText;
	[Tooltip("The yes and no buttons.")]
	public GameObject buttonsYN;
	[Tooltip("The ok button.")]
	public GameObject okButton;

	private UILanguage languageScript;
	private WalkToTouch[] walkScripts;

	void Awake(){
		languageScript = GameSettings.GetLanguageScript ();
		// Get all the WalkToTouch Scripts
		walkScripts = GameObject.Find ("Character").GetComponentsInChildren<WalkToTouch>();
	}

	// Sets the text, translating it when it is a key
	public void SetMidText (string text, bool isKey) {
		midText.text = GetText (text, isKey);
	}

	public void SetQuestionText (string text, bool isKey) {
		questionText.text = GetText (text, isKey);
	}

	string GetText (string text, bool isKey) {
		if (isKey && languageScript != null) {
			return languageScript.GetString (text);
		}
		return text;
	}

	public void StartShowAndHideInstructions (float time) {
		// Started by name so that StopShowAndHideInstructions can stop it by the same name; a stop
		// during the wait leaves the panel as it is and the mid text uncleared.
		StartCoroutine ("ShowAndHideInstructions", time);
	}

	public void StopShowAndHideInstructions () {
		StopCoroutine ("ShowAndHideInstructions");
	}

	// Shows the menu panel with the mid text for some time
	IEnumerator ShowAndHideInstructions (float timeToHide) {
		menuPanel.SetActive (true);
		yield return new WaitForSeconds (timeToHide);
		SetMidText (string.Empty, false);
		menuPanel.SetActive (false);
	}

	// The characters can't move while the menu is visible
	public void ChangeMenuVisibility (bool visible) {
		menuPanel.SetActive (visible);
		for (int i = 0; i < walkScripts.Length; i++) {
			walkScripts [i].SetCanMove (!visible);
		}
	}

	public void SetQuestionTextVisibility (bool visible) {
		questionText.gameObject.SetActive (visible);
	}

	public void SetYesNoButtonsVisibility (bool visible) {
		buttonsYN.SetActive (visible);
	}

	public void SetOkButtonVisibility (bool visible) {
		okButton.SetActive (visible);
	}

	public void PlaceCharacter (int character, Vector3 position) {
		// character indexes the WalkToTouch array in the order GetComponentsInChildren found them;
		// an index past the found scripts throws IndexOutOfRangeException.
		walkScripts [character].transform.position = position;
	}
}
