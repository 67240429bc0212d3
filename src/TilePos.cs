using UnityEngine;

public class TilePos : MonoBehaviour
{
  [Tooltip("Tile correct settings.")]
	[Header("Tile Settings")]

	public Vector2 rightPos;

  [Tooltip(" Checker for the correct position.")]
	public bool correctPos;

	void Update ()
	{
		Vector3 tempPos = transform.position;
		//compares x and y position with right positions, if equal, sets tile in right position
		if (tempPos.x == rightPos.x)
		{
			if (transform.position.y == rightPos.y)
			{
				correctPos = true;
			}
			else
			{
				correctPos = false;
			}
		}
		else
		{
			correctPos = false;
		}
	}
}
