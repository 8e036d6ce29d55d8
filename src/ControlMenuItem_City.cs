/*
 * A city card that SetData fills from a Data_City. It takes its Index from the data, and disables
 * and greys out its button when the user's MaxOpenCity is below that index. Its texture and flag
 * come from Manager_Resource lists indexed by city. The Up and Down buttons scroll the parent's
 * list to the neighbouring city.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class ControlMenuItem_City : ControlMenuItem
{
    public ControlMenu_City ParentsControl;
    public TextMeshProUGUI Text_Chapter;
    public Image Image_Flag;
    public RawImage Image_Map;
    public Button Button_Up;
    public Button Button_Down;

    public Data_City DataCity;

    public void SetData(ControlMenu_City control, Data_City data, int nIndex)
    {
        Parents = control;
        ParentsControl = control;

        // nIndex is not read; the city's own Index drives the chapter label, the artwork lookups
        // and the scrolling.
        Index = data.Index;

        DataCity = data;

        // Example: with MaxOpenCity at 2, cities 0 to 2 are enabled and city 3 onward is locked.
        if (Document.Instance.UserData.MaxOpenCity < data.Index)
        {
            MyButton.interactable = false;
            MyButton.targetGraphic.material = Manager_Resource.Instance.Mat_GrayScale;
        }
        else
        {
            MyButton.interactable = true;
            MyButton.targetGraphic.material = null;
        }

        Text_Title.text = DataCity.Name;
        // Chapters are one-based, so city index 0 shows Chapter 1.
        Text_Chapter.text = string.Format("Chapter {0}", Index + 1);
        Image_Map.texture = Manager_Resource.Instance.List_CityTextures[DataCity.Index];
        Image_Flag.sprite = Manager_Resource.Instance.List_CityFlagSprites[DataCity.Index];

        if (data.Index == 0)
        {
            Button_Up.gameObject.SetActive(false);
        }
        else
        {
            Button_Up.gameObject.SetActive(true);
        }

        // The last city in DB_City hides Down and the first city hides Up, so scrolling only
        // targets neighbouring indexes that exist.
        if (data.Index == Database.Instance.DB_City.Count - 1)
        {
            Button_Down.gameObject.SetActive(false);
        }
        else
        {
            Button_Down.gameObject.SetActive(true);
        }
    }

    public void OnClick_Up()
    {
        ParentsControl.ControlList.SmoothScrollTo(Index - 1, 0.2f);
    }

    public void OnClick_Down()
    {
        ParentsControl.ControlList.SmoothScrollTo(Index + 1, 0.2f);
    }
}
