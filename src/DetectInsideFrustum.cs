/*
 * A coroutine checks every pooled object against the main camera's frustum on each pass. Each
 * active object that the checks count as inside is handed to the callback c. It then waits
 * frustumDetectionTime seconds before the next pass. Planes are recomputed on each pass, so camera
 * movement is taken into account.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetectInsideFrustum : MonoBehaviour
{
    [Header("Detection Settings")]
    [Tooltip("Time it suspends between analysis of the positions of the objects regarding the frustum.")]
    public float frustumDetectionTime = 0.5f;
    [Tooltip("The position tolerance for the detection of objects outside frustrum.")]
    public float positionTolerance = 5f;
    [Tooltip("It should check under the above limit of the camera.")]
    public bool checkUnder;
    [Tooltip("It should check on the left of the right limit of the camera.")]
    public bool checkLeft;

    public System.Collections.IEnumerator DetectObjectsInsideFrustum(ChildInside c)
    {
        while (true)
        {
            if (!checkLeft && !checkUnder)
                yield return new WaitForSeconds(frustumDetectionTime);

            if (ObjectPooler.current.pooledObjects == null)
                yield return null;

            Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

            for (int i = 0; i < ObjectPooler.current.pooledObjectsKeys.Count; i++)
            {
                for (int j = 0; j < ((List<GameObject>)ObjectPooler.current.pooledObjects[ObjectPooler.current.pooledObjectsKeys[i]]).Count; j++)
                {
                    Transform child = ((List<GameObject>)ObjectPooler.current.pooledObjects[ObjectPooler.current.pooledObjectsKeys[i]])[j].transform;

                    // Plane 3 is the top plane of the frustum, and its normal points inward.
                    // GetSide is true when the point, raised by positionTolerance, still lies
                    // below it. With a tolerance of 5, an object 3 units below the top edge is
                    // reported and one 3 units above is not.
                    if (checkUnder)
                    {
                        Vector3 childPosition = child.position;
                        childPosition.y += positionTolerance;

                        if (frustumPlanes[3].GetSide(childPosition))
                        {
                            if (child.gameObject.activeInHierarchy)
                                c(child);
                            // Once reported by the top check, the object skips the right check.
                            // This stops the callback from running twice for it in one pass.
                            continue;
                        }
                    }

                    if (checkLeft)
                    {
                        Vector3 childPosition = child.position;
                        childPosition.x += positionTolerance;

                        // Plane 1 is the right plane. The point, shifted right by the tolerance,
                        // must still lie to its left.
                        if (frustumPlanes[1].GetSide(childPosition))
                        {
                            if (child.gameObject.activeInHierarchy)
                                c(child);
                        }
                    }
                }
            }
            yield return new WaitForSeconds(frustumDetectionTime);
        }
    }
}
