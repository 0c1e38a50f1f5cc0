/*
 * Every frame, in edit mode too, stores the world-space distance to t whenever t is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DistanceTool : MonoBehaviour
{
    public float distance;
    public Transform t;

    void Update()
    {
        if (t == null) return;
        distance = Vector3.Distance(transform.position, t.position);
    }
}
