// Stand-in of the Unity engine: Transform hierarchy and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 position
        {
            get { return p is null ? lp : p.TransformPoint(lp); }
            set { lp = p is null ? value : p.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return p is null ? lr : p.rotation * lr; }
            set { lr = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        internal Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);

        internal Vector3 TransformPoint(Vector3 v)
        {
            v = lp + lr * Vector3.Scale(ls, v);
            return p is null ? v : p.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p is not null) v = p.InverseTransformPoint(v);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform parent
        {
            get { return p; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent is not null && parent.destroyed) parent = null;
            if (ReferenceEquals(parent, p)) return;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (p is not null) p.children.Remove(this);
            p = parent;
            if (parent is not null) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 s = parent is null ? Vector3.one : parent.lossyScale;
                ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
            }
            Engine.ActiveChanged(go, was);
        }

        public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }

        public void LookAt(Transform target, Vector3 worldUp) { Look(target.position, worldUp); }

        public void LookAt(Vector3 worldPosition) { Look(worldPosition, Vector3.up); }

        internal void Look(Vector3 target, Vector3 up)
        {
            Vector3 d = target - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, up);
        }

        /// <summary>
        /// Only direct children are compared by their whole name, so a name containing slashes
        /// never matches here, unlike Unity, whose Find reads such a name as a path down the
        /// hierarchy.
        /// </summary>
        public Transform FindChild(string name)
        {
            foreach (Transform c in children) if (c.go._name == name) return c;
            return null;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(lp.x, lp.y); }
            set { lp = new Vector3(value.x, value.y, lp.z); }
        }
    }
}
