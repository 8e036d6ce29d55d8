using System.Collections.Generic;
using UnityEngine;

namespace Your.Namespace.Here18Apr26023416325.Lists
{
    /// <summary>
    /// The stage page's scrolling list: one ControlMenuItem_StageGroup per row number, row r
    /// holding stages 5r to 5r + 4 (their buttons named Button_Stage_ and the stage number), -1
    /// being the ad row; rows stacked from the top of Content, each as high as Prefab_Item.
    /// </summary>
    public class ListSRIAStage : MonoBehaviour
    {
        public ControlMenu_Stage Parents;
        public ControlMenuItem_StageGroup Prefab_Item;
        public RectTransform Content;
        public List<ControlMenuItem_StageGroup> List_Items = new List<ControlMenuItem_StageGroup>();

        public void SetItems(List<int> items)
        {
            float fHeight = Prefab_Item.GetComponent<RectTransform>().rect.height;
            for (int i = 0; i < items.Count; i++)
            {
                if (i == List_Items.Count)
                {
                    List_Items.Add(Instantiate(Prefab_Item, Content));
                    List_Items[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * fHeight);
                }
                List_Items[i].gameObject.SetActive(true);
                List_Items[i].SetData(Parents, items[i] == -1 ? -1 : items[i] * 5, items[i] * 5 + 4);
                for (int j = 0; items[i] != -1 && j < List_Items[i].List_StageItem.Count; j++)
                {
                    List_Items[i].List_StageItem[j].name = "Button_Stage_" + (items[i] * 5 + j + 1);
                }
            }
            for (int i = items.Count; i < List_Items.Count; i++)
            {
                List_Items[i].gameObject.SetActive(false);
            }
            Content.sizeDelta = new Vector2(Content.sizeDelta.x, items.Count * fHeight);
        }

        public void ScrollTo(int nItemIndex)
        {
            float fMax = Mathf.Max(0, Content.rect.height - GetComponent<RectTransform>().rect.height);
            Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, Mathf.Clamp(nItemIndex * Prefab_Item.GetComponent<RectTransform>().rect.height, 0, fMax));
        }
    }
}
