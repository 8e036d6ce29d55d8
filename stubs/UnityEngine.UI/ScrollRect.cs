// Stand-in for UnityEngine.UI's ScrollRect (Unity UI): content moved inside its own rect (the view) by drags and normalised
// positions, clamped so the content covers the view.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class ScrollRect : MonoBehaviour
    {
        [SerializeField] RectTransform m_Content;
        bool dragging;
        Vector2 pointerStartLocal;
        Vector2 contentStartPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        RectTransform viewRect { get { return transform as RectTransform; } }

        static void Bounds(RectTransform rt, out Vector2 min, out Vector2 max)
        {
            Vector3[] c = new Vector3[4];
            rt.GetWorldCorners(c);
            min = new Vector2(System.Math.Min(c[0].x, c[2].x), System.Math.Min(c[0].y, c[2].y));
            max = new Vector2(System.Math.Max(c[0].x, c[2].x), System.Math.Max(c[0].y, c[2].y));
        }

        // World units per anchoredPosition unit of the content.
        Vector2 ContentScale()
        {
            Transform p = m_Content.parent;
            Vector3 s = p != null ? p.lossyScale : new Vector3(1f, 1f, 1f);
            return new Vector2(s.x == 0f ? 1f : s.x, s.y == 0f ? 1f : s.y);
        }

        public float verticalNormalizedPosition
        {
            get
            {
                if (m_Content == null || viewRect == null)
                {
                    return 0f;
                }
                Vector2 cmin, cmax, vmin, vmax;
                Bounds(m_Content, out cmin, out cmax);
                Bounds(viewRect, out vmin, out vmax);
                float hidden = (cmax.y - cmin.y) - (vmax.y - vmin.y);
                if (hidden <= 0f)
                {
                    return vmin.y > cmin.y ? 1f : 0f;
                }
                return (vmin.y - cmin.y) / hidden;
            }
            set
            {
                if (m_Content == null || viewRect == null)
                {
                    return;
                }
                Vector2 cmin, cmax, vmin, vmax;
                Bounds(m_Content, out cmin, out cmax);
                Bounds(viewRect, out vmin, out vmax);
                float hidden = (cmax.y - cmin.y) - (vmax.y - vmin.y);
                if (hidden <= 0f)
                {
                    return;
                }
                float shift = (vmin.y - value * hidden - cmin.y) / ContentScale().y;
                Vector2 a = m_Content.anchoredPosition;
                m_Content.anchoredPosition = new Vector2(a.x, a.y + shift);
            }
        }

        public virtual void GraphicUpdateComplete()
        {
        }

        bool LocalCursor(PointerEventData e, out Vector2 local)
        {
            Canvas root = EventSystem.RootCanvas(transform);
            local = new Vector2(0f, 0f);
            return root != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, e.position, EventSystem.EventCamera(root), out local);
        }

        // The drag start (Unity's OnBeginDrag), sent by the EventSystem once the pointer has moved past the threshold.
        internal void BeginDrag(PointerEventData e)
        {
            if (!enabled || !gameObject.activeInHierarchy || m_Content == null || !LocalCursor(e, out pointerStartLocal))
            {
                return;
            }
            contentStartPosition = m_Content.anchoredPosition;
            dragging = true;
        }

        /// <summary>
        /// Any pointer button drags here, and the content stops at the view's edge at once with no
        /// inertia; Unity's ScrollRect ignores buttons other than the left one and by default uses
        /// Elastic movement, which lets content overshoot and spring back, and keeps it moving
        /// after release.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector2 local;
            if (!dragging || !enabled || !gameObject.activeInHierarchy || m_Content == null || !LocalCursor(eventData, out local))
            {
                return;
            }
            Vector3 vs = viewRect.lossyScale;
            Vector2 cs = ContentScale();
            Vector2 d = local - pointerStartLocal;
            Vector2 target = new Vector2(contentStartPosition.x + d.x * vs.x / cs.x, contentStartPosition.y + d.y * vs.y / cs.y);
            Vector2 now = m_Content.anchoredPosition;
            Vector2 cmin, cmax, vmin, vmax;
            Bounds(m_Content, out cmin, out cmax);
            Bounds(viewRect, out vmin, out vmax);
            float x = Clamp((target.x - now.x) * cs.x, cmin.x, cmax.x, vmin.x, vmax.x) / cs.x;
            float y = Clamp((target.y - now.y) * cs.y, cmin.y, cmax.y, vmin.y, vmax.y) / cs.y;
            m_Content.anchoredPosition = new Vector2(now.x + x, now.y + y);
        }

        // A world shift along one axis, limited so content larger than the view still covers it; smaller content stays.
        static float Clamp(float shift, float cmin, float cmax, float vmin, float vmax)
        {
            if (cmax - cmin <= vmax - vmin)
            {
                return 0f;
            }
            if (cmin + shift > vmin)
            {
                return vmin - cmin;
            }
            if (cmax + shift < vmax)
            {
                return vmax - cmax;
            }
            return shift;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }
    }
}
