using UnityEngine;

//This checks whether a piece is in its respective space with the correct rotation.
public class Placement : MonoBehaviour

{
	[Header("Game Settings")]
	[Tooltip("The gameobject of the correct space for the piece.")]
	public GameObject place;
	[Tooltip("Bool to check win condition.")]
	public bool wellPlaced;
	[Tooltip("The correct rotation angle of the piece.")]
	public int correctRot;

	void Start()
	{
		wellPlaced = false;
	}

	//Verifies if the piece is in the assigned space.
	void Update()
	{
		Vector3 piecePos = transform.position;
		if (piecePos.Equals(place.transform.position))
		{
			if (Mathf.Abs(Mathf.DeltaAngle(transform.rotation.eulerAngles.z, correctRot)) < 1)
			{
				wellPlaced = true;
			}
			else
			{
				wellPlaced = false;
			}
		}
		else
		{
			wellPlaced = false;
		}
	}

}
