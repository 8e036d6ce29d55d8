/*
 * City menu built on ListSRIACity. Init finds the list and, when Document's CityIndex is past the
 * first city, scrolls to it. ChangeData reloads all cities from Database and scrolls to that
 * index, and each selection is forwarded to Manager_MainMenu.
 */
using UnityEngine;

public class ControlMenu_City : ControlMenu
{
    public Your.Namespace.Here18Feb19022002803.Lists.ListSRIACity ControlList;

    public override void Init()
    {
        base.Init();

        // Assigned after base.Init, so the field stays empty until Init runs.
        ControlList = GetComponentInChildren<Your.Namespace.Here18Feb19022002803.Lists.ListSRIACity>();

        if (Document.Instance.CityIndex > 0)
        {
            ControlList.ScrollTo(Document.Instance.CityIndex);
        }
    }

    public override void Set_Select(int nIndex)
    {
        base.Set_Select(nIndex);

        Manager_MainMenu.Instance.OnClick_City(nIndex);
    }

    public override void ChangeData()
    {
        base.ChangeData();

        ControlList.SetItems(Database.Instance.List_City);

        Debug.Log("Document.Instance.CityIndex : " + Document.Instance.CityIndex);
        ControlList.ScrollTo(Document.Instance.CityIndex);
    }
}
