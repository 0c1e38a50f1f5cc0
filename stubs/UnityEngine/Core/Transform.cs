// Stand-in for UnityEngine.Transform: a real parent/child tree with local position, rotation and
// scale; world values are computed through the parent chain. Also the Space enum.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        protected internal Transform() { }

        public bool hasChanged { get; set; }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform || destroyed) return;
            if (parent != null && (parent == this || parent.IsChildOf(this)))
            {
                Debug.LogError("Cannot make " + name + " a child of itself or of one of its children");
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            var oldParent = parentTransform;
            if (worldPositionStays) SetParentSilently(parent);
            else { Unlink(); Link(parent, -1); }
            hasChanged = true;
            ParentChanged(oldParent);
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive) Lifecycle.ActiveChanged(gameObject, nowActive);
        }

        /// <summary>Moves under the parent keeping the world pose, with no messages.</summary>
        internal void SetParentSilently(Transform parent)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            Unlink();
            Link(parent, -1);
            position = p;
            rotation = r;
            if (parent == null) localScale = s;
            else
            {
                var ps = parent.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        void ParentChanged(Transform oldParent)
        {
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>()) if (mb.awoken) Lifecycle.Call(mb, "OnTransformParentChanged");
            foreach (var t in new[] { oldParent, parentTransform })
                if (t != null && !t.destroyed)
                    foreach (var mb in t.gameObject.GetComponents<MonoBehaviour>()) if (mb.awoken) Lifecycle.Call(mb, "OnTransformChildrenChanged");
        }

        internal void Unlink()
        {
            if (parentTransform == null) PlayerLoop.roots.Remove(this);
            else parentTransform.children.Remove(this);
            parentTransform = null;
        }

        internal void Link(Transform parent, int index)
        {
            var list = parent == null ? PlayerLoop.roots : parent.children;
            if (index < 0 || index > list.Count) list.Add(this); else list.Insert(index, this);
            parentTransform = parent;
        }

        /// <summary>Replaces this Transform by a RectTransform (or back), keeping place, pose and children.</summary>
        internal void SwapTo(Transform replacement)
        {
            var list = parentTransform == null ? PlayerLoop.roots : parentTransform.children;
            int index = list.IndexOf(this);
            replacement.parentTransform = parentTransform;
            if (index >= 0) list[index] = replacement;
            foreach (var child in children) { child.parentTransform = replacement; replacement.children.Add(child); }
            children.Clear();
            parentTransform = null;
            replacement.gameObject = gameObject;
            replacement.localRotationValue = localRotationValue;
            replacement.localScaleValue = localScaleValue;
            replacement.hideFlags = hideFlags;
            var go = gameObject;
            var pos = localPosition;
            go.components[0] = replacement;
            go.transform = replacement;
            replacement.localPosition = pos;
            destroyed = true;
        }

        internal virtual void CopyPoseFrom(Transform source)
        {
            localPositionValue = source.localPositionValue;
            localRotationValue = source.localRotationValue;
            localScaleValue = source.localScaleValue;
            hideFlags = source.hideFlags;
        }

        // Local values
        internal virtual Vector3 GetLocalPosition() { return localPositionValue; }
        internal virtual void SetLocalPosition(Vector3 value) { localPositionValue = value; }

        public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); hasChanged = true; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; hasChanged = true; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        // World values through the parent chain
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// This multiplies the scales axis by axis and ignores the parents' rotation, unlike Unity,
        /// which takes it from the world matrix. For example, take a parent with scale (2,1,1)
        /// turned 90 degrees about z, and a child with scale 1. This gives (2,1,1), where Unity
        /// gives about (1,2,1).
        /// </summary>
        public Vector3 lossyScale { get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotationValue, localScaleValue);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        // Space conversions (exact for chains of translate-rotate-scale)
        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotationValue * Vector3.Scale(localScaleValue, p);
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            return InverseScale(Quaternion.Inverse(localRotationValue) * (v - localPosition));
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
        public Vector3 TransformVector(Vector3 v)
        {
            var r = localRotationValue * Vector3.Scale(localScaleValue, v);
            return parentTransform == null ? r : parentTransform.TransformVector(r);
        }
        public Vector3 TransformVector(float x, float y, float z) { return TransformVector(new Vector3(x, y, z)); }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            var w = parentTransform == null ? v : parentTransform.InverseTransformVector(v);
            return InverseScale(Quaternion.Inverse(localRotationValue) * w);
        }
        public Vector3 InverseTransformVector(float x, float y, float z) { return InverseTransformVector(new Vector3(x, y, z)); }

        Vector3 InverseScale(Vector3 v)
        {
            var s = localScaleValue;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        // Movement
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotationValue * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = localRotationValue * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        // Hierarchy
        /// <summary>A direct child by name, or a path "a/b" of names down the tree.</summary>
        public Transform Find(string name)
        {
            if (name == null) return null;
            var t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentTransform) if (t == (object)parent) return true;
            return false;
        }

        public int GetSiblingIndex() { return (parentTransform == null ? PlayerLoop.roots : parentTransform.children).IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            var list = parentTransform == null ? PlayerLoop.roots : parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }

        /// <summary>
        /// This loops over a copy of the children taken now, so reparenting during a foreach skips
        /// nothing. Unity's enumerator reads the live child list by index, so there children moved
        /// away mid-loop can be skipped.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
