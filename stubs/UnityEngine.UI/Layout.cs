// Stand-in for UnityEngine.UI's LayoutGroup, GridLayoutGroup, LayoutElement, CanvasScaler and Dropdown (Unity UI):
// grid cells laid out from the upper left, and the screen-size scale of an overlay canvas.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract partial class LayoutGroup : MonoBehaviour
    {
        [SerializeField] RectOffset m_Padding = new RectOffset();
        internal List<RectTransform> rectChildren = new List<RectTransform>();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // Collects the active RectTransform children that the layout places.
        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform rt = transform.GetChild(i) as RectTransform;
                if (rt != null && rt.gameObject.activeInHierarchy)
                {
                    rectChildren.Add(rt);
                }
            }
        }

        internal abstract void SetLayout();

        // Unity rebuilds layouts before the canvas draws; here once a frame after the scripts' LateUpdate work.
        void LateUpdate()
        {
            CalculateLayoutInputHorizontal();
            SetLayout();
        }

        // Places a child at pos along the axis (0 from the left, 1 from the top) with the given size.
        internal static void SetChildAlongAxis(RectTransform rt, int axis, float pos, float size)
        {
            Vector2 amin = rt.anchorMin, amax = rt.anchorMax;
            if (axis == 0)
            {
                rt.anchorMin = new Vector2(0f, amin.y);
                rt.anchorMax = new Vector2(0f, amax.y);
                rt.offsetMin = new Vector2(pos, rt.offsetMin.y);
                rt.offsetMax = new Vector2(pos + size, rt.offsetMax.y);
            }
            else
            {
                rt.anchorMin = new Vector2(amin.x, 1f);
                rt.anchorMax = new Vector2(amax.x, 1f);
                rt.offsetMin = new Vector2(rt.offsetMin.x, -pos - size);
                rt.offsetMax = new Vector2(rt.offsetMax.x, -pos);
            }
        }
    }

    // Upper-left start corner and alignment, horizontal start axis, flexible cell counts (Unity's defaults).
    public partial class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = new Vector2(0f, 0f);

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
        }

        internal override void SetLayout()
        {
            float width = rectTransform.rect.width;
            int perRow = m_CellSize.x + m_Spacing.x <= 0f ? int.MaxValue
                : System.Math.Max(1, (int)System.Math.Floor((width - padding.left - padding.right + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
            for (int i = 0; i < rectChildren.Count; i++)
            {
                int x = i % perRow, y = i / perRow;
                SetChildAlongAxis(rectChildren[i], 0, padding.left + (m_CellSize.x + m_Spacing.x) * x, m_CellSize.x);
                SetChildAlongAxis(rectChildren[i], 1, padding.top + (m_CellSize.y + m_Spacing.y) * y, m_CellSize.y);
            }
        }
    }

    public partial class LayoutElement : MonoBehaviour
    {
        [SerializeField] float m_MinWidth = -1f;
        [SerializeField] float m_MinHeight = -1f;

        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
    }

    // Scale with screen size, matching the height (as the game's own factor, Screen.height / reference y): sets the
    // root canvas's scaleFactor, which the Canvas applies to its rect.
    public partial class CanvasScaler : MonoBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; Handle(); } }

        void OnEnable()
        {
            Handle();
        }

        void Update()
        {
            Handle();
        }

        void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas != null && canvas.isRootCanvas && m_ReferenceResolution.y > 0f && Screen.height > 0)
            {
                canvas.scaleFactor = Screen.height / m_ReferenceResolution.y;
            }
        }
    }

    public partial class Dropdown : MonoBehaviour
    {
    }
}
