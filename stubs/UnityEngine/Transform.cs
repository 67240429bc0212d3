// Engine stand-in: Transform and RectTransform, a parent/child hierarchy whose world position,
// rotation and scale are composed from the parents, as the game's scripts use them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent_;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform t)
        {
            localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
            parent_ = t.parent_;
            if (parent_ != null) parent_.children[parent_.children.IndexOf(t)] = this;
            children.AddRange(t.children);
            foreach (Transform c in children) c.parent_ = this;
        }

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public Transform root { get { return parent_ == null ? this : parent_.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parent_ != null) parent_.children.Remove(this);
            parent_ = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (gameObject.activeInHierarchy) Runtime.AwakeTree(gameObject);
        }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
            set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }
        public Vector3 lossyScale { get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }

        // Direct children by name, inactive ones included.
        public Transform Find(string n)
        {
            // A name with slashes is compared whole here, while Unity's Find follows it as a path
            // down the hierarchy.
            foreach (Transform c in children) if (c.name == n && !c.destroyed) return c;
            return null;
        }
        public Transform FindChild(string n) { return Find(n); }
    }

    // UI objects carry a RectTransform; anchoredPosition is localPosition's x and y, as with anchors
    // at the parent's centre.
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        /// <summary>
        /// Built from sizeDelta and pivot alone, which matches Unity only while both anchors sit at
        /// one point.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }
}
