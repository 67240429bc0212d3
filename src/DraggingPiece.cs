using UnityEngine;

public class DraggingPiece : MonoBehaviour

{
	[Header("Game Settings")]
	[Tooltip("The distance to a space where the object snaps into place.")]
	public float maxDistToSnap;
	[Tooltip("The mask used by the pieces.")]
	public LayerMask pieceMask;

	bool canMoveInventions;
	Transform touchedObject;
	Vector2 touchedObjectInitialPosition;

	void Start()
	{
		canMoveInventions = false;
	}

	/// <summary>
	/// Must check if the user is touching a piece. If it is save it to the touched object.
	/// </summary>
	/// <param name="touchPosition"></param>
	public void DragStarted(Vector2 touchPosition)
	{
		if (canMoveInventions == false)
			return;

		var worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, 0));
		var hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x,worldPoint.y), pieceMask);

		if (hit)
		{
			touchedObject = hit.transform;
			touchedObjectInitialPosition = touchPosition;
		}
		else
			touchedObject = null;
	}

	/// <summary>
	/// When the user taps a piece, then it rotates itself for 90 degrees.
	/// </summary>
	/// <param name="touchPosition"></param>
	public void RotatePiece(Vector2 touchPosition)
	{
		if (canMoveInventions == false)
			return;

		var worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, 0));

		var hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), pieceMask);
		
		if (hit == null)
			return;

		touchedObject = hit.transform;
		var finalVector = touchedObject.localRotation.eulerAngles;
		finalVector.z += 90;
		finalVector.z = Mathf.Round(finalVector.z);

		if (finalVector.z == 360)
			finalVector.z = 0;

		touchedObject.localRotation = Quaternion.Euler(finalVector);
	}

	/// <summary>
	/// Drag the object when it touches and is being used by the user.
	/// </summary>
	/// <param name="touchInitialPosition">The position where the touch started.</param>
	/// <param name="touchCurrentPosition">The current position of the touch.</param>
	public void Drag(Vector2 touchInitialPosition, Vector2 touchCurrentPosition)
	{
		if (canMoveInventions == false)
			return;

		if (touchedObject != null && touchInitialPosition.Equals(touchedObjectInitialPosition))
		{
			var worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(touchCurrentPosition.x, touchCurrentPosition.y, 0));
			worldPoint.z = 0;
			touchedObject.localPosition = worldPoint;
		}
	}

	/// <summary>
	/// Verifies if the piece wants to move into a space.
	/// </summary>
	/// <param name="touchInitialPosition"></param>
	/// <param name="touchFinalPosition"></param>
	public void DragEnd(Vector2 touchInitialPosition, Vector2 touchFinalPosition)
	{
		if (canMoveInventions == false)
			return;

		var worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(touchFinalPosition.x, touchFinalPosition.y, 0));

		//Verifying distances to spaces
		Collider2D[] hitSurround = Physics2D.OverlapCircleAll(new Vector2(worldPoint.x, worldPoint.y), maxDistToSnap);
		float closestDistance = float.MaxValue;
		Vector2 possibleFollowPosition = Vector2.up;
		bool spaceFound = false;

		foreach (Collider2D elm in hitSurround)
		{
			if (elm.gameObject.CompareTag("Space"))
			{
				var distance = Vector3.Distance(elm.transform.position, worldPoint);
				if (distance < closestDistance)
				{
					//A space was found
					spaceFound = true;

					closestDistance = distance;
					possibleFollowPosition = elm.transform.position;
				}
			}
		}

		//Change to the new position
		if (spaceFound && touchedObject != null)
			touchedObject.localPosition = new Vector3(possibleFollowPosition.x, possibleFollowPosition.y, 0);
	}

	public void EndTutorial()
	{
		canMoveInventions = true;
	}

	public void EndInventions()
	{
		canMoveInventions = false;
	}
}
