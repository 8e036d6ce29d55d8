// Stand-in for UnityEngine.EventSystems' EventSystem, PointerEventData and RaycastResult (Unity UI): the UI raycast,
// selection, and the mouse handling of Unity's StandaloneInputModule (press, click on release, drags to a ScrollRect).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public partial class PointerEventData
    {
        /// <summary>
        /// The eventSystem argument is ignored here. Unity's constructor keeps it for the event
        /// data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        internal Vector2 pressPosition;
        internal GameObject pointerPress;
        internal Selectable pressed;
        internal ScrollRect pointerDrag;
        internal bool eligibleForClick;
        internal bool dragging;
    }

    public partial struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public partial class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        const float DragThreshold = 10f;
        GameObject selected;
        bool wasDown;
        PointerEventData pointer;

        // The first enabled EventSystem still in the scene (objects forgotten by Engine.Reset drop out).
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(e => e == null || !Engine.Roots.Contains(RootOf(e.gameObject)));
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        static GameObject RootOf(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            return t.gameObject;
        }

        void OnEnable()
        {
            if (!systems.Contains(this))
            {
                systems.Add(this);
            }
        }

        void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>
        /// Internal in this stub, where Unity's method is public. The old and new selectables get
        /// Select(false) and Select(true) directly instead of OnDeselect and OnSelect events. There
        /// is no guard against a change made while another is under way, which Unity reports as an
        /// error.
        /// </summary>
        internal void SetSelectedGameObject(GameObject go)
        {
            if (go == selected)
            {
                return;
            }
            Selectable old = selected != null ? selected.GetComponent<Selectable>() : null;
            selected = go;
            if (old != null)
            {
                old.Select(false);
            }
            Selectable now = go != null ? go.GetComponent<Selectable>() : null;
            if (now != null)
            {
                now.Select(true);
            }
        }

        // Every UI Graphic under the pointer, top-most first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (Graphic g in GraphicsUnder(eventData.position))
            {
                raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }

        // The screen rectangle (pixels, origin bottom left) that a rect covers, seen through cam (none: world units are pixels).
        static Rect ScreenRect(RectTransform rt, Camera cam)
        {
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (Vector3 c in corners)
            {
                Vector2 p = RectTransformUtility.WorldToScreenPoint(cam, c);
                x0 = System.Math.Min(x0, p.x);
                y0 = System.Math.Min(y0, p.y);
                x1 = System.Math.Max(x1, p.x);
                y1 = System.Math.Max(y1, p.y);
            }
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        // The camera that shows a root canvas: none for overlay (or camera mode without a camera), as Unity's raycaster.
        internal static Camera EventCamera(Canvas root)
        {
            // A world-space canvas with no camera gives null here. Unity's GraphicRaycaster falls
            // back to Camera.main in that case.
            return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
        }

        internal static Canvas RootCanvas(Transform t)
        {
            Canvas root = null;
            for (; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    if (!c.enabled)
                    {
                        return null;
                    }
                    root = c;
                }
            }
            return root;
        }

        static bool Contains(Rect r, Vector2 p)
        {
            return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height;
        }

        // A Graphic takes the pointer when it is active and enabled under an enabled canvas, its rect holds the point,
        // and no CanvasGroup above it is non-interactable or fully transparent.
        static bool Hit(Graphic g, Vector2 p, out Canvas root)
        {
            root = null;
            // Graphic.raycastTarget is never checked, unlike Unity's GraphicRaycaster, which skips
            // graphics that have it off. Masks do not clip the hit either.
            if (!g.IsActive())
            {
                return false;
            }
            root = RootCanvas(g.transform);
            if (root == null || !Contains(ScreenRect(g.rectTransform, EventCamera(root)), p))
            {
                return false;
            }
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                CanvasGroup cg = t.GetComponent<CanvasGroup>();
                // Unity's raycast goes by CanvasGroup.blocksRaycasts (and ignoreParentGroups).
                // There, a non-interactable or zero-alpha group still takes the pointer. This stub
                // instead drops the graphic in both cases.
                if (cg != null && cg.enabled && (!cg.interactable || cg.alpha <= 0f))
                {
                    return false;
                }
            }
            return true;
        }

        // Overlay canvases draw over camera canvases, cameras of higher depth over lower, and within that later
        // siblings and deeper children over earlier ones.
        static List<Graphic> GraphicsUnder(Vector2 p)
        {
            var hits = new List<(Graphic g, int overlay, float depth, int order)>();
            int order = 0;
            var stack = new Stack<Transform>();
            foreach (GameObject root in Engine.Roots.ToList().AsEnumerable().Reverse())
            {
                stack.Push(root.transform);
            }
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t == null || !t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                order++;
                Graphic g = t.GetComponent<Graphic>();
                Canvas canvas;
                if (g != null && Hit(g, p, out canvas))
                {
                    Camera cam = EventCamera(canvas);
                    hits.Add((g, cam == null ? 1 : 0, cam == null ? 0f : cam.depth, order));
                }
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    stack.Push(t.GetChild(i));
                }
            }
            return hits.OrderByDescending(h => h.overlay).ThenByDescending(h => h.depth).ThenByDescending(h => h.order).Select(h => h.g).ToList();
        }

        static T Nearest<T>(GameObject go) where T : MonoBehaviour
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null && c.enabled)
                {
                    return c;
                }
            }
            return null;
        }

        // The object that takes a click: the nearest enabled Button or Toggle.
        static Selectable ClickHandler(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                Selectable s = t.GetComponent<Button>();
                if (s == null || !s.enabled)
                {
                    s = t.GetComponent<Toggle>();
                }
                if (s != null && s.enabled)
                {
                    return s;
                }
            }
            return null;
        }

        GameObject TopUnder(Vector2 p)
        {
            List<Graphic> hits = GraphicsUnder(p);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        /// <summary>
        /// Mouse handling runs in the EventSystem itself, not in an input module as in Unity. Only
        /// button 0 is read. An edge from up to down presses, holding moves, and down to up
        /// releases. wasDown is what detects these edges.
        /// </summary>
        void Update()
        {
            if (current != this)
            {
                return;
            }
            bool down = Input.GetMouseButton(0);
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            if (down && !wasDown)
            {
                Press(pos);
            }
            else if (down && pointer != null)
            {
                Move(pos);
            }
            else if (!down && wasDown && pointer != null)
            {
                Release(pos);
            }
            wasDown = down;
        }

        void Press(Vector2 pos)
        {
            pointer = new PointerEventData(this) { position = pos, pressPosition = pos, eligibleForClick = true };
            GameObject over = TopUnder(pos);
            Selectable down = Nearest<Selectable>(over);
            if ((down != null ? down.gameObject : null) != selected)
            {
                SetSelectedGameObject(null);
            }
            if (down != null)
            {
                pointer.pressed = down;
                pointer.pointerPress = down.gameObject;
                down.PointerEnter(true);
                down.PointerDown();
            }
            pointer.pointerDrag = Nearest<ScrollRect>(over);
        }

        void Move(Vector2 pos)
        {
            bool moved = pos.x != pointer.position.x || pos.y != pointer.position.y;
            pointer.position = pos;
            if (pointer.pointerDrag == null)
            {
                return;
            }
            if (!pointer.dragging)
            {
                float dx = pos.x - pointer.pressPosition.x, dy = pos.y - pointer.pressPosition.y;
                if (dx * dx + dy * dy < DragThreshold * DragThreshold)
                {
                    return;
                }
                pointer.dragging = true;
                pointer.pointerDrag.BeginDrag(pointer);
                if (pointer.pointerPress != pointer.pointerDrag.gameObject)
                {
                    ReleasePress();
                    pointer.eligibleForClick = false;
                    pointer.pointerPress = null;
                }
            }
            if (moved && pointer.pointerDrag != null)
            {
                pointer.pointerDrag.OnDrag(pointer);
            }
        }

        void ReleasePress()
        {
            if (pointer.pressed != null)
            {
                pointer.pressed.PointerUp();
                pointer.pressed.PointerEnter(false);
                pointer.pressed = null;
            }
        }

        void Release(Vector2 pos)
        {
            PointerEventData e = pointer;
            e.position = pos;
            Selectable pressed = e.pressed;
            GameObject press = e.pointerPress;
            if (pressed != null)
            {
                pressed.PointerUp();
            }
            // Only a Button or Toggle takes the click, unlike Unity, where any
            // IPointerClickHandler does. No drop event is sent to the object under the pointer.
            Selectable click = ClickHandler(TopUnder(pos));
            // As Unity's ExecuteEvents, a handler's exception is printed and the release goes on.
            try
            {
                if (press != null && e.eligibleForClick && click != null && click.gameObject == press)
                {
                    if (click is Button)
                    {
                        ((Button)click).OnPointerClick(e);
                    }
                    else
                    {
                        ((Toggle)click).Click();
                    }
                }
            }
            catch (System.Exception ex)
            {
                Engine.Report(ex, "EventSystem.Release");
            }
            if (e.pointerDrag != null && e.dragging)
            {
                e.pointerDrag.OnEndDrag(e);
            }
            if (pressed != null)
            {
                pressed.PointerEnter(false);
            }
            pointer = null;
        }
    }
}
