/*
 * Shifts the material's texture offset sideways by speed every frame in a coroutine that
 * StopMoving halts and ContinueMoving restarts.
 */
using System.Collections;
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
	public float speed;
	float pos;

	void Start ()
	{
		StartCoroutine(ScrollBackground());
	}

	IEnumerator ScrollBackground ()
	{
		while (true)
		{
			pos += speed;

			// Wraps the offset back into range, e.g. 1.02 becomes 0.02.
			if (pos > 1f)
			{
				pos--;
			}

			GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (pos, 0);
			yield return null;
		}
	}

	public void StopMoving ()
	{
		StopAllCoroutines();
	}

	public void ContinueMoving ()
	{
		StartCoroutine(ScrollBackground());
	}
}
