/*
 * Moves or turns this camera after each frame's updates, relative to cameraTarget. The gap between
 * them is taken once in Start as offset. followTarget tracks x and y scaled by the ratio.
 * Otherwise rotateTarget moves only z and aims at the target.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	[Tooltip("The gameobject for the camera to follow.")]
	public GameObject cameraTarget;
	[Tooltip("Makes the camera follow the target according to a ratio.")]
	public bool followTarget;
	[Tooltip("Makes the camera follow the target according to a ratio, including horizontally.")]
	public bool followTargetHorizontally;
	[Tooltip("Makes the camera follow the target according to a ratio, including vertically.")]
	public bool followTargetVertically;
	[Tooltip("The camera only follows the target vertically if it goes up.")]
	public bool followTargetVerticallyOnlyUp;
	[Tooltip("Makes the camera follow the ship in the y axis and rotate towards the target.")]
	public bool rotateTarget;
	[Tooltip("Ratio 1 equals to completely following the ship, less than 1 means partial following and bigger means surpassing it.")][Range(-2,2)]
	public float cameraToTargetMovementRatio;
	/// <summary>
	/// This is the target position minus the camera position in Start. It stays zero if no target
	/// was set at that point.
	/// </summary>
	private Vector3 offset;

    // Start is called before the first frame update
    private void Start()
    {
    	if (cameraTarget)
		    offset = cameraTarget.transform.position - transform.position;
    }

    private void LateUpdate()
    {
    	if (followTarget)
			FollowTarget();
		else if (rotateTarget)
			RotateTarget();
    }

    public void FollowTarget()
	{
		Vector3 newCameraPos = transform.position;

		if (followTargetVertically)
		{
			// For example, a target at y 2 and a camera at y 0 give offset.y 2. With the target at
			// y 5, ratio 1 puts the camera at 3, keeping the gap, and ratio 0.5 puts it at 0.5.
			float newYCameraPos = cameraTarget.transform.position.y * cameraToTargetMovementRatio - offset.y;
			// With only-up set, the new height is applied only when it is above the current one,
			// so the camera never moves down.
			if (!followTargetVerticallyOnlyUp || transform.position.y < newYCameraPos)
				newCameraPos.y = newYCameraPos;
		}
		else
			newCameraPos.y = transform.position.y;

		if (followTargetHorizontally)
			newCameraPos.x = cameraTarget.transform.position.x * cameraToTargetMovementRatio - offset.x;
		else
			newCameraPos.x = transform.position.x;

		transform.position = newCameraPos;
	}

	public void RotateTarget()
	{
		Vector3 newCameraPos = cameraTarget.transform.position - offset;
		// Here x and y are put back from the camera, so only z follows the target before LookAt
		// turns toward it.
		newCameraPos.y = transform.position.y;
		newCameraPos.x = transform.position.x;

		transform.position = newCameraPos;

		transform.LookAt(cameraTarget.transform);
	}
}
