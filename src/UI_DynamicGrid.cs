/*
 * Captures, once in Awake, the child count, the RectTransform, the GridLayoutGroup and the
 * starting width and height; no other method here reads them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DynamicGrid : MonoBehaviour
{
    public int CollSize = 5;
    private float originWidth;
    private float originHeight;

    public int ChildCount;

    private RectTransform rectTransform;
    private GridLayoutGroup grid;

    private void Awake()
    {
        ChildCount = this.transform.childCount;
        rectTransform = GetComponent<RectTransform>();
        grid = GetComponent<GridLayoutGroup>();

        originWidth = rectTransform.rect.width;
        originHeight = rectTransform.rect.height;
    }
}
