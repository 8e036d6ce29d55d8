// Stand-in for UnityEngine.UI's Selectable, ColorBlock, Button, Toggle and Slider (Unity UI): states, tints, clicks and values.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public partial struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        internal static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c;
                c.normalColor = new Color(1f, 1f, 1f, 1f);
                c.highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
                c.pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);
                c.disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
                c.colorMultiplier = 1f;
                c.fadeDuration = 0.1f;
                return c;
            }
        }
    }

    public partial class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            /// <summary>
            /// Only the colour tint exists in this stub, unlike Unity, whose Transition also offers
            /// None, SpriteSwap and Animation.
            /// </summary>
            ColorTint = 1
        }

        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Disabled
        }

        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] bool m_Interactable = true;
        internal bool isPointerInside;
        internal bool isPointerDown;
        internal bool hasSelection;

        public Transition transition { get { return m_Transition; } set { m_Transition = value; EvaluateState(); } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; EvaluateState(); } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; EvaluateState(); } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                EvaluateState();
            }
        }

        internal bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        // Interactable itself and every CanvasGroup above it allow interaction.
        internal bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // Every ancestor's CanvasGroup is checked, and no group with ignoreParentGroups set
            // stops the walk, unlike Unity.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                {
                    return SelectionState.Disabled;
                }
                if (isPointerDown)
                {
                    return SelectionState.Pressed;
                }
                if (hasSelection || isPointerInside)
                {
                    return SelectionState.Highlighted;
                }
                return SelectionState.Normal;
            }
        }

        void Awake()
        {
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        void OnEnable()
        {
            hasSelection = EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        void OnDisable()
        {
            isPointerInside = false;
            isPointerDown = false;
            hasSelection = false;
            if (m_Transition == Transition.ColorTint)
            {
                StartColorTween(Color.white, true);
            }
        }

        internal void EvaluateState()
        {
            if (IsActive())
            {
                DoStateTransition(currentSelectionState, false);
            }
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (m_Transition != Transition.ColorTint)
            {
                return;
            }
            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
                default: tint = m_Colors.normalColor; break;
            }
            StartColorTween(tint * m_Colors.colorMultiplier, instant);
        }

        void StartColorTween(Color target, bool instant)
        {
            if (m_TargetGraphic != null)
            {
                m_TargetGraphic.CrossFadeColor(target, instant ? 0f : m_Colors.fadeDuration, true, true);
            }
        }

        // Pointer down, as Unity's OnPointerDown: selects an interactable Selectable and shows it pressed.
        internal void PointerDown()
        {
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
            isPointerDown = true;
            EvaluateState();
        }

        internal void PointerUp()
        {
            isPointerDown = false;
            EvaluateState();
        }

        internal void PointerEnter(bool inside)
        {
            isPointerInside = inside;
            EvaluateState();
        }

        internal void Select(bool selected)
        {
            hasSelection = selected;
            EvaluateState();
        }
    }

    public partial class Button : Selectable
    {
        [Serializable]
        public partial class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>
        /// Any pointer button clicks here; Unity's Button ignores buttons other than the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public partial class Toggle : Selectable
    {
        [Serializable]
        public partial class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>
        /// Only stores the value and sends onValueChanged; Unity's Toggle also fades its checkmark
        /// graphic and keeps its ToggleGroup in step.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        // A click flips the toggle, as Unity's Toggle.OnPointerClick.
        internal void Click()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public partial class Slider : Selectable
    {
        [Serializable]
        public partial class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // The top of the range (the scene's inspector setting, which the start class sets); the value is clamped again.
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }

        /// <summary>
        /// Clamps and notifies but moves no fill or handle and never rounds to whole numbers,
        /// unlike Unity's Slider.
        /// </summary>
        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float v = value < m_MinValue ? m_MinValue : (value > m_MaxValue ? m_MaxValue : value);
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }
}
