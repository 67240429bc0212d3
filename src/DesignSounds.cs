/*
 * Runs an endless coroutine from Start that, every ten seconds, puts a random clip from the list
 * on the one AudioSource and plays it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DesignSounds : MonoBehaviour
{
    [Header("Sounds")]
    [Tooltip("The list of sound clips.")]
    public List<AudioClip> sounds;

    [Tooltip("The position where the sound plays.")]
    public Vector3 soundPos;

    [Tooltip("The audiosource for the sounds.")]
    public AudioSource audioSource;

    private void Start()
    {
        StartCoroutine(PlaySound());
    }

    IEnumerator PlaySound()
    {
        while (true)
        {
            //Pick a random sound
            var pos = Random.Range(0, sounds.Count);
            // The int Random.Range excludes its max, so pos runs from 0 to Count-1; an empty list
            // yields 0 and this index throws, ending the loop.
            audioSource.clip = sounds[pos];

            //Play said sound
            audioSource.Play();

            //Wait
            yield return new WaitForSeconds(10f);
        }
    }
}
