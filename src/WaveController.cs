/*
 * Activates the children of the scene object named Waves in child order, waiting a random 0.1 to
 * 0.3 seconds after each one so their starts are staggered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class WaveController : MonoBehaviour
{
    private Transform wavesParent;

    private void Awake()
    {
        wavesParent = GameObject.Find("Waves").transform;
    }

    private void Start()
    {
        StartCoroutine("StartWavesRandomly");
    }

    private IEnumerator StartWavesRandomly()
    {
        for (int i = 0; i < wavesParent.childCount; i++)
        {
            wavesParent.GetChild(i).gameObject.SetActive(true);
            yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
        }
    }
}
