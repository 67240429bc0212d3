/*
 * Hides or shows the ground object on each touch, depending on which side of a plane through the
 * ground the touched world point falls; touches are ignored once the character is past
 * maxTriggerPosX.
 */
using UnityEngine;

public class DesignWalk : MonoBehaviour {

	public GameObject ground;
	public float maxTriggerPosX;
	private Transform character;

	void Awake(){
		character = GameObject.Find ("Character (0)").transform;
	}

	public void TouchStart(Vector2 touchPosition) {
		if (character.localPosition.x > maxTriggerPosX) {
			return;
		}
		// Get ground position
		Vector3 mousePosition = new Vector3(touchPosition.x, touchPosition.y, 0);
		Vector3 touched = Camera.main.ScreenToWorldPoint(mousePosition);
		float magnitude = 15.09f;
		float x = Mathf.Sin (ground.transform.eulerAngles.z * Mathf.Deg2Rad) * magnitude;
		float y = Mathf.Cos (ground.transform.eulerAngles.z * Mathf.Deg2Rad) * magnitude;
		// The vector is the ground's up direction turned by its z angle; normalizing cancels the
		// 15.09 scale.
		Vector2 normal = new Vector2(-x, y).normalized;
		Plane p1 = new Plane(normal, ground.transform.position);
		ground.SetActive(p1.GetSide(touched));
	}

	public void TouchContinues(Vector2 touchInitialPosition, Vector2 touchPosition) {
		TouchStart(touchPosition);
	}

}
