/*
 * One row of the stage scroll list. A StageStart of -1 marks the row that hosts the parent's
 * native ad: the ad is reparented under this row and inset 30 units on each side. Any other value
 * shows the stage items and fills them with consecutive stage indexes from that start. It also
 * disables an ad left beneath the row from when it was the ad row.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlMenuItem_StageGroup : UnityEngine.MonoBehaviour
{
    public GameObject Root_ItemGroup;
    public List<ControlMenuItem_ButtonStage> List_StageItem;

    public int StageStart = -1;
    public void SetData(ControlMenu_Stage parents, int nStageStart, int nStageEnd)
    {
        StageStart = nStageStart;
        if (StageStart == -1)
        {
            Root_ItemGroup.SetActive(false);
            parents.NativeAD.gameObject.SetActive(true);
            parents.NativeAD.transform.SetParent(this.transform);
            
            parents.NativeAD.rectTransform.anchoredPosition = Vector2.zero;
            parents.NativeAD.rectTransform.offsetMin = new Vector2(30,parents.NativeAD.rectTransform.offsetMin.y);
            parents.NativeAD.rectTransform.offsetMax = new Vector2(-30,parents.NativeAD.rectTransform.offsetMax.y);
        }
        else
        {
            Root_ItemGroup.SetActive(true);

            for (int i = 0; i < List_StageItem.Count; i++)
            {
                // nStageEnd is not read; the number of stages comes from the length of
                // List_StageItem.
                List_StageItem[i].SetData(parents, nStageStart + i);
            }

            if(GetComponentInChildren<Admob_NativeAdvanced>() != null)
            {
                GetComponentInChildren<Admob_NativeAdvanced>().gameObject.SetActive(false);
            }
        }
    }
}
