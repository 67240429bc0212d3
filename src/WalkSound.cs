using System.Collections.Generic;
using UnityEngine;


public class WalkSound : MonoBehaviour
{
    #region Variables

    // TECHNICAL
    [Tooltip("The list of sound clips.")]
    [Header("Sounds")]
    public List<AudioClip> sounds;
    [Tooltip("The clip volume")]
    public float volume;

    private AudioSource source;
    #endregion


    #region Unity methods

    /// <summary>
    /// Method that runs when the game is loading.
    /// </summary>
    private void Awake()
    {
        source = gameObject.AddComponent<AudioSource>();
    }
    #endregion


    #region Functions

    /// <summary>
    /// Method to play a random sound clip of the list.
    /// </summary>
    public void PlayWalkSound()
    {
        if (sounds != null && sounds.Count > 0)
        {
            source.PlayOneShot(sounds[Random.Range(0, sounds.Count)], volume);
        }
    }
    #endregion
}
