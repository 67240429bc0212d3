/*
 * Serializable UnityEvent types passing a 2D collision or a trigger collider to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ObstacleCollision: UnityEvent<Collision2D>
{
    public ObstacleCollision()
    { }
}

[System.Serializable]
public class PickupCollection: UnityEvent<Collider2D>
{
    public PickupCollection()
    { }
}
