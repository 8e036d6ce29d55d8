/*
 * One selectable entry of a ControlMenu. Init links it to its parent and index, and rewires its
 * button so that a click passes that index to the parent's Set_Select. Update_Selected shows or
 * hides the highlight, and when the item is selected it also writes its index back into the
 * parent's PrevSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ControlMenuItem : MonoBehaviour
{
    public TextMeshProUGUI Text_Title;
    public Image Image_BG;
    public Image Image_Selected;

    public UI_Button MyButton;

    public ControlMenu Parents;

    public bool IsSelected;
    public int Index = -1;

    public void Init(ControlMenu parents, int nIndex, string text = null, bool isSelected = false)
    {
        Parents = parents;
        Index = nIndex;

        if (!string.IsNullOrEmpty(text))
            Text_Title.text = text;

        if (MyButton != null)
        {
            // Listeners are cleared first so that repeated Init calls leave exactly one OnClick
            // handler.
            MyButton.onClick.RemoveAllListeners();
            MyButton.onClick.AddListener(OnClick);
        }

        Update_Selected(isSelected);
    }

    public void Update_Selected(bool isSelected)
    {
        IsSelected = isSelected;

        if (Image_Selected != null)
        {
            if (IsSelected)
            {
                Image_Selected.color = Color.white;
                // Requires Parents to be set. Because this sits inside the Image_Selected check,
                // PrevSelected changes only when that image is assigned.
                Parents.PrevSelected = this.Index;
            }
            else
            {
                // Fully transparent, so the highlight disappears while the image stays enabled.
                Image_Selected.color = new Color(0f, 0f, 0f, 0f);
            }
        }
    }

    public void OnClick()
    {
        if (Parents != null)
        {
            Parents.Set_Select(Index);
        }
        else
        {
            Debug.LogError("부모 컨트롤이 없음");
        }
    }
}
