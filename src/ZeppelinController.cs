/*
 * Moves a UI element across a canvas toward a touched screen point, interpolating its anchored
 * position each frame and snapping once it is within a threshold. MoveToTouch sets the start, goal
 * and duration, faces the element toward the goal and raises the animator's "isMoving" flag;
 * Update then drives UpdatePosition until arrival clears the flag. Touches do nothing until
 * CanMove(true) is called, and are also ignored while the map's menu panel is active or the manual
 * is visible.
 */
using UnityEngine;

public class ZeppelinController : MonoBehaviour

{
	[Header("Movement Settings")]
	[Tooltip("The object that will move.")]
	public RectTransform target;
	[Tooltip("True if the movement should always take the same time.")]
	public bool fixedTime;
	[Tooltip("The time it takes to move 100 pixels.")]
	public float timeToTarget;
	[Tooltip("The threshold for the acceptable position snap.")]
	public float positionThreshold;

	Vector2 initialPosition,
			objectivePosition;

	float currentMovingTime,
		  objectiveTime;

	bool isMoving,
		 canMove;

	RectTransform canvas;

	Animator targetAnimator;

	MapLogic mapLogic;

	void Awake()
	{
		mapLogic = GetComponent<MapLogic>();
		// The canvas is taken from the target's grandparent and the animator from its parent, so
		// the target must sit two levels under the canvas.
		canvas = target.transform.parent.parent.GetComponent<RectTransform>();
		targetAnimator = target.transform.parent.GetComponent<Animator>();
	}

	void Start()
	{
		isMoving = false;
		initialPosition = target.anchoredPosition;
	}

	// Update is called once per frame
	void Update()
	{
		if (isMoving == true)
			UpdatePosition();

	}

	/// <summary>
	/// Updates the target position with lerp.
	/// </summary>
	void UpdatePosition()
	{
		float distance = Vector3.Distance(target.anchoredPosition, objectivePosition);
		if (distance > positionThreshold)
		{
			currentMovingTime += Time.deltaTime;
			// Lerp clamps its factor at 1, so after objectiveTime the element rests on the goal
			// and the next frame's distance check snaps it and stops.
			target.anchoredPosition = Vector3.Lerp(initialPosition, objectivePosition, currentMovingTime / objectiveTime);
		}
		else
		{
			target.anchoredPosition = objectivePosition;
			isMoving = false;
			targetAnimator.SetBool("isMoving", isMoving);
		}
	}

	/// <summary>
	/// Move the target to the touched position in the screen.
	/// </summary>
	/// <param name="pos"></param>
	public void MoveToTouch(Vector2 pos)
	{
		if (canMove == false)
			return;

		if (mapLogic.menuPanel.activeInHierarchy == true)
			return;

		if (GameSettings.manualScript.Visible == true)
			return;

		isMoving = true;
		targetAnimator.SetBool("isMoving", isMoving);

		currentMovingTime = 0;
		initialPosition = target.anchoredPosition;

		RectTransformUtility.ScreenPointToLocalPointInRectangle(
				canvas,
				pos,
				Camera.main,
				out objectivePosition);

		// A goal to the right mirrors the target with an x scale of -1; otherwise the scale
		// returns to 1.
		if (objectivePosition.x - target.anchoredPosition.x > 0)
			target.transform.localScale = new Vector3(-1, 1, 1);
		else
			target.transform.localScale = new Vector3(1, 1, 1);

		float distance = Vector3.Distance(target.anchoredPosition, objectivePosition);

		if (fixedTime == true)
		{
			objectiveTime = timeToTarget;
		}
		else
		{
			// Duration grows with distance at timeToTarget per 100 units; for example, 250 units
			// with timeToTarget 2 gives 5 seconds.
			objectiveTime = Mathf.LerpUnclamped(0,
												timeToTarget,
												distance / 100);
		}
	}

	/// <summary>
	/// Enables or disables the movement of the target.
	/// </summary>
	/// <param name="canMove"></param>
	public void CanMove(bool canMove)
	{
		this.canMove = canMove;
	}
}
