/*
 * Extends Button so its color tint reaches every Graphic under the button, not only the target
 * graphic, and so a click plays a sound effect. DoStateTransition picks the tint for the state
 * from colors and hands it to ColorTween, which cross-fades each graphic. Other transition modes
 * fall back to Button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_Button : Button
{
    public int Click_Sound;

    private Graphic[] m_graphics;
    /// <summary>
    /// Queried again on every access, so graphics added later are tinted too; the list includes
    /// this object's own Graphic.
    /// </summary>
    protected Graphic[] Graphics { get { m_graphics = transform.GetComponentsInChildren<Graphic>(); return m_graphics; } }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }
        Color tintColor;
        switch (transition)
        {
            case Transition.ColorTint:
                switch (state)
                {
                    case SelectionState.Normal:
                        tintColor = colors.normalColor;
                        break;

                    case SelectionState.Highlighted:
                        tintColor = colors.highlightedColor;
                        break;

                    case SelectionState.Pressed:
                        tintColor = colors.pressedColor;
                        break;

                    case SelectionState.Disabled:
                        tintColor = colors.disabledColor;
                        break;

                    default:
                        // States not listed above tint black.
                        tintColor = Color.black;
                        break;
                }
                ColorTween(tintColor * colors.colorMultiplier, instant);
                break;

            default:
                base.DoStateTransition(state, instant);
                break;
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (interactable == true)
        {
            // A Click_Sound of -1 means no sound; any other value is cast to eSound_Effect.
            if (Click_Sound != -1)
                Manager_Sound.Instance.Play_Effect((eSound_Effect)Click_Sound);
        }

        base.OnPointerClick(eventData);
    }

    private void ColorTween(Color targetColor, bool instant)
    {
        // Without a target graphic, no child graphic is tinted either.
        if (targetGraphic == null)
            return;
        foreach (var target in Graphics)
        {
            // tint
            target.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
        }
    }
}
