/*
 * A ScrollRect whose dragging can be switched off. CancleDrag(true) ends the current drag, and
 * OnDrag events are then ignored until CancleDrag(false) is called.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class Control_ScrollRect : ScrollRect
{
    public bool isDragCancle;

    public void CancleDrag(bool isCancle)
    {
        isDragCancle = isCancle;

        if(isCancle)
        {
            // A new event for the current EventSystem, created only to run the end-of-drag
            // handling.
            OnEndDrag(new PointerEventData(EventSystem.current));
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (!isDragCancle)
        {
            base.OnDrag(eventData);
        }
    }
}
