using System;
using UnityEngine;

/// <summary>
/// A place on a car part where the garage shows a button, with the camera pose used to look at it.
/// Positions are local to transform, or to the part passed in when transform is null.
/// </summary>
[Serializable]
public class SceneGuiAnchor
{
    public Transform transform;
    public Vector3 position;
    public Vector3 cameraPosition;
    public Vector3 cameraTarget;
    public VisabilitySphere visabilitySphere = new VisabilitySphere();

    public Vector3 worldPosition(Transform part)
    {
        var space = transform != null ? transform : part;
        return space == null ? position : space.TransformPoint(position);
    }

    /// <summary>
    /// A sphere, local to the part, that hides the anchor when it stands between the camera and
    /// the anchor (the car's own body). A radius of 0 hides nothing.
    /// </summary>
    [Serializable]
    public class VisabilitySphere
    {
        public Vector3 center;
        public float radius;
        public float fade = 0.1f;

        /// <summary>
        /// 1 when the line from the camera to the anchor passes the sphere by at least fade, 0
        /// when it crosses the sphere, and between the two in the fade band.
        /// </summary>
        public float Visability(Camera camera, SceneGuiAnchor anchor, Transform part)
        {
            if (radius <= 0 || camera == null)
                return 1;
            Vector3 from = camera.transform.position;
            Vector3 to = anchor.worldPosition(part);
            Vector3 c = part.TransformPoint(center);
            Vector3 line = to - from;
            float t = line.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(c - from, line) / line.sqrMagnitude) : 0;
            float distance = (from + line * t - c).magnitude;
            return fade > 0 ? Mathf.Clamp01((distance - radius) / fade) : (distance > radius ? 1 : 0);
        }
    }
}
