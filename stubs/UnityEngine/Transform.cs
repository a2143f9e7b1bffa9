// Stand-in for the Unity engine: Transform / RectTransform (hierarchy, local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 lp;
        private Quaternion lr = Quaternion.identity;
        private Vector3 ls = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => lp;
            set => lp = value;
        }

        public Vector3 localScale
        {
            get => ls;
            set => ls = value;
        }

        public Vector3 position
        {
            get => parentT is null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? lr : parentT.rotation * lr;
            set => lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 up => rotation * Vector3.up;
        public int childCount => children.Count;

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lp + lr * Vector3.Scale(ls, p);
            return parentT is null ? q : parentT.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(lr) * ((parentT is null ? p : parentT.InverseTransformPoint(p)) - lp);
            return new Vector3(q.x / ls.x, q.y / ls.y, q.z / ls.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            List<Component> before = wasActive ? gameObject.ActiveComponents() : null;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            Reparent(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
            }
            if (wasActive && !gameObject.activeInHierarchy)
            {
                Engine.Deactivate(before);
            }
            else if (!wasActive && gameObject.activeInHierarchy)
            {
                Engine.Activate(gameObject.ActiveComponents());
            }
        }

        internal void Reparent(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                lr = lr * Quaternion.Euler(eulers);
            }
            else
            {
                rotation = Quaternion.Euler(eulers) * rotation;
            }
        }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
        public Transform GetChild(int index) => children[index];
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/'))
            {
                t = t.children.Find(c => c.name == n);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        /// <summary>
        /// The enumerator walks a copy of the child list, so children reparented inside a foreach
        /// are still all visited. Unity's enumerator reads children by index as it goes, so such a
        /// loop there can skip some.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal void CopyFrom(Transform o)
        {
            lp = o.lp;
            lr = o.lr;
            ls = o.ls;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// The rect is built from pivot and sizeDelta alone. Unity's rect also depends on the
        /// anchors, so the two agree only while anchorMin equals anchorMax, as on a new
        /// RectTransform.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal void CopyFrom(RectTransform o)
        {
            base.CopyFrom(o);
            pivot = o.pivot;
            sizeDelta = o.sizeDelta;
        }
    }
}
