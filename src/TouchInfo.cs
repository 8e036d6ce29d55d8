using UnityEngine;

/// <summary>
/// One finger slot of CameraWalk: the finger id (-1 when empty) and its previous and current
/// positions in the local space of the target's parent rect.
/// </summary>
public class TouchInfo
{
    public int m_nTouchID = -1;
    public Vector3 m_prevLocalPosition;
    public Vector3 m_curLocalPosition;

    private Camera m_camera;
    private GameObject m_rootObject;
    private GameObject m_targetObject;

    public bool IsEmpty
    {
        get { return m_nTouchID == -1; }
    }

    public TouchInfo(Camera camera, GameObject rootObject, GameObject targetObject)
    {
        m_camera = camera;
        m_rootObject = rootObject;
        m_targetObject = targetObject;
        Clear();
    }

    public void Clear()
    {
        m_nTouchID = -1;
        m_prevLocalPosition = Vector3.zero;
        m_curLocalPosition = Vector3.zero;
    }

    public void OnPointerDown(Touch touch)
    {
        m_nTouchID = touch.fingerId;
        m_curLocalPosition = ToLocalPosition(touch.position);
        m_prevLocalPosition = m_curLocalPosition;
    }

    public void OnDrag(Touch touch)
    {
        m_prevLocalPosition = m_curLocalPosition;
        m_curLocalPosition = ToLocalPosition(touch.position);
    }

    public void OnPointerUp(Touch touch)
    {
        Clear();
    }

    /// <summary>
    /// Without a rect parent the target is taken to sit in the root's rect.
    /// </summary>
    private Vector3 ToLocalPosition(Vector2 screenPosition)
    {
        RectTransform rect = m_targetObject.transform.parent as RectTransform;
        if (rect == null)
            rect = m_rootObject.GetComponent<RectTransform>();

        Vector2 localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPosition, m_camera, out localPosition);
        return localPosition;
    }
}
