/*
 * Keeps this object's x equal to the target's x: Start snaps to it, and LateUpdate shifts by the
 * target's movement since the last frame, so a move from 100 to 130 moves this object 30.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_Follow_Target : MonoBehaviour
{
    private RectTransform mRectTransform;
    public RectTransform Target;
    public float PrevX;

    private void Awake()
    {
        mRectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        PrevX = Target.transform.position.x;
        this.transform.position = new Vector3(Target.transform.position.x, this.transform.position.y, this.transform.position.z);
    }

    private void LateUpdate()
    {
        if (Target.transform.position.x != PrevX)
        {
            this.transform.position += new Vector3(Target.transform.position.x - PrevX, 0, 0);
            PrevX = mRectTransform.transform.position.x;
        }
    }
}
