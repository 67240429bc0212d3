/*
 * Plays a random clip from the list on one AudioSource every ten seconds, forever, with the clip
 * count read once in Awake, which Unity runs before Start launches the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FactorySounds : MonoBehaviour
{
    [Header("Sounds")]
    [Tooltip("The list of sound clips.")]
    public List<AudioClip> sounds;

    [Tooltip("The position where the sound plays.")]
    public Vector3 soundPos;

    [Tooltip("The audiosource for the sounds.")]
    public AudioSource audioSource;

    /// <summary>
    /// Snapshot of sounds.Count; later changes to the list are not seen here.
    /// </summary>
    private int nSounds;

    void Awake()
    {
        nSounds = sounds.Count;
    }

    void Start()
    {
        StartCoroutine(PlaySound());
    }

    IEnumerator PlaySound()
    {
        while (true)
        {
            //Pick a random sound
            var pos = Random.Range(0, nSounds);
            // Reassigning the clip and calling Play on the same source stops any clip still
            // sounding, so clips longer than ten seconds are cut off.
            audioSource.clip = sounds[pos];

            //Play said sound
            audioSource.Play();

            //Wait
            yield return new WaitForSeconds(10f);
        }
    }
}
