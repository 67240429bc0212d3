using UnityEngine;

/// <summary>
/// Gives the position where ObjectPooler places the next pooled object.
/// </summary>
public delegate Vector3 PositionDelegate();
