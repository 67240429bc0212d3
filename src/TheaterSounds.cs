using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

//TheaterSounds class plays different sounds away!
public class TheaterSounds : MonoBehaviour {

    [Header("Sounds"), Tooltip("The list of sound clips.")]
    public List<AudioClip> sounds;

    [Tooltip("The position where the sound plays.")]
    public Vector3 soundPos;

    [Tooltip("The audiosource for the sounds.")]
    public AudioSource audioSource;

    //Unity functions
    //Start is called before the first frame update
    void Start() {
        StartCoroutine(PlaySound());
    }

    //The Coroutine that plays the sounds
    IEnumerator PlaySound() {
        while(true) {
            // Integer Range excludes the max, so every index is valid; an empty list throws here
            // and ends the loop.
            int pos = Random.Range(0, sounds.Count);
            audioSource.clip = sounds[pos];
            // A clip longer than 25 seconds is cut off by the next Play.
            audioSource.Play();
            yield return new WaitForSeconds(25f);
        }
    }
}
