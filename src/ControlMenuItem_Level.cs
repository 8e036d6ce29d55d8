/*
 * A level row that SetData fills from a Data_City_Level. The row is selected when it matches
 * Document's current level, and its title gets a small yellow Complete tag when Document reports
 * the level cleared. Update_Selected then shows the highlight and sets the parent's PrevSelected.
 */
using UnityEngine;

using UnityEngine.UI;
using TMPro;

public class ControlMenuItem_Level : ControlMenuItem
{
    public ControlMenu_Level ParentsControl;
    public TextMeshProUGUI Text_Chapter;

    public Data_City_Level DataLevel;

    public void SetData(ControlMenu_Level control, Data_City_Level data)
    {
        Index = data.Index;
        Parents = control;
        ParentsControl = control;

        DataLevel = data;
        IsSelected = Document.Instance.CurrentLevel.Index == data.Index;

        Text_Title.text = data.Name;

        if(Document.Instance.IsClearLevel(data))
        {
            Text_Title.text += "\n<color=yellow><size=30%>Complete</size></color>";
        }


        Update_Selected(IsSelected);
    }
}
