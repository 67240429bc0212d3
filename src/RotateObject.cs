/*
 * Rotates the object by speed degrees per second around each axis, in a named coroutine that runs
 * until StopRotation stops it by name.
 */
using System.Collections;
using UnityEngine;

public class RotateObject : MonoBehaviour
{
  [Header("Rotation Settings")]

  [Tooltip("If the object should rotate right from the start.")]
  public bool rotateAtStart;

  [Tooltip("The speed at which the object should rotate in each of the axis.")]
  public Vector3 speed;

  void Start ()
  {
    if (rotateAtStart)
    {
      StartCoroutine("Rotate");
    }
  }

  public IEnumerator Rotate()
  {
    while (true)
    {
      // Scaling by deltaTime keeps the rate frame-independent.
      transform.Rotate(speed * Time.deltaTime);

      yield return null;
    }
  }

  public void StopRotation()
  {
    StopCoroutine("Rotate");
  }
}
