/*
 * Moves the object's local position every frame in a coroutine, either endlessly at speed per
 * second or toward goal until within limit, with an optional looping move sound and a stop sound;
 * StartMovement and StopMovement start and halt it by name.
 */
using System.Collections;
using UnityEngine;

public class MoveObject : MonoBehaviour
{
  [Header("Movement Settings")]

  [Tooltip("If the object should move right from the start.")]
  public bool moveAtStart;

  [Tooltip("The speed at which the object should move in each of the axis.")]
  public Vector3 speed;

  [Tooltip("Move the object until it reaches a certain limit..")]
  public bool setLimit;

  [Tooltip("The threshold that is acceptable for the goal.")]
  public float limit;
  
  [Tooltip("The goalPosition.")]
  public Vector3 goal;


  [Header("Sounds")]

  [Tooltip("Audio source.")]
  public AudioSource audioSource;

  [Tooltip("Elevator moving sound.")]
  public AudioClip elevatorMoving;

  [Tooltip("Elevator stopping sound.")]
  public AudioClip elevatorStop;


	void Start ()
  {
    if (moveAtStart)
    {
      StartCoroutine("Move");
    }
  }

  IEnumerator Move()
  {
    if (audioSource != null)
    {
      //looping sound effect
      audioSource.loop = true;

      //chooses the sound to be played
      audioSource.clip = elevatorMoving;

      //Plays the sound
      audioSource.Play(0);
    }

    Vector3 newPosition = transform.localPosition;

    // Without setLimit this condition is always true, so the loop ends only when the coroutine is
    // stopped.
    while (Vector3.Distance(newPosition , goal) > limit || !setLimit)
    {
      // With a limit, each step's length is speed's magnitude times deltaTime; e.g. speed (3,4,0)
      // over 0.1 s moves 0.5 toward goal.
      newPosition = setLimit ? Vector3.MoveTowards(newPosition, goal, (Time.deltaTime * speed).magnitude) : newPosition + Time.deltaTime * speed;

      transform.localPosition = newPosition;

      yield return null;
    }

    if(audioSource != null)
    {
      audioSource.Stop();
      audioSource.loop = false;
      audioSource.PlayOneShot(elevatorStop, 1f);
    }
    
  }


  public void StartMovement()
  {
    StartCoroutine("Move");
  }

  public void StopMovement()
  {
    // Stopping by name matches the string-started coroutine; the stop sound is not played on this
    // path.
    StopCoroutine("Move");
    if (audioSource != null)
    {
      audioSource.Stop();
    }
  }
}
