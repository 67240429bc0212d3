using UnityEngine;

/// <summary>
/// Receives each pooled object found inside the camera view by DetectInsideFrustum.
/// </summary>
public delegate void ChildInside(Transform child);
