/*
 * A stage button that chooses one of three looks by comparing its index with Document's highest
 * cleared stage. Cleared stages are open, the next stage to play is open and marked with
 * Image_Current, and the rest are locked. A locked stage's icon depends on whether the current
 * level lists it as a building stage. All sprites come from the owning ControlMenu_Stage.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ControlMenuItem_ButtonStage : ControlMenuItem
{
    public Image Image_Lock;
    public TextMeshProUGUI Text_Stage;

    public Transform Image_Current;

    public void SetData(ControlMenu_Stage parents, int nIndex)
    {
        Init(parents, nIndex);

        int nMax = Document.Instance.Current_MaxClear();

        // Example: when Current_MaxClear returns 4, indexes 0 to 4 are cleared, index 5 is the
        // current stage, and indexes 6 and up are locked.
        if (nIndex <= nMax)
        {
            // Labels are one-based, so index 0 shows 1.
            Text_Stage.text = string.Format("{0}", nIndex + 1);

            MyButton.interactable = true;
            MyButton.image.color = new Color32(255,207,103,255);
            Image_Lock.gameObject.SetActive(false);
            Image_BG.sprite = parents.Sprite_OpenStage;

            Image_Current.gameObject.SetActive(false);
        }
        else if (nIndex == nMax + 1)
        {
            Text_Stage.text = string.Format("{0}", nIndex + 1);
            Image_Lock.gameObject.SetActive(false);

            MyButton.image.color = new Color32(255,255,255,255);
            MyButton.interactable = true;

            Image_Current.gameObject.SetActive(true);
            Image_BG.sprite = parents.Sprite_OpenStage;
        }
        else
        {
            
            Image_BG.sprite = parents.Sprite_LockStage;
            // List_Building is searched for nIndex + 1, the one-based stage number.
            if(Document.Instance.CurrentLevel.List_Building.IndexOf(nIndex+1) != -1)
            {
                Image_Lock.sprite = parents.Sprite_BuildingStage;
                
            }
            else
            {
                Image_Lock.sprite = parents.Sprite_Lock;
            }

            // Resizes the image to whichever lock sprite was just picked.
            Image_Lock.SetNativeSize();

            Text_Stage.text = string.Empty;
            MyButton.interactable = false;
            Image_Lock.gameObject.SetActive(true);
            Image_Current.gameObject.SetActive(false);
        }
    }

}
