/*
 * A coroutine deactivates pooled objects that have moved past the bottom or left edge of the main
 * camera's frustum by more than positionTolerance. It rechecks every frustumDetectionTime seconds.
 * Each list in ObjectPooler.current.pooledObjects is visited through pooledObjectsKeys.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetectOutsideFrustum : MonoBehaviour
{
    [Header("Detection Settings")]
    [Tooltip("Time it suspends between analysis of the positions of the objects regarding the frustum.")]
    public float frustumDetectionTime = 0.5f;
    [Tooltip("The position tolerance for the detection of objects outside frustrum.")]
    public float positionTolerance = 5f;
    [Tooltip("It should check under the frustrum.")]
    public bool checkUnder;
    [Tooltip("It should check on the left of the frustrum.")]
    public bool checkLeft;

    public System.Collections.IEnumerator DetectObjectsOutsideFrustum()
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

                    if (checkUnder)
                    {
                        Vector3 childPosition = child.position;
                        childPosition.y += positionTolerance;

                        // Plane 2 is the bottom plane, and its normal points inward. An object is
                        // deactivated only if it is still below that plane after being raised by
                        // the tolerance. With a tolerance of 5, an object 3 units below the edge
                        // stays active and one 7 units below is turned off.
                        if (!frustumPlanes[2].GetSide(childPosition))
                        {
                            child.gameObject.SetActive(false);
                            // An object that is already deactivated skips the left check.
                            continue;
                        }
                    }

                    if (checkLeft)
                    {
                        Vector3 childPosition = child.position;
                        childPosition.x += positionTolerance;

                        // Plane 0 is the left plane. Objects still left of it after a shift right
                        // by the tolerance are deactivated.
                        if (!frustumPlanes[0].GetSide(childPosition))
                            child.gameObject.SetActive(false);
                    }
                }
            }
            yield return new WaitForSeconds(frustumDetectionTime);
        }
    }
}
