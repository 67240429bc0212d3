using System.Linq;
using UnityEngine;

public class InteractWithObject : MonoBehaviour {

	[Tooltip("The number of this object in the scene's interactions.")]
	public int objectNumber;

	private Interactions interactionsScript;
	private Collider2D objectCollider;
	private WalkToTouch[] walkScripts;
	private bool characterInside;

	void Awake(){
		objectCollider = GetComponent<Collider2D> ();
		// Get all the WalkToTouch Scripts
		walkScripts = GameObject.Find ("Character").GetComponentsInChildren<WalkToTouch>();
	}

	void Start () {
		// Get the Interactions script of the scene
		interactionsScript = FindObjectsOfType<MonoBehaviour> ().OfType<Interactions> ().First ();
	}

	/* Calls the scene's interactions when a character reaches the object
	 */
	void Update () {
		bool inside = false;
		for (int i = 0; i < walkScripts.Length; i++) {
			if (objectCollider.OverlapPoint (new Vector2 (walkScripts [i].transform.position.x, transform.position.y))) {
				inside = true;
			}
		}
		if (inside && !characterInside) {
			interactionsScript.InteractObject (objectNumber);
		}
		characterInside = inside;
	}
}
