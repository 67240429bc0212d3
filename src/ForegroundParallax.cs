/*
 * Scrolls this renderer's texture horizontally in proportion to how far the target has moved in x
 * since Start.
 */
using UnityEngine;

public class ForegroundParallax : MonoBehaviour
{
	[Tooltip("The gameobject for the foreground to follow.")]
	public GameObject target;
	[Tooltip("The speed at which it moves with the player.")]
	public float followSpeed;
	private float initialPosX;

    // Start is called before the first frame update
    private void Start()
    {
        initialPosX = target.transform.position.x;
    }

    private void LateUpdate()
    {
		FollowTarget();
    }

    public void FollowTarget()
	{
		float xDif = target.transform.position.x - initialPosX;
		// The offset is the distance moved divided by followSpeed. For example, moving 10 units
		// with followSpeed 20 scrolls the texture by 0.5.
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(xDif/followSpeed, 0);
	}
}
