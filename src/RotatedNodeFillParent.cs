/*
 * Sizes a RectTransform to fill its parent, either plainly (Portrait) or with width and height
 * swapped (RotateUpdate) so that a node turned 90 degrees still covers the parent. This class does
 * not set the rotation itself.
 */
using UnityEngine;

/// <summary>
///     RectTransformを親に合わせて回転させます.
/// </summary>
public class RotatedNodeFillParent : MonoBehaviour
{
    //--------------------------------
    //■ 変数
    //--------------------------------

    private RectTransform rectTransform;

    //--------------------------------
    //■ イベント
    //--------------------------------

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void Portrait()
    {
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.anchoredPosition = Vector2.zero;
        rectTransform.sizeDelta = Vector2.zero;
    }

    public void RotateUpdate()
    {
        //~~~ 参照を維持しているか確認 ~~~
        if (!rectTransform) return;
        if (!transform.parent) return;

        RectTransform parentRectTransform = transform.parent.GetComponent<RectTransform>();
        if (!parentRectTransform) return;

        // For a 1920x1080 parent the aspect is 1.778, so the anchors span x 0.219 to 0.781 and y
        // -0.389 to 1.389. That gives a centered 1080x1920 rect.
        float aspect = parentRectTransform.rect.size.x / parentRectTransform.rect.size.y;
        float halfStretch = aspect / 2f;
        float halfTransposeStretch = 1f / aspect / 2f;

        rectTransform.anchorMin = new Vector2(0.5f - halfTransposeStretch, 0.5f - halfStretch);
        rectTransform.anchorMax = new Vector2(0.5f + halfTransposeStretch, 0.5f + halfStretch);

        rectTransform.anchoredPosition = Vector3.zero;

        // Zero offsets make the size come from the anchors alone.
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;
    }
}
