/*
 * Stage menu that lays out the current level's stages in rows of five through ListSRIAStage and
 * inserts one extra row, marked -1, to hold the native ad. ChangeData works out the rows and puts
 * the ad row after the row containing the next stage to play. It then scrolls near that row at the
 * end of the frame, once the list has been rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Your.Namespace.Here18Apr26023416325.Lists;
using System.Linq;

public class ControlMenu_Stage : ControlMenu
{
    public Admob_NativeAdvanced NativeAD;
    public List<GameObject> List_HorizonalLayouts = new List<GameObject>();

    public List<ControlMenuItem_ButtonStage> List_UseButtonStages = new List<ControlMenuItem_ButtonStage>();
    public List<ControlMenuItem_ButtonStage> List_ButtonStages = new List<ControlMenuItem_ButtonStage>();
    public List<int> List_StageIndex = new List<int>();

    public Sprite Sprite_LockStage;
    public Sprite Sprite_Lock;
    public Sprite Sprite_BuildingStage;

    public Sprite Sprite_OpenStage;

    public ListSRIAStage ScrollSria;
    public override void Init()
    {
        base.Init();

        ScrollSria.Parents = this;
        ChangeData();
    }

    public override void ChangeData()
    {
        // Hidden here; the row that receives -1 turns it back on when it is bound.
        NativeAD.gameObject.SetActive(false);
        List_StageIndex.Clear();

        // Ceiling division by five: 23 stages give 4 full rows plus 1, so 5 rows.
        int nRowCount = Document.Instance.CurrentLevel.List_Stage.Count / 5;
        if (Document.Instance.CurrentLevel.List_Stage.Count % 5 > 0) nRowCount++;

        for (int i = 0; i < nRowCount; i++)
        {
            List_StageIndex.Add(i);
        }

        int nLastStage = Document.Instance.Current_MaxClear();
        // Example with 10 rows: Current_MaxClear 7 gives (7 + 1) / 5 + 1 = 2, so the ad follows
        // row 1, which holds stage index 8. The value is capped at the last row index.
        int nAdRowIndex = Mathf.Min((nLastStage + 1) / 5 + 1, List_StageIndex.Count - 1);

        int nScrollIndex = nAdRowIndex - 1;
        // Near the top, scroll to the first row. Within three rows of the end, use the row count,
        // which becomes the last item's index once the ad row is inserted.
        if(nAdRowIndex < 2)
        {
            nScrollIndex = 0;
        }
        else if (nAdRowIndex >= List_StageIndex.Count - 3)
        {
            nScrollIndex = List_StageIndex.Count;
        }

        // Inserting shifts every later row down by one; ControlMenuItem_StageGroup reads -1 as the
        // ad row.
        List_StageIndex.Insert(nAdRowIndex, -1);
        ScrollSria.SetItems(List_StageIndex);

        StartCoroutine(ScrollTo(nScrollIndex));
    }

    IEnumerator ScrollTo(int nScrollTo)
    {
        yield return new WaitForEndOfFrame();

        ScrollSria.ScrollTo(nScrollTo);
    }

    IEnumerator Set_NativeADPosition(int nSiblingIndex, float fScrollHeight)
    {
        yield return new WaitForEndOfFrame();

        MyScrollRect.verticalNormalizedPosition = 1 - fScrollHeight;
        MyScrollRect.GraphicUpdateComplete();

        NativeAD.transform.SetSiblingIndex(nSiblingIndex);
        Debug.Log("SetSiblingIndex : " + nSiblingIndex);
    }

    public override void Set_Select(int nIndex)
    {
        base.Set_Select(nIndex);

        Manager_MainMenu.Instance.OnClick_Stage(nIndex);
    }
}
