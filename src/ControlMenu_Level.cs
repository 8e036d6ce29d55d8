/*
 * Level menu that shows the levels of Document's current city in ListSRIALevel. Set_Select removes
 * the highlight from the previous row, stores the new index, highlights the new row and tells
 * Manager_MainMenu.
 */
using UnityEngine;


public class ControlMenu_Level : ControlMenu
{
    public Data_City DataCity;
    public Your.Namespace.Here18Feb20091235155.Lists.ListSRIALevel ListSria;

    public override void Init()
    {
        base.Init();

        DataCity = Database.Get_City(Document.Instance.CityIndex);
        ListSria.SetItems(DataCity.List_Levels);
    }

    public override void Set_Select(int nIndex)
    {
        Debug.Log("SetSelect Level " + nIndex);
        // Must run before base.Set_Select overwrites PrevSelected. It needs a view holder to exist
        // for that index.
        ListSria.GetItemViewsHolder(PrevSelected).Control.Update_Selected(false);

        base.Set_Select(nIndex);

        ListSria.GetItemViewsHolder(nIndex).Control.Update_Selected(true);

        Manager_MainMenu.Instance.OnClick_Level(nIndex);
    }

    public override void ChangeData()
    {
        DataCity = Database.Get_City(Document.Instance.CityIndex);
        ListSria.SetItems(DataCity.List_Levels);

        base.ChangeData();
    }
}
