using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("Layout/Auto Grid Layout Group", 152), ExecuteInEditMode]
public class AutoGridLayout : GridLayoutGroup
{
    /// <summary>
    /// 자동으로 행/열 조절이 된다.
    /// true : 가로 갯수를 지정하여 사용한다.
    /// false : 세로 갯수를 지정하여 사용한다.
    /// </summary>
    [SerializeField]
    bool m_IsColumn = false;

    /// <summary>
    /// 가로의 갯수를 지정한다.
    /// m_IsColumn이 true일 시에만 사용된다.
    /// </summary>
    [SerializeField]
    int m_Column = 1;


    /// <summary>
    /// 세로의 갯수를 지정한다.
    /// m_IsColumn이 false일 시에만 사용된다.
    /// </summary>
    [SerializeField]
    int m_Row = 1;


    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();

        //새로운 행/열의 칼럼
        float newColumn = -1;

        //새로운 행/열의 로우
        float newRow = -1;

        //갯수는 0 이하일 수 없음
        if (m_IsColumn == true)
        {
            newColumn = m_Column;

            // Counts below 1 are treated as 1 so the divisions below stay valid.
            if (newColumn <= 0)
            {
                newColumn = 1;
            }

            // Float division, so rows round up: 7 children in 3 columns give 3 rows.
            newRow = Mathf.CeilToInt(transform.childCount / newColumn);
        }
        else
        {
            newRow = m_Row;

            if (newRow <= 0)
            {
                newRow = 1;
            }

            newColumn = Mathf.CeilToInt(transform.childCount / newRow);
        }

        float cellHeight = rectTransform.rect.height - ((newRow - 1) * spacing.y) - (padding.top + padding.bottom);
        float cellWidth = rectTransform.rect.width - ((newColumn - 1) * spacing.x) - (padding.right + padding.left);


        // Cells share what is left after padding and gaps. Width 300, padding 10+10, spacing 5 and
        // 3 columns give (300-20-10)/3 = 90.
        base.cellSize = new Vector2(cellWidth / newColumn, cellHeight / newRow);
    }
}
