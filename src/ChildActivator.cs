/*
 * After timeToActivate seconds, a named Invoke activates this object's first child.
 */
using UnityEngine;

public class ChildActivator : MonoBehaviour
{
    public float timeToActivate;


	void Start()
	{
		Invoke("ActivateChild", timeToActivate);
	}

    void ActivateChild()
    {
        transform.GetChild(0).gameObject.SetActive(true);
    }
}
