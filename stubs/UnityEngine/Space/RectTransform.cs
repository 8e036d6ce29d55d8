// Stand-in for UnityEngine's RectTransform (Unity engine): a rectangle placed by anchors in its parent's rect, a pivot, anchoredPosition and sizeDelta.
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchoredPosition;
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Canvas drivenBy;
        int canvasVersion = -1, hierVersion = -1;

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { Refresh(); return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { Refresh(); return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { Refresh(); return m_Pivot; }
            set { m_Pivot = value; }
        }

        // Where the pivot is, relative to the anchor reference point.
        public Vector2 anchoredPosition
        {
            get { Refresh(); return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        // The size minus the size of the anchor rectangle.
        public Vector2 sizeDelta
        {
            get { Refresh(); return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // The lower left corner relative to the lower left anchor.
        public Vector2 offsetMin
        {
            get
            {
                Refresh();
                return m_AnchoredPosition - Mul(m_SizeDelta, m_Pivot);
            }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta = m_SizeDelta - offset;
                m_AnchoredPosition = m_AnchoredPosition + Mul(offset, Vector2.one - m_Pivot);
            }
        }

        // The upper right corner relative to the upper right anchor.
        public Vector2 offsetMax
        {
            get
            {
                Refresh();
                return m_AnchoredPosition + Mul(m_SizeDelta, Vector2.one - m_Pivot);
            }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta = m_SizeDelta + offset;
                m_AnchoredPosition = m_AnchoredPosition + Mul(offset, m_Pivot);
            }
        }

        static Vector2 Mul(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        Rect ParentRect()
        {
            return parentRef is RectTransform p ? p.rect : new Rect();
        }

        // The point of the anchor rectangle (in the parent's rect) that sits at the pivot's fraction.
        Vector2 AnchorReference(Rect pr)
        {
            return new Vector2(pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        // In local space, around the pivot: the anchor rectangle's size in the parent's rect plus sizeDelta.
        Rect RectIn(Rect pr)
        {
            Vector2 size = Mul(pr.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
            return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
        }

        internal override Vector3 LocalPositionIn(Rect parentRect, out Rect ownRect)
        {
            ownRect = RectIn(parentRect);
            Vector2 r = AnchorReference(parentRect);
            return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, lpos.z);
        }

        internal override Vector3 GetLocalPosition()
        {
            return LocalPositionIn(ParentRect(), out Rect own);
        }

        internal override void SetLocalPosition(Vector3 v)
        {
            Vector2 r = AnchorReference(ParentRect());
            m_AnchoredPosition = new Vector2(v.x - r.x, v.y - r.y);
            lpos = new Vector3(0f, 0f, v.z);
        }

        public Rect rect
        {
            get
            {
                Refresh();
                return RectIn(ParentRect());
            }
        }

        /// <summary>
        /// Empty here; Unity forces its cached rect transform data to be recalculated on this call.
        /// </summary>
        public void ForceUpdateRectTransforms()
        {
        }

        // World corners: bottom left, top left, top right, bottom right.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // A null array or one shorter than four throws here, where Unity logs an error and
            // returns without writing any corner.
            Rect r = rect;
            Matrix4x4 m = LocalToWorld();
            fourCornersArray[0] = m.MultiplyPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = m.MultiplyPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = m.MultiplyPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = m.MultiplyPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        // A screen-space root canvas sizes and places its own RectTransform, as Unity's does.
        internal override void Refresh()
        {
            if (canvasVersion != Canvas.version || hierVersion != hierarchyVersion)
            {
                canvasVersion = Canvas.version;
                hierVersion = hierarchyVersion;
                Canvas c = go?.GetComponent<Canvas>();
                drivenBy = c != null && c.isRootCanvas ? c : null;
            }
            if (drivenBy is not null && !drivenBy.destroyed)
            {
                drivenBy.Drive(this);
            }
        }

        // Puts this rect at a world pose and size without asking the canvas again.
        internal void SetDriven(Vector3 worldCenter, Quaternion worldRotation, float worldScale, Vector2 size)
        {
            m_AnchorMin = m_AnchorMax = Vector2.zero;
            m_Pivot = new Vector2(0.5f, 0.5f);
            m_SizeDelta = size;
            Vector3 local = worldCenter;
            lrot = worldRotation;
            lscale = new Vector3(worldScale, worldScale, worldScale);
            if (parentRef is not null)
            {
                Vector3 ps = parentRef.lossyScale;
                lscale = new Vector3(worldScale / ps.x, worldScale / ps.y, worldScale / ps.z);
                lrot = Quaternion.Mul(Quaternion.Inverse(parentRef.rotation), worldRotation);
                local = parentRef.WorldToLocal().MultiplyPoint(worldCenter);
            }
            Vector2 r = AnchorReference(ParentRect());
            m_AnchoredPosition = new Vector2(local.x - r.x, local.y - r.y);
            lpos = new Vector3(0f, 0f, local.z);
        }

        internal override void CopyPoseFrom(Transform src)
        {
            lrot = src.lrot;
            lscale = src.lscale;
            if (src is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
                m_Pivot = r.m_Pivot;
                m_AnchoredPosition = r.m_AnchoredPosition;
                m_SizeDelta = r.m_SizeDelta;
                lpos = new Vector3(0f, 0f, r.lpos.z);
            }
            else
            {
                SetLocalPosition(src.GetLocalPosition());
            }
        }
    }
}
