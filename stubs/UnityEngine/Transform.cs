// Stand-in for UnityEngine.Transform and RectTransform: a 2D hierarchy (position, z rotation and
// scale through the parent chain), Find by name or path, SetParent.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localEuler;
        Vector3 localScl = Vector3.one;

        public Transform parent
        {
            get => parentField;
            set => SetParent(value);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();


        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            float z = worldZ;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                localEuler.z = z - (parentField == null ? 0f : parentField.worldZ);
                Vector3 ps = parentField == null ? Vector3.one : parentField.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            StubEngine.Reconcile(go);
        }

        internal void SetParentRaw(Transform p)
        {
            DetachFromParent();
            parentField = p;
            p?.children.Add(this);
        }

        internal void DetachFromParent()
        {
            parentField?.children.Remove(this);
            parentField = null;
        }

        internal void CopyLocal(Transform other)
        {
            localPos = other.localPos;
            localEuler = other.localEuler;
            localScl = other.localScl;
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 localEulerAngles
        {
            get => new Vector3(Norm(localEuler.x), Norm(localEuler.y), Norm(localEuler.z));
            set => localEuler = value;
        }

        public Quaternion localRotation
        {
            get => Quaternion.Euler(localEuler);
            set => localEuler = value.eulerAngles;
        }

        /// <summary>
        /// Only the z angle is added up through the parents here, and x and y stay local, whereas
        /// Unity composes full 3D rotations.
        /// </summary>
        internal float worldZ => localEuler.z + (parentField == null ? 0f : parentField.worldZ);

        public Vector3 eulerAngles
        {
            get => new Vector3(Norm(localEuler.x), Norm(localEuler.y), Norm(worldZ));
            set => localEuler = new Vector3(value.x, value.y, value.z - (parentField == null ? 0f : parentField.worldZ));
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(eulerAngles);
            set => eulerAngles = value.eulerAngles;
        }

        public Vector3 lossyScale => parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl);

        public Vector3 position
        {
            get => parentField == null ? localPos : parentField.TransformPoint(localPos);
            set => localPos = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = Vector3.Scale(lossyScale, p);
            // Here z is neither scaled nor rotated and only the z angle turns the point, unlike
            // Unity, which applies the full scale and rotation.
            return position + Rotate(new Vector3(s.x, s.y, p.z), worldZ);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 d = Rotate(w - position, -worldZ);
            Vector3 s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), d.z);
        }


        public new T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return default;
            T own = go.GetComponent<T>();
            if (own != null) return own;
            foreach (Transform c in children)
            {
                T found = c.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public new T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform c in children) c.Collect(list, includeInactive);
        }

        public new T GetComponentInParent<T>()
        {
            for (Transform t = this; t != null; t = t.parentField)
            {
                T found = t.go.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        static float Norm(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    public class RectTransform : Transform
    {
    }
}
