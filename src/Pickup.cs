/*
 * Marks an object as a pickup with a numeric kind identifier.
 */
using UnityEngine;

public class Pickup : MonoBehaviour

{
	[Tooltip("The identifier of this specific kind of pickup.")]
	public short pickupId;
}
