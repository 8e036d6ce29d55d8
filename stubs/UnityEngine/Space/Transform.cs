// Stand-in for UnityEngine's Transform (Unity engine): the hierarchy and the local and world pose, with the real matrix math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component
    {
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lpos;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;
        // Bumped on every parent change, so cached hierarchy facts (root canvases) know to look again.
        internal static int hierarchyVersion;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentRef; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // Keeps the world pose when worldPositionStays, else the local pose; the object goes last among its new siblings.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == parentRef)
            {
                return;
            }
            for (Transform t = parent; t is not null; t = t.parentRef)
            {
                if ((object)t == this)
                {
                    return;
                }
            }
            Vector3 wpos = position, wscale = lossyScale;
            Quaternion wrot = rotation;
            parentRef?.children.Remove(this);
            parentRef = parent;
            parent?.children.Add(this);
            hierarchyVersion++;
            if (worldPositionStays)
            {
                rotation = wrot;
                Vector3 ps = parent is null ? Vector3.one : parent.lossyScale;
                lscale = new Vector3(Div(wscale.x, ps.x), Div(wscale.y, ps.y), Div(wscale.z, ps.z));
                position = wpos;
            }
            gameObject?.OnParentChanged();
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public void SetAsLastSibling()
        {
            if (parentRef is not null)
            {
                parentRef.children.Remove(this);
                parentRef.children.Add(this);
            }
        }

        public void SetSiblingIndex(int index)
        {
            if (parentRef is not null)
            {
                List<Transform> list = parentRef.children;
                list.Remove(this);
                list.Insert(Math.Clamp(index, 0, list.Count), this);
            }
        }

        // Lets a driven transform (a screen-space root canvas) bring its pose up to date before it is read.
        internal virtual void Refresh()
        {
        }

        internal virtual Vector3 GetLocalPosition()
        {
            return lpos;
        }

        internal virtual void SetLocalPosition(Vector3 v)
        {
            lpos = v;
        }

        public Vector3 localPosition
        {
            get { Refresh(); return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { Refresh(); return lrot; }
            set { lrot = value; }
        }

        public Vector3 localScale
        {
            get { Refresh(); return lscale; }
            set { lscale = value; }
        }

        // The local position given the parent's rect (only a RectTransform uses it), and this transform's own rect.
        internal virtual Vector3 LocalPositionIn(Rect parentRect, out Rect ownRect)
        {
            ownRect = new Rect();
            return lpos;
        }

        // Local space to world space, through every parent; each rect is worked out once on the way down.
        internal Matrix4x4 LocalToWorld()
        {
            return WorldMatrix(out Rect r);
        }

        Matrix4x4 WorldMatrix(out Rect ownRect)
        {
            Rect pr = new Rect();
            Matrix4x4 pm = parentRef is null ? Matrix4x4.identity : parentRef.WorldMatrix(out pr);
            Refresh();
            Matrix4x4 local = Matrix4x4.TRS(LocalPositionIn(pr, out ownRect), lrot, lscale);
            return parentRef is null ? local : pm * local;
        }

        internal Matrix4x4 WorldToLocal()
        {
            return LocalToWorld().inverse;
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            return WorldToLocal().MultiplyPoint(p);
        }

        public Vector3 position
        {
            get
            {
                Matrix4x4 m = LocalToWorld();
                return new Vector3(m.m03, m.m13, m.m23);
            }
            set { SetLocalPosition(parentRef is null ? value : parentRef.WorldToLocal().MultiplyPoint(value)); }
        }

        public Quaternion rotation
        {
            get
            {
                Refresh();
                return parentRef is null ? lrot : Quaternion.Mul(parentRef.rotation, lrot);
            }
            set { lrot = parentRef is null ? value : Quaternion.Mul(Quaternion.Inverse(parentRef.rotation), value); }
        }

        // The world scale: the world matrix with the world rotation taken out.
        public Vector3 lossyScale
        {
            get
            {
                Matrix4x4 m = Matrix4x4.Rotate(Quaternion.Inverse(rotation)) * LocalToWorld();
                return new Vector3(m.m00, m.m11, m.m22);
            }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        // Moves along the object's own axes (Unity's default Space.Self).
        public void Translate(float x, float y, float z)
        {
            position = position + rotation * new Vector3(x, y, z);
        }

        // The local pose, for Instantiate; a RectTransform also takes the anchors, pivot, anchoredPosition and sizeDelta.
        internal virtual void CopyPoseFrom(Transform src)
        {
            lpos = src.GetLocalPosition();
            lrot = src.lrot;
            lscale = src.lscale;
        }
    }
}
