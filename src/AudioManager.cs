using UnityEngine;

public class AudioManager : MonoBehaviour
{
  AudioSource[] sounds;

  void OnLevelWasLoaded()
  {
    //Finds all sounds that exist in the scene
    sounds = FindObjectsOfType<AudioSource> ();

    if (sounds == null)
    {
      return;
    }

    //Mutes or activates all the sounds
    foreach (AudioSource a in sounds)
    {
      //mute is the opposite of if sound is on
      a.mute = !GameSettings.isSoundOn;
    }
  }
}
