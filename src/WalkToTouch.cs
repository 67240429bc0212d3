/*
 * Walks the object along x toward the last touched world x: WalkTo sets the target, Update steps
 * toward it each frame, and SetCanMove(false) stops it and cancels the walk in progress.
 */
using UnityEngine;

public class WalkToTouch : MonoBehaviour {

	[Tooltip("The walking speed, in units per second.")]
	public float speed = 3.0f;

	private bool canMove = true;
	private bool isWalking;
	private float targetX;

	/* To be called by MobileInput
	 * Walks to the x of the touched position
	 */
	public void WalkTo (Vector2 touchPosition) {
		if (!canMove) {
			return;
		}
		targetX = Camera.main.ScreenToWorldPoint (new Vector3 (touchPosition.x, touchPosition.y, 0)).x;
		isWalking = true;
	}

	void Update () {
		if (!isWalking || !canMove) {
			return;
		}
		Vector3 position = transform.position;
		float step = speed * Time.deltaTime;
		// Snap to the target when the gap fits in one step, so the object never overshoots; speed
		// 3 and deltaTime 0.1 give a step of 0.3, so a gap of 0.2 lands exactly on targetX.
		if (Mathf.Abs (targetX - position.x) <= step) {
			position.x = targetX;
			isWalking = false;
		} else {
			position.x += Mathf.Sign (targetX - position.x) * step;
		}
		transform.position = position;
	}

	public void SetCanMove (bool canMove) {
		this.canMove = canMove;
		if (!canMove) {
			isWalking = false;
		}
	}
}
